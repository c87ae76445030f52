/*
 * Menu that fills its text with the localized Migration_Process string on activation and closes
 * with an alpha transition on exit.
 */
using UnityEngine;
using UnityEngine.UI;

// 「機種変更・復旧について」メニューの処理
public class AboutMigrationMenu : MenuEntry
{
	public PortalController PortalController;
	public Text AboutMigration;

	public override void OnActivate()
	{
		base.OnActivate();
		AboutMigration.text = Localization.Get("Migration_Process");
	}

	public void OnTap_Exit()
	{
		SimpleSingleton<MenuManager>.GetInstance.CloseCurrentMenu(
			TransitionContainer.Transitions.Alpha
			);
	}
}
