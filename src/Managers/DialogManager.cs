/*
 * Routes dialog opening and closing for the app through one component that holds a reference to
 * each dialog controller. The public static methods reach the instance through GetInstance and
 * forward to private methods. Those call the matching controller and, for opens, record it as
 * CurrentDialog. Closing goes through closeDialog, which touches only dialogs that are open and
 * never resets CurrentDialog. The purchase-limit prompt is the one asynchronous path.
 * OpenDialog_ParentForgiven subscribes OnApiResult and starts GetMonthCash_IE, which waits for the
 * store/month_cash reply. It then opens either a YES/NO prompt that leads to the shop or an OK
 * dialog saying the limit is reached.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Models;

public class DialogManager : MonoSingleton<DialogManager>
{
	/// <summary>
	/// The controller fields are assigned outside this class, and every open and close method
	/// dereferences its controller directly, so each one must be set before its dialog is used.
	/// </summary>
	public DialogOKController OKController;
	public DialogYESNOController YESNOController;
	public DialogLoadingController LoadingController;
	public DialogShopController ShopController;
	public DialogRareCautionController RareCautionController;
	public DialogGemConsumeController GemConsumeController;
	public DialogExpandInventoryController ExpandInventoryController;
	public DialogCharacterDetails CharacterDetailsController;
	public DialogVerifyAgeController VerifyAgeController;
	public DialogDataRepairController DataRepairController;
	public DialogSettingController SettingController;
	public DialogUserRenameController UserRenameController;
	public DialogFriendRequestController FriendRequestController;
	public DialogFriendApproveOrRefuseController DialogFriendApproveOrRefuseController;	

	public Camera DialogCamera;

	/// <summary>
	/// Cash spent this month as last reported by the store/month_cash reply; written only in
	/// OnApiResult and read by GetMonthCash_IE to compute leftMonthCash.
	/// </summary>
	private int monthCash;
	/// <summary>
	/// Polled by GetMonthCash_IE; set true just before the request and cleared by OnApiResult only
	/// when store/month_cash returns result 0.
	/// </summary>
	private bool IsWaitingForAPI = true;

    /// <summary>
    /// The most recently opened dialog; none of the close methods reset it, so it can still point
    /// to a dialog that has since closed.
    /// </summary>
    public ADialog CurrentDialog { get; private set; }

    protected override void Awake()
	{
		base.Awake();
		
		CurrentDialog = null;
	}
	
	protected override void OnDestroy ()
	{
		base.OnDestroy();

        CurrentDialog = null;

		// Drops every controller and camera reference when this component is destroyed, so none of
		// them stays reachable through it.
		DialogCamera = null;
		OKController = null;
		YESNOController = null;
		LoadingController = null;
		ShopController = null;
		RareCautionController = null;
		GemConsumeController = null;
		ExpandInventoryController = null;
		CharacterDetailsController = null;
		VerifyAgeController = null;
		DataRepairController = null;
		SettingController = null;
		UserRenameController = null;
		FriendRequestController = null;
        DialogFriendApproveOrRefuseController = null;
	}
	
	/// <summary>
	/// Calls Close only when the dialog reports IsOpen, so the public close methods and
	/// CloseAllDialogs can be called whether or not that dialog is showing.
	/// </summary>
	private void closeDialog(ADialog dialog)
	{
		if (dialog.IsOpen)
		{
			dialog.Close();
		}
	}

	private void openDialog_Loading()
	{
		LoadingController.OpenDialog();
		CurrentDialog = LoadingController;
	}

	private void closeDialog_Loading()
	{
		closeDialog(LoadingController);
	}

	private void openDialog_RareCaution(string content, Action onTapYES, Action onTapNO, List<PlayerCharacterModel> SelectedList)
	{
	    RareCautionController.OpenDialog(content, onTapYES, onTapNO, SelectedList);
		CurrentDialog = RareCautionController;
	}
	
	private void closeDialog_RareCaution()
	{
		closeDialog(RareCautionController);
	}

	/// <summary>
	/// Closes the rare-caution dialog and the YES/NO dialog together; each goes through the IsOpen
	/// guard, so either one may already be closed.
	/// </summary>
	private void closeDialog_RareCautionWithYESNO()
	{
		closeDialog(RareCautionController);
		closeDialog(YESNOController);
	}

	private void openDialog_OK(string content, string buttonText, Action onTapButton)
	{
		OKController.OpenDialog(content, buttonText, onTapButton);
		CurrentDialog = OKController;
	}

	/// <summary>
	/// Same as the three-argument overload but also passes a title to the OK controller.
	/// </summary>
	private void openDialog_OK(string title, string content, string buttonText, Action onTapButton)
	{
		OKController.OpenDialog(title, content, buttonText, onTapButton);
		CurrentDialog = OKController;
	}

	private void closeDialog_OK()
	{
		closeDialog(OKController);
	}

	private void openDialog_YESNO(string content, string buttonYESText, string buttonNOText, Action onTapYES, Action onTapNO)
	{
		YESNOController.OpenDialog(content, buttonYESText, buttonNOText, onTapYES, onTapNO);
		CurrentDialog = YESNOController;
	}
	
	/// <summary>
	/// Titled variant; GetMonthCash_IE uses it for the purchase-limit prompt.
	/// </summary>
	private void openDialog_YESNO(string title, string content, string buttonYESText, string buttonNOText, Action onTapYES, Action onTapNO)
	{
		YESNOController.OpenDialog(title, content, buttonYESText, buttonNOText, onTapYES, onTapNO);
		CurrentDialog = YESNOController;
	}

	private void closeDialog_YESNO()
	{
		closeDialog(YESNOController);
	}

	private void openDialog_Shop()
	{
		ShopController.TryOpen();
		CurrentDialog = ShopController;
	}

	/// <summary>
	/// Hands the shop the current leftMonthCash, which GetMonthCash_IE computes; if that coroutine
	/// has never run, the property still holds its default of 0.
	/// </summary>
	private void openDialog_ShopWithParentForgiven()
	{
		ShopController.Open(leftMonthCash);
		CurrentDialog = ShopController;
	}

	private void closeDialog_Shop()
	{
		closeDialog(ShopController);
	}

	private void openDialog_GemConsume(DialogGemConsumeController.ConsumeGemModes consumeMode)
	{
		GemConsumeController.Open(consumeMode);
		CurrentDialog = GemConsumeController;
	}

	private void closeDialog_GemConsume()
	{
		closeDialog(GemConsumeController);
	}

	private void openDialog_ExpandInventory()
	{
		ExpandInventoryController.Open();
		CurrentDialog = ExpandInventoryController;
	}

	private void closeDialog_ExpandInventory()
	{
		closeDialog(ExpandInventoryController);
	}

	private void openDialog_VerifyAge()
	{
		VerifyAgeController.OpenDialog ();
		CurrentDialog = VerifyAgeController;
	}

	private void closeDialog_VerifyAge()
	{
		closeDialog (VerifyAgeController);
	}

	/// <summary>
	/// Opens nothing directly: the dialog appears only after GetMonthCash_IE has the month's spent
	/// cash. OnApiResult is subscribed before the coroutine starts so that the reply to the request
	/// made inside it is received.
	/// </summary>
	private void openDialog_ParentForgiven(Action onTapYES, Action onTapNO)
	{
		NetApiManager.GetInstance.ApiResultEvent += OnApiResult;
		StartCoroutine(GetMonthCash_IE(onTapYES,onTapNO));		
	}

	/// <summary>
	/// The purchase-limit prompt is shown by the shared YES/NO controller, so this closes whichever
	/// YES/NO dialog is open.
	/// </summary>
	private void closeDialog_ParentForgiven()
	{
		closeDialog (YESNOController);		
	}

	private void openDialog_RepairData(string contents, Action onTapYES, Action onTapNO)
	{
		// Button labels are fixed to the localized repair and NO strings; callers only supply the
		// body text and the two callbacks.
		DataRepairController.OpenDialog(contents, Localization.Get("Support_Repair"), Localization.Get("Common_Button_NO"), onTapYES, onTapNO);
		CurrentDialog = DataRepairController;
	}

	private void closeDialog_RepairData()
	{
		closeDialog (DataRepairController);
	}

	private void openDialog_Rename()
	{
		UserRenameController.Open();
		CurrentDialog = UserRenameController;
	}

	private void closeDialog_Rename()
	{
		closeDialog(UserRenameController);
	}

	private void openDialog_FriendRequest(FriendModel friendModel)
	{
		FriendRequestController.OpenDialog(Localization.Get("Friend_Request_Confirm"), friendModel);
		CurrentDialog = FriendRequestController;
	}

	private void closeDialog_FriendRequest()
	{
		closeDialog(FriendRequestController);
	}

	private void openDialog_FriendApprove(Action onTapYES, Action onTapNO)
	{
		DialogFriendApproveOrRefuseController.OpenDialog(onTapYES, onTapNO);
		CurrentDialog = DialogFriendApproveOrRefuseController;
	}

	private void closeDialog_FriendApprove()
	{
		closeDialog(DialogFriendApproveOrRefuseController);
	}

	private void openDialog_CharacterDetails(PlayerCharacterModel characterModel, bool playSE)
	{
		CharacterDetailsController.Open(characterModel, playSE);
		CurrentDialog = CharacterDetailsController;
	}

	private void closeDialog_CharacterDetails()
	{
		closeDialog(CharacterDetailsController);
	}

	private void openDialog_Setting()
	{
		SettingController.Open();
		CurrentDialog = SettingController;
	}

	private void closeDialog_Setting()
	{
		closeDialog (SettingController);
	}
	
	/// <summary>
	/// Convenience overload that fills both button labels with the localized YES and NO strings.
	/// </summary>
	public static void OpenDialog_YESNO(string content, Action onTapYES, Action onTapNO)
	{
		OpenDialog_YESNO(content, Localization.Get("Common_Button_YES"), Localization.Get("Common_Button_NO"), onTapYES, onTapNO);
	}

	public static void OpenDialog_YESNO(string content, string YESButtonText, string NOButtonText, Action onTapYES, Action onTapNO)
	{
		GetInstance.openDialog_YESNO(content, YESButtonText, NOButtonText, onTapYES, onTapNO);
	}

	public static void CloseDialog_YESNO()
	{
		GetInstance.closeDialog_YESNO();
	}

	public static void OpenDialog_RareCaution(string content, Action onTapYES, Action onTapNO, List<PlayerCharacterModel> SelectedList)
	{
	    GetInstance.openDialog_RareCaution(content, onTapYES, onTapNO, SelectedList);
	}

    public static void CloseDialog_RareCaution()
    {
        GetInstance.closeDialog_RareCaution();
    }

	public static void CloseDialog_RareCautionWithYESNO()
	{
		GetInstance.closeDialog_RareCautionWithYESNO();
	}

	public static void OpenDialog_OK(string content, string OKButtonText, Action onTapButton)
	{
		GetInstance.openDialog_OK(content, OKButtonText, onTapButton);
	}

	public static void OpenDialog_OK(string title, string content, string OKButtonText, Action onTapButton)
	{
		GetInstance.openDialog_OK(title, content, OKButtonText, onTapButton);
	}

	/// <summary>
	/// Convenience overload that labels the single button with the localized OK string.
	/// </summary>
	public static void OpenDialog_OK(string content, Action onTapButton)
	{
		OpenDialog_OK(content, Localization.Get("Common_Button_OK"), onTapButton);
	}

	public static void CloseDialog_OK()
	{
		GetInstance.closeDialog_OK();
	}

	public static void OpenDialog_Loading()
	{
		GetInstance.openDialog_Loading();
	}
	
	public static void CloseDialog_Loading()
	{
		GetInstance.closeDialog_Loading();
	}

	public static void OpenDialog_Shop()
	{
		GetInstance.openDialog_Shop();
	}

	public static void OpenDialog_ShopWithParentForgiven()
	{		
			GetInstance.openDialog_ShopWithParentForgiven ();			
	}

	public static void CloseDialog_Shop()
	{
		GetInstance.closeDialog_Shop();
	}

	public static void OpenDialog_GemConsume(DialogGemConsumeController.ConsumeGemModes consumeMode)
	{
		GetInstance.openDialog_GemConsume(consumeMode);
	}

	public static void CloseDialog_GemConsume()
	{
		GetInstance.closeDialog_GemConsume();
	}

	public static void OpenDialog_CharacterDetails(PlayerCharacterModel characterModel, bool playSE)
	{
		GetInstance.openDialog_CharacterDetails(characterModel, playSE);
	}
	
	/// <summary>
	/// Shorthand that always plays the sound effect (playSE true).
	/// </summary>
	public static void OpenDialog_CharacterDetails(PlayerCharacterModel characterModel)
	{
		OpenDialog_CharacterDetails(characterModel, true);
	}
	
	public static void CloseDialog_CharacterDetails()
	{
		GetInstance.closeDialog_CharacterDetails();
	}

	public static void OpenDialog_Setting()
	{
		GetInstance.openDialog_Setting ();
	}

	public static void CloseDialog_Setting()
	{
		GetInstance.closeDialog_Setting ();
	}

	public static void OpenDialog_VerifyAge()
	{		
			GetInstance.openDialog_VerifyAge ();		
	}

	public static void CloseDialog_VerifyAge()
	{
		GetInstance.closeDialog_VerifyAge ();
	}

	/// <summary>
	/// Tapping YES closes the prompt and opens the shop with the computed remaining amount; tapping
	/// NO only closes the prompt.
	/// </summary>
	public static void OpenDialog_ParentForgiven()
	{
		GetInstance.openDialog_ParentForgiven (OpenDialog_ShopWithCloseParentForgiven, CloseDialog_ParentForgiven);		
	}

	public static void OpenDialog_ExpandInventory()
	{
		GetInstance.openDialog_ExpandInventory ();
	}

	public static void CloseDialog_ExpandInventory()
	{
		GetInstance.closeDialog_ExpandInventory ();
	}

	/// <summary>
	/// 余っているgem
	/// </summary>
	public int leftMonthCash{ get; set; }


	/// <summary>
	/// 1カ月で使用したGemを取得
	/// 年齢制限の場合、月额限度 - 1ヶ月内の使用したGem数<=0の場合、Dialog不要
	/// </summary>
	private IEnumerator GetMonthCash_IE(Action onTapYES, Action onTapNO)
	{			

		// Yields one frame before sending the request, so nothing below runs inside the
		// StartCoroutine call.
		yield return null;

		// Reset right before the request so that a flag cleared by an earlier successful reply
		// cannot end this wait early.
		IsWaitingForAPI = true;
		NetApiManager.GetInstance.StartApi("store/month_cash", null, true );
		// Checks once per frame until OnApiResult clears the flag after a successful reply.
		while( IsWaitingForAPI )
		{
			yield return null;
		}
		yield return null;

		// The remaining amount is the monthly cap for the user's age type minus monthCash. For
		// example, an under-16 user with monthCash 1200 gets 5000 - 1200 = 3800. Any other age
		// type leaves leftMonthCash at whatever value it already held.
		if (MonoSingleton<UserDataModel>.GetInstance.PurchageAgeInfo.age_type == Models.PurchageAgeInfoModel.PurchaseAgeType.PurchaseAgeTypeLessThan16) {
			
			int max = 5000;
			leftMonthCash = max - this.monthCash;
			
		} else if (MonoSingleton<UserDataModel>.GetInstance.PurchageAgeInfo.age_type == Models.PurchageAgeInfoModel.PurchaseAgeType.PurchaseAgeTypeLessThan19) {
			
			int max = 20000;
			leftMonthCash = max - this.monthCash;
			
		} 
		
		// A positive remainder opens the titled YES/NO prompt with the amount formatted into the
		// message. Zero or less opens the limit-reached OK dialog instead; for example, 5000 -
		// 5200 = -200 lands here.
		if (leftMonthCash > 0) {			
			openDialog_YESNO(Localization.Get("GemConsume_Title"), string.Format(Localization.Get("GemConsume_Confirm"), this.leftMonthCash), Localization.Get("Common_Button_YES"), Localization.Get("Common_Button_NO"), onTapYES, onTapNO);			
		} else {
			// closeDialog_OK is passed as the button callback, so tapping OK just closes this
			// dialog.
			openDialog_OK(Localization.Get("GemConsume_Limit"), Localization.Get("Common_Button_OK"), closeDialog_OK);			
		}

	}

	/// <summary>
	/// Handles the api result event
	/// </summary>
	private void OnApiResult(string url, int result, object data, Hashtable table)
	{
		
		// Only the store/month_cash reply is acted on. Result 0 ends the wait and, when the
		// payload has a cash key, converts that value into monthCash; without the key, monthCash
		// keeps its previous value. Any non-zero result opens a failure OK dialog instead.
		if (url == "store/month_cash") {			
			
			if (result != 0) {
				OpenDialog_OK(Localization.Get("GemConsume_Failure"), CloseDialog_OK);
			} else {
				this.IsWaitingForAPI = false;
				Hashtable h = (Hashtable) data;
				if (h.ContainsKey("cash")) {					
					monthCash = System.Convert.ToInt32(h["cash"]);
				}
			}
			
		}
		
		// Unsubscribes after the first result event it receives, so each OpenDialog_ParentForgiven
		// call needs its own subscription, which openDialog_ParentForgiven adds.
		NetApiManager.GetInstance.ApiResultEvent -= OnApiResult;
	}

	public static void CloseDialog_ParentForgiven()
	{
		GetInstance.closeDialog_ParentForgiven ();
	}

	/// <summary>
	/// Closes the YES/NO prompt first, then opens the shop with leftMonthCash; opening the shop
	/// sets it as CurrentDialog.
	/// </summary>
	public static void OpenDialog_ShopWithCloseParentForgiven()
	{
		CloseDialog_ParentForgiven ();
		OpenDialog_ShopWithParentForgiven ();
	}

	public static void OpenDialog_RepairData(string contents, Action onTapYES, Action onTapNO)
	{
		GetInstance.openDialog_RepairData(contents, onTapYES, onTapNO);
	}

	public static void CloseDialog_RepairData()
	{
		GetInstance.closeDialog_RepairData();
	}

	public static void OpenDialg_Rename()
	{
		GetInstance.openDialog_Rename();
	}

	public static void CloseDialog_Rename()
	{
		GetInstance.closeDialog_Rename();
	}

	public static void OpenDialg_FriendRequest(FriendModel friendModel)
	{
		GetInstance.openDialog_FriendRequest(friendModel);
	}

	public static void CloseDialog_FriendRequest()
	{
		GetInstance.closeDialog_FriendRequest();
	}

	public static void OpenDialg_FriendApprove(Action onTapYES, Action onTapNO)
	{
		GetInstance.openDialog_FriendApprove(onTapYES, onTapNO);
	}

	public static void CloseDialog_FriendApprove()
	{
		GetInstance.closeDialog_FriendApprove();
	}

	public static void CloseAllDialogs()
	{
		// The loading dialog goes through ForceClose instead of the IsOpen-guarded path. The
		// dialogs after it use their normal close methods, which skip any that are not open.
		GetInstance.LoadingController.ForceClose();
		CloseDialog_OK();
		CloseDialog_YESNO();
		CloseDialog_Shop();
		CloseDialog_GemConsume();
		CloseDialog_CharacterDetails();
		CloseDialog_RareCaution();
		CloseDialog_VerifyAge();
		CloseDialog_RepairData();
		CloseDialog_Rename();
		CloseDialog_FriendRequest();		
	}	
}
