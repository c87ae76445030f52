/*
 * Shows one friend's nickname, support code and character, and lets the player mark that friend as
 * a favorite or remove them. Init must run before the menu is enabled, because OnEnable reads the
 * stored FriendModel to fill the avatar and the favorite button. A favorite can't be removed. For
 * anyone else a yes/no dialog starts RemoveFriend_IE, which posts friend/remove and waits on a
 * flag that OnApiResult clears. On success it drops the friend from the shared container and
 * refreshes FriendListMenu.
 */
using System;
using System.Collections;
using Models;
using UnityEngine;
using UnityEngine.UI;

public class FriendDetailMenu : MenuEntry
{
	public EvolParameterEntry BaseParamEntry;

	public Text AvatarAlias;

	public Text AvatarRuby;

	public Text FriendName;

	public Text FriendID;

	public Button FavoriteButton;

	public FriendListMenu FriendListMenu;

	private FriendModel FriendModel;

	private PlayerCharacterModel Base;

	/// <summary>
	/// Becomes true once the model's renderer has been adjusted, so Update does the work once per
	/// enable; OnEnable resets it.
	/// </summary>
	private bool isModelWhite;

	private bool loading;

	/// <summary>
	/// True only when friend/remove came back with code 0.
	/// </summary>
	private bool result;

	public void Init(FriendModel friendModel)
	{
		this.FriendModel = friendModel;
		this.FriendName.text = friendModel.nickname;
		this.FriendID.text = friendModel.support_code;
	}

	private void OnEnable()
	{
		this.isModelWhite = false;
		this.SearchAndSetAvatar();
		this.SetFavoriteButtonStatus();
	}

	private void OnDisable()
	{
		this.Clear();
	}

	/// <summary>
	/// Waits until this menu is the current one and the model's renderer exists, which can be later
	/// than OnEnable. It then draws the model one layer above the menu's depth and tints it white.
	/// </summary>
	private void Update()
	{
		if (this.isModelWhite)
		{
			return;
		}
		if (SimpleSingleton<MenuManager>.GetInstance.CurrentMenu == this)
		{
			Renderer componentInChildren = this.BaseParamEntry.ModelHolder.gameObject.GetComponentInChildren<Renderer>();
			if (componentInChildren != null)
			{
				componentInChildren.sortingOrder = SimpleSingleton<MenuManager>.GetInstance.CurrentMenu.Depth + 1;
				componentInChildren.material.color = Color.white;
				this.isModelWhite = true;
			}
		}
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

	private void RefreshAvatarParameters()
	{
		this.BaseParamEntry.Init(this.Base);
		this.AvatarAlias.text = this.Base.alias;
		this.AvatarRuby.text = this.Base.ruby;
	}

	/// <summary>
	/// A favorite must be unmarked first; the caution dialog is shown in place of the removal
	/// prompt.
	/// </summary>
	public void OnTap_Remove()
	{
		if (!PlayerPrefsHelper.IsPlayerInFavorite(this.FriendModel.user_id))
		{
			DialogManager.OpenDialog_YESNO(Localization.Get("Friend_Remove"), delegate
			{
				this.ExecuteRemoveFriend();
			}, new Action(DialogManager.CloseDialog_YESNO));
		}
		else
		{
			DialogManager.OpenDialog_OK(Localization.Get("Friend_Remove_Caution"), new Action(DialogManager.CloseDialog_OK));
		}
	}

	private void ExecuteRemoveFriend()
	{
		DialogManager.CloseDialog_YESNO();
		base.StartCoroutine(this.RemoveFriend_IE());
	}

	public void OnTap_Favorite()
	{
		if (!PlayerPrefsHelper.IsPlayerInFavorite(this.FriendModel.user_id))
		{
			PlayerPrefsHelper.AddPlayerToFavorite(this.FriendModel.user_id);
			DialogManager.OpenDialog_OK(Localization.Get("Friend_Favorite"), new Action(DialogManager.CloseDialog_OK));
		}
		else
		{
			PlayerPrefsHelper.RemovePlayerFromFavorite(this.FriendModel.user_id);
			DialogManager.OpenDialog_OK(Localization.Get("Friend_UnFavorite"), new Action(DialogManager.CloseDialog_OK));
		}
		this.SetFavoriteButtonStatus();
		this.FriendListMenu.Refresh();
	}

	public void OnTap_Exit()
	{
		SimpleSingleton<MenuManager>.GetInstance.CloseCurrentMenu(TransitionContainer.Transitions.Alpha);
	}

	/// <summary>
	/// White marks a favorite, gray a normal friend.
	/// </summary>
	private void SetFavoriteButtonStatus()
	{
		if (PlayerPrefsHelper.IsPlayerInFavorite(this.FriendModel.user_id))
		{
			this.FavoriteButton.image.color = Color.white;
		}
		else
		{
			this.FavoriteButton.image.color = Color.gray;
		}
	}

	private void SearchAndSetAvatar()
	{
		this.Base = this.FriendModel.character;
		this.RefreshAvatarParameters();
	}

	private void RemoveFriendAndReturn()
	{
		DialogManager.CloseDialog_OK();
		this.OnTap_Exit();
	}

	private IEnumerator SendToAPI_IE()
	{
		DialogManager.OpenDialog_Loading();
		MonoSingleton<NetApiManager>.GetInstance.StartApi("friend/get", null, true);
		this.loading = true;
		while (this.loading)
		{
			yield return 0;
		}
		DialogManager.CloseDialog_Loading();
		yield break;
	}

	private IEnumerator RemoveFriend_IE()
	{
		DialogManager.OpenDialog_Loading();
		// Listens only for the duration of this request and unsubscribes after the wait ends.
		MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent += new Action<string, int, object, Hashtable>(this.OnApiResult);
		this.result = false;
		Hashtable hashtable = new Hashtable();
		hashtable.Add("user_id", this.FriendModel.user_id);
		MonoSingleton<NetApiManager>.GetInstance.StartApi("friend/remove", hashtable, true);
		this.loading = true;
		while (this.loading)
		{
			yield return null;
		}
		MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent -= new Action<string, int, object, Hashtable>(this.OnApiResult);
		// On success the OK dialog's action closes it and leaves this menu through
		// RemoveFriendAndReturn.
		if (this.result)
		{
			MonoSingleton<UserDataModel>.GetInstance.FriendContainer.Remove(this.FriendModel.user_id);
			this.FriendListMenu.Refresh();
			DialogManager.CloseDialog_Loading();
			DialogManager.OpenDialog_OK(Localization.Get("Friend_Remove_Done"), new Action(this.RemoveFriendAndReturn));
		}
		else
		{
			DialogManager.CloseDialog_Loading();
		}
		yield break;
	}

	/// <summary>
	/// Non-zero codes go to the generic error helper and leave result false. The wait flag is
	/// cleared for every result that arrives while subscribed.
	/// </summary>
	private void OnApiResult(string url, int result, object data, Hashtable table)
	{
		if (url == "friend/remove")
		{
			if (result != 0)
			{
				GenericApiErrorHelper.CheckError(result);
			}
			else
			{
				this.result = true;
			}
		}
		this.loading = false;
	}
}
