// Engine stand-in: UnityEngine.LightmapData, LightmapSettings and LightProbes (the scene's baked lighting as plain data).
using System;
using UnityEngine.Rendering;

namespace UnityEngine
{
	public sealed class LightmapData
	{
		public Texture2D lightmapColor;
		public Texture2D lightmapDir;
	}

	public sealed class LightProbes : Object
	{
		SphericalHarmonicsL2[] probes = new SphericalHarmonicsL2[0];

		/// <summary>The coefficients of every baked probe; read and written as copies, as in the engine.</summary>
		public SphericalHarmonicsL2[] bakedProbes
		{
			get { return (SphericalHarmonicsL2[])probes.Clone(); }
			set { probes = value != null ? (SphericalHarmonicsL2[])value.Clone() : new SphericalHarmonicsL2[0]; }
		}
	}

	public static class LightmapSettings
	{
		static LightmapData[] maps = new LightmapData[0];

		static LightmapSettings()
		{
			EngineHost.OnReset(() =>
			{
				maps = new LightmapData[0];
				lightProbes = null;
			});
		}

		/// <summary>The scene's lightmaps (none unless set); the array is read and written as a copy.</summary>
		public static LightmapData[] lightmaps
		{
			get { return (LightmapData[])maps.Clone(); }
			set { maps = value != null ? (LightmapData[])value.Clone() : new LightmapData[0]; }
		}

		public static LightProbes lightProbes { get; set; }
	}
}
