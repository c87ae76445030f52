/*
 * Multi-select list for selling characters. The cap comes from the SELL_CHARACTER_MAXCOUNT system
 * value, and the displayed total is the sum of the selected prices. Validate opens a yes/no dialog
 * showing the count and total. If any selected character has rarity_id 3 or more, a yes leads to a
 * second rare-caution dialog before the sale. The sale posts the selected ids to "character/sale",
 * and a coroutine keeps a loading dialog open until OnApiResult clears IsWaitingForAPI. On success
 * the result merges returned items, removes the sold characters and refreshes the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Helper;
using Models;
using UnityEngine;
using UnityEngine.UI;

public class CharacterSellMenu : CharacterMultiSelectList
{
	public Text SellValueText;

	public AudioClip SellSE;

	/// <summary>
	/// True from the moment the sale request is built until its result arrives; it blocks a second
	/// request.
	/// </summary>
	private bool IsWaitingForAPI;

	protected override void Awake()
	{
		base.Awake();
		base.OnTapped_Validate += OnTap_ListValidate;
	}

	protected override int GetMaxSelectableElements()
	{
		return UserDataModel.GetInstance.SystemInfo.GetIntValue(SystemDataModel.SystemDataType.SELL_CHARACTER_MAXCOUNT);
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// Removing before adding keeps a repeated OnEnable from subscribing twice.
		NetApiManager.GetInstance.ApiResultEvent -= OnApiResult;
		NetApiManager.GetInstance.ApiResultEvent += OnApiResult;
		ClearSelection();
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		// The handler is only unsubscribed while the API manager still exists, for example when it
		// is torn down first.
		if (ASingleton<NetApiManager>.HasInstance())
		{
			NetApiManager.GetInstance.ApiResultEvent -= OnApiResult;
		}
		ClearSelection();
	}

	private int GetPriceForCard(PlayerCharacterModel model)
	{
		return model.price;
	}

	private int GetPriceForSelectedCharacters()
	{
		int num = 0;
		for (int i = 0; i < SelectedList.Count; i++)
		{
			num += GetPriceForCard(SelectedList[i].EntryData);
		}
		return num;
	}

	protected override void RefreshValues()
	{
		base.RefreshValues();
		SellValueText.text = GetPriceForSelectedCharacters().ToString();
	}

	public void OnTap_Cancel()
	{
		ClearSelection();
		OnTap_Exit();
	}

	private void OnTap_ListValidate(List<ADataEntry<PlayerCharacterModel>> entries)
	{
		if (!IsWaitingForAPI)
		{
			// For example, a selection with only rarity 2 goes straight to LaunchSellProcess; one
			// rarity 3 character adds the extra caution step.
			bool flag = SelectedList.Exists((ADataEntry<PlayerCharacterModel> x) => x.EntryData.rarity_id >= 3);
			string format = string.Format(Localization.Get("Sell_Confirmation_Text"), SelectedList.Count, GetPriceForSelectedCharacters());
			if (flag)
			{
				DialogManager.OpenDialog_YESNO(format, RareCaution, DialogManager.CloseDialog_YESNO);
			}
			else
			{
				DialogManager.OpenDialog_YESNO(format, LaunchSellProcess, DialogManager.CloseDialog_YESNO);
			}
			if (entries != null && 0 < entries.Count)
			{
				// Random.Range with integers excludes the upper bound, so the index falls within
				// 0..Count-1.
				ADataEntry<PlayerCharacterModel> aDataEntry = entries[UnityEngine.Random.Range(0, entries.Count)];
				if (null != aDataEntry)
				{
					VoiceHelper.PlayVoice(VoiceHelper.VoiceIds.SELL_COMFIRM, aDataEntry.EntryData);
				}
			}
		}
	}

	private void RareCaution()
	{
		List<PlayerCharacterModel> list = new List<PlayerCharacterModel>();
		foreach (ADataEntry<PlayerCharacterModel> selected in SelectedList)
		{
			list.Add(selected.EntryData);
		}
		DialogManager.OpenDialog_RareCaution(Localization.Get("Rare_Caution_Text"), LaunchSellProcess, DialogManager.CloseDialog_RareCautionWithYESNO, list);
		list = null;
	}

	private void LaunchSellProcess()
	{
		// Both dialogs are closed whichever path led here.
		DialogManager.CloseDialog_RareCautionWithYESNO();
		if (!IsWaitingForAPI)
		{
			StartCoroutine(SendToAPI_IE());
		}
	}

	private IEnumerator SendToAPI_IE()
	{
		DialogManager.OpenDialog_Loading();
		// Set before StartApi so the result handler can clear it and end the wait loop.
		IsWaitingForAPI = true;
		ArrayList ids = new ArrayList();
		for (int l = 0; l < SelectedList.Count; l++)
		{
			// Ids are read from SelectedList when the coroutine starts, so the request carries
			// exactly the selection at that moment.
			ids.Add(SelectedList[l].EntryData.id);
		}
		Hashtable data = new Hashtable();
		data.Add("id", ids);
		NetApiManager.GetInstance.StartApi("character/sale", data, true);
		while (IsWaitingForAPI)
		{
			yield return 0;
		}
		DialogManager.CloseDialog_Loading();
	}

	private void OnApiResult(string url, int result, object data, Hashtable table)
	{
		// Results for other API calls are ignored.
		if (!(url == "character/sale"))
		{
			return;
		}
		if (result != 0)
		{
			GenericApiErrorHelper.CheckError(result);
		}
		else
		{
			// The selection is cleared and unselected before the sold characters are removed from
			// user data.
			OnTap_Clear();
			Hashtable hashtable = (Hashtable)data;
			Hashtable hashtable2 = (Hashtable)hashtable["item"];
			ArrayList ids = (ArrayList)hashtable["id"];
			UserDataModel.GetInstance.userItems.MergeData(hashtable2);
			UserDataModel.GetInstance.userCharacters.RemoveCharactersFromIDs(ids);
			if (ASingleton<UserInfosUIController>.HasInstance())
			{
				SimpleSingleton<UserInfosUIController>.GetInstance.Refresh();
			}
			Refresh();
			if (SellSE != null)
			{
				SoundManager.PlaySE(SellSE);
			}
		}
		// Cleared on both success and error, which ends the coroutine's wait and closes the
		// loading dialog.
		IsWaitingForAPI = false;
	}
}
