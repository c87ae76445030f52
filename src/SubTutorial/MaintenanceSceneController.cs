/*
 * Shows the maintenance period and message while maintenance is active and the user is not an
 * admin, pinging the server every RefreshTime seconds. When the loop ends, or BackTop is tapped,
 * the game loads ResetScene. Awake first closes all dialogs and tutorial UI so nothing overlays
 * the screen.
 */
using UnityEngine;
using System.Collections;
using System;

public class MaintenanceSceneController : ASceneController {
    
    // -------------------------------------------------------

    public UnityEngine.UI.Text TimeLabel;
    public UnityEngine.UI.Text MessageLabel;

    public float RefreshTime = 60;

    Models.CurrentMaintenanceInfoModel maintenanceInfo;

    // -------------------------------------------------------

    protected override void Awake() {
        base.Awake();
        DialogManager.CloseAllDialogs();
        SimpleSingleton<TutorialUIController>.GetInstance.CloseAll();
    }

    IEnumerator Start() {

        // The reference is read once, so the loop below exits only when fields of this same object
        // change.
        maintenanceInfo = MonoSingleton<UserDataModel>.GetInstance.CurrentMaintenanceInfo;

        // 現在メンテナンス中で、管理者ではない場合
        while (maintenanceInfo.IsMaintenance && !maintenanceInfo.is_admin) {

            RefreshData();

            yield return new WaitForSeconds(RefreshTime);

            // The ping is sent after each wait, and the labels are rebuilt from the same object on
            // the next pass.
            MonoSingleton<NetApiManager>.GetInstance.StartApi("system/ping", null, false);
        }

        WorldLoader.LoadLevel("ResetScene");
    }

    private void RefreshData() {
        // The time range is shown only when term_disp_flg is 1 and a start time is set past
        // DateTime.MinValue; otherwise the label is cleared.
        if (maintenanceInfo.term_disp_flg == 1 && maintenanceInfo.maintenanceStartTime > DateTime.MinValue) {
            string start = maintenanceInfo.maintenanceStartTime.ToString("MM月dd日HH時mm分");
            string end = maintenanceInfo.maintenanceEndTime.ToString("MM月dd日HH時mm分");
            TimeLabel.text = string.Format("-- {0}〜{1} --", start, end);
        } else {
            TimeLabel.text = string.Empty;
        }
        MessageLabel.text = maintenanceInfo.message;
    }

    public void BackTop() {
        WorldLoader.LoadLevel("ResetScene");
    }
}
