/*
 * New-user dialog. OK rejects empty input with a localized popup; otherwise it sends the entered
 * name to LoadApiSceneController to create a user and closes the current dialog. Cancel returns to
 * the top dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserNewDialog : ADialog
{
    private UserDialogManager manager = null;
    private LoadApiSceneController controller = null;

    public InputField inputField;

    public void OnTap_OK ()
    {
        if (string.IsNullOrEmpty(inputField.text))
        {
            DialogManager.OpenDialog_OK(Localization.Get("UserAccount_UserCreation_Empty"), DialogManager.CloseDialog_OK);
            return;
        }

        if (controller == null) controller = FindObjectOfType<LoadApiSceneController>();
        if (manager == null) manager = FindObjectOfType<UserDialogManager>();
        controller.SendCreateUser(inputField.text);
        manager.CloseCurrentDialog();
    }
    
    public void OnTap_Cancel ()
    {
        if (manager == null) manager = FindObjectOfType<UserDialogManager>();
        manager.SwitchToTopDialog();
    }

}
