using UnityEngine;

/// <summary> Keeps a ParticleSystem playing in real time while the game is slowed or paused (Time.timeScale below 1). </summary>
public class UnscaledTimeParticle : MonoBehaviour
{
    private ParticleSystem particle;

    void Awake()
    {
        particle = GetComponent<ParticleSystem>();
    }

    void Update()
    {
        if (particle == null || Time.timeScale >= 1f)
            return;

        // advance by the time the scaled clock missed this frame
        float missing = Time.unscaledDeltaTime - Time.deltaTime;
        if (missing > 0f)
        {
            bool wasPlaying = particle.isPlaying;
            // Simulate leaves the system paused, so playback resumes only if it was playing
            // before; restart false keeps the live particles.
            particle.Simulate(missing, true, false);
            if (wasPlaying)
                particle.Play(true);
        }
    }
}
