/*
 * Runs the end-of-battle flow: it reports the battle outcome to the server, waits for the reply,
 * then hands the parsed result to the UI controller to animate. LaunchProcess starts a coroutine
 * chain. That chain opens a loading dialog, calls the quest/end API and polls a flag that the API
 * callback clears; the callback is only subscribed while this component is enabled. Characters
 * from the reply are added before the animation starts, items are merged after it ends, and the
 * reply's user info then replaces the stored one.
 */
using UnityEngine;
using System.Collections;
using Models;
using System.Collections.Generic;

public class BattleResultController : MonoBehaviour
{
	public BattleResultUIController resultController = null;

	private BattleResultModel resultModel = null;

	/// <summary>
	/// Set before the request and cleared by OnApiResult whatever the result code, so the polling
	/// loop in SendToAPI_IE ends even when the call fails.
	/// </summary>
	private bool IsWaitingForAPI = false;

	private void OnEnable()
	{
		MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent += OnApiResult;
	}

	private void OnDisable()
	{
		// Only unsubscribes when the manager instance still exists.
		if (ASingleton<NetApiManager>.HasInstance())
		{
			MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent -= OnApiResult;
		}
	}

	protected void Awake()
	{
		resultController.gameObject.SetActive(false);
	}

	public Coroutine LaunchProcess()
	{
		// Only a win resets the UI's coin and exp texts to zero against the current user info
		// before the server call.
		if (MonoSingleton<UserDataModel>.GetInstance.CurrentBattleResult.Result == CurrentBattleResult.BattleResultTypes.Win)
		{
			resultController.SetDefaultValues(MonoSingleton<UserDataModel>.GetInstance.UserInfo);
		}
		return StartCoroutine(BattleResult_IE());
	}

	private IEnumerator BattleResult_IE()
	{
		yield return StartCoroutine(SendToAPI_IE());
		// resultModel stays null when the API returns an error or no data, and then the result
		// animation is skipped entirely.
		if (resultModel != null)
		{
			yield return StartCoroutine(DoAnim_IE(resultModel));
		}
		yield break;
	}

	private IEnumerator SendToAPI_IE()
	{
		DialogManager.OpenDialog_Loading();
		IsWaitingForAPI = true;
		Hashtable data = new Hashtable();
		data.Add("battle_id", MonoSingleton<UserDataModel>.GetInstance.CurrentBattleData.battle_id);
		data.Add("result", (int)MonoSingleton<UserDataModel>.GetInstance.CurrentBattleResult.Result);
		// The EX flag is sent as 1 for success and 0 otherwise.
		data.Add("ex", (!MonoSingleton<UserDataModel>.GetInstance.CurrentBattleResult.EXSuccess) ? 0 : 1);
		MonoSingleton<NetApiManager>.GetInstance.StartApi("quest/end", data, true);
		while (IsWaitingForAPI)
		{
			yield return 0;
		}
		DialogManager.CloseDialog_Loading();
		yield break;
	}

	/// <summary>
	/// Responses for other URLs are ignored; an error code goes to the generic error helper and
	/// leaves resultModel unset.
	/// </summary>
	private void OnApiResult(string url, int result, object data, Hashtable table)
	{
		if (url == "quest/end")
		{
			if (result != 0)
			{
				GenericApiErrorHelper.CheckError(result);
			}
			else if (data != null)
			{
				Hashtable hashtable = (Hashtable)data;
				resultModel = new BattleResultModel();
				resultModel.LoadData(hashtable);
			}
			IsWaitingForAPI = false;
		}
	}

	private IEnumerator DoAnim_IE(BattleResultModel resultModel)
	{
		if (resultModel != null)
		{
			// Only when the level is unchanged is last_recover_date copied before the animation;
			// the whole user info is replaced after it.
			if (MonoSingleton<UserDataModel>.GetInstance.UserInfo.level == resultModel.user_info.level)
			{
				MonoSingleton<UserDataModel>.GetInstance.UserInfo.last_recover_date = resultModel.user_info.last_recover_date;
			}
			// Init takes the current user info as the baseline that the exp and level animation
			// interpolates from toward the reply's values.
			resultController.Init(MonoSingleton<UserDataModel>.GetInstance.UserInfo, resultModel);
			if (resultModel.drop_item != null)
			{
				MonoSingleton<UserDataModel>.GetInstance.userCharacters.AddCharacters(resultModel.drop_item.character);
			}
			if (resultModel.reward != null)
			{
				MonoSingleton<UserDataModel>.GetInstance.userCharacters.AddCharacters(resultModel.reward.character);
			}
			if (resultModel.area_reward != null)
			{
				MonoSingleton<UserDataModel>.GetInstance.userCharacters.AddCharacters(resultModel.area_reward.character);
			}
			resultController.LaunchAnim();
			while (resultController.IsInAnim)
			{
				yield return 0;
			}
			// The coin animation reads the current coin count as its start and sets coins
			// directly, so item merging waits until that animation is over.
			if (resultModel.drop_item != null)
			{
				MonoSingleton<UserDataModel>.GetInstance.userItems.MergeData(resultModel.drop_item.item);
			}
			if (resultModel.reward != null)
			{
				MonoSingleton<UserDataModel>.GetInstance.userItems.MergeData(resultModel.reward.item);
			}
			if (resultModel.area_reward != null)
			{
				MonoSingleton<UserDataModel>.GetInstance.userItems.MergeData(resultModel.area_reward.item);
			}
			MonoSingleton<UserDataModel>.GetInstance.UserInfo = resultModel.user_info;
		}
		yield break;
	}
}
