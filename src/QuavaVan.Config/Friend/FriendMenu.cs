/*
 * The friend hub screen. It shows the player's helper character and a badge with the number of
 * received requests, and it opens the search, friend list and request list menus, hiding
 * PortalController first. To change the helper, it subscribes to CharacterListMenu's init, tap and
 * exit events and opens that menu. A tap reopens this menu and posts helper/set with the chosen
 * ID. On success UserInfo.helper is updated, and after the wait the avatar is looked up again.
 */
using System;
using System.Collections;
using Models;
using UnityEngine;
using UnityEngine.UI;

public class FriendMenu : MenuEntry
{
	/// <summary>
	/// Request field name under which the chosen character ID is sent.
	/// </summary>
	private const string AVATAR_API_KEY = "helper";

	public EvolParameterEntry BaseParamEntry;

	public CharacterListMenu CharacterListMenu;

	public Text AvatarAlias;

	public Text AvatarRuby;

	public NumberBubbleController RequestNumber;

	public FriendSearchMenu FriendSearchMenu;

	public FriendListMenu FriendListMenu;

	public FriendRequestListMenu FriendRequestListMenu;

	public PortalController PortalController;

	private PlayerCharacterModel Base;

	/// <summary>
	/// Starts from UserInfo.helper on enable and is replaced by the tapped character before
	/// helper/set is sent; the avatar shown is found by this ID.
	/// </summary>
	private int AvatarCharacterID;

	/// <summary>
	/// Stops OnEnable from running its setup again until OnDisable clears the flag.
	/// </summary>
	private bool _isEnabled;

	private bool loading;

	private void OnEnable()
	{
		if (this._isEnabled)
		{
			return;
		}
		this.PortalController.SetVisible(true);
		this.AvatarCharacterID = MonoSingleton<UserDataModel>.GetInstance.UserInfo.helper;
		this.SearchAndSetAvatar();
		this.SetRequestNumber();
		this._isEnabled = true;
	}

	private void OnDisable()
	{
		this._isEnabled = false;
		this.Clear();
	}

	public override void OnTransitionEnterOver()
	{
		base.OnTransitionEnterOver();
	}

	public override void OnTransitionLeaveStart()
	{
		base.OnTransitionLeaveStart();
		this.Clear();
	}

	public void Clear()
	{
		this.BaseParamEntry.Clear();
		this.Base = null;
	}

	/// <summary>
	/// The badge is hidden when no requests have been received.
	/// </summary>
	public void SetRequestNumber()
	{
		int num = MonoSingleton<UserDataModel>.GetInstance.FriendContainer.CountType(FriendModel.FriendStatuses.FRIEND_REQUEST_RECIEVED);
		if (num > 0)
		{
			this.RequestNumber.SetNumber(num);
			this.RequestNumber.SetVisible(true);
		}
		else
		{
			this.RequestNumber.SetVisible(false);
		}
	}

	/// <summary>
	/// The three subscriptions are removed together in OnExit_AvatarListMenu, so each opening adds
	/// one set.
	/// </summary>
	private void Open_AvatarListMenu()
	{
		this.CharacterListMenu.OnInitEntry += new Action<CharacterEntry>(this.OnInit_AvatarEntries);
		this.CharacterListMenu.OnTappedEntry += new Action<ADataEntry<PlayerCharacterModel>>(this.OnTapped_AvatarEntry);
		this.CharacterListMenu.OnExitMenu += new Action(this.OnExit_AvatarListMenu);
		SimpleSingleton<MenuManager>.GetInstance.OpenMenu(this.CharacterListMenu, TransitionContainer.Transitions.Dummy);
	}

	private void OnExit_AvatarListMenu()
	{
		this.CharacterListMenu.OnInitEntry -= new Action<CharacterEntry>(this.OnInit_AvatarEntries);
		this.CharacterListMenu.OnTappedEntry -= new Action<ADataEntry<PlayerCharacterModel>>(this.OnTapped_AvatarEntry);
		this.CharacterListMenu.OnExitMenu -= new Action(this.OnExit_AvatarListMenu);
	}

	/// <summary>
	/// Material characters and the current helper are locked, so neither can be picked.
	/// </summary>
	private void OnInit_AvatarEntries(CharacterEntry entry)
	{
		if (entry.EntryData != null)
		{
			if (entry.EntryData.IsMaterial || entry.EntryData.id == this.Base.id)
			{
				entry.SetLocked(CharacterEntry.LockStyles.Generic);
			}
		}
	}

	/// <summary>
	/// Closes the list, reopens this menu if it is no longer open, then sends the change for the
	/// tapped character.
	/// </summary>
	private void OnTapped_AvatarEntry(ADataEntry<PlayerCharacterModel> baseEntry)
	{
		SimpleSingleton<MenuManager>.GetInstance.CloseCurrentMenu(TransitionContainer.Transitions.Dummy);
		if (!SimpleSingleton<MenuManager>.GetInstance.IsMenuOpen(this))
		{
			SimpleSingleton<MenuManager>.GetInstance.OpenMenu(this, TransitionContainer.Transitions.Dummy);
		}
		this.AvatarCharacterID = baseEntry.EntryData.id;
		base.StartCoroutine(this.SetAvatar_IE());
	}

	private void RefreshAvatarParameters()
	{
		this.BaseParamEntry.Init(this.Base);
		this.AvatarAlias.text = this.Base.alias;
		this.AvatarRuby.text = this.Base.ruby;
	}

	public void OnTap_ChangeAvatar()
	{
		this.Open_AvatarListMenu();
	}

	public void OnTap_SearchFriend()
	{
		this.PortalController.SetVisible(false);
		SimpleSingleton<MenuManager>.GetInstance.OpenMenu(this.FriendSearchMenu, TransitionContainer.Transitions.Alpha);
	}

	public void OnTap_FriendList()
	{
		this.PortalController.SetVisible(false);
		SimpleSingleton<MenuManager>.GetInstance.OpenMenu(this.FriendListMenu, TransitionContainer.Transitions.Alpha);
	}

	public void OnTap_FriendRequestList()
	{
		this.PortalController.SetVisible(false);
		SimpleSingleton<MenuManager>.GetInstance.OpenMenu(this.FriendRequestListMenu, TransitionContainer.Transitions.Alpha);
	}

	private void SearchAndSetAvatar()
	{
		this.Base = MonoSingleton<UserDataModel>.GetInstance.userCharacters.Characters.Find((PlayerCharacterModel x) => x.id == this.AvatarCharacterID);
		this.RefreshAvatarParameters();
	}

	private IEnumerator SetAvatar_IE()
	{
		DialogManager.OpenDialog_Loading();
		MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent += new Action<string, int, object, Hashtable>(this.OnApiResult);
		Hashtable hashtable = new Hashtable();
		hashtable.Add(AVATAR_API_KEY, this.AvatarCharacterID);
		MonoSingleton<NetApiManager>.GetInstance.StartApi("helper/set", hashtable, true);
		this.loading = true;
		while (this.loading)
		{
			yield return null;
		}
		// The avatar is looked up again only once a result has ended the wait.
		this.SearchAndSetAvatar();
		MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent -= new Action<string, int, object, Hashtable>(this.OnApiResult);
		DialogManager.CloseDialog_Loading();
		yield break;
	}

	/// <summary>
	/// Failure shows a message dialog. Success stores the ID as the helper, so the next OnEnable
	/// starts from it. The wait flag is cleared for every result received while subscribed.
	/// </summary>
	private void OnApiResult(string url, int result, object data, Hashtable table)
	{
		if (url == "helper/set")
		{
			if (result != 0)
			{
				DialogManager.OpenDialog_OK(Localization.Get("GemConsume_Failure"), new Action(DialogManager.CloseDialog_OK));
			}
			else
			{
				MonoSingleton<UserDataModel>.GetInstance.UserInfo.helper = this.AvatarCharacterID;
			}
		}
		this.loading = false;
	}
}
