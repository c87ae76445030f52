/*
 * Tracks the open account dialog and a shared background object. The Switch methods close the
 * current dialog and wait for its GameObject to deactivate before opening the next one. The Open
 * methods open a dialog at once without closing the current one.
 */
using System.Collections;
using UnityEngine;

public class UserDialogManager : MonoBehaviour {

    public GameObject Background;

    public ADialog CurrentDialog { get; private set; }

    public ADialog TopDialog;
    public ADialog NewDialog;
    public ADialog ContinueDialog;
    public ADialog AgreementDialog;

    private void Awake()
    {
        CurrentDialog = null;
        Background.SetActive(false);
    }

    private void closeDialog(ADialog dialog)
    {
        if (dialog.IsOpen)
        {
            dialog.Close();
        }
    }

    public void CloseCurrentDialog()
    {
        StartCoroutine(Close_IE());
    }

    IEnumerator Close_IE()
    {
        // With no current dialog there is nothing to close, and the background is left as it is.
        if (CurrentDialog == null)
            yield break;

        closeDialog(CurrentDialog);

        // Waits until the dialog's GameObject is inactive, so the background is hidden only after
        // the close has finished.
        while (CurrentDialog != null && CurrentDialog.gameObject.activeSelf)
        {
            yield return 0;
        }

        CurrentDialog = null;
        Background.SetActive(false);

        yield break;
    }

    public void SwitchToNewDialog()
    {
        StartCoroutine(Switch_IE(NewDialog));
    }
    
    public void SwitchToContinueDialog()
    {
        StartCoroutine(Switch_IE(ContinueDialog));
    }

    public void SwitchToTopDialog()
    {
        StartCoroutine(Switch_IE(TopDialog));
    }

    IEnumerator Switch_IE(ADialog dialog)
    {
        if (CurrentDialog == null)
        {
            Background.SetActive(true);
            CurrentDialog = dialog;
            dialog.Open();
            yield break;
        }

        // Switching to the dialog that is already open does nothing, so it is not closed and
        // reopened.
        if (CurrentDialog == dialog)
        {
            yield break;
        }

        yield return Close_IE();

        Background.SetActive(true);
        CurrentDialog = dialog;
        dialog.Open();

        yield break;
    }
    

    /// <summary>
    /// Replaces CurrentDialog without closing the previous one.
    /// </summary>
    private void OpenDialog(ADialog dialog)
    {
        CurrentDialog = dialog;
        Background.SetActive(true);
        dialog.Open();
    }

    public void OpenTopDialog()
    {
        OpenDialog(TopDialog);
    }

    public void OpenNewDialog()
    {
        OpenDialog(NewDialog);
    }

    public void OpenAgreementDialog()
    {
        OpenDialog(AgreementDialog);
    }

}
