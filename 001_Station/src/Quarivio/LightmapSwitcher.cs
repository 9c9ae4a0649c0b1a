/*
 * Empty component whose only effect is requiring LightmapMagic on its object.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Quarivio {
	[RequireComponent(typeof(LightmapMagic))]
	public class LightmapSwitcher : MonoBehaviour {

	}
}
