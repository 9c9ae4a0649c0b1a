using UnityEngine;

namespace Station.Audio
{
	public static class AudioSourceInfluencerExtensions
	{
		private static AudioSourceInfluencer[] s_allInfluencers;
		private static int s_lastScanFrame = -1;

		/// <summary> Searches for influencer assigned to this particular AudioSource </summary>
		public static AudioSourceInfluencer GetInfluencer(this AudioSource audioSource, bool extensiveSearch = true, bool ifNullCreateOne = false)
		{
			// first looking into attached components
			AudioSourceInfluencer[] influencers = audioSource.GetComponents<AudioSourceInfluencer>();
			for(int i = 0; i < influencers.Length; i++)
			{
				if(influencers[i].CompareAudioSource(audioSource)) return influencers[i];
			}

			// Scene-wide search is skipped when ifNullCreateOne is set, so a new influencer is
			// added whenever none is attached.
			if(extensiveSearch && !ifNullCreateOne)
			{
				// FindObjectsOfType runs at most once per rendered frame. Later calls in that
				// frame reuse the cached array and miss influencers created since.
				if(Time.renderedFrameCount != s_lastScanFrame)
				{
					s_lastScanFrame = Time.renderedFrameCount;
					s_allInfluencers =  Object.FindObjectsOfType<AudioSourceInfluencer>();
				}
				for(int i = 0; i < s_allInfluencers.Length; i++)
				{
					if(s_allInfluencers[i].CompareAudioSource(audioSource)) return s_allInfluencers[i];
				}
			}

			if(ifNullCreateOne) return AudioSourceInfluencer.AddInfuencer(audioSource, null);

			return null;
		}

		/// <summary>
		/// Adds an AudioSourceInfluencer instance to an existing AudioSource.
		/// </summary>
		/// <returns>The inserted instance of AudioSourceInfluencer.</returns>
		public static AudioSourceInfluencer AddInfuencer(AudioSource audioSource, GameObject gameObject = null)
		{
			return AudioSourceInfluencer.AddInfuencer(audioSource, gameObject);
		}
	}
}
