using UnityEngine;

/// <summary>
/// On a pooled particle FX: deactivates its GameObject when the particles have played (Duration seconds of real time after it was enabled
/// or Reset: a skill's FX plays while the battle is stopped), so the pool can hand it out again.
/// </summary>
public class ParticleAutoDisable : MonoBehaviour
{
    public float Duration = 1.0f;

    private float timer;

    void OnEnable()
    {
        Reset();
    }

    public void Reset()
    {
        timer = 0f;
    }

    void Update()
    {
        timer += Time.unscaledDeltaTime;
        if (timer >= Duration)
        {
            gameObject.SetActive(false);
        }
    }
}
