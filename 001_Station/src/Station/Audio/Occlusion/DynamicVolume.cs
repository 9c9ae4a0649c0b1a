/*
 * Keeps one AudioOcclusionBox in the master volumes' dynamic list for as long as this component
 * lives. The box follows the transform every frame, in edit mode too.
 */
using UnityEngine;

namespace Station.Audio.Occlusion
{
	[ExecuteInEditMode]
	public class DynamicVolume : MonoBehaviour
	{
		public AudioOcclusionBox Volume
		{
			get
			{
				return volume;
			}
			set
			{
				// The setter swaps the old box for the new one in the master list, so the list
				// never holds both.
				System.Collections.Generic.List<AudioOcclusionBox> list = AudioOcclusionVolumes.Master.DynamicBoxes;
				list.Remove(volume);
				volume = value;
				list.Add(volume);
			}
		}



		[SerializeField]
		private AudioOcclusionBox volume;



		private void Start()
		{
			if (Volume == null) {
				//Create a new volume.
				volume = new AudioOcclusionBox(transform.position, transform.rotation.eulerAngles, Vector3.one, new OcclusionVolume(AudioObstruction.ObstructionWallType.Normal));
			}
			AudioOcclusionVolumes.Master.DynamicBoxes.Add(this.Volume);
		}

		private void Update()
		{
			if (Volume != null) {
				Transform transform = base.transform;
				Volume.worldPosition = transform.position;
				Volume.worldRotation = transform.rotation.eulerAngles;
				// Size comes from localScale, so a parent's scale does not change the box.
				Volume.size = base.transform.localScale;
			}
		}

		private void OnDestroy()
		{
			AudioOcclusionVolumes.Master.DynamicBoxes.Remove(this.volume);
		}
	}
}
