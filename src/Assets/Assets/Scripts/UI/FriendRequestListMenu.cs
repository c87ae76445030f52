/*
 * Lists the friend entries that are neither marked by IsFriend nor by IsRequestSend, and lets the
 * player accept one, refuse one or refuse all of them through server calls. Tapping a row goes
 * through OnTap_Friend and the OnTapped_Friend event to an approve dialog. The dialog's buttons
 * start a coroutine that posts the call, shows a loading dialog and waits on IsWaitingForAPI.
 * OnApiResult clears that flag, and after a successful accept or refuse it starts a friend/get
 * fetch whose reply reloads the shared FriendContainer and calls Refresh to rebuild the rows.
 * Results only arrive while the menu is enabled, because OnEnable adds the handler and OnDisable
 * removes it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine.UI;

public class FriendRequestListMenu : ASortableDataMenu<Models.FriendModel>
{
    //prefabs
    public FriendEntry FriendEntryPrefab;
    public PortalController PortalController;
    public Text NumberText;
    public Button AllRefuseButton;
    public FriendMenu FriendMenu;
    public GameObject NoFriendRequest;

    public event Action<ADataEntry<Models.FriendModel>> OnTapped_Friend;

    /// <summary>
    /// Request chosen in the approve dialog; AcceptFriend_IE and RefuseFriend_IE read its user_id
    /// after the dialog has closed.
    /// </summary>
    Models.FriendModel FriendModel;
    /// <summary>
    /// Set true once Refresh has rebuilt the rows, and set false by the accept, refuse and
    /// refuse-all coroutines; while it is true, RefreshRequestList sends no fetch.
    /// </summary>
    public bool IsRefreshed
    {
        get;
        private set;
    }

    /// <summary>
    /// Set true by each coroutine before it calls the server and cleared by OnApiResult. The
    /// coroutines poll it every frame, and RefreshRequestList and SaveCurrentDeck start no fetch
    /// while it is true.
    /// </summary>
    bool IsWaitingForAPI = false;

    const string API_FRIEND_GET = "friend/get";
    const string API_FRIEND_ACCEPT = "friend/accept";
    const string API_FRIEND_REJECT = "friend/refuse";
    const string API_FRIEND_REJECT_ALL = "friend/refuse_all";


    public override ADataEntry<Models.FriendModel> Prefab
    {
        get
        {
            return FriendEntryPrefab;
        }
        // Assigning any value clears FriendEntryPrefab instead of storing the value.
        set
        {
            FriendEntryPrefab = null;
        }
    }

    protected override PlayerPrefsHelper.SortTypes SortType
    {
        get
        {
            return PlayerPrefsHelper.SortTypes.Guests;
        }
    }

    /// <summary>
    /// Leaves the entry order unchanged, so rows follow FriendContainer order.
    /// </summary>
    protected override void DoSortList(List<ADataEntry<Models.FriendModel>> entryList, SortComparer.SortStyles sortStyle)
    {

    }

    #region UnityCallback

    void OnEnable()
    {
        NetApiManager.GetInstance.ApiResultEvent += OnApiResult;
        // This is a plain assignment, so it replaces any handler already on the event with the
        // approve-dialog opener.
        OnTapped_Friend = OpenAcceptOrRefuse;
    }

    void OnDisable()
    {
        // Removing the handler stops a disabled menu from reacting to friend results; it is only
        // done while the manager instance exists.
        if (NetApiManager.HasInstance() == true)
        {
            NetApiManager.GetInstance.ApiResultEvent -= OnApiResult;
        }

        OnTapped_Friend = null;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        FriendEntryPrefab = null;
        OnTapped_Friend = null;
    }
    #endregion

    //menu view refresh
    public override void Refresh()
    {
        // With no received requests, the refuse-all button is disabled, the empty notice is shown
        // and a fetch is requested. When this runs from a friend/get result, IsWaitingForAPI is
        // still true, so an empty reply does not start yet another fetch.
        if (UserDataModel.GetInstance.FriendContainer.CountType(Models.FriendModel.FriendStatuses.FRIEND_REQUEST_RECIEVED) == 0)
        {
            AllRefuseButton.interactable = false;
            NoFriendRequest.SetActive(true);

            RefreshRequestList();
        }
        else
        {
            AllRefuseButton.interactable = true;
            NoFriendRequest.SetActive(false);
        }

        int i = 0;
        
        // Row i is reused for container item i, so rows and items stay index-aligned even when a
        // row is hidden; rows that don't exist yet are generated.
        for (i = 0; i < UserDataModel.GetInstance.FriendContainer.ListCount; i++)
        {
            ADataEntry<Models.FriendModel> data = null;
            if (i >= Entries.Count)
            {
                data = GenerateEntry();
            } 
            else
            {
                data = Entries[i];
            }

            var character = UserDataModel.GetInstance.FriendContainer.GetAt(i);

            // Items without a character, or for which IsFriend or IsRequestSend holds, keep their
            // row slot but it is hidden.
            if (character.character == null || UserDataModel.GetInstance.FriendContainer.IsFriend(character.user_id) || UserDataModel.GetInstance.FriendContainer.IsRequestSend(character.user_id))
            {
                data.gameObject.SetActive(false);
                continue;
            }

            // Old handlers are dropped before OnTap_Friend is added, so a reused row does not fire
            // twice.
            data.ClearEvents();
            data.OnTapped += OnTap_Friend;
            data.Init(character);
            data.gameObject.SetActive(true);
        }
        // Continues from the container count to hide leftover rows; for example, 8 rows and 5
        // items hides rows 5 to 7.
        for (; i < Entries.Count; i++)
        {
            Entries[i].gameObject.SetActive(false);
        }

        // Shows the received-request count over the user's max_friend_count, such as "3/50".
        NumberText.text = string.Format("{0}/{1}", UserDataModel.GetInstance.FriendContainer.CountType(Models.FriendModel.FriendStatuses.FRIEND_REQUEST_RECIEVED).ToString(), UserDataModel.GetInstance.UserInfo.max_friend_count);
        IsRefreshed = true;
    }

    /// <summary>
    /// Starts the same friend/get fetch as RefreshRequestList, but checks only IsWaitingForAPI, not
    /// IsRefreshed.
    /// </summary>
    private void SaveCurrentDeck()
    {
        if (!IsWaitingForAPI)
            StartCoroutine(SendToAPI_IE());
    }

    public void OnTap_Friend(ADataEntry<Models.FriendModel> entry)
    {
        if(OnTapped_Friend != null)
        {
            OnTapped_Friend(entry);
        }
    }

    public void OnTap_Exit()
    {
        PortalController.SetVisible(true);
        FriendMenu.SetRequestNumber();
        SimpleSingleton<MenuManager>.GetInstance.CloseCurrentMenu(TransitionContainer.Transitions.Alpha);
    }

    public void OnTap_RefuseAll()
    {
        DialogManager.OpenDialog_YESNO(Localization.Get("Friend_Refuse_All_Body"), DoRefuseAll, DialogManager.CloseDialog_YESNO);
    }

    private void DoRefuseAll()
    {
        DialogManager.CloseDialog_YESNO();
        StartCoroutine(RefuseAll_IE());
    }

    private void OpenAcceptOrRefuse(ADataEntry<Models.FriendModel> entry)
    {
        FriendModel = entry.EntryData;
        DialogManager.OpenDialg_FriendApprove(Accept, Refuse);
    }

    private void Accept()
    {
        DialogManager.CloseDialog_FriendApprove();
        StartCoroutine(AcceptFriend_IE());
    }

    private void Refuse()
    {
        DialogManager.CloseDialog_FriendApprove();
        StartCoroutine(RefuseFriend_IE());
    }

    private void RefreshRequestList()
    {
        if (IsWaitingForAPI == true || IsRefreshed == true)
        {
            return;
        }
        StartCoroutine(SendToAPI_IE());
    }

    /// <summary>
    /// Waits frame by frame until OnApiResult clears IsWaitingForAPI. On success, OnApiResult
    /// starts SendToAPI_IE, which runs to its first yield at once and sets the flag again, so this
    /// loop keeps waiting until friend/get has also answered.
    /// </summary>
    private IEnumerator AcceptFriend_IE()
    {
        DialogManager.OpenDialog_Loading();
        IsRefreshed = false;
        IsWaitingForAPI = true;

        Hashtable data = new Hashtable();
        data.Add("user_id", FriendModel.user_id);

        NetApiManager.GetInstance.StartApi(API_FRIEND_ACCEPT, data, true);

        while (IsWaitingForAPI == true)
        {
            yield return 0;
        }
        DialogManager.CloseDialog_Loading();
    }

    private IEnumerator RefuseFriend_IE()
    {
        DialogManager.OpenDialog_Loading();
        IsRefreshed = false;
        IsWaitingForAPI = true;

        Hashtable data = new Hashtable();
        data.Add("user_id", FriendModel.user_id);

        NetApiManager.GetInstance.StartApi(API_FRIEND_REJECT, data, true);

        while (IsWaitingForAPI == true)
        {
            yield return 0;
        }
        DialogManager.CloseDialog_Loading();
    }

    private IEnumerator RefuseAll_IE()
    {
        DialogManager.OpenDialog_Loading();
        IsRefreshed = false;
        IsWaitingForAPI = true;

        // Sends refuse_all with no parameters, unlike the single refuse, which passes user_id.
        NetApiManager.GetInstance.StartApi(API_FRIEND_REJECT_ALL, null, true);

        while (IsWaitingForAPI == true)
        {
            yield return 0;
        }
        DialogManager.CloseDialog_Loading();
    }

    /// <summary>
    /// Fetches the friend list; OnApiResult loads the reply into FriendContainer and calls Refresh
    /// before clearing the flag this loop waits on.
    /// </summary>
    private IEnumerator SendToAPI_IE()
    {
        DialogManager.OpenDialog_Loading();
        IsWaitingForAPI = true;
        NetApiManager.GetInstance.StartApi(API_FRIEND_GET, null, true);

        while (IsWaitingForAPI == true)
        {
            yield return 0;
        }
        DialogManager.CloseDialog_Loading();
    }

    private void OnApiResult(string url, int result, object data, Hashtable table)
    {
        if (url == API_FRIEND_ACCEPT)
        {
            if (result != NetApiManager.Results.SUCCESS)
            {
                GenericApiErrorHelper.CheckError(result);
            }
            else
            {
                // Returning here skips the final reset, which would otherwise clear the flag that
                // SendToAPI_IE has just set again.
                IsWaitingForAPI = false;
                StartCoroutine(SendToAPI_IE());
                return;
            }
        }
        else if(url == API_FRIEND_REJECT || url == API_FRIEND_REJECT_ALL)
        {
            if (result != NetApiManager.Results.SUCCESS)
            {
                GenericApiErrorHelper.CheckError(result);
            }
            else
            {
                IsWaitingForAPI = false;
                StartCoroutine(SendToAPI_IE());
                return;
            }
        }
        else if (url == API_FRIEND_GET)
        {
            if (result != NetApiManager.Results.SUCCESS)
            {
                GenericApiErrorHelper.CheckError(result);
            }
            else
            {
                // The container is cleared first so the reply replaces the list instead of adding
                // to it; the payload is expected to be an ArrayList.
                UserDataModel.GetInstance.FriendContainer.Clear();
                ArrayList jsonData = (ArrayList)data;
                UserDataModel.GetInstance.FriendContainer.LoadAPIData(jsonData);
                Refresh();
            }
        }

        // Reached on failures, after a friend/get result and for results from any other url, so
        // the waiting coroutine ends and closes its loading dialog.
        IsWaitingForAPI = false;
    }
}
