/*
 * Tests the small visual helpers one at a time. Each test builds a helper with Make, setting its
 * fields inside the callback, and then advances time. It uses Frames or Seconds, or
 * EngineHost.RunFrame with a fixed step where exact timing matters, and checks the resulting
 * transform, color, light or text. Child builds child objects under a helper, and Near compares
 * direction and position vectors with a tolerance.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The small visual helpers, each animating what it names frame by frame.</summary>
public class VisualHelperTests : SceneTest
{
	/// <summary>
	/// Passing false keeps the local transform, so the child sits at its parent's origin.
	/// </summary>
	static T Child<T>(Component parent, string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Compares the length of the difference vector rather than each component, with a default
	/// tolerance of 0.001.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
	{
		Assert.True((expected - actual).magnitude < tolerance, "expected " + expected + ", got " + actual);
	}

	[Fact]
	public void CanvasAlphaChildrenTintsEveryGraphicBelowItByTheMasterValues()
	{
		Image image = null;
		Text label = null;
		GameObject bare = null;
		CanvasAlphaChildren group = Make<CanvasAlphaChildren>("Panel", g =>
		{
			image = g.gameObject.AddComponent<Image>();
			image.color = new Color(1f, 0.5f, 0.25f, 0.8f);
			label = Child<Text>(g, "Label");
			bare = new GameObject("Spacer");
			bare.transform.SetParent(label.transform, false);
		});
		group.masterAlpha = 0.5f;
		group.masterColors = 0.5f;
		Frames(2);

		// Colors scale by masterColors and alpha by masterAlpha, so (1, 0.5, 0.25, 0.8) becomes
		// (0.5, 0.25, 0.125, 0.4). The label's grey 0.5 matches a white starting color.
		Assert.Equal(new Color(0.5f, 0.25f, 0.125f, 0.4f), image.color);
		Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 0.5f), label.color);
		// The helper added to the object without a Graphic removes itself.
		Assert.Null(bare.GetComponent<AlphaGraphic>());
		AssertNoErrors();
	}

	[Fact]
	public void CanvasFlickerTogglesItsChildrenForItsTime()
	{
		CanvasFlicker flicker = Make<CanvasFlicker>("Screen", f =>
		{
			Child<Image>(f, "A");
			Child<Image>(f, "B");
		});
		GameObject a = flicker.transform.GetChild(0).gameObject, b = flicker.transform.GetChild(1).gameObject;
		// Steps of 0.0069 s give fine timing. The ten frames before StartFlickering check that
		// nothing toggles before it is called.
		EngineHost.RunFrames(10, 0.0069f);
		flicker.StartFlickering();
		HashSet<bool> seen = new HashSet<bool>();
		// Fifty frames cover about 0.345 s, inside the flicker time. Both states must appear, and
		// the two children must always match.
		for (int i = 0; i < 50; i++)
		{
			EngineHost.RunFrame(0.0069f);
			seen.Add(a.activeSelf);
			Assert.Equal(a.activeSelf, b.activeSelf);
		}
		Assert.Equal(2, seen.Count);

		// After flickerElapsedTime (0.4 s) the children are left alone.
		EngineHost.RunFrames(10, 0.0069f);
		bool after = a.activeSelf;
		EngineHost.RunFrames(20, 0.0069f);
		Assert.Equal(after, a.activeSelf);
		AssertNoErrors();
	}

	[Fact]
	public void FadeSunFlareDrivesTheFlareBrightness()
	{
		LensFlare flare = new GameObject("Sun").AddComponent<LensFlare>();
		FadeSunFlare fade = Make<FadeSunFlare>("Fader", f => f.sunFlare = flare);
		fade.flareStrength = 0.3f;
		Frames(1);
		Assert.Equal(0.3f, flare.brightness);
	}

	[Fact]
	public void LightCookieCyclesThroughItsTexturesAtItsFrameRate()
	{
		Texture[] cookies = { new Texture2D(2, 2), new Texture2D(2, 2), new Texture2D(2, 2) };
		Light light = null;
		Make<LightCookie>("Lamp", c =>
		{
			light = c.gameObject.AddComponent<Light>();
			c.cookieBatch = cookies;
			c.fps = 20f;
		});
		List<Texture> shown = new List<Texture> { light.cookie };
		// At 20 fps, each 0.05 s frame advances exactly one texture, wrapping back to the first
		// after the third.
		for (int i = 0; i < 4; i++)
		{
			EngineHost.RunFrame(0.05f);
			shown.Add(light.cookie);
		}
		Assert.Equal(new[] { cookies[0], cookies[1], cookies[2], cookies[0], cookies[1] }, shown);
	}

	[Fact]
	public void ProximityLightIntensityFollowsThePlayersDistance()
	{
		Transform player = new GameObject("Player").transform;
		player.position = new Vector3(3f, 0f, 0f);
		Renderer glow = new GameObject("Glow").AddComponent<MeshRenderer>();
		glow.sharedMaterial = new Material(Shader.Find("Standard"));
		ProximityLightIntensity proximity = Make<ProximityLightIntensity>("Lamp", p =>
		{
			p.lightSource = p.gameObject.AddComponent<Light>();
			p.emissive = glow;
			p.playerPos = player;
			p.minIntensity = 0f;
			p.maxIntensity = 2f;
			p.minDistance = 1f;
			p.maxDistance = 5f;
		});
		// Intensity is already set before any frame. At distance 3 in the range 1 to 5, (3 − 1) /
		// 4 × 2 = 1, and at distance 4 the same formula gives 1.5, which the emission color
		// matches.
		Assert.Equal(1f, proximity.lightSource.intensity, 4);

		player.position = new Vector3(0f, 0f, 4f);
		Frames(1);
		Assert.Equal(1.5f, proximity.lightSource.intensity, 4);
		Assert.True(glow.material.IsKeywordEnabled("_EMISSION"));
		Assert.Equal(Color.white * 1.5f, glow.material.GetColor("_EmissionColor"));

		// Outside the range the last value stays.
		player.position = new Vector3(0f, 0f, 8f);
		Frames(1);
		Assert.Equal(1.5f, proximity.lightSource.intensity, 4);
		AssertNoErrors();
	}

	[Fact]
	public void GalaxyFlybySpawnsItsGalaxiesAndRecyclesThemAtTheSpawnPoint()
	{
		GalaxyFlyby flyby = Make<GalaxyFlyby>("Flyby", f =>
		{
			// With three galaxies moving at −20 in z and a life distance of −5, the lowest z seen
			// over 180 frames shows whether they are recycled.
			f.maxGalaxies = 3;
			f.MinSpawnTime = 0.2f;
			f.velocity = new Vector3(0f, 0f, -20f);
			f.lifeDistance = -5f;
			f.galaxyMat = new ProceduralMaterial(Shader.Find("Substance"));
			f.mesh = new Mesh();
		});
		float lowest = 0f;
		for (int i = 0; i < 180; i++)
		{
			Frames(1);
			foreach (Transform galaxy in flyby.transform)
				lowest = Mathf.Min(lowest, galaxy.position.z);
		}

		Transform[] galaxies = flyby.transform.Cast<Transform>().ToArray();
		Assert.Equal(3, galaxies.Length);
		// Each has its own material with its own seed.
		Material[] materials = galaxies.Select(g => g.GetComponent<MeshRenderer>().sharedMaterial).ToArray();
		// Each galaxy gets a material of its own, distinct from the shared template.
		Assert.Equal(3, materials.Distinct().Count());
		Assert.All(materials, m => Assert.NotEqual(flyby.galaxyMat, m));
		// 3 s at 20 units a second would take one to z = -60; recycled, none goes far past the life distance.
		Assert.InRange(lowest, -20f, -5f);
		AssertNoErrors();
	}

	[Fact]
	public void ObjectRotationSpinsAtItsVelocity()
	{
		ObjectRotation spin = Make<ObjectRotation>("Prop", r => r.velocityY = 90f);
		Seconds(0.5f);
		// 90 degrees a second for 0.5 s gives 45 degrees.
		Assert.Equal(45f, spin.transform.eulerAngles.y, 2);
	}

	[Fact]
	public void OffsetAnimStartsTheTankClipAtARandomTime()
	{
		Animation animation = null;
		Make<Offset_Anim>("Tank", o => animation = o.gameObject.AddComponent<Animation>());
		Assert.Equal(new[] { "Sampler_tank" }, animation.PlayedStates);
		Assert.InRange(animation["Sampler_tank"].time, 0f, 7f);
	}

	[Fact]
	public void ParticleLookAtFacesThePlayerOrItsTarget()
	{
		Station.Player player = Rigs.Player(new Vector3(0f, 0f, 5f));
		Transform target = new GameObject("Target").transform;
		target.position = new Vector3(-5f, 0f, 0f);
		ParticleLookAt faces = Make<ParticleLookAt>("Sprite");
		ParticleLookAt aimed = Make<ParticleLookAt>("Aimed", p => p.target = target);
		// The player at z = 5 and the target at x = −5 give forward vectors of +z and −x. Moving
		// the player to x = 5 turns the first sprite to +x.
		Near(Vector3.forward, faces.transform.forward);
		Near(-Vector3.right, aimed.transform.forward);

		player.transform.position = new Vector3(5f, 0f, 0f);
		Frames(1);
		Near(Vector3.right, faces.transform.forward);
		AssertNoErrors();
	}

	[Fact]
	public void ScaleUpGrowsToItsValueAndScaledDownTurnsOff()
	{
		// Scaled up on its own from its start, 1.7 units a second.
		ScaleUp grow = Make<ScaleUp>("Hologram", s => s.automaticScaling = true);
		grow.scaleValue = 1f;
		grow.speed = 1.7f;
		Frames(1);
		// At 1.7 units a second, full size arrives after about 0.59 s, well within the following
		// second.
		Assert.True(grow.transform.localScale.x < 0.1f);
		Seconds(1f);
		Assert.Equal(Vector3.one, grow.transform.localScale);
		Assert.True(grow.isScaled);

		// As the intro scales the hologram away.
		grow.scaleValue = 0f;
		grow.scaleDown = true;
		grow.turnOffAfter = true;
		// ScaleObject starts the shrink. With turnOffAfter set, the object deactivates once it
		// reaches zero.
		grow.ScaleObject();
		Seconds(1f);
		Assert.Equal(Vector3.zero, grow.transform.localScale);
		Assert.False(grow.gameObject.activeSelf);
		AssertNoErrors();
	}

	[Fact]
	public void RootMotionMovesTheFigureByItsAnimatorFloatsThenSettlesItDown()
	{
		Animator animator = null;
		RootMotion figure = Make<RootMotion>("Figure", r =>
		{
			animator = r.gameObject.AddComponent<Animator>();
			r.direction = Vector3.right;
			r.direction2 = Vector3.up;
			r.goDown = 0.6f;
			r.speed = 3f;
		});
		// WalkBob drives direction and WlkUpDown drives direction2, so after 0.5 s the figure is
		// near (1, 0.5, 0). After 1.5 s, x has reached 3 and y has settled at −0.28.
		animator.SetFloat("WalkBob", 2f);
		animator.SetFloat("WlkUpDown", 1f);
		Seconds(0.5f);
		Near(new Vector3(1f, 0.5f, 0f), figure.transform.position, 0.05f);

		Seconds(1f);
		Assert.Equal(-0.28f, figure.transform.position.y, 4);
		Assert.Equal(3f, figure.transform.position.x, 1);
		AssertNoErrors();
	}

	[Fact]
	public void SpeciesCounterTicksDownToItsMinimum()
	{
		Text text = null;
		SpeciesCounter counter = Make<SpeciesCounter>("Counter", c =>
		{
			text = Child<Text>(c, "Count");
			c.textBox = text;
			c.speciesCount = 110;
			c.minimumSpeciesNum = 100;
			c.minDecreaseNum = 1;
			c.maxDecreaseNum = 3;
			c.minDecreaseTime = 0.5f;
			c.maxDecreaseTime = 0.5f;
			c.declineSpeed = 1f;
		});
		Frames(1);
		// One frame already takes one or two off the starting 110.
		Assert.InRange(counter.speciesCount, 108, 109);
		Assert.Equal(counter.speciesCount.ToString(), text.text);

		Seconds(10f);
		// After ten seconds the count stops at the minimum of 100 or one below it.
		Assert.InRange(counter.speciesCount, 99, 100);
		Assert.Equal(counter.speciesCount.ToString(), text.text);
	}

	[Fact]
	public void FollowScriptKeepsItsOffsetFromTheTarget()
	{
		Transform target = new GameObject("Target").transform;
		FollowScript follower = Make<FollowScript>("Follower", f =>
		{
			// Both fields are set through Rigs.Set. The follower ends at the target plus the
			// offset: (1, 2, 3) + (0, 1, 0) = (1, 3, 3).
			Rigs.Set(f, "target", target);
			Rigs.Set(f, "offset", new Vector3(0f, 1f, 0f));
		});
		target.position = new Vector3(1f, 2f, 3f);
		Frames(1);
		Assert.Equal(new Vector3(1f, 3f, 3f), follower.transform.position);
	}

	[Fact]
	public void WorldSpaceUITurnsToItsTarget()
	{
		Transform target = new GameObject("Target").transform;
		target.position = new Vector3(10f, 0f, 0f);
		WorldSpaceUI ui = Make<WorldSpaceUI>("Panel", w => w.target = target);
		Frames(1);
		Near(Vector3.right, ui.transform.forward);
	}

	[Fact]
	public void TranslateWithPlayerOnAxisCopiesTheCameraOnOneAxisWithinTheClamp()
	{
		Station.Player player = Rigs.Player(new Vector3(5f, 0f, 7f));
		TranslateWithPlayerOnAxis mover = Make<TranslateWithPlayerOnAxis>("Rail", t =>
		{
			t.axis = Axis.X;
			t.clamp = new MinMax(-2f, 2f);
			t.transform.position = new Vector3(0f, 1f, 1f);
		});
		Frames(1);
		// The player's x of 5 is clamped to 2, while y and z keep the rail's own 1 and 1. Moving
		// the player to x = −1, inside the clamp, is copied as is.
		Assert.Equal(new Vector3(2f, 1f, 1f), mover.transform.position);

		player.transform.position = new Vector3(-1f, 0f, 0f);
		Frames(1);
		Assert.Equal(new Vector3(-1f, 1f, 1f), mover.transform.position);
	}

	[Fact]
	public void MatchChairRotationCopiesTheTargetsRotation()
	{
		Transform head = new GameObject("Head").transform;
		Transform chair = new GameObject("Chair").transform;
		Make<MatchChairRotation>("Matcher", m =>
		{
			m.targetRotation = head;
			m.adjustedRotation = chair;
		});
		head.rotation = Quaternion.Euler(0f, 30f, 0f);
		Frames(1);
		Assert.Equal(head.rotation, chair.rotation);
	}

	[Fact]
	public void CameraAimPointsTheCameraAtItsTarget()
	{
		Transform cam = new GameObject("Camera").transform;
		Transform target = new GameObject("Target").transform;
		target.position = new Vector3(0f, 5f, 5f);
		Make<CameraAim>("Aim", a =>
		{
			a.camera = cam;
			a.target = target;
		});
		Frames(1);
		// From the origin, a target at (0, 5, 5) gives a forward of (0, 1, 1) normalized.
		Near(new Vector3(0f, 1f, 1f).normalized, cam.forward);
	}
}
