/*
 * A yes/no dialog whose buttons run caller-supplied actions, plus the static data repair step.
 * DoDataRepair unloads all asset bundles, clears Unity's cache, closes the repair dialog and shows
 * an OK message whose callback reloads TopScene. Neither button closes this dialog itself; the
 * actions passed in must do that.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogDataRepairController : ADialog
{
    #region Public properties

    public Text Content;
    public Button YESButton;
    public Button NOButton;
    public Text YESButtonText;
    public Text NOButtonText;

    #endregion

    #region Private utilities

    private System.Action OnTapYES;
    private System.Action OnTapNO;

    public void OpenDialog(string content, System.Action onTapYES, System.Action onTapNO)
    {
        OpenDialog(content, Localization.Get("Common_Button_YES"), Localization.Get("Common_Button_NO"), onTapYES, onTapNO);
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

    #endregion

    #region Button callbacks

    /// <summary>
    /// A null action makes its button do nothing.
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


    public static void DoDataRepair()
    {
        AssetBundleManager.UnloadAllAssetBundles();
        UnityEngine.Caching.CleanCache();
        DialogManager.CloseDialog_RepairData();
        DialogManager.OpenDialog_OK(Localization.Get("Repair_Process_Done"), RepairDone);
    }

    private static void RepairDone()
    {
        DialogManager.CloseDialog_OK();
        // After the OK is confirmed, the game starts again from TopScene with the cache already
        // cleared.
        WorldLoader.LoadLevel("TopScene");
    }
    #endregion
}
