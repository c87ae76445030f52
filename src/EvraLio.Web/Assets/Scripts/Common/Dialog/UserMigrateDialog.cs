/*
 * Migration dialog. OK rejects empty input with a localized popup; otherwise it sends the entered
 * text to LoadApiSceneController as a migration request and closes the current dialog. Cancel
 * returns to the top dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserMigrateDialog : ADialog
{
    private UserDialogManager manager = null;
    private LoadApiSceneController controller = null;

    public InputField inputField;

    public void OnTap_OK ()
    {
        if (string.IsNullOrEmpty(inputField.text))
        {
            DialogManager.OpenDialog_OK(Localization.Get("UserAccount_Migration_Empty"), DialogManager.CloseDialog_OK);
            return;
        }
        
        // Both objects are looked up on first use and then kept.
        if (controller == null) controller = FindObjectOfType<LoadApiSceneController>();
        if (manager == null) manager = FindObjectOfType<UserDialogManager>();
        controller.SendMigrationUser(inputField.text);
        manager.CloseCurrentDialog();
    }
    
    public void OnTap_Cancel ()
    {
        if (manager == null) manager = FindObjectOfType<UserDialogManager>();
        manager.SwitchToTopDialog();
    }

}
