/*
 * Owns the scene's occlusion geometry: a serialized array of static boxes and a list of dynamic
 * boxes kept by DynamicVolume components. It also records the AudioListener position every frame
 * for AudioOcclusion. Master is the single shared instance, and its SimpleRaycast property packs
 * both box sets into a new raycaster on each read.
 */
using System.Collections.Generic;

using UnityEngine;

using Station.SimpleVolumes;
using Station.SimpleVolumes.Colliders;

namespace Station.Audio.Occlusion
{
	public class AudioOcclusionVolumes : MonoBehaviour
	{
		/// <summary>
		/// Master is found in the scene on first use, or created on a new GameObject if none
		/// exists.
		/// </summary>
		public static AudioOcclusionVolumes Master { get { if (master == null) { master = FindObjectOfType<AudioOcclusionVolumes>(); if (master == null) { GameObject go = new GameObject("Audio Occlusion Volumes"); master = go.AddComponent<AudioOcclusionVolumes>(); } } return master; } private set { master = value; } }

		public static Vector3 AudioListenerLocation { get; private set; }
		public AudioOcclusionBox[] StaticBoxes { get { if (staticBoxes == null) { staticBoxes = new AudioOcclusionBox[0]; } return staticBoxes; } set { staticBoxes = value; } }
		public List<AudioOcclusionBox> DynamicBoxes { get { if (dynamicBoxes == null) { dynamicBoxes = new List<AudioOcclusionBox>(32); } return dynamicBoxes; } private set { dynamicBoxes = value; } }

		private static AudioListener listener;
		private static AudioOcclusionVolumes master;



		[SerializeField]
		private AudioOcclusionBox[] staticBoxes;
		[SerializeField]
		private List<AudioOcclusionBox> dynamicBoxes;



		private void Awake()
		{
			//Make sure there is a static master volume.
			if (Master != null && Master != this) {
				// This destroys only the other AudioOcclusionVolumes component, not its
				// GameObject.
				Destroy(Master);
			}
			Master = this;

			if (DynamicBoxes == null) {
				DynamicBoxes = new List<AudioOcclusionBox>(32);
			}
		}

		private void OnDestroy()
		{
			// Clearing the occlusion state here stops the pass, because it runs only while the
			// volumes exist.
			AudioOcclusion.OnDestroy();
		}

		public AudioOcclusionBox AddStaticBox(Vector3 position)
		{
			AudioOcclusionBox[] boxes = StaticBoxes;
			// The array grows by one on each add. The new box is a unit box at the given position,
			// with no rotation and Normal occlusion.
			StaticBoxes = new AudioOcclusionBox[boxes.Length + 1];
			boxes.CopyTo(StaticBoxes, 0);
			return StaticBoxes[StaticBoxes.Length - 1] = new AudioOcclusionBox(position, Vector3.zero, Vector3.one, new OcclusionVolume(AudioObstruction.ObstructionWallType.Normal));
		}

		public void DestroyStaticBox(AudioOcclusionBox box)
		{
			AudioOcclusionBox[] boxes = StaticBoxes;
			// With one box or none, the array is emptied without checking for a match.
			if (boxes.Length <= 1) {
				StaticBoxes = new AudioOcclusionBox[] { };
				return;
			}
			StaticBoxes = new AudioOcclusionBox[boxes.Length - 1];
			bool reduced = false;
			for (int i = 0; i < boxes.Length; i++) {
				if (!reduced && boxes[i] == box) {
					reduced = true;
				}
				else if (reduced || i + 1 < boxes.Length) {
					StaticBoxes[reduced ? i - 1 : i] = boxes[i];
				}
			}
			// If the box was not found, the original array is put back unchanged.
			if (!reduced) {
				StaticBoxes = boxes;
			}
		}

		public void RescanDynamicVolumes()
		{
			DynamicVolume[] dynamicVolumes = FindObjectsOfType<DynamicVolume>();
			DynamicBoxes = new List<AudioOcclusionBox>(dynamicVolumes.Length + 32);
			for (int i = 0; i < dynamicVolumes.Length; i++) {
				DynamicBoxes.Add(dynamicVolumes[i].Volume);
			}
		}

		public SimpleRaycast SimpleRaycast
		{
			get
			{
				// The dynamic list is copied to an array, so boxes added later do not affect a
				// raycaster that was already returned.
				Volume[][] boxCollection = new Volume[][] { StaticBoxes, DynamicBoxes.ToArray() };
				return new SimpleRaycast(boxCollection);
			}
		}



		private void Update()
		{
			if (listener == null) {
				listener = FindObjectOfType<AudioListener>();
			}
			if (listener != null) {
				// With no listener in the scene, AudioListenerLocation keeps its last value, which
				// starts at zero.
				AudioListenerLocation = listener.transform.position;
			}
		}
	}
}
