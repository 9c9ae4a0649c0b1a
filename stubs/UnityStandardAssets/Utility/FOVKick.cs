// Stand-in for the Standard Assets utility missing from the repository: UnityStandardAssets.Utility.FOVKick. The
// game only sets it up with its camera; the field of view at rest is remembered.
using System;
using UnityEngine;

namespace UnityStandardAssets.Utility
{
	[Serializable]
	public class FOVKick
	{
		public Camera camera;
		float originalFov;

		public void Setup(Camera camera)
		{
			if (camera == null)
				throw new ArgumentNullException("camera", "FOVKick needs a camera.");
			this.camera = camera;
			originalFov = camera.fieldOfView;
		}
	}
}
