/*
 * Runs the scanner effect outward from targetPos for a fixed time. It can also fade a sound in and
 * out while sliding its source from this object toward the player's camera. Scan resets the state
 * and restarts the ScanningEffect coroutine. Each frame, that coroutine advances the scan distance
 * and pushes distance, width and colours to the scanner material. When time runs out, it zeroes
 * the distance and disables the scanner.
 */
using UnityEngine;
using System.Collections;
using Station;
using Station.Audio;

public class Demo1 : MonoBehaviour {

    public Camera m_Camera;
    public ScannerCameraEffect m_Scanner;
    public Transform targetPos;
    public float m_ScanVelocity = 50.0f;
    [Range(1.0f, 300.0f)]
    public float m_ScanWidth = 10.0f;
    public float duration = 10;
    public Color m_Leading;
    public Color m_Middle;
    public Color m_Trail;
    public Color m_HorizontalBar;
    private float m_ScanDistance = 0.0f;
    private bool m_Scanning = false;

    [Space(20), SerializeField]
    private FadeableAudioSource fas_AudioSource;
    private bool sound_fadingIn;
    private bool sound_fadingOut;
    [SerializeField]
    private float sound_startDelay = 1f;
    [SerializeField]
    private float sound_FadeInTime = 1f;
    [SerializeField]
    private float sound_Duration = 3f;
    [SerializeField]
    private float sound_FadeOutTime = 1;
    [SerializeField]
    private float sound_audioSourceTranslationSpeed =3;

    /// <summary>
    /// Calling this mid-scan restarts the scan from distance zero. Clearing both flags lets the
    /// fade-in and fade-out fire again.
    /// </summary>
    public void Scan()
    {
        sound_fadingIn = false;
        sound_fadingOut = false;

        m_Scanner.enabled = true;
		m_ScanDistance = 0.0f;
        m_Scanner.m_Origin = targetPos.position;
        // The coroutine is started by name, so it can be stopped by name. Stopping first leaves
        // only one scan running.
        StopCoroutine("ScanningEffect");
        StartCoroutine("ScanningEffect");
    }

    private IEnumerator ScanningEffect()
    {
        WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();
        float timeCounter = 0;
        // The loop runs until accumulated deltaTime reaches duration. With duration 10 and
        // velocity 50, the last frame leaves the distance near 500 units.
        while(duration > timeCounter)
        {
            if(fas_AudioSource != null)
            {
                // Each fade fires once per scan. Both thresholds count from the scan start, so
                // with the defaults the fade-in begins at 1s and the fade-out at 3s.
                if(!sound_fadingIn && timeCounter >= sound_startDelay)
                {
                    sound_fadingIn = true;
                    fas_AudioSource.Fade(sound_FadeInTime, 1);
                }

                if(!sound_fadingOut && timeCounter >= sound_Duration)
                {
                    sound_fadingOut = true;
                    fas_AudioSource.Fade(sound_FadeOutTime, 0);
                }

                // Ray normalizes its direction, so the source moves
                // sound_audioSourceTranslationSpeed units per second along the line. At 3 units
                // per second it sits 6 units out after 2 seconds.
                fas_AudioSource.transform.position = new Ray(transform.position, Player.Camera.transform.position - transform.position).GetPoint(timeCounter * sound_audioSourceTranslationSpeed);
            }

            m_ScanDistance += Time.deltaTime * m_ScanVelocity;
            timeCounter += Time.deltaTime;

            m_Scanner.SetScanDistance(m_ScanDistance);
            m_Scanner.m_Material.SetFloat("_ScanWidth", m_ScanWidth);
            m_Scanner.m_Material.SetColor("_LeadColor", m_Leading);
            m_Scanner.m_Material.SetColor("_MidColor", m_Middle);
            m_Scanner.m_Material.SetColor("_TrailColor", m_Trail);
            m_Scanner.m_Material.SetColor("_HBarColor", m_HorizontalBar);
			yield return waitEnd;
        }

        m_Scanner.SetScanDistance(0.0f);
        m_Scanner.enabled = false;
    }
}
