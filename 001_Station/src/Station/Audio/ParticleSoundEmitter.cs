using UnityEngine;

namespace Station.Audio
{
	// Example of how you can add external sounds to particles.
	// Something similar can be created for other purposes like decals.
	// This must be a component of GameObject with ParticleSystem, with it's
	// own AudioSource component.
	[RequireComponent(typeof(AudioSource))]
	public class ParticleSoundEmitter : MonoBehaviour
	{
		[SerializeField]
		public float lifetime = -1.0f;
		[SerializeField]
		public MinMax particleCountMinMax = new MinMax(30, 30);
		[SerializeField]
		private ParticleSystem particleSystem;

		AudioSource audioSource;
		float deathTime;

		/// <summary>
		/// A lifetime of -1 means keep the current value; with no override source, the sound is
		/// fully 3D.
		/// </summary>
		void SetupAudioSource(AudioSource audioSourceOverride = null, float lifetime = -1.0f)
		{
			if (lifetime != -1.0f) {
				this.lifetime = lifetime;
			}

			this.audioSource = this.GetComponent<AudioSource>();

			if (this.audioSource == null) {
				this.audioSource = this.gameObject.AddComponent<AudioSource>();
			}

			if (audioSourceOverride != null)
				audioSourceOverride.CopyValuesTo(this.audioSource);
			else
				this.audioSource.spatialBlend = 1;
		}

		void AudioSourcePlay()
		{
			// With no clip there is nothing to play, so the emitter removes itself at once.
			if (this.audioSource.clip == null) {
				Destroy(this.gameObject);
				return;
			}

			// For example, a 2.5 second clip with lifetime -1 lives 2.5 seconds; a set lifetime
			// replaces the clip length.
			deathTime = (this.lifetime == -1.0f) ? (Time.time + this.audioSource.clip.length) : (Time.time + this.lifetime);

			this.audioSource.Play();
		}

		/// <summary>
		/// Plays the sounds.
		/// </summary>
		/// <param name="soundCue">Sound cue.</param>
		/// <param name="trigger">Trigger.</param>
		/// <param name="audioSourceOverride">Audio source override.</param>
		/// <param name="lifetime">Lifetime.</param>
		public void PlaySound(SoundCuePhyscialMat soundCue, PhysicalSoundType trigger, float vol = 1, AudioSource audioSourceOverride = null, float lifetime = -1.0f)
		{
			if (soundCue == null) {
				return;
			}

			SetupAudioSource(audioSourceOverride, lifetime);

			soundCue.SetAudioClip(trigger, this.audioSource, vol);

			AudioSourcePlay();

			EmitParticles();
		}

		public void PlaySound(SoundCue soundCue, float vol = 1, AudioSource audioSourceOverride = null, float lifetime = -1.0f)
		{
			if (soundCue == null) {
				return;
			}

			SetupAudioSource(audioSourceOverride, lifetime);

			soundCue.SetRandomClip(this.audioSource, vol);

			AudioSourcePlay();

			EmitParticles();
		}

		/// <summary>
		/// The emitted count is an integer between the floored min and max values; max is excluded.
		/// </summary>
		protected void EmitParticles()
		{
			//Need to set particles
			this.particleSystem = this.GetComponent<ParticleSystem>();
			if (this.particleSystem != null)
				this.particleSystem.Emit(Random.Range(Mathf.FloorToInt(this.particleCountMinMax.min), Mathf.FloorToInt(this.particleCountMinMax.max)));
		}



		/// <summary>
		/// Removes the whole object once the sound's time is up.
		/// </summary>
		private void Update()
		{
			if (Time.time > deathTime) {
				Destroy(this.gameObject);
			}
		}
	}
}
