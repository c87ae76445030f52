/*
 * Support menu whose three buttons hand off to PortalController's OpenQuestion, OpenChange and
 * OpenRepair. It has no state of its own, and exit closes it with an alpha transition.
 */
using UnityEngine;
using UnityEngine.UI;

// 「お問い合わせ」メニューの処理
public class SupportMenu : MenuEntry
{
	public Button QuestionButton;
	public Button ChangeButton;
	public Button RepairButton;
	public PortalController PortalController;

	public override void OnActivate()
	{
		base.OnActivate();
	}

	public void OnTap_Question()
	{
		this.PortalController.OpenQuestion();
	}

	public void OnTap_Change()
	{
		this.PortalController.OpenChange();
	}

	public void OnTap_Repair()
	{
		this.PortalController.OpenRepair();
	}

	public void OnTap_Exit()
	{
		SimpleSingleton<MenuManager>.GetInstance.CloseCurrentMenu(
			TransitionContainer.Transitions.Alpha
			);
	}
}
