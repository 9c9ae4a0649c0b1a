/*
 * Base class for objects the player can look at and use: subclasses implement the input callbacks,
 * and the base adds a hover glow. InteractionGlow appends a second material built from the
 * BR/Glass shader to each child MeshRenderer, and CancelGlow strips the renderers back to one
 * material. The renderers and shader are cached in Start, so before Start the glow calls find no
 * renderers. An object named PF_StorageContainer01 never glows.
 */
using System.Collections.Generic;
using UnityEngine;
using Station.Audio;
using Station;


namespace Station.Interaction
{
	public abstract class Interactive : MonoBehaviour
	{

		public abstract void ActionKeyDown ();
		public abstract void LeftClickDown (RaycastHit hit);
		public abstract void RightClickDown (RaycastHit hit);
		public abstract void StartedLookingAt (RaycastHit hit);
		public abstract void StoppedLookingAt (RaycastHit hit);
		public abstract void LeftClickUp ();
		private Shader hoverGlowShader;
		private List<MeshRenderer> thisPropRenderers = new List<MeshRenderer> ();

		[Range(0.25f, 5.0f)]
		public float grabRange = 1.7f;

		/// <summary>
		/// Unity calls only the most derived Start, so a subclass with its own Start leaves the
		/// renderer list empty.
		/// </summary>
		private void Start()
		{
			foreach (MeshRenderer MR in GetComponentsInChildren<MeshRenderer> ()) {
				thisPropRenderers.Add (MR);
			}
			hoverGlowShader = Shader.Find ("BR/Glass");
		}

        public void InteractionGlow()
        {
            if (gameObject.name != "PF_StorageContainer01")
            {
                foreach (MeshRenderer MR in thisPropRenderers)
                {
                    // A new material is made for every renderer on each call.
                    Material newMat = new Material(hoverGlowShader);                  
                    newMat.SetColor("_Glass_color", Color.white);
                    Material[] toApply = new Material[2];
                    toApply[0] = MR.sharedMaterial;
                    toApply[1] = newMat;
                    // Assigning materials gives the renderer its own instances, so the shared
                    // material asset stays unchanged.
                    MR.materials = toApply;
                }
            }
        }

        public void CancelGlow()
        {
            if (gameObject.name != "PF_StorageContainer01")
            {
                foreach (MeshRenderer MR in thisPropRenderers)
                {
                    Material[] toRemove = new Material[1];
                    // Keeps only the first slot, so calling this without a glow still drops any
                    // extra materials.
                    toRemove[0] = MR.materials[0];
                    MR.materials = toRemove;
                }
            }
        }
    }
}
