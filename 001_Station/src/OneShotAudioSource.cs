using UnityEngine;

/// <summary>
/// This is just a component that can be attached to a prefab.  The prefab makes an audio source
/// to play a sound in one shot without actually having to hook it up to something.
/// </summary>
public class OneShotAudioSource : MonoBehaviour
{

    AudioSource source;

    /// <summary>
    /// makes an audio source to play the clip at the given position.
    /// </summary>
    public static OneShotAudioSource CreateAudioSource(
        AudioClip clip, 
        Vector3 position = default(Vector3), 
        float volume = 1, 
        float pitch = 1, 
        Vector2 distances=default(Vector2))
    {
        GameObject sourceObj = new GameObject("TEMP AUDIOSOURCE");
        sourceObj.transform.position = position;

        AudioSource source = sourceObj.AddComponent<AudioSource>();
        // A position at the origin is treated as no position and plays the sound as 2D.
        source.spatialBlend = (position==default(Vector3)?0:1);
        source.clip = clip;
        source.volume = volume;
        source.pitch = pitch;
        source.loop = false;
        source.playOnAwake = true;

        // A zero vector keeps the default min and max distances.
        if (distances != default(Vector2))
        {
            source.minDistance = distances.x;
            source.maxDistance = distances.y;
        }

        OneShotAudioSource oneshot = sourceObj.AddComponent<OneShotAudioSource>();
        oneshot.source = source;

        source.Play();

        return oneshot;
    }

    void Update()
    {
        // The source is playing from CreateAudioSource on, so this only becomes true once the clip
        // has ended.
        if (!source.isPlaying)
        {
            Destroy(gameObject);
        }
    }

}
