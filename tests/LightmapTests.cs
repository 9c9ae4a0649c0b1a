/*
 * Exercises LightmapMagic on a two-configuration room that MakeRoom builds fresh for each test.
 * Config turns one set of arguments into a LightmapConfig, so Day and Night differ only in the
 * values passed: lightmap, wall UVs, probe coefficient, cubemap, sky colour, and which light and
 * window are on. The tests then read the results from LightmapSettings, RenderSettings, the
 * reflection probe and the scene objects. They also check the State reported after switching,
 * blending and patching.
 */
using System.Linq;
using Quarivio;
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;

/// <summary>Lightmap Magic switching, blending, fading and patching lighting configurations.</summary>
public class LightmapTests : SceneTest
{
	/// <summary>A lit room with a day and a night configuration: each has its lightmap, probe coefficients, reflection
	/// cubemap and skybox, turns its own light on and the other off, and shows its own window renderer.</summary>
	sealed class Room
	{
		public LightmapMagic magic;
		public Light sun, lamp;
		public MeshRenderer wall, dayWindow, nightWindow;
		public ReflectionProbe probe;
	}

	/// <summary>
	/// Colour of the night lightmap's top right quarter; the patch test expects it to show up where
	/// the wall's day region lies.
	/// </summary>
	static readonly Color Blue = new Color(0f, 0f, 1f, 1f);

	/// <summary>
	/// Returns a size by size texture of one colour; Apply uploads the set pixels to the texture.
	/// </summary>
	static Texture2D Filled(int size, Color color)
	{
		Texture2D t = new Texture2D(size, size);
		t.SetPixels(Enumerable.Repeat(color, size * size).ToArray());
		t.Apply();
		return t;
	}

	/// <summary>
	/// A 2x2 cubemap without mipmaps, so each of the six faces takes exactly four pixels of the
	/// colour.
	/// </summary>
	static Cubemap FilledCube(Color color)
	{
		Cubemap c = new Cubemap(2, TextureFormat.RGBA32, false);
		for (int face = 0; face < 6; face++)
			c.SetPixels(Enumerable.Repeat(color, 4).ToArray(), (CubemapFace)face, 0);
		return c;
	}

	static Room MakeRoom()
	{
		Room room = new Room();
		// Gives the scene one baked probe, the single slot that each configuration's one SH2 entry
		// is read back from as bakedProbes[0][0, 0].
		LightmapSettings.lightProbes = new LightProbes { bakedProbes = new SphericalHarmonicsL2[1] };
		room.magic = Make<LightmapMagic>("Lighting", m =>
		{
			room.sun = new GameObject("Sun").AddComponent<Light>();
			room.lamp = new GameObject("Lamp").AddComponent<Light>();
			room.wall = new GameObject("Wall").AddComponent<MeshRenderer>();
			room.dayWindow = new GameObject("Day window").AddComponent<MeshRenderer>();
			room.nightWindow = new GameObject("Night window").AddComponent<MeshRenderer>();
			room.probe = new GameObject("Probe").AddComponent<ReflectionProbe>();
			// The night map is dark but for its top right quarter, where the wall lies at night.
			Texture2D nightMap = Filled(4, Color.black);
			// Covers x 2..3 and y 2..3 of the 4x4 map, the quarter that the Night wall offset of
			// 0.5 points to.
			nightMap.SetPixels(2, 2, 2, 2, Enumerable.Repeat(Blue, 4).ToArray(), 0);
			nightMap.Apply();
			// Day comes first, so it is the configuration that enabling applies; Night passes the
			// same lights and windows in the opposite order.
			m.configurations = new[]
			{
				Config("Day", Filled(4, Color.red), new Vector4(0.5f, 0.5f, 0f, 0f), 1f, FilledCube(Color.white), Color.white,
					room.sun, room.lamp, room.dayWindow, room.nightWindow, room),
				Config("Night", nightMap, new Vector4(0.5f, 0.5f, 0.5f, 0.5f), 3f, FilledCube(Color.black), Color.black,
					room.lamp, room.sun, room.nightWindow, room.dayWindow, room),
			};
		});
		return room;
	}

	/// <summary>
	/// wallUVs becomes the wall renderer's lightmap scale and offset (x, y scale; z, w offset):
	/// Day's (0.5, 0.5, 0, 0) maps the wall to the bottom left quarter, and Night's (0.5, 0.5, 0.5,
	/// 0.5) maps it to the top right. probe becomes the d00 coefficient.
	/// </summary>
	static LightmapConfig Config(string name, Texture2D map, Vector4 wallUVs, float probe, Cubemap cube, Color sky,
		Light on, Light off, Renderer show, Renderer hide, Room room)
	{
		// The skybox's front texture is a 2x2 fill of the sky colour, so a blend shows in any of
		// its pixels.
		Material skybox = new Material(Shader.Find("Skybox/6 Sided")) { name = name + " sky" };
		skybox.SetTexture("_FrontTex", Filled(2, sky));
		return new LightmapConfig
		{
			name = name,
			skybox = skybox,
			farLightmaps = new[] { map },
			lightmapCoords = new[] { new LightmapCoords { renderer = room.wall, index = 0, UVs = wallUVs } },
			probesCoeff = new[] { new SH2 { d00 = probe } },
			reflectionProbes = new[] { room.probe },
			reflectionProbesBakedTextures = new[] { cube },
			lightsToPowerOn = new[] { on },
			lightsToPowerOff = new[] { off },
			objectsToEnable = new[] { show },
			objectsToDisable = new[] { hide },
		};
	}

	[Fact]
	public void SwitchingAppliesEveryPartOfTheNamedConfiguration()
	{
		Room room = MakeRoom();
		// Enabling applies the first configuration.
		Assert.Equal(Color.red, LightmapSettings.lightmaps[0].lightmapColor.GetPixel(0, 0));
		Assert.True(room.sun.enabled && !room.lamp.enabled);

		room.magic.SwitchConfig("Night");
		LightmapConfig night = room.magic.configurations[1];
		Assert.Same(night.farLightmaps[0], LightmapSettings.lightmaps[0].lightmapColor);
		Assert.Equal(3f, LightmapSettings.lightProbes.bakedProbes[0][0, 0]);
		Assert.Same(night.reflectionProbesBakedTextures[0], room.probe.bakedTexture);
		Assert.Same(night.skybox, RenderSettings.skybox);
		Assert.True(room.lamp.enabled && !room.sun.enabled);
		Assert.True(room.nightWindow.enabled && !room.dayWindow.enabled);
		Assert.Equal(new Vector4(0.5f, 0.5f, 0.5f, 0.5f), room.wall.lightmapScaleOffset);
		Assert.Equal(LightmapMagic.LightmapState.Normal, room.magic.State);

		// A name no configuration has changes nothing.
		room.magic.SwitchConfig("Dusk");
		Assert.Same(night.skybox, RenderSettings.skybox);
		Assert.True(room.lamp.enabled);
		AssertNoErrors();
	}

	[Fact]
	public void BlendingMixesTheContinuousPartsAndFadingEndsOnTheSecond()
	{
		Room room = MakeRoom();
		// Worked at t = 0.25, each value is 0.75 of Day plus 0.25 of Night. Pixel (0, 0) is red
		// against black, giving 0.75 red. Pixel (3, 3) is red against Blue, giving (0.75, 0,
		// 0.25). The probe gives 0.75·1 + 0.25·3 = 1.5, and the white-versus-black cubemaps and
		// skies give 0.75.
		room.magic.BlendConfigs("Day", "Night", 0.25f);
		Assert.Equal(LightmapMagic.LightmapState.Blended, room.magic.State);
		Assert.Equal(new Color(0.75f, 0f, 0f, 1f), LightmapSettings.lightmaps[0].lightmapColor.GetPixel(0, 0));
		Assert.Equal(new Color(0.75f, 0f, 0.25f, 1f), LightmapSettings.lightmaps[0].lightmapColor.GetPixel(3, 3));
		Assert.Equal(1.5f, LightmapSettings.lightProbes.bakedProbes[0][0, 0], 4);
		Assert.Equal(0.75f, ((Cubemap)room.probe.bakedTexture).GetPixels(CubemapFace.NegativeZ, 0)[0].g, 4);
		Assert.Equal(0.75f, ((Texture2D)RenderSettings.skybox.GetTexture("_FrontTex")).GetPixel(1, 1).b, 4);
		// Lights and renderers snap to the nearer configuration.
		Assert.True(room.sun.enabled && room.dayWindow.enabled);

		// Over one second, red falls from 1 to 0, so it is about 0.5 halfway; by 1.1 s it is below
		// 0.05, and the lights and windows show Night.
		room.magic.FadeFromTo("Day", "Night", 1f);
		Seconds(0.5f);
		Assert.InRange(LightmapSettings.lightmaps[0].lightmapColor.GetPixel(0, 0).r, 0.45f, 0.55f);
		Seconds(0.6f);
		Assert.True(LightmapSettings.lightmaps[0].lightmapColor.GetPixel(0, 0).r < 0.05f);
		Assert.True(room.lamp.enabled && !room.sun.enabled && room.nightWindow.enabled);
		AssertNoErrors();
	}

	[Fact]
	public void PatchingCopiesOneRenderersRegionFromTheOtherConfiguration()
	{
		Room room = MakeRoom();
		// The day map is kept to show that the patch was written into another texture, not into
		// the configuration's own map.
		Texture2D dayMap = room.magic.configurations[0].farLightmaps[0];
		room.magic.PatchRendererWithConfig(room.wall, "Night");

		Texture2D patched = LightmapSettings.lightmaps[0].lightmapColor;
		Assert.Equal(LightmapMagic.LightmapState.Patched, room.magic.State);
		// The wall's quarter (bottom left by day) now holds its night pixels; the rest and the day map are as they were.
		Assert.Equal(Blue, patched.GetPixel(1, 1));
		Assert.Equal(Color.red, patched.GetPixel(2, 2));
		Assert.Equal(Color.red, dayMap.GetPixel(1, 1));

		// A renderer the configuration doesn't know is skipped with a warning.
		room.magic.PatchRendererWithConfig(room.dayWindow, "Night");
		Assert.Contains("[Warning] Renderer Day window not found in configuration Night", EngineHost.Log);

		// Switching undoes the patch.
		room.magic.SwitchConfig("Day");
		// After the switch, the active lightmap is the Day configuration's own texture again.
		Assert.Same(dayMap, LightmapSettings.lightmaps[0].lightmapColor);
		AssertNoErrors();
	}
}
