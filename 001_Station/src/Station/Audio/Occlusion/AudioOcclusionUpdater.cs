/*
 * Drives the occlusion pass by calling Process once per frame.
 */
using UnityEngine;

namespace Station.Audio.Occlusion
{
	public class AudioOcclusionUpdater : MonoBehaviour
	{
		private void Update()
		{
			AudioOcclusion.Occlusion.Process();
		}
	}
}
