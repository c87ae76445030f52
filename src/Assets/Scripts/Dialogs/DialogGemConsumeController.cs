/*
 * Shows a confirmation dialog for spending gems in one of four modes and, on YES, buys the
 * matching shop item through the "shop/buy" API. Open stores the mode and fills in the title,
 * text, price and gem count. OnClick_YES starts SendToAPI_IE, which shows loading and waits frame
 * by frame until OnApiResult clears IsWaitingForAPI. On success OnApiResult updates user data from
 * the response, closes this dialog and shows a message for the mode. IsBusy blocks a second
 * purchase while one is pending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogGemConsumeController : ADialog
{
	public enum ConsumeGemModes
	{
		None = -1,
		StaminaHeal,
		NotEnoughStamina,
		Continue,
		ExpandInventory
	}

	public Text TitleText;
	public Text ConsumeText;
	public Text CurrentGemCountText;

	/// <summary>
	/// Maps a mode to the shop_id sent to the API, and StaminaHeal and NotEnoughStamina share one
	/// ID. A mode with no entry here, such as ExpandInventory or None, makes SendToAPI_IE show the
	/// invalid-ID message instead of calling the API.
	/// </summary>
	private static readonly Dictionary<ConsumeGemModes, int> ShopIDForMode = new Dictionary<ConsumeGemModes, int>()
	{
		{ ConsumeGemModes.StaminaHeal, 1},
		{ ConsumeGemModes.NotEnoughStamina, 1},
		{ ConsumeGemModes.Continue, 3}
	};

	/// <summary>
	/// Keys are effect_type values from the response's result array. parseResultArray calls the
	/// matching handler and skips any value not listed.
	/// </summary>
	private static readonly Dictionary<int, Action<Hashtable>> ParsingForShopEffects = new Dictionary<int, Action<Hashtable>>
	{
		{ 101, doResultParsing_Stamina },
		{ 102, doResultParsing_Stamina },
		{ 121, doResultParsing_Continue },
		{ 122, doResultParsing_Continue },
	};

	/// <summary>
	/// Event that calls when the ContinueGem popup is sucessfully spent, 
	/// and wants to ask the "Pause/Confirm Leaving" to continue.
	/// </summary>
	public static event Action OnAskedToContinue = null;

	/// <summary>
	/// Is the dialog busy? Show no UI, and handle the async task.
	/// </summary>
	public bool IsBusy { get; private set; }

	/// <summary>
	/// Set just before the request and cleared by OnApiResult for "shop/buy". SendToAPI_IE polls it
	/// each frame.
	/// </summary>
	private bool IsWaitingForAPI;

	/// <summary>
	/// Read by the parameterless RefreshValues, SendToAPI_IE and OnApiResult, so Open(mode) must
	/// set it before any of them run.
	/// </summary>
	private ConsumeGemModes CurrentMode = ConsumeGemModes.None;

	protected override void Awake()
	{
		base.Awake();
		IsBusy = false;
	}

	/// <summary>
	/// Subscribes on every enable, so API results reach OnApiResult and the shop's gem refresh
	/// updates the texts only while the dialog is active.
	/// </summary>
	private void OnEnable()
	{
		NetApiManager.GetInstance.ApiResultEvent += OnApiResult;
		DialogManager.GetInstance.ShopController.OnRefreshedGem += RefreshValues;
	}

	private void OnDisable()
	{
		// Each unsubscribe is skipped when its manager or the shop controller is absent, so
		// disabling never reaches a missing instance.
		if (NetApiManager.HasInstance())
		{
			NetApiManager.GetInstance.ApiResultEvent -= OnApiResult;
		}
		if (DialogManager.HasInstance() && DialogManager.GetInstance.ShopController != null)
		{
			DialogManager.GetInstance.ShopController.OnRefreshedGem -= RefreshValues;
		}
	}

	/// <summary>
	/// Open the dialog with the specified consumeMode.
	/// </summary>
	/// <param name="consumeMode">Consume mode.</param>
	public void Open(ConsumeGemModes consumeMode)
	{
		CurrentMode = consumeMode;
		RefreshValues(consumeMode);
		Open();
	}

	private string getTitleTextLocKeyFromMode(ConsumeGemModes consumeMode)
	{
		switch (consumeMode)
		{
			case ConsumeGemModes.Continue:				return "GemConsume_Title_Continue";
			case ConsumeGemModes.ExpandInventory:		return "GemConsume_Title_ExpandInventory";
			case ConsumeGemModes.NotEnoughStamina:		return "GemConsume_Title_NotEnoughStamina";
			case ConsumeGemModes.StaminaHeal:			return "GemConsume_Title_StaminaHeal";
		}
		return string.Empty;
	}

	private string getTextLocKeyFromMode(ConsumeGemModes consumeMode)
	{
		switch (consumeMode)
		{
			case ConsumeGemModes.Continue:				return "GemConsume_Text_Continue";
			case ConsumeGemModes.ExpandInventory:		return "GemConsume_Text_ExpandInventory";
			case ConsumeGemModes.NotEnoughStamina:		return "GemConsume_Text_NotEnoughStamina";
			case ConsumeGemModes.StaminaHeal:			return "GemConsume_Text_StaminaHeal";
		}
		return string.Empty;
	}

	private int getPriceFromMode(ConsumeGemModes consumeMode)
	{
		switch (consumeMode)
		{
			case ConsumeGemModes.Continue:				return UserDataModel.GetInstance.Shops.GetContinuePrice();
			case ConsumeGemModes.ExpandInventory:		return UserDataModel.GetInstance.Shops.GetCharacterExpandPrice();
			case ConsumeGemModes.StaminaHeal:
			case ConsumeGemModes.NotEnoughStamina:		return UserDataModel.GetInstance.Shops.GetStaminaPrice();
		}
		return 1;
	}

	/// <summary>
	/// Refreshs the values to the current state.
	/// </summary>
	public void RefreshValues()
	{
		RefreshValues(CurrentMode);
	}

	private void RefreshValues(ConsumeGemModes consumeMode)
	{
		var titleText = Localization.Get(getTitleTextLocKeyFromMode(consumeMode));
		// The localized text is a format string whose {0} receives the price for the mode.
		var consumeText = string.Format(Localization.Get(getTextLocKeyFromMode(consumeMode)), getPriceFromMode(consumeMode));

		TitleText.text = titleText;
		ConsumeText.text = consumeText;

		CurrentGemCountText.text = UserDataModel.GetInstance.userItems.GetCurrency().ToString();
	}

	public void OnClick_YES()
	{
		if (!IsBusy)
		{
			// Stamina modes first check locally that action points are below the maximum. Other
			// modes go straight to the request.
			if (CurrentMode == ConsumeGemModes.StaminaHeal || CurrentMode == ConsumeGemModes.NotEnoughStamina)
			{
				// You cannot spend gems if the stamina is full.
				if (!UserDataModel.GetInstance.UserInfo.IsActionPointMax())
				{
					StartCoroutine(SendToAPI_IE());
				}
				else
				{
					DialogManager.OpenDialog_OK(Localization.Get("API_ERROR_STAMINA_ALREADY_FULL"), DialogManager.CloseDialog_OK);
				}
			}
			else
			{
				StartCoroutine(SendToAPI_IE());
			}
		}
	}

	public void OnClick_NO()
	{
		Close();
	}

	/// <summary>
	/// Opens the dialog for shop.
	/// </summary>
	public void OnTap_AddGems()
	{
		DialogManager.OpenDialog_Shop();
	}

	private IEnumerator SendToAPI_IE()
	{
		// Loading is shown before IsBusy is set and closed after it is cleared, on both the
		// request path and the invalid-ID path.
		DialogManager.OpenDialog_Loading();

		IsBusy = true;

		int shopID = -1;
		bool success = ShopIDForMode.TryGetValue(CurrentMode, out shopID);

		if (success)
		{
			var data = new Hashtable();
			data.Add("num", getPriceFromMode(CurrentMode));
			data.Add("shop_id", shopID);

			IsWaitingForAPI = true;
			NetApiManager.GetInstance.StartApi("shop/buy", data, true);

			// yield return 0 resumes on the next frame. The loop ends only when OnApiResult
			// receives a "shop/buy" result.
			while (IsWaitingForAPI)
			{
				yield return 0;
			}
		}
		else
		{
			DialogManager.OpenDialog_OK(Localization.Get("Shop_Error_InvalidID"), DialogManager.CloseDialog_OK);
		}

		IsBusy = false;
		DialogManager.CloseDialog_Loading();
	}

	private static void doResultParsing_Stamina(Hashtable data)
	{
		if (data.ContainsKey("after"))
		{
			// The value is unboxed as long, so the parsed response must hold integers as long; any
			// other boxed type throws InvalidCastException.
			var afterValue = (long)data["after"];
			UserDataModel.GetInstance.UserInfo.SetActionPoint((int)afterValue);
		}
	}

	private static void doResultParsing_CharacterCount(Hashtable data)
	{
		// Only an entry with this exact item_id and a num raises the stored character cap, and
		// every other item is ignored. For example, num 5 with a cap of 100 stores 105.
		if (data.ContainsKey("item_id") &&
			(string)data["item_id"] == "I9000005" &&
			data.ContainsKey("num"))
		{
			var value = (long)data["num"];
			var totalValue = (int)value + UserDataModel.GetInstance.userItems.GetMaxCharacterCount();
			UserDataModel.GetInstance.userItems.SetMaxCharacterCount(totalValue);
		}
	}

	private static void doResultParsing_Exp(Hashtable data)
	{

	}

	private static void doResultParsing_Continue(Hashtable data)
	{
		// This effect updates no data; it only raises OnAskedToContinue when a listener is
		// attached.
		if (OnAskedToContinue != null) OnAskedToContinue();
	}

	private void parseResultArray(ArrayList resultArray)
	{
		for (int i = 0; i < resultArray.Count; i++)
		{
			var data = (Hashtable)resultArray[i];
			if (data != null && data.ContainsKey("effect_type"))
			{
				var effect_type = (long)data["effect_type"];
				if (ParsingForShopEffects.ContainsKey((int)effect_type))
				{
					ParsingForShopEffects[(int)effect_type](data);
				}
			}
		}
	}

	private void parseItemArray(ArrayList itemArray)
	{
		for (int i = 0; i < itemArray.Count; i++)
		{
			var data = (Hashtable)itemArray[i];
			if (data != null)
			{
				doResultParsing_CharacterCount(data);
			}
		}
	}

	private void OnTap_Retry()
	{
		DialogManager.CloseDialog_YESNO();
		OnClick_YES();
	}


	private void OnApiResult(string url, int result, object data, Hashtable headers)
	{
		if (url == "shop/buy")
		{
			// Cleared before any branch, including the early returns, so SendToAPI_IE stops
			// waiting and releases IsBusy and the loading dialog whatever the outcome.
			IsWaitingForAPI = false;

			// Two result codes get their own localized messages. Other non-zero codes go to
			// GenericApiErrorHelper, and 0 is success.
			if (result == 105002)
			{
				DialogManager.OpenDialog_OK(Localization.Get("API_ERROR_STAMINA_ALREADY_FULL"), DialogManager.CloseDialog_OK);
				return;
			}
			else if (result == 104001)
			{
				DialogManager.OpenDialog_OK(Localization.Get("API_ERROR_NOT_ENOUGH_MONEY"), DialogManager.CloseDialog_OK);
				return;
			}
			else if (result != 0)
			{
				GenericApiErrorHelper.CheckError(result);
			}
			else if (result == 0)
			{
				var dataTable = (Hashtable)data;

				if (dataTable != null)
				{
					ArrayList remaining_itemArray = null;
					ArrayList resultArray = null;
					ArrayList itemArray = null;

					// Each part of the response is optional. An absent key leaves its array null,
					// and that parsing step is skipped.
					if (dataTable.ContainsKey("remaining_item")) remaining_itemArray = (ArrayList)dataTable["remaining_item"];
					if (dataTable.ContainsKey("result")) resultArray = (ArrayList)dataTable["result"];
					if (dataTable.ContainsKey("item")) itemArray = (ArrayList)dataTable["item"];

					// --- Parsing >>> ---

					if (remaining_itemArray != null) UserDataModel.GetInstance.userItems.ReplaceData(remaining_itemArray);
					// The order is fixed: item data is first replaced from remaining_item, then
					// effect handlers run, then the item list raises the character cap. The header
					// UI refreshes last, so it shows all of these changes.
					if (resultArray != null) parseResultArray(resultArray);
					if (itemArray != null) parseItemArray(itemArray);
					if (UserInfosUIController.HasInstance()) UserInfosUIController.GetInstance.Refresh();

					// --- <<< Parsing ---

					DialogManager.CloseDialog_GemConsume();

					// Continue shows no message, because its result was already signalled through
					// OnAskedToContinue during parsing.
					switch (CurrentMode)
					{
						case ConsumeGemModes.ExpandInventory:		DialogManager.OpenDialog_OK(Localization.Get("GemConsume_ExpandInventory"), DialogManager.CloseDialog_OK);	break;
						case ConsumeGemModes.StaminaHeal:
						case ConsumeGemModes.NotEnoughStamina:		DialogManager.OpenDialog_OK(Localization.Get("GemConsume_Stamina"), DialogManager.CloseDialog_OK);			break;
						case ConsumeGemModes.Continue:				break;
						default:									DialogManager.OpenDialog_OK(Localization.Get("GemConsume_Generic"), DialogManager.CloseDialog_OK); 			break;
					}
				}
			}
		}
	}
}
