// Engine stand-in: UnityEngine.Camera (view values kept; screen <-> world through a perspective projection of Screen.width × Screen.height; nothing drawn).
using System;

namespace UnityEngine
{
	public partial class Camera
	{
		float[] cullDistances = new float[32];

		/// <summary>Vertical field of view in degrees.</summary>
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;

		/// <summary>The first enabled camera on an active object tagged "MainCamera", or null.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in EngineHost.LiveGameObjects())
				{
					if (go.tag != "MainCamera" || !go.activeInHierarchy)
						continue;
					foreach (Camera camera in go.GetComponents<Camera>())
						if (camera.enabled)
							return camera;
				}
				return null;
			}
		}

		/// <summary>Per layer (32); 0 means the far clip plane. Read and written as copies, as in the engine.</summary>
		public float[] layerCullDistances
		{
			get { return (float[])cullDistances.Clone(); }
			set
			{
				if (value == null || value.Length != 32)
					throw new ArgumentException("Array needs to contain exactly 32 floats for layerCullDistances.");
				cullDistances = (float[])value.Clone();
			}
		}

		static float Aspect() { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; }

		float HalfHeightAtOne() { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

		/// <summary>Pixels from the bottom-left corner of the screen; z is the distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
			float halfHeight = HalfHeightAtOne() * local.z, halfWidth = halfHeight * Aspect();
			float x = (0.5f + 0.5f * local.x / halfWidth) * Screen.width;
			float y = (0.5f + 0.5f * local.y / halfHeight) * Screen.height;
			return new Vector3(x, y, local.z);
		}

		/// <summary>The ray from the near plane through that screen pixel (z of the position is ignored).</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Transform t = transform;
			float halfHeight = HalfHeightAtOne();
			float nx = Screen.width > 0 ? 2f * position.x / Screen.width - 1f : 0f;
			float ny = Screen.height > 0 ? 2f * position.y / Screen.height - 1f : 0f;
			Vector3 direction = t.rotation * new Vector3(nx * halfHeight * Aspect(), ny * halfHeight, 1f);
			return new Ray(t.position + direction * nearClipPlane, direction);
		}
	}
}
