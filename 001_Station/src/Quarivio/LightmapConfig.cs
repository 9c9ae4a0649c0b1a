// Stands in for the piece of the vendored Lightmap Magic package (v1.2.1) that the repository lacks: the configuration data LightmapMagic reads.
using UnityEngine;

namespace Quarivio {
	/// <summary>
	/// One lighting setup: its lightmaps, per-renderer lightmap coordinates, probe coefficients,
	/// reflection probe cubemaps, skybox, and the lights and renderers it switches.
	/// </summary>
	[System.Serializable]
	public class LightmapConfig {
		public string name;
		public Material skybox;
		public Texture2D[] farLightmaps = new Texture2D[0];
		public Texture2D[] nearLightmaps = new Texture2D[0];
		public LightmapCoords[] lightmapCoords = new LightmapCoords[0];
		public SH2[] probesCoeff = new SH2[0];
		public ReflectionProbe[] reflectionProbes = new ReflectionProbe[0];
		public Cubemap[] reflectionProbesBakedTextures = new Cubemap[0];
		public Light[] lightsToPowerOn = new Light[0];
		public Light[] lightsToPowerOff = new Light[0];
		public Renderer[] objectsToDisable = new Renderer[0];
		public Renderer[] objectsToEnable = new Renderer[0];
	}

	/// <summary>
	/// Where one renderer's lightmap lies in a configuration: the lightmap index and the scale
	/// (x, y) and offset (z, w) of its UVs.
	/// </summary>
	[System.Serializable]
	public class LightmapCoords {
		public Renderer renderer;
		public int index;
		public Vector4 UVs;
	}
}
