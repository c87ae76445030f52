/*
 * Agreement dialog that shows the terms of service in a web view with a localized title while it
 * is enabled. Accepting closes the web view and asks UserDialogManager to switch to the top
 * dialog; declining loads TopScene instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserAgreementDialog : ADialog
{
    private UserDialogManager manager = null;
    private LoadApiSceneController controller = null;

    public Text TextField;
    public Text TextAgree;
    public Text TextNo;

    private void OnEnable()
    {
        SimpleSingleton<WebViewController>.GetInstance.OpenURL(GameURL.GameURL_TOS, Localization.Get("UserAccount_Agreemant_Title"), 0.13f, 0.2f, 0.03f);
    }

    public void OnTap_OK ()
    {
        // The controller and manager are each looked up once and then kept for later taps.
        if (controller == null) controller = FindObjectOfType<LoadApiSceneController>();
        if (manager == null) manager = FindObjectOfType<UserDialogManager>();
        manager.SwitchToTopDialog();
        SimpleSingleton<WebViewController>.GetInstance.Close();
    }
    
    public void OnTap_Cancel ()
    {
        WorldLoader.LoadLevel("TopScene");
    }

}
