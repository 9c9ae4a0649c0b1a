/*
 * Lets the player cycle a waveform's style with a left click and its effect with a right click. It
 * also keeps the waveform component enabled only while the player camera is within
 * activationDistance. Awake picks one of two modes: if a LiveWaveform is present, it keeps that
 * component's waveform for the click handlers; otherwise it holds a WaveformOptimized, and clicks
 * do nothing.
 */
using UnityEngine;
using System;
using Station.Audio.Waveform;
using Station.PlayerInterface;


/// <summary>
/// Quality of life script to switch between settings on the waveform without needing to access Unity.
/// </summary>
public class WaveformDemoToggleScript : MonoBehaviour, LeftClick, RightClick, ReactiveObject {
    private Waveform wave;
    private WaveformOptimized optimized;

    /// <summary>
    /// Set once in Awake; when true, the click handlers return early and Update toggles the
    /// optimized component.
    /// </summary>
    private bool isOptimizedScript;

    [SerializeField]
    private float activationDistance = 2.0f;

    private void Awake() {
        if (GetComponent<LiveWaveform>() != null) {
            wave = GetComponent<LiveWaveform>().waveform;
            isOptimizedScript = false;
        } else {
            optimized = GetComponent<WaveformOptimized>();
            isOptimizedScript = true;
        }
    }

    public void PlayerRightMouseButtonUp(RaycastHit hitPoint = default(RaycastHit)) {
        if (isOptimizedScript) return;
        byte index = (byte)wave.waveEffect;
        byte[] enumValues = (byte[])Enum.GetValues(typeof(Waveform.WaveformEffect));
        // Steps to the next effect by numeric index and wraps past the last value; with three
        // values, index 2 becomes 3 and resets to 0.
        index++;
        if (index >= enumValues.Length) {
            index = 0;
        }
        wave.waveEffect = (Waveform.WaveformEffect)index;
        Debug.Log(String.Format("Switched to effect {0}.", Enum.GetName(typeof(Waveform.WaveformEffect), wave.waveEffect)));

    }

    public void PlayerLeftMouseButtonUp(RaycastHit hitPoint = default(RaycastHit)) {
        if (isOptimizedScript) return;
        // Same wrap-around stepping as the right-click handler, applied to the style.
        byte index = (byte)wave.waveStyle;
        byte[] enumValues = (byte[])Enum.GetValues(typeof(Waveform.WaveformStyle));
        index++;
        if (index >= enumValues.Length) {
            index = 0;
        }
        wave.waveStyle = (Waveform.WaveformStyle)index;
        Debug.Log(String.Format("Switched to style {0}.", Enum.GetName(typeof(Waveform.WaveformStyle), wave.waveStyle)));
    }

    /// <summary>
    /// Held and press events are required by the click interfaces but do nothing here.
    /// </summary>
    public void PlayerLeftMouseButton(RaycastHit hitPoint = default(RaycastHit)) {
        
    }

    public void PlayerLeftMouseButtonDown(RaycastHit hitPoint = default(RaycastHit)) {
        
    }

    public void PlayerRightMouseButton(RaycastHit hitPoint = default(RaycastHit)) {
        
    }

    public void PlayerRightMouseButtonDown(RaycastHit hitPoint = default(RaycastHit)) {
        
    }

    private void Update() {
        if (isOptimizedScript)
        {
            // The comparison is strict, so a camera exactly activationDistance away disables the
            // component.
            optimized.enabled = Vector3.Distance(transform.position, Station.Player.Camera.transform.position) < activationDistance;
        }
        else
        {
            GetComponent<LiveWaveform>().enabled = Vector3.Distance(transform.position, Station.Player.Camera.transform.position) < activationDistance;
        }
    }
}
