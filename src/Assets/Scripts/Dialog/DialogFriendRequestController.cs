/*
 * Asks whether to send a friend request to the user shown in a newly instantiated FriendEntry.
 * OpenDialog builds the entry, disables YES when the user is already a friend, and opens. Close
 * destroys that entry, so each OpenDialog pairs with one Close. YES starts a coroutine that posts
 * friend/request with the user_id and waits for OnApiResult to clear loading. On success it closes
 * this dialog and shows a confirmation naming the user.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using Models;

public class DialogFriendRequestController : ADialog
{
    #region Public properties

    public Text Title;
    public Text Content;

    public Button YESButton;
    public Button NOButton;
    public Text YESButtonText;
    public Text NOButtonText;

    public FriendEntry FriendEntryPrefab;
    public Transform EntryHolder;

    /// <summary>
    /// Prevents DoRequest from starting a second coroutine while one is still running.
    /// </summary>
    public bool IsInRequest
    {
        get;
        private set;
    }

    #endregion

    #region Private utilities

    private Models.FriendModel FriendModel;

    private FriendEntry FriendEntry;

    /// <summary>
    /// OnApiResult writes both values, and the request coroutine reads them after its wait.
    /// </summary>
    private bool result;
    private bool loading;

    private void OnEnable()
    {
        MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent += OnApiResult;
    }

    private void OnDisable()
    {
        if (ASingleton<NetApiManager>.HasInstance())
        {
            MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent -= OnApiResult;
        }
    }

    public void OpenDialog(string content, Models.FriendModel friendModel)
    {
        OpenDialog(content, Localization.Get("Common_Button_YES"), Localization.Get("Common_Button_NO"), friendModel);
    }

    public void OpenDialog(string content, string buttonYESText, string buttonNOText, Models.FriendModel friendModel)
    {
        this.Content.text = content;
        this.FriendModel = friendModel;
        YESButtonText.text = buttonYESText;
        NOButtonText.text = buttonNOText;

        GenerateEntry(friendModel);

        if (MonoSingleton<UserDataModel>.GetInstance.FriendContainer.IsFriend(friendModel.user_id))
        {
            YESButton.interactable = false;
        }
        else
        {
            YESButton.interactable = true;
        }

        Open();
    }
    #endregion

    #region Button callbacks

    public void OnTap_YES()
    {
        DoRequest();
    }

    public void OnTap_NO()
    {
        DialogManager.CloseDialog_FriendRequest();
    }

    /// <summary>
    /// Destroys the entry that OpenDialog created and drops the reference to it.
    /// </summary>
    public override void Close()
    {
        base.Close();
        Destroy(FriendEntry.gameObject);
        FriendEntry = null;
    }

    #endregion

    #region Private utilities

    private void GenerateEntry(Models.FriendModel FriendModel)
    {
        // Parenting with worldPositionStays false makes the entry take the holder's local layout
        // instead of keeping its world position.
        FriendEntry = Instantiate(FriendEntryPrefab);
        FriendEntry.transform.SetParent(EntryHolder, false);

        FriendEntry.Init(FriendModel);
    }

    private void DoRequest()
    {
        if (!IsInRequest && FriendModel != null)
        {
            StartCoroutine(FriendRequest_IE(FriendModel));
        }
    }

    #endregion

    #region IEnumerator
    private IEnumerator FriendRequest_IE(FriendModel friendModel)
    {
        IsInRequest = true;

        DialogManager.OpenDialog_Loading();

        Hashtable data = new Hashtable();
        data.Add("user_id", friendModel.user_id);
        MonoSingleton<NetApiManager>.GetInstance.StartApi("friend/request", data, true);

        loading = true;
        while (loading)
        {
            yield return null;
        }

        DialogManager.CloseDialog_Loading();

        // On failure the dialog stays open after the error helper has reported the error.
        if (result)
        {
            DialogManager.CloseDialog_FriendRequest();
            DialogManager.OpenDialog_OK(string.Format(Localization.Get("Friend_Request_Execute"), friendModel.nickname), DialogManager.CloseDialog_OK);
        }

        IsInRequest = false;

        yield break;
    }

    private void OnApiResult(string url, int result, object data, Hashtable table)
    {
        if (url == "friend/request")
        {
            if (result != 0)
            {
                GenericApiErrorHelper.CheckError(result);
                this.result = false;
            }
            else
            {
                this.result = true;
                // On success, the status of the model shown in this dialog is updated locally.
                this.FriendModel.status = 11;
            }
        }
        // loading is cleared by any API result, not only by friend/request.
        loading = false;
    }
    #endregion
}
