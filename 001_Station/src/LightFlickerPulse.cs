using UnityEngine;

/// <summary>
/// While enabled, pulses the intensity of the Light on this object down and back up again; when
/// disabled, puts the intensity back to what it was.
/// </summary>
[RequireComponent(typeof(Light))]
public class LightFlickerPulse : MonoBehaviour
{
    /// <summary>
    /// The object of the pulse marked as the Silas door light, which UniqueARCardFunction switches
    /// off once the power is back.
    /// </summary>
    public static GameObject silasDoorLight;

    [SerializeField] bool isSilasDoorLight;
    [SerializeField] float pulsesPerSecond = 1f;
    /// <summary>
    /// The dimmest point of a pulse, as a share of the light's own intensity.
    /// </summary>
    [SerializeField, Range(0f, 1f)] float lowestIntensity = 0.2f;

    Light pulsedLight;
    float fullIntensity;
    float startTime;

    void Awake()
    {
        pulsedLight = GetComponent<Light>();
        if (isSilasDoorLight)
        {
            silasDoorLight = gameObject;
        }
    }

    void OnEnable()
    {
        fullIntensity = pulsedLight.intensity;
        startTime = Time.time;
    }

    void Update()
    {
        // 0 at full brightness, 1 at the dimmest point, half a pulse later.
        float dim = Mathf.PingPong((Time.time - startTime) * pulsesPerSecond * 2f, 1f);
        pulsedLight.intensity = Mathf.Lerp(fullIntensity, fullIntensity * lowestIntensity, dim);
    }

    void OnDisable()
    {
        pulsedLight.intensity = fullIntensity;
    }
}
