/*
 * Shows the player's present list, lets the player open a present's detail or claim one or all
 * presents, and applies the server's reply. Refresh reads the shared user data singleton, reuses
 * or creates one row per present up to a server-set limit, and hides the rest. Each claim goes
 * through a shared ID list and a single in-flight request guarded by ISWaitingForAPI. A coroutine
 * polls until OnApiResult, which is subscribed only while the page is enabled, handles the
 * "present/receive" reply. It merges the rewards, reloads the list and calls Refresh again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;


public class PresentPageController : ADataMenu<Models.PlayerPresentModel>
{
	public PresentEntry PresentEntryPrefab;
	public PresentDetailController PresentDetailController;
	public Button TakeAllButton;
	public NumberBubbleController NumberBubbleController;
	public GameObject Number;
	public PortalController PortalController;

	/// <summary>
	/// Chooses which success message follows a claim; ReceivePresent and ReallyReceiveALL set it
	/// just before the request is sent.
	/// </summary>
	bool isAllRecieve;
	
	public override ADataEntry<Models.PlayerPresentModel> Prefab
	{
		get { return PresentEntryPrefab;}
		set { PresentEntryPrefab = null;}
	}
	
	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		this.PresentDetailController.SoftDestroy();
		this.NumberBubbleController.SoftDestroy();
		this.PortalController.SoftDestroy();
		Number.SoftDestroy();
	}
	
	private void OnEnable()
	{
		// OnApiResult only sees replies that arrive while this page is enabled.
		MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent += OnApiResult;
	}
	
	private void OnDisable()
	{
		// Unsubscribes only when the manager instance still exists.
		if(ASingleton<NetApiManager>.HasInstance())
		{
			MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent -= OnApiResult;
		}
	}
	
	protected override IEnumerator ExecuteLoad_IE ()
	{
		// Updates the count bubble before the base load runs.
		refreshBubbleNumber();
		return base.ExecuteLoad_IE ();
	}
	
	private void refreshBubbleNumber()
	{
		if(MonoSingleton<UserDataModel>.GetInstance.userPresents != null &&
		   MonoSingleton<UserDataModel>.GetInstance.userPresents.present_list != null)
		{
			NumberBubbleController.SetNumber(MonoSingleton<UserDataModel>.GetInstance.userPresents.present_list.Count);
			NumberBubbleController.SetVisible(MonoSingleton<UserDataModel>.GetInstance.userPresents.present_list.Count > 0);
			

		}
		else
		{
			NumberBubbleController.SetVisible(false);
		}
	}
	
	public override void Refresh ()
	{
		int i = 0;
		
		refreshBubbleNumber();
		if(MonoSingleton<UserDataModel>.GetInstance.userPresents != null &&
		   MonoSingleton<UserDataModel>.GetInstance.userPresents.present_list != null)
		{
			// Take-all is enabled only when at least one present exists.
			TakeAllButton.interactable = MonoSingleton<UserDataModel>.GetInstance.userPresents.present_list.Count > 0;
			
			int presentLMT = MonoSingleton<UserDataModel>.GetInstance.SystemInfo.GetIntValue(SystemDataModel.SystemDataType.PRT_LMT_CNT);
			// Rows are reused by index and capped at presentLMT. Example: with 12 presents, a
			// limit of 10 and 15 existing rows, rows 0 to 9 are shown, the trailing loop hides
			// rows 10 to 14, and the counter reads "12 / 10".
			for(i = 0; i < MonoSingleton<UserDataModel>.GetInstance.userPresents.present_list.Count && i < presentLMT; ++i)
			{
				Models.PlayerPresentModel currPresent = MonoSingleton<UserDataModel>.GetInstance.userPresents.present_list[i];

				PresentEntry present = null;
				if(i >= Entries.Count)
				{
					present = GenerateEntry() as PresentEntry;
				}
				else
				{
					present = Entries[i] as PresentEntry;
				}
				
				// Clearing events before subscribing keeps a reused row from calling each handler
				// more than once per tap.
				present.ClearEvents();
				present.OnTapped += OnTap_DetailPresent;
				present.OnTapped_Receive += OnTap_ReceivePresent;
				present.Init(currPresent);
				present.gameObject.SetActive(true);
				
				
			}
			
			string presentsString = string.Format("{0} / {1}",MonoSingleton<UserDataModel>.GetInstance.userPresents.present_list.Count, presentLMT);
			Number.transform.FindChild("Text").GetComponent<Text>().text = presentsString;
		}
		
		// Continues from where the fill loop stopped; when the list is missing, i is still 0, so
		// every row is hidden.
		for(; i < Entries.Count; ++i)
		{
			Entries[i].gameObject.SetActive(false);
		}
	}
	
	public void OnTap_Back()
	{
		// Closes this page first; if only the portal menu is left on the stack, the portal view is
		// restored.
		SimpleSingleton<MenuManager>.GetInstance.CloseCurrentMenu(TransitionContainer.Transitions.Alpha);
		
		if(SimpleSingleton<MenuManager>.GetInstance.CurrentDepth == 1 &&
		   SimpleSingleton<MenuManager>.GetInstance.MenuStack[0] == this.PortalController.PortalMenu)
		{
			this.PortalController.ToPortal();
		}
	}
	
	
	public void OnTap_DetailPresent(ADataEntry<Models.PlayerPresentModel> present)
	{
		PresentDetailController.Init(present.EntryData);
		SimpleSingleton<MenuManager>.GetInstance.OpenMenu(this.PresentDetailController, TransitionContainer.Transitions.Alpha);
	}

	public void OnTap_ReceivePresent(ADataEntry<Models.PlayerPresentModel> present)
	{
		ReceivePresent (present.EntryData);
	}

	public void ReceivePresent(Models.PlayerPresentModel presentModel)
	{
		// dummyPresentIDs is one shared list, cleared and refilled for every claim.
		dummyPresentIDs.Clear ();
		dummyPresentIDs.Add (presentModel.id);
		isAllRecieve = false;
		TryReceivePresents (dummyPresentIDs);
	}

	public void OnTap_ReceiveALL()
	{
		DialogManager.OpenDialog_YESNO(
			Localization.Get("Present_Recieve_ALL"),
			Localization.Get("Common_Button_YES"),
			Localization.Get("Common_Button_NO"),
			ReallyReceiveALL,
			CancelReceiveAll
			);
	}

	private void ReallyReceiveALL()
	{
		// Collects every present ID, not only the rows on display; the confirmation dialog is
		// closed whether or not a request is sent.
		dummyPresentIDs.Clear ();
		if(MonoSingleton<UserDataModel>.GetInstance.userPresents != null &&
		   MonoSingleton<UserDataModel>.GetInstance.userPresents.present_list != null)
		{
			for (int i = 0; i < MonoSingleton<UserDataModel>.GetInstance.userPresents.present_list.Count; ++i) {
				dummyPresentIDs.Add (MonoSingleton<UserDataModel>.GetInstance.userPresents.present_list [i].id);
			}
			isAllRecieve = true;
			TryReceivePresents (dummyPresentIDs);
		}

		DialogManager.CloseDialog_YESNO ();
	}

	private void CancelReceiveAll()
	{
		DialogManager.CloseDialog_YESNO ();
	}

	private void CloseReceiveAllOk()
	{
		DialogManager.CloseDialog_OK ();
	}

	List<int> dummyPresentIDs = new List<int>();
	private bool ISWaitingForAPI;
	/// <summary>
	/// Does nothing for an empty list or while a request is already in flight, so a second tap
	/// during a claim is dropped.
	/// </summary>
	private void TryReceivePresents(List<int> presentIDs)
	{
		if(presentIDs.Count > 0)
		{
			if(!ISWaitingForAPI)
			{
				StartCoroutine(WaitForAPiResult_IE(presentIDs));
			}
		}
	}
	
	/// <summary>
	/// Shows the loading dialog, sends the IDs under "present_id", then waits frame by frame until
	/// OnApiResult clears ISWaitingForAPI.
	/// </summary>
	private IEnumerator WaitForAPiResult_IE(List<int> presentIDs)
	{
		DialogManager.OpenDialog_Loading();
		
		ISWaitingForAPI = true;
		Hashtable data = new Hashtable();
		data.Add("present_id", presentIDs);
		MonoSingleton<NetApiManager>.GetInstance.StartApi("present/receive", data, true);
		
		while(ISWaitingForAPI)
		{
			yield return 0;
		}
		
		DialogManager.CloseDialog_Loading();
		
		yield break;
	}
	
	private void OnTap_ErrorOK()
	{
		DialogManager.CloseDialog_OK();
	}
	
	/// <summary>
	/// Handles only "present/receive". A non-zero result goes to the generic error helper. On
	/// success, rewards are merged, the present list is reloaded from "new_list", and the header
	/// and this page are refreshed. A dialog then reports either the character error or the single
	/// or bulk success.
	/// </summary>
	private void OnApiResult(string url, int result, object data, Hashtable table)
	{
		if(url == "present/receive")
		{
			if(result != 0)
			{
				GenericApiErrorHelper.CheckError(result);
			}
			else
			{
				Hashtable obj = (Hashtable)data;
				
				Hashtable presentInfo = (Hashtable)obj["present_info"];
				bool isCharacterError = (bool)obj["character_error"];
				if(presentInfo != null)
				{
					ArrayList itemList = (ArrayList)((Hashtable)obj["present_info"])["item"];
					ArrayList characterList = (ArrayList)((Hashtable)obj["present_info"])["character"];
					MonoSingleton<UserDataModel>.GetInstance.userItems.MergeData(itemList);
					MonoSingleton<UserDataModel>.GetInstance.userCharacters.AddCharacters(characterList);
				}
				
				Hashtable newPresentsList = (Hashtable)obj["new_list"];
				if(newPresentsList != null)
				{
					MonoSingleton<UserDataModel>.GetInstance.userPresents.LoadData(newPresentsList);
				}
				
				SimpleSingleton<UserInfosUIController>.GetInstance.Refresh();
				
				Refresh();
				if(isCharacterError)
				{
					DialogManager.OpenDialog_OK(
						Localization.Get("Present_Error_Character"),
						DialogManager.CloseDialog_OK
						);
					
				}
				else
				{
					if(isAllRecieve)
					{
						DialogManager.OpenDialog_OK(
							Localization.Get("Present_Recieve_ALL_Collect"),
							CloseReceiveAllOk
							);
					}
					else
					{
						DialogManager.OpenDialog_OK(
							Localization.Get("Present_Recieve_Collect"),
							CloseReceiveAllOk
							);
					}
				}
				
			}
			
			// Cleared on both error and success, so the polling coroutine can close the loading
			// dialog.
			ISWaitingForAPI = false;
		}
	}
}
