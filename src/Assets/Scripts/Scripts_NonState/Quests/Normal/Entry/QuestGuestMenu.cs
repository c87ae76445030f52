/*
 * Lists guest helpers from the cached guest container and reports the chosen one through
 * OnTapped_Guest, or null for a solo run. When the cache is empty, Refresh starts a quest/helper
 * request. The request runs as a coroutine that shows a loading dialog and waits until OnApiResult
 * clears IsWaitingForAPI. OnApiResult loads the result into the cache and calls Refresh again.
 * OnDisable detaches the API handler and drops every OnTapped_Guest listener.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

public class QuestGuestMenu : ASortableDataMenu<Models.FriendModel>
{
	public QuestGuestEntry GuestEntryPrefab;

	/// <summary>
	/// Set by SendToAPI_IE and cleared only by OnApiResult. While it is true, new requests are
	/// ignored and the coroutine keeps waiting.
	/// </summary>
	private bool IsWaitingForAPI = false;

	public bool IsRefreshed { get; private set; }

	public event Action<ADataEntry<Models.FriendModel>> OnTapped_Guest;

	public override ADataEntry<Models.FriendModel>	Prefab { get { return this.GuestEntryPrefab; } set { this.GuestEntryPrefab = null; } }
	protected override PlayerPrefsHelper.SortTypes	SortType { get { return PlayerPrefsHelper.SortTypes.Guests; } }
	protected override void							DoSortList(List<ADataEntry<Models.FriendModel>> entryList, SortComparer.SortStyles sortStyle) { QuestGuestSortComparer.Sort(entryList, sortStyle); }

	void OnEnable()
	{
		MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent += this.OnApiResult;
	}
	void OnDisable()
	{
		if(NetApiManager.HasInstance())
			MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent -= this.OnApiResult;

		this.OnTapped_Guest = null;
	}
	protected override void OnDestroy()
	{
		base.OnDestroy();

		this.GuestEntryPrefab = null;
		this.OnTapped_Guest = null;
	}

	// Display cached information
	public override void Refresh()
	{
		if(UserDataModel.GetInstance.GuestContainer.Guests.Count == 0){
			// Refresh
			this.RefreshGuestList();
		}

		// The request finishes later, so this pass draws whatever the cache holds now, possibly
		// nothing.
		int i = 0;
		for(i=0;i<UserDataModel.GetInstance.GuestContainer.Guests.Count;i++){
			ADataEntry<Models.FriendModel> entry = null;
			if(i >= this.Entries.Count){
				entry = this.GenerateEntry();
			}else{
				entry = this.Entries[i];
			}

			// A guest without a character has its entry hidden, but it keeps its slot, so entry
			// indices stay aligned with the guest list.
			if(UserDataModel.GetInstance.GuestContainer.Guests[i].character == null){
				entry.gameObject.SetActive(false);
			}else{
				entry.ClearEvents();
				entry.OnTapped			+= this.OnTap_Guest;						
				entry.Init( UserDataModel.GetInstance.GuestContainer.Guests[i] );
				entry.gameObject.SetActive(true);
			}
		}

		for(;i<this.Entries.Count;i++){
			this.Entries[i].gameObject.SetActive(false);
		}
	}

	void SaveCurrentDeck()
	{
		if(this.IsWaitingForAPI) return;

		this.StartCoroutine(this.SendToAPI_IE());
	}

	void OnTap_Guest(ADataEntry<Models.FriendModel> entry)
	{
		if(this.OnTapped_Guest != null)
			this.OnTapped_Guest(entry);
	}

	// Event Handlers - Public -
	public void OnTap_Solo()
	{
		if(this.OnTapped_Guest != null)	
			this.OnTapped_Guest(null);
	}

	public void OnTap_Exit()
	{
		MenuManager.GetInstance.CloseCurrentMenu(TransitionContainer.Transitions.Alpha);
	}

	private void RefreshGuestList(){
		if(this.IsWaitingForAPI) return;

		this.StartCoroutine(this.SendToAPI_IE());
	}

	private IEnumerator SendToAPI_IE()
	{
		DialogManager.OpenDialog_Loading();
		this.IsWaitingForAPI = true;

		MonoSingleton<NetApiManager>.GetInstance.StartApi("quest/helper", null, true);

		while(this.IsWaitingForAPI)yield return 0;

		DialogManager.CloseDialog_Loading();
		yield break;
	}

	private void OnApiResult(string url, int result, object data, Hashtable table)
	{
		if(url == "quest/helper"){
			if(result != 0){
				GenericApiErrorHelper.CheckError(result);
			}else{
				ArrayList nameList = (ArrayList)data;

				UserDataModel.GetInstance.GuestContainer.LoadAPIData(nameList);

				this.Refresh();
			}

			// Cleared after Refresh, so an empty result cannot start another request from inside
			// this handler. The flag is also cleared on an error, which ends the loading dialog.
			this.IsRefreshed = true;
			this.IsWaitingForAPI = false;
		}
	}
}
