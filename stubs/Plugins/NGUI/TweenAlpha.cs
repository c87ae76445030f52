// Stand-in for NGUI's TweenAlpha: tweens the alpha of the object's CanvasGroup (or else its UI Graphic).
using UnityEngine;
using UnityEngine.UI;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	CanvasGroup mGroup;
	Graphic mGraphic;
	bool mCached;

	/// <summary>
	/// Uses a CanvasGroup or uGUI Graphic, where NGUI tweens the alpha of a UIRect.
	/// </summary>
	void Cache()
	{
		mCached = true;
		mGroup = GetComponent<CanvasGroup>();
		if (mGroup == null) mGraphic = GetComponent<Graphic>();
	}

	public float value
	{
		get
		{
			if (!mCached) Cache();
			if (mGroup != null) return mGroup.alpha;
			if (mGraphic != null) return mGraphic.color.a;
			return 1f;
		}
		set
		{
			if (!mCached) Cache();
			if (mGroup != null)
			{
				mGroup.alpha = value;
			}
			else if (mGraphic != null)
			{
				Color c = mGraphic.color;
				c.a = value;
				mGraphic.color = c;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Mathf.Lerp(from, to, factor);
	}
}
