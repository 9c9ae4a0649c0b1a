using UnityEngine;
using System;

namespace Station.Audio
{
	/// <summary>
	/// An object material and the materials it has a sound of its own with when the two objects
	/// collide.
	/// </summary>
	[Serializable]
	public class ParentPhysMaterial
	{
		[SerializeField]
		public PhysicMaterial material;

		[SerializeField]
		public ChildPhysMaterial[] children;
	}

	/// <summary>
	/// One material under a ParentPhysMaterial; id indexes
	/// SurfaceCollisionSystem.objToObj_SoundCue_Titles, which names the cue for the pair.
	/// </summary>
	[Serializable]
	public struct ChildPhysMaterial
	{
		[SerializeField]
		public PhysicMaterial material;

		[SerializeField]
		public int id;
	}
}
