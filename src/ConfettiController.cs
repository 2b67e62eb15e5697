/*
 * Bursts confetti from this object's particle system; Start caches the system, so PlayConfetti
 * works only after Start has run.
 */
using UnityEngine;

public class ConfettiController : MonoBehaviour
{
    private ParticleSystem Confetti;
    private bool includeChildren = true;

    private void Start()
    {
        Confetti = GetComponent<ParticleSystem>();
    }

    public void PlayConfetti()
    {
        // Halts emission but lets live particles finish falling.
        StopConfetti();
        Confetti.Emit(20);
        Confetti.Play();
    }

    private void StopConfetti()
    {
        Confetti.Stop(includeChildren, ParticleSystemStopBehavior.StopEmitting);
    }
}
