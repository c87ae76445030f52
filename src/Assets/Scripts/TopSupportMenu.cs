/*
 * Handles the support menu's buttons: Change opens the migration menu, Repair opens a data-repair
 * dialog, and Exit returns to the top scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopSupportMenu : MenuEntry
{
	public Button ChangeButton;

	public Button RepairButton;

	public AMenu TopMigrationMenu;

	public TopSceneController TopSceneController;

	public override void OnActivate()
	{
		base.OnActivate();
	}

	public void OnTap_Change()
	{
		SimpleSingleton<MenuManager>.GetInstance.OpenMenu(TopMigrationMenu, TransitionContainer.Transitions.Alpha);
	}

	public void OnTap_Repair()
	{
		// The localized body is a format string, and its first placeholder receives the localized
		// Support_Repair text.
		string text = string.Format(Localization.Get("Support_Data_Repair_Body"), Localization.Get("Support_Repair"));
		DialogManager.OpenDialog_RepairData(text, DialogDataRepairController.DoDataRepair, DialogManager.CloseDialog_RepairData);
	}

	public void OnTap_Exit()
	{
		TopSceneController.ToTopScene();
	}
}
