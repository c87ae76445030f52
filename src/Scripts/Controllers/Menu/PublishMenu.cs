/*
 * Shows the localized Migration_Publish text on activation. The publish button asks
 * PortalController to open the code-issuing screen, and exit closes with an alpha transition.
 */
using UnityEngine;
using UnityEngine.UI;

// 「MigrationCode発行について」メニューの処理
public class PublishMenu : MenuEntry
{
	public Text Publish;
	public Button PublishButton;
	public PortalController PortalController;

	public override void OnActivate()
	{
		base.OnActivate();
		Publish.text = Localization.Get("Migration_Publish");
	}

	public void OnTap_Publish()
	{
		this.PortalController.OpenMigrationCode();
	}

	public void OnTap_Exit()
	{
		SimpleSingleton<MenuManager>.GetInstance.CloseCurrentMenu(
			TransitionContainer.Transitions.Alpha
			);
	}
}
