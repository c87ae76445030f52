/*
 * Hub menu whose three buttons ask PortalController to open the about, publish and apply-migration
 * screens. It keeps no state of its own. Exit closes it with an alpha transition.
 */
using UnityEngine;
using UnityEngine.UI;

// 「機種変更・復旧について」メニューの処理
public class MigrationMenu : MenuEntry
{
	public Button AboutButton;
	public Button PublishButton;
	public Button MigrationButton;
	public PortalController PortalController;

	public override void OnActivate()
	{
		base.OnActivate();
	}

	public void OnTap_About()
	{
		this.PortalController.OpenAboutMigration();
	}

	public void OnTap_Publish()
	{
		this.PortalController.OpenPublish();
	}

	public void OnTap_Migration()
	{
		this.PortalController.OpenUserMigration();
	}

	public void OnTap_Exit()
	{
		SimpleSingleton<MenuManager>.GetInstance.CloseCurrentMenu(
			TransitionContainer.Transitions.Alpha
			);
	}
}
