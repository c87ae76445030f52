/*
 * Lists the player's friends from the shared FriendContainer in UserDataModel and opens
 * FriendDetailMenu for a tapped friend. Entry objects are reused, more are made when needed, and
 * spare ones are hidden. While enabled it listens for API results. When the container holds no
 * accepted friends, it fetches friend/get, reloads the container from the reply and runs Refresh
 * again. Sort settings are kept under the Guests key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Models;
using UnityEngine;
using UnityEngine.UI;

public class FriendListMenu : ASortableDataMenu<FriendModel>
{
	public FriendEntry FriendEntryPrefab;

	public FriendDetailMenu FriendDetailMenu;

	public PortalController PortalController;

	public Text NumberText;

	public GameObject NoFriendList;

	/// <summary>
	/// True from sending friend/get until its result, so a second request can't start meanwhile.
	/// </summary>
	private bool IsWaitingForAPI;

	public override ADataEntry<FriendModel> Prefab
	{
		get
		{
			return this.FriendEntryPrefab;
		}
		set
		{
			this.FriendEntryPrefab = null;
		}
	}

	/// <summary>
	/// Set at the end of every Refresh and cleared when a fetch starts. A fetch is requested only
	/// by a Refresh that runs before any earlier one has finished.
	/// </summary>
	public bool IsRefreshed { get; private set; }

	protected override PlayerPrefsHelper.SortTypes SortType
	{
		get
		{
			return PlayerPrefsHelper.SortTypes.Guests;
		}
	}

	protected override void DoSortList(List<ADataEntry<FriendModel>> entryList, SortComparer.SortStyles sortStyle)
	{
	}

	public event Action<ADataEntry<FriendModel>> OnTapped_Friend;

	private void OnEnable()
	{
		MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent += new Action<string, int, object, Hashtable>(this.OnApiResult);
		this.PortalController.SetVisible(false);
		// Assigned, not added, so each enable leaves exactly one tap handler; OnDisable clears it.
		this.OnTapped_Friend = new Action<ADataEntry<FriendModel>>(this.OpenFriendDetail);
	}

	private void OnDisable()
	{
		// Skips the manager when it no longer exists, as when the scene is torn down.
		if (ASingleton<NetApiManager>.HasInstance())
		{
			MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent -= new Action<string, int, object, Hashtable>(this.OnApiResult);
		}
		this.OnTapped_Friend = null;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		this.FriendEntryPrefab = null;
		this.OnTapped_Friend = null;
	}

	public override void Refresh()
	{
		if (MonoSingleton<UserDataModel>.GetInstance.FriendContainer.CountType(FriendModel.FriendStatuses.ALREADY_FRIEND) == 0)
		{
			this.NoFriendList.SetActive(true);
			this.RefreshFriendList();
		}
		else
		{
			this.NoFriendList.SetActive(false);
		}
		// Entry slots follow container indices. Records without a character, or not
		// ALREADY_FRIEND, hide their slot. With 3 records and 5 entries, slots 0 to 2 are filled
		// or hidden here and slots 3 and 4 are hidden by the next loop.
		int num = 0;
		while (num < MonoSingleton<UserDataModel>.GetInstance.FriendContainer.ListCount)
		{
			ADataEntry<FriendModel> aDataEntry = null;
			if (num >= this.Entries.Count)
			{
				aDataEntry = this.GenerateEntry();
			}
			else
			{
				aDataEntry = this.Entries[num];
			}
			FriendModel at = MonoSingleton<UserDataModel>.GetInstance.FriendContainer.GetAt(num);
			if (at.character == null || !MonoSingleton<UserDataModel>.GetInstance.FriendContainer.IsFriend(at.user_id))
			{
				aDataEntry.gameObject.SetActive(false);
			}
			else
			{
				// A reused entry is cleared before the handler is added, so taps don't fire
				// several times.
				aDataEntry.ClearEvents();
				aDataEntry.OnTapped += new Action<ADataEntry<FriendModel>>(this.OnTap_Friend);
				aDataEntry.Init(at);
				aDataEntry.gameObject.SetActive(true);
			}
			num++;
		}
		while (num < this.Entries.Count)
		{
			this.Entries[num].gameObject.SetActive(false);
			num++;
		}
		// Shows accepted friends over the account limit, as "12/50".
		this.NumberText.text = string.Format("{0}/{1}", MonoSingleton<UserDataModel>.GetInstance.FriendContainer.CountType(FriendModel.FriendStatuses.ALREADY_FRIEND).ToString(), MonoSingleton<UserDataModel>.GetInstance.UserInfo.max_friend_count);
		this.IsRefreshed = true;
	}

	public void OnTap_Friend(ADataEntry<FriendModel> entry)
	{
		if (this.OnTapped_Friend != null)
		{
			this.OnTapped_Friend(entry);
		}
	}

	public void OnTap_Exit()
	{
		this.PortalController.SetVisible(true);
		SimpleSingleton<MenuManager>.GetInstance.CloseCurrentMenu(TransitionContainer.Transitions.Alpha);
	}

	/// <summary>
	/// Taps during a transition are ignored. Init comes before OpenMenu because the detail menu
	/// reads the model in OnEnable.
	/// </summary>
	private void OpenFriendDetail(ADataEntry<FriendModel> entry)
	{
		if (!SimpleSingleton<MenuManager>.GetInstance.IsInTransition)
		{
			this.FriendDetailMenu.Init(entry.EntryData);
			SimpleSingleton<MenuManager>.GetInstance.OpenMenu(this.FriendDetailMenu, TransitionContainer.Transitions.Alpha);
		}
	}

	private void RefreshFriendList()
	{
		if (!this.IsWaitingForAPI && !this.IsRefreshed)
		{
			base.StartCoroutine(this.SendToAPI_IE());
		}
	}

	private IEnumerator SendToAPI_IE()
	{
		DialogManager.OpenDialog_Loading();
		this.IsRefreshed = false;
		this.IsWaitingForAPI = true;
		MonoSingleton<NetApiManager>.GetInstance.StartApi("friend/get", null, true);
		while (this.IsWaitingForAPI)
		{
			yield return 0;
		}
		DialogManager.CloseDialog_Loading();
		yield break;
	}

	private void OnApiResult(string url, int result, object data, Hashtable table)
	{
		if (url == "friend/get")
		{
			if (result != 0)
			{
				GenericApiErrorHelper.CheckError(result);
			}
			else
			{
				// Cleared first because LoadAPIData appends. IsWaitingForAPI is cleared only after
				// this Refresh, so an empty reply can't start another fetch from inside it.
				MonoSingleton<UserDataModel>.GetInstance.FriendContainer.Clear();
				ArrayList data2 = (ArrayList)data;
				MonoSingleton<UserDataModel>.GetInstance.FriendContainer.LoadAPIData(data2);
				this.Refresh();
			}
			this.IsWaitingForAPI = false;
		}
	}
}
