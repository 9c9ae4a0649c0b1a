/*
 * Shows whether a sound zone is playing through a shader flag. SetMaterial adds a mesh and
 * renderer once and looks up the zone's organizer. Update then writes _Activated as 1 or 0 each
 * frame.
 */
using UnityEngine;

namespace Station.Audio
{
	public class SoundZoneMaterial : MonoBehaviour
	{
		Material mat;
		ZoneOrganizer organizer;
		SoundZoneProperties props;
		public void SetMaterial(Mesh mesh, Material material)
		{
			// A second call does nothing once a MeshFilter exists.
			if (GetComponent<MeshFilter>() != null) return;
			gameObject.AddComponent<MeshFilter>().mesh = mesh;
			gameObject.AddComponent<MeshRenderer>().material = material;
			mat = GetComponent<MeshRenderer>().sharedMaterial;
			props = GetComponent<SoundZone>().properties;
			organizer = AudioController.TheAudioController.GetOrganizer(props.type);
		}
		void Update()
		{
			if (mat != null)
			{
				mat.SetFloat("_Activated", organizer.IsPlayingZone(props) ? 1 : 0);
			}
		}
	}
}
