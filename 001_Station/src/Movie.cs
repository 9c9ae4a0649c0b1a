/*
 * Takes the MovieTexture from this object's renderer material, stops it on Awake and plays it on
 * PlayMovie; the material's main texture must be a MovieTexture, or the cast throws.
 */
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;
using Station;

public class Movie : MonoBehaviour
{

    public MovieTexture movie;

    private void Awake()
    {
        Renderer r = GetComponent<Renderer>();
        movie = ((MovieTexture)r.material.mainTexture);
        movie.Stop();
    }

    public void PlayMovie()
    {
        Renderer r = GetComponent<Renderer>();
        movie = ((MovieTexture)r.material.mainTexture);
        movie.Play();
    }
}
