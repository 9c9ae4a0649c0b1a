using UnityEngine;
using System.Collections;

/// <summary>
/// Plays random light bursts by scaling child spheres up and then fading their material.
/// </summary>
public class PlanetaryExplosions : MonoBehaviour {

	//Variables
	public GameObject explosions;
	public int maxNumberExplosions;
	public int minNumberExplosions;
	public float biggestExplosion;
	public float smallestExplosion;
	public float fastestExplosion;
	public float slowestExplosion;
	public float frequencyMax, frequencyMin;
	public float explosionShrinkSpeed;
	public Transform[] explosionLights;

	private float timer;
	private float randomFrequency;
	private float randomSize;
	private float randomNumExplosions;
	private int randomIndex;

	// Use this for initialization
	void Awake () {

		//Finds the number of child explosion lights parented to the parent
		explosionLights = new Transform[explosions.transform.childCount];

		//All Explosion Light Spheres are stored in the explosionLights array
		for(var i = 0; i < explosionLights.Length;i++)
		{
			explosionLights[i] = explosions.transform.GetChild(i).transform;
		}
	}

	void OnEnable ()
	{
		for(var i = 0; i < explosionLights.Length;i++)
		{
			// Zero scale marks a sphere as idle; Update only starts bursts on zero-scale spheres.
			if(explosionLights[i].localScale != Vector3.zero)
			{
				explosionLights[i].localScale = Vector3.zero;
			}
		}
	}
	// Update is called once per frame
	void Update ()
	{
		timer += Time.deltaTime;

		if(timer > randomFrequency)
		{
			// The integer overload excludes the maximum, so maxNumberExplosions itself is never
			// drawn.
			randomNumExplosions = Random.Range(minNumberExplosions, maxNumberExplosions);
			for(var i = 0; i < randomNumExplosions; i ++)
			{
				// A repeated index, or a sphere already bursting, is skipped, so fewer bursts than
				// drawn may start.
				randomIndex = Random.Range(0, explosionLights.Length);

				//Checks if the selected position has a light sphere that is inactive before activating the script
				if(explosionLights[randomIndex].localScale == Vector3.zero)
				{
					StartCoroutine(RandomExplosion(explosionLights[randomIndex]));
				}
			}

			//creates a random interval for the next explosion
			randomFrequency = Random.Range(frequencyMin,frequencyMax);
			timer = 0;
		}
	}

	public IEnumerator RandomExplosion (Transform exploder)
	{
		WaitForEndOfFrame waitEnd = new WaitForEndOfFrame ();
		//stores a temporary value for the explosions final size
		float finalSizeValue = Random.Range(smallestExplosion, biggestExplosion);

		//Creates a vector three for the explosions final size
		Vector3 finalSize = new Vector3(finalSizeValue,finalSizeValue,finalSizeValue);

		//Determines how long it will take the light explosions to reach their final size
		float duration = Random.Range(slowestExplosion,fastestExplosion);

		//stores a temporary ingame material. Used this technique to help reduce alpha channels over time
		Material tempMat = exploder.GetComponent<Renderer>().material;

		//expands the light sphere
		while(true)
		{
			// Note that duration acts as a speed here: larger values grow faster.
			exploder.localScale = Vector3.MoveTowards(exploder.localScale, finalSize, Time.deltaTime*duration);
			// Growth stops one unit short of the final size, because MoveTowards would slow near
			// the end.
			if(exploder.localScale.x+1 < finalSize.x)
			{
				yield return waitEnd;
			}
			else
			{
				break;
			}
		}

		//reduces the explosion size while fading it out
		while(true)
		{
			if(tempMat.color.a > 0)
			{
				tempMat.color = new Color(tempMat.color.r,tempMat.color.g,tempMat.color.b,tempMat.color.a-Time.deltaTime*explosionShrinkSpeed);
				yield return waitEnd;
			}
			else
			{
				// Alpha is set back to 1 and scale to zero so the sphere can be used again.
				tempMat.color = new Color(tempMat.color.r,tempMat.color.g,tempMat.color.b,1);
				exploder.localScale = Vector3.zero;
				break;
			}
		}
	}
}
