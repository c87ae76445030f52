/*
 * An approve/refuse dialog for a friend request whose buttons run the actions given to OpenDialog.
 * The two-argument overload fills the body and button labels from localization, and the title
 * overload sets Title and then delegates. Close clears both actions, so no callback from an
 * earlier opening can fire afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogFriendApproveOrRefuseController : ADialog
{
    #region Public properties

    public Text Title;
    public Text Content;
    public Button YESButton;
    public Button NOButton;
    public Text YESButtonText;
    public Text NOButtonText;

    #endregion

    #region Private utilities

    private System.Action OnTapYES;
    private System.Action OnTapNO;

    public void OpenDialog(System.Action onTapYES, System.Action onTapNO)
    {
        OpenDialog(Localization.Get("Friend_Approve_Body"), Localization.Get("Friend_Approve_Button"), Localization.Get("Friend_Refuse_Button"), onTapYES, onTapNO);
    }

    public void OpenDialog(string content, string buttonYESText, string buttonNOText, System.Action onTapYES, System.Action onTapNO)
    {
        this.Content.text = content;
        YESButtonText.text = buttonYESText;
        NOButtonText.text = buttonNOText;
        this.OnTapYES = onTapYES;
        this.OnTapNO = onTapNO;

        Open();
    }

    /// <summary>
    /// Only this overload changes the title; the other overloads keep whatever title was last set.
    /// </summary>
    public void OpenDialog(string title, string content, string buttonYESText, string buttonNOText, System.Action onTapYES, System.Action onTapNO)
    {
        this.Title.text = title;
        OpenDialog(content, buttonYESText, buttonNOText, onTapYES, onTapNO);
    }

    public override void Close()
    {
        base.Close();

        OnTapYES = null;
        OnTapNO = null;
    }
    #endregion

    #region Button callbacks

    /// <summary>
    /// Neither button closes the dialog; a null action makes the button do nothing.
    /// </summary>
    public void OnTap_YES()
    {
        if (OnTapYES != null)
        {
            OnTapYES();
        }
    }

    public void OnTap_NO()
    {
        if (OnTapNO != null)
        {
            OnTapNO();
        }
    }
    #endregion
}
