/*
 * Reusable yes/no dialog: each OpenDialog overload fills the texts, stores the two callbacks and
 * opens, and the tap handlers run whichever callback is stored.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DialogYESNOController : ADialog
{
    public Text Title;
    public Text Content;

    public Button YESButton;
    public Button NOButton;
    public Text YESButtonText;
    public Text NOButtonText;

    Action OnTapYES;
    Action OnTapNO;

    // OpenDialog
    public void OpenDialog(string content, Action onTapYES, Action onTapNO)
    {
        // Uses the localized default YES and NO labels.
        OpenDialog(content, Localization.Get("Common_Button_YES"), Localization.Get("Common_Button_NO"), onTapYES, onTapNO);
    }

    public void OpenDialog(string content, string buttonYESText, string buttonNOText, Action onTapYES, Action onTapNO)
    {
        // This overload does not set Title, so it keeps the text from the last titled open.
        Content.text = content;
        YESButtonText.text = buttonYESText;
        NOButtonText.text = buttonNOText;
        OnTapYES = onTapYES;
        OnTapNO = onTapNO;

        Open();
    }

    public void OpenDialog(string title, string content, string buttonYESText, string buttonNOText, Action onTapYES, Action onTapNO)
    {
        Title.text = title;
        OpenDialog(content, buttonYESText, buttonNOText, onTapYES, onTapNO);
    }

    public override void Close()
    {
        base.Close();

        // Callbacks are cleared on close so a later tap cannot run an action from a previous open.
        OnTapYES = null;
        OnTapNO = null;
    }

    // Event Triggers

    public void OnTap_YES()
    {
        if (OnTapYES != null)
            OnTapYES();
    }

    public void OnTap_NO()
    {
        if (OnTapNO != null)
            OnTapNO();
    }
}
