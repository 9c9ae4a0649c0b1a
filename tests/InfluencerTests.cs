/*
 * Checks how audio influencers combine factors from several scripts onto one AudioSource and its
 * low-pass filter. Each script's factor multiplies the base setting the influencer captured from
 * the source. Layered floats blend each opacity layer over the running result, in the order the
 * layers were first set. A bool influencer takes the other value as soon as any influence differs
 * from its default. Interpolation fades one factor over time, and the suppression sphere drives
 * volume and pitch factors from distance curves while a collider is inside.
 */
using System.Collections.Generic;
using Station.Audio;
using UnityEngine;
using Xunit;

public class InfluencerTests : SceneTest
{
	/// <summary>A source at a position with an influencer (and low-pass filter) on it, its settings taken as the base.</summary>
	static AudioSourceInfluencer Influenced(string name, Vector3 position, float volume = 0.8f)
	{
		return Make<AudioSourceInfluencer>(name, i =>
		{
			i.transform.position = position;
			AudioSource source = AudioRig.Source(i.gameObject);
			source.volume = volume;
			source.spatialBlend = 1f;
			Rigs.Set(i, "audioSource", source);
			Rigs.Set(i, "lowPassFilter", i.gameObject.AddComponent<AudioLowPassFilter>());
		});
	}

	[Fact]
	public void ScriptsFactorsCombineIntoTheSourcesSettings()
	{
		AudioSourceInfluencer influencer = Influenced("Radio", Vector3.zero);
		AudioSource source = influencer;
		AudioSourceInfluenceComponent quieter = Make<AudioSourceInfluenceComponent>("Quieter", c =>
		{
			Rigs.Set(c, "audioSourceInfluencer", influencer);
			Rigs.Set(c, "volume", 0.5f);
			Rigs.Set(c, "pitch", 1.2f);
			Rigs.Set(c, "spatialBlend", 1f);
			Rigs.Set(c, "reverbZoneMix", 1f);
			Rigs.Set(c, "dopplerLevel", 1f);
			Rigs.Set(c, "spread", 1f);
		});
		AudioSourceInfluenceComponent muffled = Make<AudioSourceInfluenceComponent>("Muffled", c =>
		{
			Rigs.Set(c, "audioSourceInfluencer", influencer);
			Rigs.Set(c, "updateEveryFrame", true);
			foreach (string factor in new[] { "volume", "pitch", "spatialBlend", "reverbZoneMix", "dopplerLevel", "spread" })
				Rigs.Set(c, factor, 0.5f);
		});
		// Settings other than volume, pitch and mute change at once; those three once a frame.
		Assert.Equal(0.5f, source.spatialBlend);
		Assert.Equal(0.8f, source.volume);
		Frames(1);
		// Volume is 0.8 × 0.5 × 0.5 = 0.2; pitch starts from the AudioSource default of 1, giving
		// 1 × 1.2 × 0.5 = 0.6.
		Assert.Equal(0.2f, source.volume, 5);
		Assert.Equal(0.6f, source.pitch, 5);

		quieter.Mute = true;
		influencer.cutoffFrequency.SetInfluence(muffled, 0.1f);
		// The cutoff changes at once, like the settings that are not updated per frame: a factor
		// of 0.1 gives 500, which puts the filter's base cutoff at 5000.
		Assert.Equal(500f, influencer.GetComponent<AudioLowPassFilter>().cutoffFrequency);
		Frames(1);
		// Quieter's mute alone is enough to mute the source, although Muffled never sets Mute.
		Assert.True(source.mute);
		influencer.mute.RemoveInfluence(quieter);
		influencer.volume.RemoveInfluence(quieter);
		Frames(1);
		Assert.False(source.mute);
		// With Quieter's 0.5 removed, only Muffled's factor is left: 0.8 × 0.5 = 0.4.
		Assert.Equal(0.4f, source.volume, 5);
		AssertNoErrors();
	}

	[Fact]
	public void LayersBlendInOrderOverTheDefaultAndBoolsFlipWhenAnyDiffers()
	{
		List<float> pushed = new List<float>();
		LayeredFloatInfluencer layers = new LayeredFloatInfluencer(0f, v => pushed.Add(v.value));
		MonoBehaviour a = Make<SoundZone>("A"), b = Make<SoundZone>("B");
		layers.SetInfluence(a, new OpacityLayer<float>(10f, 0.5f));
		layers.SetInfluence(b, new OpacityLayer<float>(20f, 0.5f));
		layers.SetInfluence(a, new OpacityLayer<float>(10f, 1f));
		layers.RemoveInfluence(b);
		layers.RemoveInfluence(a);
		// Each change pushes the blended value. Layer a at half opacity gives 0 + (10 − 0) × 0.5 =
		// 5, and b over it gives 5 + (20 − 5) × 0.5 = 12.5. Raising a to full opacity keeps its
		// place below b, giving 10 + (20 − 10) × 0.5 = 15. Dropping b leaves 10, and dropping a
		// falls back to the default 0.
		Assert.Equal(new[] { 5f, 12.5f, 15f, 10f, 0f }, pushed);

		List<bool> flags = new List<bool>();
		BoolInfluencer open = new BoolInfluencer(flags.Add, true);
		open.SetInfluence(a, true);
		open.SetInfluence(b, false);
		open.RemoveInfluence(b);
		// With a default of true, a's true leaves the value true, b's false flips it, and removing
		// b flips it back.
		Assert.Equal(new[] { true, false, true }, flags);
	}

	[Fact]
	public void InterpolationFadesAFactorOverItsDuration()
	{
		AudioSourceInfluencer engine = Influenced("Engine", Vector3.zero);
		// After the influence key come a duration of 1 s, a start factor of 0 and an end factor of
		// 1, so halfway through the volume is near 0.8 × 0.5 = 0.4.
		InterpolateInfluenceFloat powerUp = new InterpolateInfluenceFloat(engine.volume, engine, 1f, 0f, 1f);
		powerUp.StartInterpolating();
		Seconds(0.5f);
		Assert.Equal(0.4f, ((AudioSource)engine).volume, 1);
		Assert.True(powerUp.IsRunning);
		Seconds(0.6f);
		Assert.Equal(0.8f, ((AudioSource)engine).volume, 5);
		Assert.False(powerUp.IsRunning);

		// With no duration it jumps to the end.
		new InterpolateInfluenceFloat(engine.volume, engine, 0f, 1f, 0.25f).StartInterpolating();
		Frames(1);
		// Both interpolations influence through engine, so the new one replaces the finished
		// factor; a zero duration applies its end factor of 0.25 at once: 0.8 × 0.25 = 0.2.
		Assert.Equal(0.2f, ((AudioSource)engine).volume, 5);
	}

	[Fact]
	public void SuppressionSphereScalesVolumeAndPitchByTheirCurvesWhileASourceIsInside()
	{
		AudioSourceInfluencer inside = Influenced("Inside", new Vector3(3f, 0f, 0f), 1f);
		AudioSourceInfluencer outside = Influenced("Outside", new Vector3(9f, 0f, 0f), 1f);
		Collider carried = inside.gameObject.AddComponent<SphereCollider>();
		SoundSuppressionSphere sphere = Make<SoundSuppressionSphere>("Quiet", s =>
		{
			Rigs.Set(s, "fadeDistance", new MinMax(1f, 5f));
			Rigs.Set(s, "volumeAdjustment", AnimationCurve.Linear(0f, 0.2f, 1f, 1f));
			Rigs.Set(s, "pitchAdjustment", AnimationCurve.Linear(0f, 0.9f, 1f, 1f));
		});
		sphere.SendMessage("OnTriggerEnter", carried);
		Frames(2);
		// Inside sits 3 units from the sphere's centre. With the fade running from 1 to 5, that is
		// (3 − 1) / (5 − 1) = 0.5 along the curves, so volume is 0.2 + 0.8 × 0.5 = 0.6 and pitch
		// is 0.9 + 0.1 × 0.5 = 0.95.
		Assert.Equal(0.6f, ((AudioSource)inside).volume, 3);
		Assert.Equal(0.95f, ((AudioSource)inside).pitch, 3);
		// Outside never entered the trigger, so it keeps its base volume.
		Assert.Equal(1f, ((AudioSource)outside).volume);

		sphere.SendMessage("OnTriggerExit", carried);
		Frames(2);
		Assert.Equal(1f, ((AudioSource)inside).volume);
		Assert.Equal(1f, ((AudioSource)inside).pitch);
		// Once nothing is inside any more, the sphere turns itself off.
		Assert.False(sphere.enabled);
	}
}
