/*
 * Menu whose buttons ask PortalController to open the TOS, SCT, Fund and rename screens. Exit
 * closes it with an alpha transition. When the menu is destroyed, it passes its PortalController
 * reference to GameObjectExtension.SoftDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class OtherMenu : MenuEntry
{
	public Button TOSButton;
	public Button SCTButton;
	public Button FundButton;
	public PortalController PortalController;

	void OnDestroy()
	{
		GameObjectExtension.SoftDestroy(this.PortalController);
	}

	public override void OnActivate()
	{
		base.OnActivate();
	}

	public void OnTap_TOS()
	{
		this.PortalController.OpenTOS();
	}

	public void OnTap_SCT()
	{
		this.PortalController.OpenSCT();
	}

	public void OnTap_Fund()
	{
		this.PortalController.OpenFund();
	}

	public void OnTap_Exit()
	{
		SimpleSingleton<MenuManager>.GetInstance.CloseCurrentMenu(
			TransitionContainer.Transitions.Alpha
			);
	}

	public void OnTap_Rename()
	{
		this.PortalController.OpenRename();
	}
}
