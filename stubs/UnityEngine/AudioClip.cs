// Engine stand-in: UnityEngine.AudioClip. Created clips keep their samples for real (interleaved channels).
using System;

namespace UnityEngine
{
	public enum AudioClipLoadType { DecompressOnLoad = 0, CompressedInMemory = 1, Streaming = 2 }

	public class AudioClip : Object
	{
		float[] data = new float[0];
		int m_Samples, m_Channels = 1, m_Frequency = 44100;

		AudioClip() { }

		/// <summary>Sample frames (one value per channel each).</summary>
		public int samples { get { return m_Samples; } }
		public int channels { get { return m_Channels; } }
		public int frequency { get { return m_Frequency; } }
		public float length { get { return m_Frequency > 0 ? m_Samples / (float)m_Frequency : 0f; } }
		public AudioClipLoadType loadType { get { return AudioClipLoadType.DecompressOnLoad; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			if (lengthSamples <= 0)
				throw new ArgumentException("Length of created clip must be larger than 0");
			if (channels <= 0)
				throw new ArgumentException("Number of channels in created clip must be greater than 0");
			if (frequency <= 0)
				throw new ArgumentException("Frequency in created clip must be greater than 0");
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.m_Samples = lengthSamples;
			clip.m_Channels = channels;
			clip.m_Frequency = frequency;
			clip.data = new float[lengthSamples * channels];
			return clip;
		}

		/// <summary>Copies data.Length interleaved values starting at sample frame offsetSamples, wrapping round the clip's end.</summary>
		public bool GetData(float[] data, int offsetSamples)
		{
			if (data == null || this.data.Length == 0)
				return false;
			int start = Offset(offsetSamples);
			for (int i = 0; i < data.Length; i++)
				data[i] = this.data[(start + i) % this.data.Length];
			return true;
		}

		/// <summary>Writes data's interleaved values from sample frame offsetSamples on, wrapping round the clip's end.</summary>
		public bool SetData(float[] data, int offsetSamples)
		{
			if (data == null || this.data.Length == 0)
				return false;
			int start = Offset(offsetSamples);
			for (int i = 0; i < data.Length; i++)
				this.data[(start + i) % this.data.Length] = data[i];
			return true;
		}

		int Offset(int offsetSamples)
		{
			int frames = Math.Max(1, m_Samples);
			return ((offsetSamples % frames + frames) % frames) * m_Channels;
		}

		internal override Object CloneAsset()
		{
			AudioClip copy = (AudioClip)base.CloneAsset();
			copy.data = (float[])data.Clone();
			return copy;
		}
	}
}
