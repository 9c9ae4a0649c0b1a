/*
 * Advances the assigned particle system by real elapsed time whenever the game's time scale drops
 * below one.
 */
using UnityEngine;

public class UnscaledParticle : MonoBehaviour
{
    public ParticleSystem particle;

    private void Update()
    {
        if (Time.timeScale < 1)
        {
            // Passing true includes child particle systems, and false continues from the current
            // state instead of restarting.
            particle.Simulate(Time.unscaledDeltaTime, true, false);
        }
    }
}
