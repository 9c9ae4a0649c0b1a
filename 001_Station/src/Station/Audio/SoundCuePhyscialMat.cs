/*
 * Holds the sound setup for one PhysicMaterial. It stores the cue names played when a contact
 * starts, continues and ends, plus optional separate start and end cues used while the object is
 * held. Each cue property looks up its name in the shared SoundCueCollection on first read and
 * keeps the result. That collection is fetched from AudioController's surface system and stored in
 * a static field shared by every instance. Play, SetAudioClip and GetSoundCue choose a cue by
 * PhysicalSoundType in the same way. The held variants fall back to the plain cues when their flag
 * is off. SpawnEmitter creates the object that carries the sound at a contact point.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

namespace Station.Audio
{
	[System.Serializable]
	public class SoundCuePhyscialMat
	{
		[SerializeField]
		bool editorCarrotExpanded;

		[SerializeField]
		public PhysicMaterial material;

		[SerializeField]
		GameObject[] particleAndSourcePrefabs;

		SoundCue enter;
		SoundCue stay;
		SoundCue leave;
		[SerializeField]
		string enterSoundCue;
		[SerializeField]
		string staySoundCue;
		[SerializeField]
		string leaveSoundCue;

		[SerializeField]
		string enterWhileHeldSoundCue;
		[SerializeField]
		string leaveWhileHeldSoundCue;

		/// <summary>
		/// Data saved under the field name collisionsByPlayerEnabled still loads into this field.
		/// </summary>
		[SerializeField]
		[UnityEngine.Serialization.FormerlySerializedAs("collisionsByPlayerEnabled")]
		bool differentEnterSoundWhileHeld = false;
		SoundCue enterWhileHeld;
		[SerializeField]
		bool differentLeaveSoundWhileHeld = false;
		SoundCue leaveWhileHeld;

		static SoundCueCollection soundCueCollection = null;
		/// <summary>
		/// The first read needs AudioController.TheAudioController to exist. After that the cached
		/// collection is reused.
		/// </summary>
		static SoundCueCollection TheSoundCueCollection
		{
			get
			{
				if (soundCueCollection == null)
				{
					soundCueCollection = AudioController.TheAudioController.SurfaceSystem.SoundCueCollection;
				}
				return soundCueCollection;
			}
		}
		public SoundCue Enter
		{
			get
			{
				// A lookup that returns null is not kept, so FindSoundCue runs again on every read
				// until the name resolves.
				if (enter == null)
				{
					enter = TheSoundCueCollection.FindSoundCue(enterSoundCue);
				}
				return enter;
			}
		}
		public SoundCue Stay
		{
			get
			{
				if (stay == null)
				{
					stay = TheSoundCueCollection.FindSoundCue(staySoundCue);
				}
				return stay;
			}
		}
		public SoundCue Leave
		{
			get
			{
				if (leave == null)
				{
					leave = TheSoundCueCollection.FindSoundCue(leaveSoundCue);
				}
				return leave;
			}
		}
		public SoundCue EnterWhileHeld
		{
			get
			{
				if (enterWhileHeld == null)
				{
					enterWhileHeld = TheSoundCueCollection.FindSoundCue(enterWhileHeldSoundCue);
				}
				return enterWhileHeld;
			}
		}
		public SoundCue LeaveWhileHeld
		{
			get
			{
				if (leaveWhileHeld == null)
				{
					leaveWhileHeld = TheSoundCueCollection.FindSoundCue(leaveWhileHeldSoundCue);
				}
				return leaveWhileHeld;
			}
		}

		/// <summary>
		/// With no prefabs, builds a bare GameObject at point and adds a new ParticleSoundEmitter,
		/// plus an AudioSource if an original is given. With prefabs, instantiates one picked at
		/// random. The integer Random.Range excludes its upper bound, so with 3 prefabs index is 0,
		/// 1 or 2.
		/// </summary>
		public ParticleSoundEmitter SpawnEmitter(Vector3 point, AudioSource originalAudioSource = null)
		{
			if (particleAndSourcePrefabs == null || particleAndSourcePrefabs.Length == 0)
			{
				var go = new GameObject();
				go.transform.position = point;
				if (originalAudioSource != null)
				{
					var copy = go.AddComponent<AudioSource>();
					// The original source and the new copy are passed to CopyValuesTo.
					originalAudioSource.CopyValuesTo(copy);
				}
				return go.AddComponent<ParticleSoundEmitter>();
			}
			else
			{
				int index = UnityEngine.Random.Range(0, particleAndSourcePrefabs.Length);
				var go = UnityEngine.Object.Instantiate(particleAndSourcePrefabs[index]);
				// The prefab's root must carry a ParticleSoundEmitter, because emitter is used
				// below without a null check.
				var emitter = go.GetComponent<ParticleSoundEmitter>();
				if (originalAudioSource != null)
				{
					var source = emitter.GetComponent<AudioSource>();
					if (source == null)
						source = emitter.gameObject.AddComponent<AudioSource>();
					originalAudioSource.CopyValuesTo(source);
				}
				// Position is set after instantiation, replacing the prefab's own position.
				emitter.transform.position = point;
				return emitter;
			}
		}
		/// <summary>
		/// Expects the chosen cue to resolve: unlike SetAudioClip, it has no null guard. A cause
		/// outside the five cases plays nothing.
		/// </summary>
		public void Play(PhysicalSoundType cause, AudioSource source, float vol)
		{
			switch (cause)
			{
				case PhysicalSoundType.Enter:
					Enter.PlayRandomClip(source, vol);
					break;
				case PhysicalSoundType.EnterWhileHeld:
					// If differentEnterSoundWhileHeld is false, a held contact plays the same cue
					// as Enter.
					SoundCue entry = (differentEnterSoundWhileHeld ? EnterWhileHeld : Enter);
					entry.PlayRandomClip(source, vol);
					break;
				case PhysicalSoundType.SlidingOrRolling:
					Stay.PlayRandomClip(source, vol);
					break;
				case PhysicalSoundType.Leave:
					Leave.PlayRandomClip(source, vol);
					break;
				case PhysicalSoundType.LeaveWhileHeld:
					SoundCue exit = (differentLeaveSoundWhileHeld ? LeaveWhileHeld : Leave);
					exit.PlayRandomClip(source, vol);
					break;
			}
		}
		/// <summary>
		/// Same selection as Play, but it only assigns a clip through SetRandomClip. A cue that did
		/// not resolve is skipped silently.
		/// </summary>
		public void SetAudioClip(PhysicalSoundType cause, AudioSource source, float vol)
		{
			switch (cause)
			{
				case PhysicalSoundType.Enter:
					Enter?.SetRandomClip(source, vol);
					break;
				case PhysicalSoundType.EnterWhileHeld:
					SoundCue entry = (differentEnterSoundWhileHeld ? EnterWhileHeld : Enter);
					entry?.SetRandomClip(source, vol);
					break;
				case PhysicalSoundType.SlidingOrRolling:
					Stay?.SetRandomClip(source, vol);
					break;
				case PhysicalSoundType.Leave:
					Leave?.SetRandomClip(source, vol);
					break;
				case PhysicalSoundType.LeaveWhileHeld:
					SoundCue exit = (differentLeaveSoundWhileHeld ? LeaveWhileHeld : Leave);
					exit?.SetRandomClip(source, vol);
					break;
			}
		}
		/// <summary>
		/// Returns the cue chosen for type. It returns null when that cue did not resolve or when
		/// type is not one of the five handled values.
		/// </summary>
		public SoundCue GetSoundCue(PhysicalSoundType type)
		{
			switch (type)
			{
				case PhysicalSoundType.Enter:
					var e = Enter;
					if (e != null) return e;
					break;
				case PhysicalSoundType.EnterWhileHeld:
					SoundCue entry = (differentEnterSoundWhileHeld ? EnterWhileHeld : Enter);
					if (entry != null) return entry;
					break;
				case PhysicalSoundType.SlidingOrRolling:
					var s = Stay;
					if (s != null) return s;
					break;
				case PhysicalSoundType.Leave:
					var l = Leave;
					if (l != null) return l;
					break;
				case PhysicalSoundType.LeaveWhileHeld:
					SoundCue exit = (differentLeaveSoundWhileHeld ? LeaveWhileHeld : Leave);
					if (exit != null) return exit;
					break;
			}
			return null;
		}
	}

	/// <summary>
	/// The same cue set with a second PhysicMaterial field, material2.
	/// </summary>
	[Serializable]
	public class SoundCuePhyscialMatOnMat : SoundCuePhyscialMat
	{
		[SerializeField]
		public PhysicMaterial material2;
	}
}
