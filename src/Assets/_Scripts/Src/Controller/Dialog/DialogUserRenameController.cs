/*
 * Sends a new nickname from the input field to the "user/change_name" API, shows a loading dialog
 * while it waits, and closes the rename dialog when the reply arrives. On success the stored
 * nickname and the user info UI are updated. An empty field is rejected before any request is
 * sent.
 */
using System;
using System.Collections;
using UnityEngine.UI;

public class DialogUserRenameController : ADialog
{
    public InputField inputField;

	bool IsWaitingForAPI = false;

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
	}

    public override void Open()
    {
        base.Open();
    }

    public override void Close()
    {
        base.Close();
    }

    public void OnTap_OK()
    {
        // An empty field shows a message and sends nothing.
        if (string.IsNullOrEmpty(inputField.text))
        {
            DialogManager.OpenDialog_OK(Localization.Get("UserAccount_UserCreation_Empty"), new Action(DialogManager.CloseDialog_OK));
        }
        else
        {
            StartCoroutine(ChangeName_IE());
        }
    }

    public void OnTap_Cancel()
    {
        DialogManager.CloseDialog_Rename();
    }

    IEnumerator ChangeName_IE()
    {
        DialogManager.OpenDialog_Loading();

        // The handler is attached only for this request and removed after the reply, so the dialog
        // listens only while a rename is pending.
        MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent += OnApiResult;
        IsWaitingForAPI = true;
        var data = new Hashtable();
        data.Add("name", inputField.text);
        MonoSingleton<NetApiManager>.GetInstance.StartApi("user/change_name", data);
        while (IsWaitingForAPI)
            yield return 0;
        MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent -= OnApiResult;

        DialogManager.CloseDialog_Loading();
        // The rename dialog closes whether the call succeeded or failed.
        DialogManager.CloseDialog_Rename();
    }

    private void OnApiResult(string url, int result, object data, Hashtable table)
    {
        if (url == "user/change_name")
        {
            IsWaitingForAPI = false;
            if (result != (int)NetApiManager.CommandResult.Success)
            {
                GenericApiErrorHelper.CheckError(result);
            }
            else
            {
				UserDataModel.GetInstance.UserInfo.nickname = inputField.text;
                UserInfosUIController.GetInstance.Refresh();
                DialogManager.OpenDialog_OK(Localization.Get("UserAccount_UserRename_Done"), new Action(DialogManager.CloseDialog_OK));
            }
        }
    }
}
