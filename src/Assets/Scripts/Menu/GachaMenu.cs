/*
 * Lists the available gacha banners as pages of a scroll view, lets the player step between them,
 * and runs a draw through the gacha/play API. Init builds or reuses one entry per gacha, orders
 * the entries by their sort value and sets the scroll page count. CurrentGachaIndex tracks the
 * visible page and drives the navigation buttons and the gacha point display. A price tap caches
 * the gacha and price index and asks for confirmation; SendToAPI_IE then sends the request and
 * waits on ISWaitingAPI, which OnApiResult clears. A successful result updates the player's items
 * and characters, hands the new characters to GachaResultMenu, and plays the drawing animation
 * before that menu opens.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Models;
using Helper;

public class GachaMenu : ADataMenu<GachaInfoModel>
{
	public GachaResultMenu GachaResultMenu;
	public GachaEntry GachaEntryPrefab;
	public PortalController PortalController;
	public ScrollRectSubDivision GachaScrollRect;

	public Button PrevGachaButton;
	public Button NextGachaButton;
	private int CurrentGachaIndex;

	public GameObject GachaPointObj;
	public Text GachaPoint;

	//cached inputs for api call when doing dialogs and confirmations
	private GachaInfoModel selectedGacha;
	/// <summary>
	/// Together with selectedGacha, holds the player's choice between the confirmation dialog and
	/// executeCachedGacha.
	/// </summary>
	private int selectedPriceIndex;

	public override ADataEntry<GachaInfoModel> Prefab
	{
		get
		{
			return GachaEntryPrefab;
		}
		set
		{
			GachaEntryPrefab = null;
		}
	}

	private GachaInfoModel LastUsedGachaModel = null; //to display the anim of the gacha
	/// <summary>
	/// Shared by the draw and refresh requests. While it is true, price taps open no dialog.
	/// </summary>
	private bool ISWaitingAPI = false;

	void OnEnable()
	{
		// API results are handled only while the menu is enabled; OnDisable removes both handlers.
		NetApiManager.GetInstance.ApiResultEvent += OnApiResult;
		GachaScrollRect.OnChangeSubDivision += this.OnScrollDeckChange;
		this.RefreshGachaNavigationButton();
	}

	void OnDisable()
	{
		if (NetApiManager.HasInstance())
		{
			// Checked first so that disabling during teardown doesn't reach a manager that no
			// longer exists.
			NetApiManager.GetInstance.ApiResultEvent -= OnApiResult;
		}
		GachaScrollRect.OnChangeSubDivision -= this.OnScrollDeckChange;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		this.GachaResultMenu.SoftDestroy();
		this.PortalController.SoftDestroy();
		this.PrevGachaButton.SoftDestroy();
		this.PrevGachaButton = null;
		this.NextGachaButton.SoftDestroy();
		this.NextGachaButton = null;
	}

	protected override IEnumerator ExecuteLoad_IE()
	{
		Init();
		yield break;
	}

	private void Init()
	{
		int i = 0;
		// Reuses existing entries by index and generates new ones only when there are more gachas
		// than entries.
		for (i = 0; i < UserDataModel.GetInstance.GachaInfo.gachaList.Count; i++)
		{
			GachaEntry gachaEntry = null;
			if (i >= Entries.Count)
			{
				gachaEntry = GenerateEntry() as GachaEntry;
			}
			else
			{
				gachaEntry = Entries[i] as GachaEntry;
			}

			// Old handlers are cleared before OnTap_GachaPrice is added, so a reused entry doesn't
			// fire it twice.
			gachaEntry.ClearEvents();
			gachaEntry.OnTapPrice += this.OnTap_GachaPrice;
			gachaEntry.Init(UserDataModel.GetInstance.GachaInfo.gachaList[i]);

			gachaEntry.gameObject.SetActive(true);
		}
		// After the loop, i equals the gacha count, so the last page index is passed. For three
		// gachas this is 2; an empty list gives -1.
		GachaScrollRect.SetSubDivisions(i - 1);

		// Entries beyond the current gacha count are hidden but kept for reuse.
		for (; i < Entries.Count; i++)
		{
			Entries[i].gameObject.SetActive(false);
		}

		// Sorts by ascending sort value, hidden entries included. The sibling indices set below
		// make the hierarchy order match this list order.
		Entries.Sort(delegate (ADataEntry<GachaInfoModel> x, ADataEntry<GachaInfoModel> y)
		{
			return x.EntryData.sort - y.EntryData.sort;
		});

		for (int j = 0; j < Entries.Count; j++)
		{
			Entries[j].transform.SetSiblingIndex(j);
		}
	}

	public override void Refresh()
	{
		GachaPoint.text = UserDataModel.GetInstance.userItems.GetGachaPoint().ToString();
		ViewFreeGachaPoint();
		for (int i = 0; i < Entries.Count; i++)
		{
			(Entries[i] as GachaEntry).RefreshPriceButton();
		}
	}

	/// <summary>
	/// With no auto draw (max_auto_count &lt;= 0) or for the first price, the count comes from the
	/// price list, or is 0 when the index is out of range. Otherwise it is as many draws as the
	/// held consume items can pay for at the first price's cost, capped at max_auto_count. For
	/// example, 25 items at 10 each with a cap of 5 gives min(2, 5) = 2.
	/// </summary>
	public static int GetGachaDrawCount(GachaInfoModel gachaModel, int priceIndex)
	{
		int gachaDrawCount = 0;
		if (gachaModel.max_auto_count <= 0 || priceIndex == 0)
		{
			if (gachaModel.price_list.Count > priceIndex)
			{
				gachaDrawCount = gachaModel.price_list[priceIndex].draw_count;
			}
		}
		else
		{
			int drawItemCount = UserDataModel.GetInstance.userItems.GetItemCount(gachaModel.consume_item_id);
			int consumePerDraw = gachaModel.price_list[0].consume_num;
			gachaDrawCount = Mathf.Min(drawItemCount / consumePerDraw, gachaModel.max_auto_count);
		}

		return gachaDrawCount;
	}

	/// <summary>
	/// Mirrors GetGachaDrawCount. Fixed draws use the listed price; otherwise the price is the draw
	/// count times the first price's consume_num, so 2 draws at 10 each cost 20.
	/// </summary>
	public static int GetGachaPrice(GachaInfoModel gachaModel, int priceIndex)
	{
		int gachaPrice = 0;
		if (gachaModel.max_auto_count <= 0 || priceIndex == 0)
		{
			if (gachaModel.price_list.Count > priceIndex)
			{
				gachaPrice = gachaModel.price_list[priceIndex].consume_num;
			}
		}
		else
		{
			int gachaDrawCount = GetGachaDrawCount(gachaModel, priceIndex);
			int consumePerDraw = gachaModel.price_list[0].consume_num;
			gachaPrice = gachaDrawCount * consumePerDraw;
		}

		return gachaPrice;
	}

	/// <summary>
	/// Tap on the price of a gacha, to draw. We display a dialog with confirmation.
	/// </summary>
	/// <param name="entry"></param>
	/// <param name="priceIndex"></param>
	public void OnTap_GachaPrice(ADataEntry<GachaInfoModel> entry, int priceIndex)
	{
		// The selection is cached even while a request is pending, but the dialog opens only when
		// no request is pending.
		selectedGacha = entry.EntryData;
		selectedPriceIndex = priceIndex;

		if (!this.ISWaitingAPI)
		{
			string text = string.Empty;
			// Free and other gacha types use different message keys. Both receive the draw count,
			// the price and the consume item name as placeholders 0 to 2.
			if (entry.EntryData.GachaType == GachaInfoModel.GachaTypes.Free)
			{
				text = string.Format(
					Localization.Get("Gacha_Free_Confirmation_Text"),
					GetGachaDrawCount(selectedGacha, selectedPriceIndex),
					GetGachaPrice(selectedGacha, selectedPriceIndex),
					entry.EntryData.consume_item_name
				);
			}
			else
			{
				text = string.Format(
					Localization.Get("Gacha_Rare_Confirmation_Text"),
					GetGachaDrawCount(selectedGacha, selectedPriceIndex),
					GetGachaPrice(selectedGacha, selectedPriceIndex),
					entry.EntryData.consume_item_name
				);
			}
			// Replaces every occurrence of one localized string with another in the built message.
			text = text.Replace(Localization.Get("Replace_Text_OLD"), Localization.Get("Replace_Text_NEW"));

			// During the tutorial, the draw starts at once without the confirmation dialog.
			if (SimpleSingleton<TutorialManager>.GetInstance.IsFinished)
			{
				DialogManager.OpenDialog_YESNO(
					text,
					this.executeCachedGacha,
					DialogManager.CloseDialog_YESNO
				);
			}
			else
			{
				this.executeCachedGacha();
			}
		}
	}

	private void executeCachedGacha()
	{
		// Called both as the YES handler and directly, so this method closes the confirmation
		// dialog itself.
		DialogManager.CloseDialog_YESNO();

		if (!this.ISWaitingAPI && this.selectedGacha != null)
		{
			// StartCoroutine runs SendToAPI_IE up to its first yield before returning, so the
			// coroutine reads selectedGacha before the next line clears it. Clearing it makes a
			// repeated confirm do nothing until the player taps a price again.
			StartCoroutine(SendToAPI_IE(selectedGacha, selectedPriceIndex));
			this.selectedGacha = null;
		}
	}

	/// <summary>
	/// Tap on exit, we come back to portal
	/// </summary>
	public void OnTap_Exit()
	{
		MenuManager.GetInstance.CloseMenusFromDepth(0, TransitionContainer.Transitions.Alpha);

		this.PortalController.ToPortal();
	}

	private IEnumerator SendToAPI_IE(GachaInfoModel gachaInfoModel, int priceIndex)
	{
		DialogManager.OpenDialog_Loading();

		// Reads the cached fields rather than the parameters, which works only because of the call
		// order in executeCachedGacha.
		int drawCount = GetGachaDrawCount(selectedGacha, selectedPriceIndex);

		// A draw count of zero sends no request and only closes the loading dialog again.
		if (drawCount > 0)
		{
			this.ISWaitingAPI = true;
			// Kept for the result animation, because the response handler receives no gacha model.
			this.LastUsedGachaModel = gachaInfoModel;
			Hashtable data = new Hashtable();
			data.Add("gacha_id", gachaInfoModel.gacha_id);
			data.Add("draw_count", drawCount);

			NetApiManager.GetInstance.StartApi("gacha/play", data, true);

			while (this.ISWaitingAPI)
			{
yield return 0;
			}
		}

		DialogManager.CloseDialog_Loading();
	}

	/// <summary>
	/// Only these two codes get a dedicated message. After OK, ValidCustomErrorMsg reloads the
	/// LoadApiScene level.
	/// </summary>
	private void ManageCustomError(int errorCode)
	{
		switch (errorCode)
		{
			case 109001:
				DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_109001"), this.ValidCustomErrorMsg);
				break;
			case 109002:
				DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_109002"), this.ValidCustomErrorMsg);
				break;
		}
	}

	private void ValidCustomErrorMsg()
	{
		DialogManager.CloseDialog_OK();

		WorldLoader.LoadLevel("LoadApiScene");
	}

	private void AskForGachaRefresh()
	{
		StartCoroutine(DoGachaRefresh_IE());
	}

	private IEnumerator DoGachaRefresh_IE()
	{
		DialogManager.OpenDialog_Loading();
		this.ISWaitingAPI = true;
		NetApiManager.GetInstance.StartApi("gacha/get", null, false);

		while (this.ISWaitingAPI)
		{
yield return 0;
		}
		DialogManager.CloseDialog_Loading();
	}

	//NetworkManagerをとおして、APIアクセスを行った場合、このResultイベントが発行され、受け取ることができます。
	private void OnApiResult(string url, int result, object data, Hashtable table)
	{
		if (url == "gacha/get")
		{
			// Cleared first so the waiting coroutine ends whether or not the request failed.
			this.ISWaitingAPI = false;
			if (result != 0)
			{
				//通信エラー発生
				GenericApiErrorHelper.CheckError(result);
				return;
			}

			UserDataModel.GetInstance.GachaInfo.LoadAPIData((ArrayList)data);
			this.Refresh();
		}

		if (url == "gacha/play")
		{
			this.ISWaitingAPI = false;
			if (result != 0)
			{
				//通信エラー発生
				if (result == 109001 || result == 109002)
				{
					this.ManageCustomError(result);
					return;
				}
				GenericApiErrorHelper.CheckError(result);
				return;
			}

			Hashtable dataTable = (Hashtable)data;
			ArrayList remainingItemArray = (ArrayList)dataTable["remaining_item"];
			ArrayList characterArray = (ArrayList)dataTable["character"];

			List<PlayerCharacterModel> characterItemList = new List<PlayerCharacterModel>();
			if (characterArray != null)
			{
				foreach (object characterItemData in characterArray)
				{
					PlayerCharacterModel playerCharacterModel = new PlayerCharacterModel();
					playerCharacterModel.LoadData((Hashtable)characterItemData);
					characterItemList.Add(playerCharacterModel);
				}
			}

			// The remaining item list replaces the stored items as a whole, while the drawn
			// characters are added to the collection.
			UserDataModel.GetInstance.userItems.ReplaceData(remainingItemArray);
			UserDataModel.GetInstance.userCharacters.AddCharacters(characterItemList);
			if (UserInfosUIController.HasInstance())
			{
				UserInfosUIController.GetInstance.Refresh();
			}

			// The result menu gets the characters now but shows them only when it gains focus
			// after the animation.
			this.GachaResultMenu.SetData(characterItemList, LastUsedGachaModel);
			this.Refresh();

			StartCoroutine(DisplayResult_IE(characterItemList, LastUsedGachaModel));
		}
	}

	private IEnumerator DisplayResult_IE(List<PlayerCharacterModel> characterItems, GachaInfoModel lastGachaModel)
	{
		this.GachaResultMenu.GachaAnimController.LaunchAnimation(characterItems, lastGachaModel);

		// Waits until the player taps the gem in the drawing animation, then opens the result
		// menu.
		while (!this.GachaResultMenu.GachaAnimController.TappedGem)
		{
yield return 0;
		}

		MenuManager.GetInstance.OpenMenu(this.GachaResultMenu, TransitionContainer.Transitions.Dummy);
	}

	/// <summary>
	/// Tap on the Prev Gacha button. We animate the panel.
	/// </summary>
	public void OnTap_PrevGacha()
	{
		// Steps back one page but never below 0, so nothing happens on the first page.
		int postIndex = Mathf.Max(0, this.CurrentGachaIndex - 1);
		postIndex = Mathf.Clamp(postIndex, 0, UserDataModel.GetInstance.GachaInfo.gachaList.Count);
		if (postIndex != this.CurrentGachaIndex)
		{
			SoundManager.PlaySE("Sounds/SE/1");
			this.GachaScrollRect.GoToSubDivision(postIndex);
			this.RefreshGachaNavigationButton();

			this.CurrentGachaIndex = postIndex;
			ViewFreeGachaPoint();
		}

	}

	/// <summary>
	/// Tap on the Next Gacha button. We animate the panel.
	/// </summary>
	public void OnTap_NextGacha()
	{
		// Steps forward but never past the last gacha. With three gachas at index 2, min(2, 3)
		// leaves the index at 2 and nothing happens.
		int postIndex = Mathf.Min(UserDataModel.GetInstance.GachaInfo.gachaList.Count - 1, this.CurrentGachaIndex + 1);
		postIndex = Mathf.Clamp(postIndex, 0, UserDataModel.GetInstance.GachaInfo.gachaList.Count);
		if (postIndex != this.CurrentGachaIndex)
		{
			SoundManager.PlaySE("Sounds/SE/1");
			this.GachaScrollRect.GoToSubDivision(postIndex);
			this.RefreshGachaNavigationButton();

			this.CurrentGachaIndex = postIndex;
			ViewFreeGachaPoint();
		}
	}

	/// <summary>
	/// Changed the value of the Gacha Navigation buttons, depending on where we are within the range of gachas.
	/// </summary>
	private void RefreshGachaNavigationButton()
	{
		// Each button is interactable and tweened only when there is a page in its direction.
		if (this.CurrentGachaIndex > 0)
		{
			PrevGachaButton.interactable = true;
			PrevGachaButton.GetComponent<TweenPosition>().enabled = true;

		}
		else
		{
			PrevGachaButton.interactable = false;
			PrevGachaButton.GetComponent<TweenPosition>().enabled = false;
		}

		if (this.CurrentGachaIndex < UserDataModel.GetInstance.GachaInfo.gachaList.Count - 1)
		{
			NextGachaButton.interactable = true;
			NextGachaButton.GetComponent<TweenPosition>().enabled = true;
		}
		else
		{
			NextGachaButton.interactable = false;
			NextGachaButton.GetComponent<TweenPosition>().enabled = false;
		}
	}

	/// <summary>
	/// Callback when we're changing the scroll rect position
	/// </summary>
	/// <param name="gachaIndex"></param>
	private void OnScrollDeckChange(int gachaIndex)
	{
		// Clamps the reported page into the valid range before updating the buttons and the point
		// display.
		int newDivisionIndex = Mathf.Clamp(gachaIndex, 0, UserDataModel.GetInstance.GachaInfo.gachaList.Count - 1);

		if (CurrentGachaIndex != newDivisionIndex)
		{
			CurrentGachaIndex = newDivisionIndex;
			RefreshGachaNavigationButton();
			ViewFreeGachaPoint();
		}
	}

	private void ViewFreeGachaPoint()
	{
		// Looks up the entry at the current page index. The gacha point display is shown only for
		// a free gacha.
		if (Entries[CurrentGachaIndex].EntryData.GachaType == GachaInfoModel.GachaTypes.Free)
		{
			GachaPointObj.SetActive(true);
		}
		else
		{
			GachaPointObj.SetActive(false);
		}
	}
}
