/*
 * Drives one on-screen indicator shared by passive effects. Init picks the up or down sprite from
 * the first effect's type and registers it. Adding an effect shows the entry and cancels any
 * pending hide. Removing the last effect fades the entry out and then deactivates it. During the
 * battle state, the label shows the largest remaining time of the tracked effects every frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Models;

public class PassiveEffectUIEntryController : MonoBehaviour 
{
	/// <summary>
	/// Duplicates are ignored, so each effect instance is counted once.
	/// </summary>
	private List<APassiveEffect> passiveEffects = new List<APassiveEffect>();

	public UITweener VisibilityTweener;
	public Image Icon;
	public Text TimeRemainingText;

	private void Awake()
	{
		VisibilityTweener.ResetToBeginning();
	}

	public void Init(APassiveEffect passiveEffect, bool isBonus)
	{
		CommonResourceHolder.FormationBonusSprites spriteGroup = BattleResourceHolder.GetInstance.GetSpritesForSkillEffect(passiveEffect.EffectType);

		if (spriteGroup != null)
		{
			Icon.sprite = isBonus ? spriteGroup.FormationBonus_Up : spriteGroup.FormationBonus_Down;
		}

		AddPassiveEffect(passiveEffect);
	}

	public void AddPassiveEffect(APassiveEffect passiveEffect)
	{
		if (passiveEffects.Contains(passiveEffect) == false)
		{
			passiveEffects.Add(passiveEffect);
		}

		if (passiveEffects.Count > 0)
		{
			RefreshTimer();
			// Cancels a running Deactivate_IE so that an effect added during the fade-out is not
			// hidden when the fade ends.
			StopAllCoroutines();
			gameObject.SetActive(true);
			VisibilityTweener.PlayForward();
		}
	}

	public void RemovePassiveEffect(APassiveEffect passiveEffect)
	{
		if (passiveEffects.Contains(passiveEffect))
		{
			passiveEffects.Remove(passiveEffect);
		}

		if (passiveEffects.Count <= 0)
		{
			StartCoroutine(Deactivate_IE());
		}
	}

	private IEnumerator Deactivate_IE()
	{
		VisibilityTweener.PlayReverse();

		float timer = 0f;
		// Waits one tween duration, frame by frame, so the object deactivates only after the
		// reverse fade has played.
		while (timer < VisibilityTweener.duration)
		{
			timer += Time.deltaTime;
			yield return 0;
		}
		gameObject.SetActive(false);
	}

	private void RefreshTimer()
	{
		float maxTimer = 0f;
		for (int i = 0; i < passiveEffects.Count; i++)
		{
			if (passiveEffects[i].TimeRemaining > maxTimer)
			{
				maxTimer = passiveEffects[i].TimeRemaining;
			}
		}

		// N0 rounds to a whole number, so 3.6 shows as "4". With no effects, the label shows "0".
		TimeRemainingText.text = string.Format("{0:N0}", maxTimer);
	}

	void Update()
	{
		if (SimpleSingleton<BattlePhaseManager>.GetInstance.CurrentState == BattlePhaseManager.States.Battle)
		{
			RefreshTimer();
		}
	}
}
