using UnityEngine;

/// <summary> Deactivates its GameObject once a delay has run (real time, e.g. the length of the sound it plays). </summary>
public class AutoDisable : MonoBehaviour
{
    private float timeLeft;
    private bool isTimed = false;

    public void SetTimedDisable(float seconds)
    {
        timeLeft = seconds;
        isTimed = true;
    }

    public void StopTimedDisable()
    {
        isTimed = false;
    }

    void Update()
    {
        if (!isTimed)
            return;

        timeLeft -= Time.unscaledDeltaTime;
        if (timeLeft <= 0f)
        {
            isTimed = false;
            gameObject.SetActive(false);
        }
    }
}
