/*
 * Tests for sound occlusion with four setups. NicksAudioObstruction casts against a wall layer and
 * lowers its EQ gain and volume. AudioOcclusionVolumes and a DynamicVolume drive the occlusion
 * effects of AudioSourceInfluencer sources. A wall moved to the layer named "BlocksSound" pauses
 * the sources listed on an OcclusionVolume. AudioManager can switch obstruction off. The layout is
 * the same throughout: the listener at the origin, sources about ten units away along x, and the
 * wall or box halfway between.
 */
using System.Linq;
using System.Reflection;
using Station.Audio;
using Station.Audio.Occlusion;
using UnityEngine;
using Xunit;

public class OcclusionTests : SceneTest
{
	/// <summary>
	/// The wall's layer, also used to build the obstruction's mask as 1 &lt;&lt; 8.
	/// </summary>
	const int WallLayer = 8;

	/// <summary>A wall on the wall layer: a 1 × 4 × 4 box at x = 5, between the player at the origin and sources at x = 10.</summary>
	static BoxCollider Wall()
	{
		// Centred at (5, 1, 0) with size 1 × 4 × 4, the box covers x 4.5–5.5, y -1–3 and z -2–2.
		// That crosses the straight line from the origin to (10, 1, 0).
		GameObject wall = new GameObject("Wall") { layer = WallLayer };
		wall.transform.position = new Vector3(5f, 1f, 0f);
		BoxCollider box = wall.AddComponent<BoxCollider>();
		box.size = new Vector3(1f, 4f, 4f);
		return box;
	}

	/// <summary>The energy of a 12 kHz tone after the filter, as the audio thread would hand it a stereo buffer.</summary>
	static float FilteredEnergy(VariousFilters filter)
	{
		// The buffer is interleaved stereo: i / 2 is integer division, so both channels get the
		// same sample. The phase step is 2π × 12000 / 48000 = π/2 per frame, a period of four
		// frames.
		float[] buffer = Enumerable.Range(0, 16384).Select(i => Mathf.Sin(i / 2 * 2f * Mathf.PI * 12000f / 48000f)).ToArray();
		// The private audio callback is reached by reflection, with a channel count of 2 to match
		// the buffer.
		typeof(VariousFilters).GetMethod("OnAudioFilterRead", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(filter, new object[] { buffer, 2 });
		// Only the last 4096 samples are averaged, after the filter's state has had time to
		// settle. The mean of the squares is the energy.
		return buffer.Skip(12288).Average(v => v * v);
	}

	[Fact]
	public void WallBetweenSourceAndPlayerLowersItsFilterAndVolumeUntilItIsGone()
	{
		// A fixed seed makes any randomness in the obstruction repeat from run to run.
		Random.InitState(5);
		CharacterController player = AudioRig.PlayerCollider(Vector3.zero) as CharacterController;
		Make<AudioManager>("AudioManager", m => Rigs.Set(m, "Playerinfo", player));
		NicksAudioObstruction obstruction = Make<NicksAudioObstruction>("Generator", o =>
		{
			o.transform.position = new Vector3(10f, 1f, 0f);
			// The listener is 10 units away, inside the 30-unit maxDistance, so the obstruction
			// stays active.
			o.GetComponent<AudioSource>().maxDistance = 30f;
			Rigs.Set(o, "TheLayer", (LayerMask)(1 << WallLayer));
		});
		// Eight seconds lets the gain and volume settle before the clear reference values are
		// read.
		Seconds(8f);
		float clearGain = (float)obstruction.EQ.Gain, clearEnergy = FilteredEnergy(obstruction.EQ);
		Assert.True(obstruction.EQ.vol > 0.95f);

		BoxCollider wall = Wall();
		Seconds(8f);
		// With the wall in place the gain must drop by more than 15, the volume fall below 0.4,
		// and the filtered energy fall under 1 % of the clear value.
		Assert.True(obstruction.EQ.Gain < clearGain - 15.0);
		Assert.True(obstruction.EQ.vol < 0.4f);
		Assert.True(FilteredEnergy(obstruction.EQ) < clearEnergy / 100f);

		Object.Destroy(wall.gameObject);
		Seconds(10f);
		// Ten seconds after the wall is destroyed, everything is back near its clear value: gain
		// within 1, volume above 0.95, and at least 80 % of the energy.
		Assert.True(obstruction.EQ.Gain > clearGain - 1.0);
		Assert.True(obstruction.EQ.vol > 0.95f);
		Assert.True(FilteredEnergy(obstruction.EQ) > clearEnergy * 0.8f);
		AssertNoErrors();
	}

	/// <summary>A source with an influencer (and low-pass filter) and an occlusion effect, detected as given.</summary>
	static AudioSourceInfluencer Occluded<TEffect>(string name, Vector3 position, OcclusionDetectionTypes detection) where TEffect : OcclusionEffect
	{
		// The private audioSource and lowPassFilter fields are set directly. The chosen effect
		// component is added last, after the detection type.
		return Make<AudioSourceInfluencer>(name, i =>
		{
			i.transform.position = position;
			Rigs.Set(i, "audioSource", AudioRig.Source(i.gameObject));
			Rigs.Set(i, "lowPassFilter", i.gameObject.AddComponent<AudioLowPassFilter>());
			i.DetectionType = detection;
			i.gameObject.AddComponent<TEffect>();
		});
	}

	static AudioOcclusionBox Box(Vector3 position, AudioObstruction.ObstructionWallType type)
	{
		// A 1 × 4 × 4 box with no rotation, at the given position, on layer 1.
		AudioOcclusionBox box = new AudioOcclusionBox(position, Vector3.zero, new Vector3(1f, 4f, 4f), new Station.Audio.Occlusion.OcclusionVolume(type));
		box.layer = 1;
		return box;
	}

	[Fact]
	public void OcclusionBoxesBetweenListenerAndSourceDriveTheirEffects()
	{
		Rigs.Player(Vector3.zero);
		// A total-mute box at (0, 1, -5) lies between the listener and the Pump at (0, 1, -10) and
		// never moves.
		AudioOcclusionVolumes volumes = Make<AudioOcclusionVolumes>("Occlusion", v => v.StaticBoxes = new[] { Box(new Vector3(0f, 1f, -5f), AudioObstruction.ObstructionWallType.TotalMute) });
		volumes.gameObject.AddComponent<AudioOcclusionUpdater>();
		// The door's Normal box sits at the origin in local space. With the door at (5, 1, 0) and
		// scaled 1 × 4 × 4, it stands in the Fan's path.
		DynamicVolume door = Make<DynamicVolume>("Door", d =>
		{
			d.transform.position = new Vector3(5f, 1f, 0f);
			d.transform.localScale = new Vector3(1f, 4f, 4f);
			Rigs.Set(d, "volume", Box(Vector3.zero, AudioObstruction.ObstructionWallType.Normal));
		});
		// Set to the advanced cast without the advanced effect, a source is skipped; those after it are still worked.
		Occluded<OcclusionEffect>("Hum", new Vector3(10f, 1f, -0.5f), OcclusionDetectionTypes.AdvancedRaycast);
		AudioSourceInfluencer behindDoor = Occluded<OcclusionEffect>("Fan", new Vector3(10f, 1f, 0f), OcclusionDetectionTypes.SimpleRaycast);
		AudioSourceInfluencer behindWall = Occluded<OcclusionEffect>("Pump", new Vector3(0f, 1f, -10f), OcclusionDetectionTypes.SimpleRaycast);
		AudioSourceInfluencer jittered = Occluded<AdvancedOcclusionEffect>("Vent", new Vector3(10f, 1f, 0.5f), OcclusionDetectionTypes.AdvancedRaycast);
		// The influencers are assigned straight to AudioSource variables, so they convert
		// implicitly.
		AudioSource fan = behindDoor, pump = behindWall;

		Seconds(1.5f);
		Assert.Equal(0.1f, fan.volume, 3);
		// A Normal wall is expected to drop the fan to 0.1 volume and its cutoff to 5000 × 0.0227,
		// about 113.5 Hz.
		Assert.Equal(5000f * 0.0227f, behindDoor.GetComponent<AudioLowPassFilter>().cutoffFrequency, 0);
		Assert.True(pump.mute);
		// The Vent uses the advanced effect, and its percent must rise above zero.
		Assert.True(jittered.OcclusionEffect.CurrentPercent > 0f);

		// Moving the door to z = 20 clears the fan's path, so its volume and cutoff go back to 1
		// and 5000. The static box keeps the pump muted.
		door.transform.position = new Vector3(5f, 1f, 20f);
		Seconds(1.5f);
		Assert.Equal(1f, fan.volume, 3);
		Assert.Equal(5000f, behindDoor.GetComponent<AudioLowPassFilter>().cutoffFrequency, 0);
		Assert.True(pump.mute);
		AssertNoErrors();
	}

	[Fact]
	public void ObstructionIsOffWhenTheManagerSwitchesItOffOrThePlayerIsOutOfRange()
	{
		CharacterController player = AudioRig.PlayerCollider(Vector3.zero) as CharacterController;
		NicksAudioObstruction near = null, far = null;
		EngineHost.Build(() =>
		{
			// Near sits at the listener's position with volume 0.7 and is the only object listed
			// in the manager's AudioObject.
			near = new GameObject("Near").AddComponent<NicksAudioObstruction>();
			near.GetComponent<AudioSource>().volume = 0.7f;
			far = new GameObject("Far").AddComponent<NicksAudioObstruction>();
			// Far is 100 units away, beyond its 30-unit maxDistance.
			far.transform.position = new Vector3(100f, 0f, 0f);
			far.GetComponent<AudioSource>().maxDistance = 30f;
			AudioManager manager = new GameObject("AudioManager").AddComponent<AudioManager>();
			Rigs.Set(manager, "Playerinfo", player);
			Rigs.Set(manager, "AudioObject", new[] { near.gameObject });
			manager.EnableAudioObstruction = false;
		});
		Frames(3);
		// With obstruction switched off on the manager, the listed source turns itself and its EQ
		// off and keeps its own volume.
		Assert.False(near.enabled || near.EQ.enabled);
		Assert.Equal(0.7f, near.Source.volume);
		Assert.True(far.enabled);
		// Far stays enabled, but out of range its EQ is off.
		Assert.False(far.EQ.enabled);
	}

	[Fact]
	public void SoundBlockingWallPausesItsSourcesWhileBetweenCameraAndSource()
	{
		// The wall only blocks once it is moved onto this named layer.
		EngineHost.SetLayerName(9, "BlocksSound");
		Rigs.Player(Vector3.zero);
		AudioSource radio = AudioRig.Source("Radio", new Vector3(10f, 1f, 0f));
		radio.clip = AudioRig.Clip("static", 1f);
		radio.loop = true;
		radio.Play();
		// The null entry in occludingSources must be passed over without an error.
		Make<Station.Audio.OcclusionVolume>("Blocking", o => Rigs.Set(o, "occludingSources", new[] { radio, null }));
		BoxCollider wall = Wall();
		Frames(1);
		// On the default layer the wall doesn't pause the radio.
		Assert.True(radio.isPlaying);

		wall.gameObject.layer = 9;
		Frames(1);
		// One frame after the wall joins the layer, the radio is paused. Two frames after the wall
		// is destroyed, it plays again.
		Assert.False(radio.isPlaying);
		Object.Destroy(wall.gameObject);
		Frames(2);
		Assert.True(radio.isPlaying);
		AssertNoErrors();
	}
}
