/*
 * Top account dialog that sends its New tap to the new-user dialog and its Inherit tap to the
 * continue dialog through UserDialogManager.
 */
using UnityEngine;

public class UserTopDialog : ADialog
{
    private UserDialogManager manager = null;

    public void OnTap_New ()
    {
        if (manager == null) manager = FindObjectOfType<UserDialogManager>();
        manager.SwitchToNewDialog();
    }
    
    public void OnTap_Inherit ()
    {
        if (manager == null) manager = FindObjectOfType<UserDialogManager>();
        manager.SwitchToContinueDialog();
    }

}
