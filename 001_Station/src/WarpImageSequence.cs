/*
 * Plays a flipbook of textures on this object's renderer. LoadTextures fills warpImages from a
 * Resources folder, one per frame, after discarding the first skipNumber. ApplyTextures then swaps
 * the main texture every frameStepValue seconds, forward or reversed, and pushes opacity to the
 * _Opacity shader property. counter is shared between them, so loading must finish and reset it to
 * zero before warping starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[ExecuteInEditMode]
public class WarpImageSequence: MonoBehaviour 
{
	public Texture2D[] warpImages;
	public int arraySize;
	public int counter;
	public int skipNumber;
	public float timer;
	public float nextFrame;
	public float frameStepValue = .04f;
	public string folderName;
	public bool reverse;
	public Renderer screen;
	[Range( 0f, 1f )]
	public float opacity;
	Renderer m_movieScreen;

	public bool dontStartAutomatically;
	public bool doItInEditor;

	void Awake () 
	{
		m_movieScreen = GetComponent<Renderer> ();
	}

	public void LoadImages () 
	{
		StartCoroutine(LoadTextures ());
	}

	public IEnumerator LoadTextures () 
	{
		WaitForEndOfFrame waitEnd = new WaitForEndOfFrame ();
		m_movieScreen = GetComponent<Renderer> ();
	

		// Skipped textures are never stored, so 100 images with 10 skipped need 90 slots.
		warpImages = new Texture2D[arraySize - skipNumber];
		IEnumerable<Texture2D> images = Resources.LoadAll (folderName, typeof(Texture2D)).Cast<Texture2D> ();


		foreach (Texture2D text in images) 
		{

			if (skipNumber == 0) 
			{
				warpImages [counter] = text;
				counter++;
			}
			else 
			{
				skipNumber--;
				Resources.UnloadAsset (text);
			}

			// Stops once every slot is filled, so extra files in the folder are ignored.
			if(counter >= warpImages.Length)
			{
				break;
			}

			yield return waitEnd;
		}

		counter = 0;
		m_movieScreen.material.SetFloat ("_Opacity", opacity);

	}

	public void BeginWarping () 
	{
		StartCoroutine (ApplyTextures());
	}

	public IEnumerator ApplyTextures () 
	{
		WaitForEndOfFrame waitEnd = new WaitForEndOfFrame ();
		float frameCounter = Time.time;




		if (reverse) 
		{
			counter = warpImages.Length-1;
		}

		m_movieScreen.material.mainTexture = warpImages [counter];

		if (reverse)
			counter-=1;
		else
			counter+=1;

		// Each frame is held until Time.time passes frameCounter, and every shown frame moves that
		// deadline on by frameStepValue, so 0.04 gives 25 frames per second.
		frameCounter += frameStepValue;

		while (counter < warpImages.Length && counter >-1 )
		{
			if (frameCounter >= Time.time) 
			{
				yield return waitEnd;
			}
			else 
			{
				m_movieScreen.material.mainTexture = warpImages [counter];

				if (reverse)
					counter-=1;
				else
					counter+=1;

				frameCounter += frameStepValue;

				m_movieScreen.material.SetFloat ("_Opacity", opacity);
			}
		}

		while (opacity > 0f) 
		{
			m_movieScreen.material.SetFloat ("_Opacity", opacity);
			yield return waitEnd;
		}
	}

	void OnDestroy () 
	{
		
	}
}
