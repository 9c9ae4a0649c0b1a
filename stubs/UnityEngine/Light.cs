// Engine stand-in: UnityEngine.Light, LensFlare, ReflectionProbe and RenderSettings (lighting values kept; nothing lit).
using System;

namespace UnityEngine
{
	public partial class Light
	{
		public float intensity = 1f;
		public float range = 10f;
		public Color color = Color.white;
		public Texture cookie;
	}

	public class LensFlare : Behaviour
	{
		public float brightness = 1f;
	}

	public partial class ReflectionProbe
	{
		public Texture bakedTexture;
	}

	public static class RenderSettings
	{
		static RenderSettings() { EngineHost.OnReset(() => skybox = null); }

		public static Material skybox { get; set; }
	}
}
