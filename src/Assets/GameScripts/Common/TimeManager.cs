/*
 * Sets Time.timeScale either at once or eased linearly over a real-time span. It resets the scale
 * to 1 whenever a level loads or this object is destroyed. The component is enabled only while an
 * eased change runs, so Update does work just then.
 */
using UnityEngine;

public class TimeManager : SimpleSingleton<TimeManager>
{
    public static float DefaultScale = 1.0f;
    public const float DefaultLerpTime = 0.2f;

    /// <summary>
    /// 현재 이동하는 중이거나 이동 완료된 scale. Time.timeScale과는 다름.
    /// </summary>
    public float TargetTimeScale { get; private set; }

    float startScale;
    float timer;
    float lerpTime;

    protected override void Awake()
    {
        base.Awake();

        TargetTimeScale = 1.0f;
        enabled = false;
    }
    void OnLevelWasLoaded(int level)
    {
        SetTimeScale(1.0f, 0.0f);
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();

        SetTimeScale(1.0f, 0.0f);
    }

    public void SetTimeScale(float timeScale)
    {
        SetTimeScale(timeScale, 0.0f);
    }

    /// <summary>
    /// timeScale까지 lerpTimer에 걸쳐 변환한다
    /// </summary>
    public void SetTimeScale(float timeScale, float lerpTimer)
    {
        // A duration at or below float.Epsilon counts as instant.
        if (lerpTimer <= float.Epsilon)
        {
            TargetTimeScale = timeScale;
            Time.timeScale = timeScale;
        }
        else
        {
            TargetTimeScale = timeScale;
            // A new eased change starts from the current scale, so it takes over from one already
            // in progress without a jump.
            startScale = Time.timeScale;
            timer = 0.0f;
            lerpTime = lerpTimer;
            this.enabled = true;
        }
    }

    void UpdateScaleLerp()
    {
        // Unscaled time is used because the scale being changed would otherwise slow or stall its
        // own timer. For example, easing from 1 to 0 over 0.2 s gives a scale of 0.5 after 0.1 s
        // of real time.
        timer += Time.unscaledDeltaTime;

        Time.timeScale = Mathf.Lerp(startScale, TargetTimeScale, timer / lerpTime);

        if(timer >= lerpTime)
        {
            Time.timeScale = TargetTimeScale;
            this.enabled = false;
        }
    }

    void Update()
    {
        UpdateScaleLerp();
    }
}
