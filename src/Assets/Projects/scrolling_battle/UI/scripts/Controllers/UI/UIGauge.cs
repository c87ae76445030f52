/*
 * Fills a bar by setting GaugeValue's x scale toward a target clamped to 0..1, either at once or
 * eased each frame. When easing, the component disables itself once it is close enough, and
 * SetValue re-enables it.
 */
using UnityEngine;

public class UIGauge : MonoBehaviour
{
    public RectTransform GaugeValue;
    private float targetValue;

    public bool UseLerp = true;
    public float LerpSpeed = 1.0f;
    public bool UseTimeScale = true;

    public void SetValue(float value)
    {
        targetValue = Mathf.Clamp01(value);

        if(!UseLerp)
        {
            setValue(value);
        }
        this.enabled = true;
    }

    public float GetTargetValue()
    {
        return targetValue;
    }

    private void setValue(float value)
    {
		Vector3 localScale = GaugeValue.localScale;
        localScale.x = value;
		GaugeValue.localScale = localScale;
    }
    
    void Update()
    {
        if (UseLerp)
        {
            float valueToSet = targetValue;
            if (Mathf.Abs(GaugeValue.localScale.x - targetValue) >= 0.001f)
            {
                // Covers the fraction deltaTime × LerpSpeed of the remaining gap; from 1 toward
                // 0.5 with a delta of 0.02 and a speed of 5, the step gives 0.95.
                valueToSet = Mathf.Lerp(GaugeValue.localScale.x, targetValue, ((UseTimeScale) ? Time.deltaTime : Time.unscaledDeltaTime) * LerpSpeed);
            }
            else
            {
                valueToSet = targetValue;
                this.enabled = false;
            }

            setValue(valueToSet);
        }
    }
}
