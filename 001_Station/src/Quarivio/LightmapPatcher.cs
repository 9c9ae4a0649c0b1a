/*
 * Stores a renderer and configuration number next to a required LightmapMagic.
 */
namespace Quarivio {
	using UnityEngine;
	using UnityEngine.Serialization;
	
	[RequireComponent(typeof(LightmapMagic))]
	public class LightmapPatcher : MonoBehaviour {

		public Renderer r;
		public int patchConfig;

	}
}
