using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs in edit mode too, so Awake caches the child images while editing the scene as well as in
/// play.
/// </summary>
[ExecuteInEditMode()]
public class CanvasFlicker : MonoBehaviour {

    Image[] images;
    [SerializeField] float flickerElapsedTime = 0.4f;
    [SerializeField] float flickersPerSec = 0.05f;
    float startTime;
    Color c;

	void Awake ()
    {
        images = GetComponentsInChildren<Image>();
	}

    public void StartFlickering()
    {
        startTime = Time.time;
        StartCoroutine(Flickering());
    }


    /// <summary>
    /// Toggles every direct child on and off every flickersPerSec seconds until flickerElapsedTime
    /// seconds have passed since StartFlickering; children keep whatever state the last frame gave
    /// them.
    /// </summary>
    IEnumerator Flickering () {

        while (Time.time - startTime < flickerElapsedTime)
        {
            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                transform.GetChild(i).gameObject.SetActive((int)(Time.time / flickersPerSec) % 2 == 1);
            }

            yield return new WaitForEndOfFrame();
        }
	}
}
