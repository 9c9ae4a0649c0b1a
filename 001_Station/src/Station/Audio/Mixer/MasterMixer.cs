/*
 * Routes audio state into a Unity AudioMixer. MasterMixer is a serialized plain class whose Awake
 * must run first: it publishes itself as a static singleton, builds the priority stack of snapshot
 * configurations and wakes the reverb system. Callers push or drop MixerConfigurations per owner,
 * and the configuration the priority influencer hands to SetMixer is transitioned to. Exposed
 * mixer parameters are wrapped on first request in layered float influencers whose combined value
 * is written back with SetFloat, and ExsposedPropertyValue fades one such influence in or out over
 * time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

using Station.Audio.Reverb;

namespace Station.Audio.Mixer
{
/// <summary>
/// Serialized description of a value to push into one exposed parameter; the interpolator is
/// created lazily and kept so later calls can reverse a fade midway.
/// </summary>
[System.Serializable]
internal struct ExsposedPropertyValue
{
    [SerializeField]
    public string propertyName;
    [SerializeField]
    public float targetValue;
    [SerializeField]
    public float interpolationTime;
    private InterpolateInfluenceLayerOpacity<float> interpolator;

    void RemoveInfluence()
    {
        interpolator.RemoveInfluence();
    }

    /// <summary>
    /// onOff true fades the layer holding targetValue in, false fades it out. Does nothing if the
    /// parameter isn't exposed or no AudioController exists.
    /// </summary>
    public void StartInterpolating(MonoBehaviour behaviorSettingTheValue, bool onOff)
    {
        LayeredFloatInfluencer influencer = MasterMixer.GetExsposedInfluencer(propertyName);

        if(influencer != null && AudioController.TheAudioController != null)
        {
            OpacityLayer<float> ignoreLayer = new OpacityLayer<float>(0, onOff ? 0 : 1),
                activeLayer = new OpacityLayer<float>(0, onOff ? 1 : 0);
            if(interpolator == null)
            {
                interpolator = new InterpolateInfluenceLayerOpacity<float>(targetValue, influencer, behaviorSettingTheValue, interpolationTime,
                    ignoreLayer, activeLayer, null, true);
            }
            else
            {
                // On a repeat call the duration is scaled by the remaining distance: with
                // interpolationTime 2 and current opacity 0.25, fading in takes 0.75 × 2 = 1.5 s
                // and fading out 0.25 × 2 = 0.5 s.
                float newInterpolationTime;
                if(onOff)
                {
                    newInterpolationTime = 1 - interpolator.GetCurrentValue.opacity;
                }
                else
                {
                    newInterpolationTime = interpolator.GetCurrentValue.opacity;
                }
                newInterpolationTime *= interpolationTime;
                // Only a fade-out removes the influence when it completes; a fade-in clears that
                // callback so an interrupted fade-out won't remove it.
                if(onOff)
                {
                    interpolator.executeWhenFinished = null;
                }
                else
                {
                    interpolator.executeWhenFinished = RemoveInfluence;
                }
                interpolator.SetValues(newInterpolationTime, interpolator.GetCurrentValue, activeLayer);
            }
            interpolator.StartInterpolating();
            
        }
    }
}

[System.Serializable]
public class MasterMixer
{
    [SerializeField]
    private AudioMixer mixer;
    [SerializeField]
    private MixerConfiguration defaultMixerConfig;
    [SerializeField]
    private ReverbSystem theReverbSystem;

    /// <summary>
    /// Statics shared by every caller; they stay null until Awake runs, so the static methods
    /// depend on it.
    /// </summary>
    private static PriorityInfluencer<MixerConfiguration> mixerConfigs;
    private static MixerConfiguration currentConfig;
    private static MasterMixer master;

    private List<TitledObject<LayeredFloatInfluencer>> exsposedMixerInfluencers;
    private List<OpacityLayerReciever> exsposedValueReciever;

    public static AudioMixer theAudioMixer
    {
        get
        {
            if (master != null)
            {
                return master.mixer;
            }
            else
            {
                return null;
            }
        }
    }

    public ReverbSystem TheReverbSystem
    {
        get
        {
            return theReverbSystem;
        }
    }

    public void Awake()
    {
        master = this;
        mixerConfigs = new PriorityInfluencer<MixerConfiguration>(defaultMixerConfig, SetMixer, 32);
        exsposedMixerInfluencers = new List<TitledObject<LayeredFloatInfluencer>>(32);
        exsposedValueReciever = new List<OpacityLayerReciever>(32);

        if(theReverbSystem != null)
        {
            theReverbSystem.Awake();
        }
    }

    private static void SetMixer(Priority<MixerConfiguration> config)
    {
        // Empty configurations and a missing mixer leave the current snapshot blend untouched.
        if(!config.value.IsMixerEmpty && master.mixer != null)
        {
            currentConfig = config.value;
            master.mixer.TransitionToSnapshots(currentConfig.snapshots, currentConfig.weights, currentConfig.interpolationTime);
        }
    }

    public static void AddMixerConfig(MonoBehaviour owner, MixerConfiguration configuration, ulong priority)
    {
        // Empty configurations are dropped here rather than stored; entries are keyed by owner,
        // and RemoveMixerConfig takes the same owner.
        if(configuration.IsMixerEmpty)
        {
            return;
        }
        mixerConfigs.SetInfluence(owner, new Priority<MixerConfiguration>(priority, configuration));
    }

    public static void RemoveMixerConfig(MonoBehaviour owner)
    {
        mixerConfigs.RemoveInfluence(owner);
    }

    #region Exsposed Influencers

    /// <summary>
    /// Returns the cached influencer for a name, or creates one if the mixer exposes that
    /// parameter; returns null with no master, no mixer, or an unknown name.
    /// </summary>
    public static LayeredFloatInfluencer GetExsposedInfluencer(string propertyName)
    {
        if(master != null)
        {
            foreach (TitledObject<LayeredFloatInfluencer> influencer in master.exsposedMixerInfluencers)
            {
                if(influencer == propertyName)
                {
                    return influencer.value;
                }
            }

            if(master.mixer != null)
            {
                float unused;
                // GetFloat doubles as the existence check, and its output seeds the new influencer
                // so it starts at the mixer's current value.
                bool valid = master.mixer.GetFloat(propertyName, out unused);
                if(valid)
                {
                    // The receiver is kept in a list alongside the influencer and writes the
                    // combined layer value back to the mixer under the same name.
                    OpacityLayerReciever reciever = new OpacityLayerReciever(propertyName);
                    master.exsposedValueReciever.Add(reciever);
                    LayeredFloatInfluencer newInfluencer = new LayeredFloatInfluencer(unused, reciever.SetValue, initialInfluenceCapacity: 3);

                    master.exsposedMixerInfluencers.Add(new TitledObject<LayeredFloatInfluencer>(propertyName, newInfluencer));
                    return newInfluencer;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Bridges a LayeredFloatInfluencer's output to one exposed mixer parameter through the static
    /// master.
    /// </summary>
    private class OpacityLayerReciever
    {
        public string propertyName;

        public OpacityLayerReciever(string propertyName)
        {
            this.propertyName = propertyName;
        }

        public void SetValue(OpacityLayer<float> total)
        {
            MasterMixer.master.mixer.SetFloat(propertyName, total.value);
        }
    }

    #endregion
}

[System.Serializable]
public struct MixerConfiguration
{
    public float interpolationTime;

    public AudioMixerSnapshot[] snapshots;
    public float[] weights;

    /// <summary>
    /// True when either array is null or empty, so such a configuration is never applied or stored.
    /// </summary>
    public bool IsMixerEmpty
    {
        get
        {
            return weights == null || weights.Length == 0 
                || snapshots == null || snapshots.Length == 0;
        }
    }
}

[System.Serializable]
public struct MixerFloatValue
{
    [SerializeField]
    public string name;

    [SerializeField]
    public float value;

    public MixerFloatValue(string name, float value = 0)
    {
        this.name = name;
        this.value = value;
    }

    /// <summary>
    /// Both return AudioMixer's success flag, which is false when the name isn't an exposed
    /// parameter.
    /// </summary>
    public bool SetValue(AudioMixer mixer)
    {
        return mixer.SetFloat(name, value);
    }

    public bool GetValue(AudioMixer mixer, out float value)
    {
        return mixer.GetFloat(name, out value);
    }
}
}
