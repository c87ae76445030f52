/*
 * Displays an HP bar with optional text, a shake and a color that eases between two colors.
 * SetValue clamps the ratio, fills both gauges, writes "current / max", shakes when the ratio
 * falls below the previous one and sets a color target from HPColorCurve, enabling Update. Update
 * eases toward that target and disables itself once within 0.001.
 */
using UnityEngine;
using UnityEngine.UI;

public class HPGauge : MonoBehaviour 
{
	public UIGauge UIGauge;
	public UIGauge UIGaugeFG;
	public Text UIText;
	public UITweener VisibilityTweener;

	public Shaker Shaker;

	public float ColorLerpSpeed = 5f;

	private float currColorRatio;
	private float colorTargetRatio;

	private CanvasRenderer GaugeRenderer;

	private float lastHPRatio;

	public AnimationCurve HPColorCurve = new AnimationCurve();
	public Color MaxHPGaugeColor = Color.white;
	public Color MinHPGaugeColor = Color.white;

	private void Awake()
	{
		GaugeRenderer = UIGaugeFG.GaugeValue.GetComponent<CanvasRenderer>();
		SetColor(MaxHPGaugeColor);
	}

	public void SetValue(float hpRatio, int currHP, int maxHP)
	{
		hpRatio = Mathf.Clamp01(hpRatio);

		// lastHPRatio starts at 0, so the first call never shakes.
		if (hpRatio < lastHPRatio
			&& Shaker != null)
		{
			Shaker.LaunchShake();
		}

		UIGauge.SetValue(hpRatio);
		UIGaugeFG.SetValue(hpRatio);
		if (UIText != null)
		{
			UIText.text = string.Format("{0} / {1}", currHP, maxHP);
		}

		colorTargetRatio = HPColorCurve.Evaluate(hpRatio);
		enabled = true;

		lastHPRatio = hpRatio;
	}

	public void SetTargetTransform(Transform target)
	{
		FollowTransform followTransform = GetComponent<FollowTransform>();
		if (followTransform != null)
		{
			followTransform.SetTarget(target);
		}
	}

	private void SetColor(Color color)
	{
		GaugeRenderer.SetColor(color);
	}

	public void SetVisible(bool visible)
	{
		if (VisibilityTweener != null)
		{
			if (visible)
			{
				VisibilityTweener.PlayForward();
			}
			else
			{
				VisibilityTweener.PlayReverse();
			}
		}
		else
		{
			// Without a tweener, visibility falls back to activating or deactivating the object.
			if (visible)
			{
				gameObject.SetActive(true);
			}
			else
			{
				gameObject.SetActive(false);
			}
		}
	}

	private void Update()
	{
		// Each frame closes a share of the gap equal to unscaled delta times ColorLerpSpeed, about
		// 8% at 60 fps with the default of 5.
		currColorRatio = Mathf.Lerp(currColorRatio, colorTargetRatio, Time.unscaledDeltaTime * ColorLerpSpeed);
		Color gaugeColor = Color.Lerp(MinHPGaugeColor, MaxHPGaugeColor, currColorRatio);
		SetColor(gaugeColor);

		if (Mathf.Abs(currColorRatio - colorTargetRatio) < 0.001f)
		{
			enabled = false;
		}
	}
}
