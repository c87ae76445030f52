/*
 * Shows a confirmation dialog for spending gems in one of several modes and, on YES, buys one unit
 * of the shop entry mapped to that mode through the shop/buy API. Open stores the mode and fills
 * the texts. OnClick_YES starts SendToAPI_IE, which looks up the shop ID from CurrentMode, sends
 * the request and waits until IsWaitingForAPI is cleared. OnApiResult clears that flag for
 * shop/buy and offers a retry on error. On success it sends each returned result entry to a static
 * parser chosen by its effect_type, sends each item entry to the character-limit parser, and then
 * refreshes the user info UI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Models;

/// <summary>
/// APIを呼んでアイテムを消費して、ゲームにボーナスを得るＵＩのコントローラ
/// </summary>
public class GemConsumeUIController : ADialog
{
	/// <summary>
	/// Modes select both the message key and the shop ID. None has neither, so opening with it
	/// shows an empty message, and a YES tap ends in the invalid-ID dialog.
	/// </summary>
	public enum ConsumeGemModes : int
	{
		None = -1,
		StaminaHeal = 0,
		NotEnoughStamina = 1,
		Continue = 2,
		ExpandInventory = 3,
	}

	public bool IsBusy { get; private set; }

	/// <summary>
	/// Set by Open and read later by SendToAPI_IE, so Open must run before a YES tap.
	/// </summary>
	private ConsumeGemModes CurrentMode = ConsumeGemModes.None;

	public Text ConsumeText;
	public Text CurrentGemCountText;

	/// <summary>
	/// Maps each mode to the shop_id sent with shop/buy, and two modes share the same shop entry.
	/// None is absent, which makes the lookup in SendToAPI_IE fail.
	/// </summary>
	private static readonly Dictionary<ConsumeGemModes, int> ShopIDForMode = new Dictionary<ConsumeGemModes, int>()
	{
		{
			ConsumeGemModes.StaminaHeal,
			1
		},
		{
			ConsumeGemModes.NotEnoughStamina,
			1
		},
		{
			ConsumeGemModes.ExpandInventory,
			2
		},
		{
			ConsumeGemModes.Continue,
			3
		},
	};

	/// <summary>
	/// Dispatch table keyed by the effect_type field of each result entry. Tags not listed here are
	/// skipped by parseResultArray.
	/// </summary>
	private static readonly Dictionary<int, Action<Hashtable>> ParsingForShopEffects = new Dictionary<int, Action<Hashtable>>()
	{
		{
			101,
			doRestParsing_Stamina
		},
		{
			102,
			doRestParsing_Stamina
		},
		{
			111,
			doResultParsing_Exp
		},
		{
			121,
			doResultParsing_Continue
		},
		{
			122,
			doResultParsing_Continue
		},
	};

	/// <summary>
	/// Set just before the request and cleared in OnApiResult; the wait loop in SendToAPI_IE ends
	/// only when it turns false.
	/// </summary>
	private bool IsWaitingForAPI;

	protected override void Awake()
	{
		base.Awake();
		IsBusy = false;
	}

	/// <summary>
	/// Open this dialog.
	/// </summary>
	/// <param name="consumeMode">Consume mode.</param>
	public void Open(ConsumeGemModes consumeMode)
	{
		this.CurrentMode = consumeMode;

		this.RefreshValues(consumeMode);
		this.Open();
	}

	/// <summary>
	/// Lokalisierung　text１からkeyを取ります
	/// </summary>
	/// <returns>The text loc key from move.</returns>
	/// <param name="conumeMode">Conume mode.</param>
	private string getTextLocKeyFromMove(ConsumeGemModes conumeMode)
	{
		switch (conumeMode)
		{
			case ConsumeGemModes.Continue:
				return "GemConsume_Text_Continue";
			case ConsumeGemModes.ExpandInventory:
				return "GemConsume_Text_ExpandInventory";
			case ConsumeGemModes.NotEnoughStamina:
				return "GemConsume_Text_NotEnoughStamina";
			case ConsumeGemModes.StaminaHeal:
				return "GemConsume_Text_StaminaHeal";
			default:
				return string.Empty;
		}
	}
	/// <summary>
	/// 結果text1とgemの数を表示する
	/// </summary>
	/// <param name="conumeMode">Conume mode.</param>
	private void RefreshValues(ConsumeGemModes conumeMode)
	{
		// The {0} placeholder is filled with "1", matching the num of 1 that SendToAPI_IE sends.
		// An unmapped mode gives an empty key.
		string consumeText = string.Format(Localization.Get(this.getTextLocKeyFromMove(conumeMode)), "1");
		this.ConsumeText.text = consumeText;
		this.CurrentGemCountText.text = UserDataModel.GetInstance.userItems.GetCurrency().ToString();

	}

	/// <summary>
	/// Yes buttonをクリックする
	/// </summary>
	public void OnClick_YES()
	{
		// Ignores taps while a purchase coroutine is running. The same method also serves as the
		// Retry handler of the error dialog.
		if (!IsBusy)
		{

			StartCoroutine(SendToAPI_IE());
		}
	}

	/// <summary>
	/// No buttonをクリックする
	/// </summary>
	public void OnClick_NO()
	{
		Close();
	}
	/// <summary>
	/// Gemダイアログを開いて、プラス/　ボタンをクリックする
	/// </summary>
	public void OnTap_AddGems()
	{
		DialogManager.OpenDialog_Shop();
	}
	/// <summary>
	/// 買う時の通信
	/// dialogs　を開いて、CacheドモードからShopIDを取って、apiを通して送って買う事
	/// </summary>
	/// <returns>call back is fineshed</returns>
	private IEnumerator SendToAPI_IE()
	{
		// Opened before the lookup so it also covers the invalid-ID branch; it is closed at the
		// end in both cases.
		DialogManager.OpenDialog_Loading();
		IsBusy = true;

		int shopID = -1;

		// For None, TryGetValue fails and shopID stays -1, so the error dialog is shown instead of
		// sending a request.
		bool success = ShopIDForMode.TryGetValue(CurrentMode, out shopID);

		if (success)
		{
			Hashtable data = new Hashtable();
			data.Add("num", 1);
			data.Add("shop_id", shopID);
			IsWaitingForAPI = true;
			NetApiManager.GetInstance.StartApi("shop/buy", data, true);
			// Yields one frame at a time until OnApiResult clears the flag. If no result ever
			// arrives, IsBusy stays true and further YES taps are ignored.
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
	/// <summary>
	/// 減らすスタミナの値をセットする
	/// </summary>
	/// <param name="data">Data.</param>
	private static void doRestParsing_Stamina(Hashtable data)
	{
		if (data.ContainsKey("after"))
		{
			// Numbers arrive boxed as long, so the value is unboxed as long first; casting the
			// object straight to int would throw InvalidCastException.
			int actionPoint = (int)(long)data["after"];
			UserDataModel.GetInstance.UserInfo.SetActionPoint(actionPoint);
		}
	}
	/// <summary>
	/// キャラ上限を増やした時の結果をセットする
	/// </summary>
	/// <param name="data">Data.</param>
	private static void doResultParsing_CharacterCount(Hashtable data)
	{
		// Only an item entry with this exact item_id and a num field updates the character cap,
		// and num is passed as the new maximum.
		if (data.ContainsKey("item_id") && (string)data["item_id"] == "I9000005" && data.ContainsKey("num"))
		{
			int maxCharacterCount = (int)(long)data["num"];
			UserDataModel.GetInstance.userItems.SetMaxCharacterCount(maxCharacterCount);
		}
	}

	private static void doResultParsing_Exp(Hashtable data)
	{
	}

	private static void doResultParsing_Continue(Hashtable data)
	{
	}
	/// <summary>
	/// アイテムの効果記録する
	/// </summary>
	/// <param name="resultArray">Result array.</param>
	private void parseResultArray(ArrayList resultArray)
	{
		for (int i = 0; i < resultArray.Count; i++)
		{
			// A null element is skipped, but an element of another type would throw at this cast.
			Hashtable data = (Hashtable)resultArray[i];
			if (data != null && data.ContainsKey("effect_type"))
			{
				int tag = (int)(long)data["effect_type"];
				if (GemConsumeUIController.ParsingForShopEffects.ContainsKey(tag))
				{
					GemConsumeUIController.ParsingForShopEffects[tag](data);
				}
			}
		}
	}

	/// <summary>
	/// アイテムの結果を記録する
	/// </summary>
	/// <param name="itemArray">Item array.</param>
	private void parseItemArray(ArrayList itemArray)
	{
		for (int i = 0; i < itemArray.Count; i++)
		{
			Hashtable hash = (Hashtable)itemArray[i];
			if (hash != null)
			{
				GemConsumeUIController.doResultParsing_CharacterCount(hash);
			}
		}
	}

	/// <summary>
	/// apiから結果をもらう時
	/// </summary>
	/// <param name="url">URL.</param>
	/// <param name="result">Result.</param>
	/// <param name="data">Data.</param>
	/// <param name="table">Table.</param>
	private void OnApiResult(string url, int result, object data, Hashtable table)
	{
		if (url == "shop/buy")
		{
			// Cleared before the result is checked, so the waiting coroutine finishes on both
			// success and failure.
			IsWaitingForAPI = false;

			if (result != 0)
			{
				// Retry calls OnClick_YES again with the same CurrentMode; Cancel only closes this
				// prompt.
				DialogManager.OpenDialog_YESNO(Localization.Get("GemConsume_Error"
					 ), Localization.Get("Shop_ErrorDialog_Retry"
					 ), Localization.Get("Shop_ErrorDialog_Cancel"
					 ), OnClick_YES, DialogManager.CloseDialog_YESNO);
				// 通信エラー発生
			}
			else
			{
				Hashtable hashtable = (Hashtable)data;
				if (hashtable != null)
				{
					// Either key may be missing; a missing key yields null and that part is
					// skipped.
					ArrayList resultArray = (ArrayList)hashtable["result"];
					ArrayList itemArray = (ArrayList)hashtable["item"];
					if (resultArray != null)
					{
						parseResultArray(resultArray);
					}

					if (itemArray != null)
					{
						parseItemArray(itemArray);
					}



					// Refreshes the header only when that UI exists, so a purchase still completes
					// on screens without it.
					if (UserInfosUIController.HasInstance())
					{
						UserInfosUIController.GetInstance.Refresh();
					}
				}
			}
		}
	}
}
