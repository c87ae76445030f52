/*
 * Singleton that tracks a paused flag and pauses or resumes play through TimeManager's time scale.
 * While the game runs the screen is kept from sleeping; while paused, and once this object is
 * destroyed, the system sleep setting applies again. PauseGame and ResumeGame do nothing when the
 * game is already in the requested state, and SwitchPause calls whichever one flips the current
 * state.
 */
using UnityEngine;

public class PauseManager : SimpleSingleton<PauseManager>
{
    public bool IsPaused { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        IsPaused = false;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    public void PauseGame()
    {
        if(!IsPaused)
        {
            SimpleSingleton<TimeManager>.GetInstance.SetTimeScale(0f, 0f);
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            IsPaused = true;
        }
    }

    public void ResumeGame()
    {
        if (IsPaused)
        {
            SimpleSingleton<TimeManager>.GetInstance.SetTimeScale(1f);
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            IsPaused = false;
        }
    }

    public void SwitchPause()
    {
        if(IsPaused)
        {
            ResumeGame();
        } else
        {
            PauseGame();
        }
    }
}
