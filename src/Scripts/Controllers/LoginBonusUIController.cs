/*
 * Runs a popup that shows a title and reward text and fades in and out with a UITweener. Show
 * activates the object, fills both texts and plays the tween forward; IsVisible blocks a second
 * Show while the popup is open. Tapping OK plays the tween in reverse and waits for tweenFactor to
 * reach 0 before deactivating. It also plays a voice line for the favourite character, if one is
 * found.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LoginBonusUIController : MonoBehaviour
{
	public Text TitleText;
	public Text RewardText;
	public UITweener VisibilityTweener;

	public bool IsVisible { get; private set; }

	void Awake()
	{
		// Show sets IsVisible before SetActive(true), so if that activation is what triggers
		// Awake, this check keeps the popup from hiding itself again.
		if(!IsVisible)
		{
			VisibilityTweener.ResetToBeginning();
			gameObject.SetActive(false);
		}
	}

	public void Show(string titleText, string rewardText)
	{
		if(!IsVisible)
		{
			IsVisible = true;
			gameObject.SetActive(true);

			TitleText.text = titleText;
			RewardText.text = rewardText;

			VisibilityTweener.ResetToBeginning();
			VisibilityTweener.PlayForward();
		}
	}

	public void OnTap_OK()
	{
		StartCoroutine(AutoDeactivate_IE());

		Models.PlayerCharacterModel characterModel = Helper.VoiceHelper.FindFavoriteCharacter();
		if(characterModel != null)
		{
			Helper.VoiceHelper.PlayVoice(Helper.VoiceHelper.VoiceIds.ACCEPT_LOGIN_BONUS, characterModel);
		}
	}

	IEnumerator AutoDeactivate_IE()
	{
		VisibilityTweener.PlayReverse();

		// The object stays active until the reverse tween has fully returned to its start.
		while(VisibilityTweener.tweenFactor > 0f)
		{
			yield return 0;
		}

		IsVisible = false;
		gameObject.SetActive(false);
	}
}
