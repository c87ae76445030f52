/*
 * Shows the level-up popup for the result UI. Open fills the old and new level texts and shows the
 * new max stamina only when it rose. It then commits the target user info to the global model,
 * refreshes the header and tweens in. OnTap_OK tweens out and deactivates after the tween
 * duration; callers poll IsOpen to know the popup was dismissed.
 */
using UnityEngine;
using System.Collections;
using Models;
using UnityEngine.UI;

public class BattleResultLevelUpController : MonoBehaviour
{
	public Text Level_Original = null;

	public Text Level_New = null;

	public Text NewMaxStaminaText = null;

	public UITweener VisibilityTweener = null;

	public AudioClip LevelUpSE = null;

	public bool IsOpen
	{
		get;
		private set;
	}

	private void Awake()
	{
		VisibilityTweener.ResetToBeginning();
	}

	public void Open(UserInfoModel origin, UserInfoModel target)
	{
		// The sound plays only on an actual level increase and only when a clip is assigned.
		if (LevelUpSE != null && origin.level < target.level)
		{
			SoundManager.PlaySE(LevelUpSE);
		}
		Level_Original.text = string.Format(Localization.Get("BattleResult_Param_Level"), origin.level);
		Level_New.text = string.Format(Localization.Get("BattleResult_Param_Level"), target.level);
		if (origin.max_action_point < target.max_action_point)
		{
			NewMaxStaminaText.text = string.Format(Localization.Get("BattleResult_Param_Stamina_NewMax"), target.max_action_point);
		}
		else
		{
			NewMaxStaminaText.text = string.Empty;
		}
		MonoSingleton<UserDataModel>.GetInstance.UserInfo = target;
		SimpleSingleton<UserInfosUIController>.GetInstance.Refresh();
		gameObject.SetActive(true);
		VisibilityTweener.PlayForward();
		IsOpen = true;
	}

	public void OnTap_OK()
	{
		if (IsOpen)
		{
			StartCoroutine(AutoDisable_IE());
			// Cleared at once so repeated taps during the closing tween start no second coroutine.
			IsOpen = false;
		}
	}

	private IEnumerator AutoDisable_IE()
	{
		VisibilityTweener.PlayReverse();
		yield return new WaitForSeconds(VisibilityTweener.duration);
		gameObject.SetActive(false);
	}
}
