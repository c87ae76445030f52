/*
 * Lets the player enter another user's 12-character code, sends it to friend/search and, if the
 * user is found, opens a friend request dialog for the returned user. EndInputField normalizes the
 * typed text into InputFriendID. OnTap_Validate checks its length and starts FriendSearch_IE.
 * OnApiResult fills FriendModel and clears the loading flag that the coroutine waits on. The
 * player's own ID is shown with comma grouping when the menu enters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine.UI;

public class FriendSearchMenu : MenuEntry
{
    public Text UserID;
    public List<InputField> InputField;
    public PortalController PortalController;

    private const string SEPARATOR = ",";
    private const int INPUTFIELD_LENGTH = 12;
    private const int SEPARATED_LENGTH = 3;

    /// <summary>
    /// Characters without separators from the last EndInputField call; OnTap_Validate reads this
    /// value, not the live field text.
    /// </summary>
    string InputFriendID = string.Empty;
    private Models.FriendModel FriendModel;

    /// <summary>
    /// Outcome of the last search, set by OnApiResult before it clears loading.
    /// </summary>
    private bool result;
    private bool loading;

    void OnEnable()
    {
        NetApiManager.GetInstance.ApiResultEvent += OnApiResult;
        // A fresh model is created each time the menu is enabled, and OnApiResult loads the search
        // reply into it.
        FriendModel = new Models.FriendModel();

        foreach (var item in InputField)
        {
            item.text = string.Empty;
        }
    }

    void OnDisable()
    {
        if (NetApiManager.HasInstance() == true)
        {
            NetApiManager.GetInstance.ApiResultEvent -= OnApiResult;
            FriendModel = null;
        }
    }

    //animation begin
    public override void OnTransitionEnterStart()
    {
        base.OnTransitionEnterStart();
        UserID.text = UserID2CSV(PlayerPrefsHelper.GetUserID());
    }

    //animation end
    public override void OnTransitionEnterOver()
    {
        base.OnTransitionEnterOver();
        PortalController.SetVisible(false);
    }

    //animation begin
    public override void OnTransitionLeaveStart()
    {
        base.OnTransitionLeaveStart();
        PortalController.SetVisible(true);
    }

    /// <summary>
    /// Inserts a comma every three characters counted from the left, working right to left so
    /// earlier insert positions stay valid. The -2 avoids a trailing comma: length 12 gives i = 9,
    /// 6, 3 and "123,456,789,012", length 5 gives i = 3 and "123,45", and lengths up to 4 get none.
    /// </summary>
    private string UserID2CSV(string inputString)
    {
        string output = string.Copy(inputString);
        for (int i = (output.Length - 2) / SEPARATED_LENGTH * SEPARATED_LENGTH; i > 0; i -= SEPARATED_LENGTH)
        {
            output = output.Insert(i, SEPARATOR);
        }
        return output;
    }


    public void EndInputField()
    {
        int index = 0;
        var sb = new StringBuilder();
        for (int i = 0; i < InputField.Count; i++)
        {
            sb.Append(InputField[i].text);
        }
        // Joins all fields and strips commas, so text that is already grouped is reduced to its
        // characters.
        InputFriendID = sb.Replace(SEPARATOR, string.Empty).ToString();

        if (InputFriendID.Length > INPUTFIELD_LENGTH)
        {
            InputFriendID = InputFriendID.Remove(INPUTFIELD_LENGTH);
        }

        sb = null;
        // The formatted code is written back into the first field only.
        InputField[index].text = UserID2CSV(InputFriendID);

        // This works out to the formatted text length, such as 15 for a full 12-character code; it
        // is raised to at least 12 below so a short entry can still grow.
        InputField[index].characterLimit = InputFriendID.Length + (InputField[index].text.Length - InputFriendID.Length);

        if (InputField[index].characterLimit < INPUTFIELD_LENGTH)
        {
            InputField[index].characterLimit = INPUTFIELD_LENGTH;
        }
    }

    public void OnTap_Back()
    {
        SimpleSingleton<MenuManager>.GetInstance.CloseCurrentMenu(TransitionContainer.Transitions.Alpha);
    }

    public void OnTap_Validate()
    {
        // Only an exact 12-character code is sent.
        if (InputFriendID.Length != INPUTFIELD_LENGTH)
        {
            DialogManager.OpenDialog_OK(Localization.Get("Friend_No_Fill_InputField"), DialogManager.CloseDialog_OK);
            return;
        }

        StartCoroutine(FriendSearch_IE());
    }

    public void OnTap_Copy()
    {
        ClipboardWriter.Write(Localization.Get("Landano_UserID"), PlayerPrefsHelper.GetUserID());
        DialogManager.OpenDialog_OK(Localization.Get("UserAccount_Migration_Copy_Confirmation"), DialogManager.CloseDialog_OK);
    }

    IEnumerator FriendSearch_IE()
    {
        DialogManager.OpenDialog_Loading();

        Hashtable data = new Hashtable();
        data.Add("support_code", InputFriendID);

        NetApiManager.GetInstance.StartApi("friend/search", data, true);

        // Set after StartApi; OnApiResult clears it when the friend/search reply arrives.
        loading = true;

        while (loading == true)
            yield return null;

        DialogManager.CloseDialog_Loading();
        if (result == true)
        {
            DialogManager.OpenDialg_FriendRequest(FriendModel);
        }
        yield break;
    }

    private void OnApiResult(string url, int result, object data, Hashtable table)
    {
        if (url == "friend/search")
        {
            loading = false;
            if (result != NetApiManager.Results.SUCCESS)
            {
                DialogManager.OpenDialog_OK(Localization.Get("Friend_Not_Found"), DialogManager.CloseDialog_OK);
                // this.result is the field; the parameter named result holds the server code.
                this.result = false;
            }
            else
            {
                Hashtable responseData = (Hashtable)data;
                FriendModel.LoadData(responseData);
                this.result = true;
            }
        } 
        
    }
}
