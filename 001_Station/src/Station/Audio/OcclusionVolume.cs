/*
 * Each frame, pauses each listed AudioSource when a collider on the BlocksSound layer lies between
 * the player camera and the source, and unpauses it otherwise.
 */
using UnityEngine;

namespace Station.Audio
{
public class OcclusionVolume : MonoBehaviour
{
    [SerializeField]
    private AudioSource[] occludingSources;

    private static int occludingLayerMask;

    void Awake ()
    {
        // Static, so every instance's Awake writes the same layer index.
        occludingLayerMask = LayerMask.NameToLayer("BlocksSound");
    }
	
	// Update is called once per frame
	void Update ()
    {
        Ray ray;
        Vector3 eyePos = Player.Camera.transform.position,
            audible;
        bool occluded;
        RaycastHit[] occluders;

        foreach(AudioSource source in occludingSources)
        {
            if(!source)
            {
                continue;
            }
            occluded = false;
            audible = source.transform.position;
            ray = new Ray(eyePos, audible - eyePos);
            // The ray runs exactly the camera-to-source distance, ignores triggers, and uses the
            // complement of the layer index as its mask.
            occluders = Physics.RaycastAll(ray, 
                Vector3.Distance(eyePos, audible),
                ~occludingLayerMask,
                QueryTriggerInteraction.Ignore);
            foreach(RaycastHit hit in occluders)
            {
                // A single matching hit is enough to occlude.
                occluded |= hit.collider.gameObject.layer == occludingLayerMask;
            }
            
            if(occluded)
            {
                source.Pause();
            }
            else
            {
                source.UnPause();
            }
        }
    }
}
}
