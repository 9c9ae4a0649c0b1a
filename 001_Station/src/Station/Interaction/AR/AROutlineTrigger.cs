/*
 * Adds a fading outline to a target object once the player controller is inside this trigger. The
 * collider must be named Station_FPSController. If ARUIConditionObject carries an InteractiveDoor,
 * its Condition must also be true; if it has none, any entry by that collider counts.
 * OnTriggerEnter and OnTriggerStay run the same step: it appends AROutlineMaterial as a second
 * material on AROutlineObject and sets startOutlineAnimation, after which Update fades the outline
 * colour from black toward white.
 */
using UnityEngine;
using Station.Interaction;

namespace Station.Interaction.AR
{
    public class AROutlineTrigger : MonoBehaviour
    {

        public GameObject ARUIConditionObject;
        public GameObject AROutlineObject;
        public Material AROutlineMaterial;
        public float AROutlineStrength;
        public float AROutlineColorAnimSpeed;
        /// <summary>
        /// Holds the current outline colour, which starts black and is raised toward white by
        /// OutlineAnimation each frame after the outline is applied.
        /// </summary>
        Color outlineColor = Color.black;

        bool myCondition;
        /// <summary>
        /// Guards the material swap so it runs only once. Nothing in this class clears the flag, so
        /// leaving and re-entering the trigger does not restart the fade.
        /// </summary>
        bool startOutlineAnimation = false;

        // Use this for initialization
        void Start()
        {
            // AROutlineMaterial is a material reference, so these values apply to every renderer
            // that shares it, not only to this object.
            AROutlineMaterial.SetFloat("_Outline", AROutlineStrength);
            AROutlineMaterial.SetColor("_OutlineColor", Color.black);
        }

        private void Update()
        {
            if (startOutlineAnimation)
            {
                OutlineAnimation();
            }
        }

        void OnTriggerEnter(Collider other)
        {
            if (ARUIConditionObject.GetComponent<InteractiveDoor>())
            {
                if (ARUIConditionObject.GetComponent<InteractiveDoor>().Condition == true && other.GetComponent<Collider>().name == "Station_FPSController" && startOutlineAnimation == false)
                {
                    // Slot 0 keeps only the renderer's first shared material, so the outline in
                    // slot 1 replaces any further materials on AROutlineObject.
                    Material[] mats = new Material[2];
                    mats[0] = AROutlineObject.GetComponent<Renderer>().sharedMaterial;
                    mats[1] = AROutlineMaterial;

                    AROutlineMaterial.SetFloat("_Outline", AROutlineStrength);
                    AROutlineMaterial.SetColor("_OutlineColor", Color.black);

                    startOutlineAnimation = true;

                    AROutlineObject.GetComponent<Renderer>().materials = mats;
                }
            }
            else
            {
                if (other.GetComponent<Collider>().name == "Station_FPSController" && startOutlineAnimation == false)
                {
                    Material[] mats = new Material[2];
                    mats[0] = AROutlineObject.GetComponent<Renderer>().sharedMaterial;
                    mats[1] = AROutlineMaterial;

                    AROutlineMaterial.SetFloat("_Outline", AROutlineStrength);
                    AROutlineMaterial.SetColor("_OutlineColor", Color.black);

                    startOutlineAnimation = true;

                    AROutlineObject.GetComponent<Renderer>().materials = mats;
                }
            }
        }

        void OnTriggerStay(Collider other)
        {
            if (ARUIConditionObject.GetComponent<InteractiveDoor>())
            {
                // Repeating the check while the player stays inside lets the outline appear when
                // the door condition turns true, without the player having to leave and enter
                // again.
                if (ARUIConditionObject.GetComponent<InteractiveDoor>().Condition == true && other.GetComponent<Collider>().name == "Station_FPSController" && startOutlineAnimation == false)
                {
                    Material[] mats = new Material[2];
                    mats[0] = AROutlineObject.GetComponent<Renderer>().sharedMaterial;
                    mats[1] = AROutlineMaterial;

                    AROutlineMaterial.SetFloat("_Outline", AROutlineStrength);
                    AROutlineMaterial.SetColor("_OutlineColor", Color.black);

                    startOutlineAnimation = true;

                    AROutlineObject.GetComponent<Renderer>().materials = mats;
                }
            }
            else
            {
                if (other.GetComponent<Collider>().name == "Station_FPSController" && startOutlineAnimation == false)
                {
                    Material[] mats = new Material[2];
                    mats[0] = AROutlineObject.GetComponent<Renderer>().sharedMaterial;
                    mats[1] = AROutlineMaterial;

                    AROutlineMaterial.SetFloat("_Outline", AROutlineStrength);
                    AROutlineMaterial.SetColor("_OutlineColor", Color.black);

                    startOutlineAnimation = true;

                    AROutlineObject.GetComponent<Renderer>().materials = mats;
                }
            }
        }

        void OutlineAnimation()
        {
            if (outlineColor.r > 0.9)
            {
                outlineColor = Color.white;
            }
            else
            {
                // Each frame, Lerp closes deltaTime times speed of the remaining gap, so the
                // colour nears white ever more slowly. At speed 3 and 60 fps, each frame closes 5%
                // of the gap, and red passes 0.9 after about 45 frames.
                outlineColor = Color.Lerp(outlineColor, Color.white, Time.deltaTime * AROutlineColorAnimSpeed);
                AROutlineMaterial.SetColor("_OutlineColor", outlineColor);

            }
        }
    }
}
