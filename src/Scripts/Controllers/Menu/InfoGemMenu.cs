/*
 * Menu that displays free and charged currency totals from userItems. They are re-read on every
 * activation, so reopening shows current values. Exit closes with an alpha transition.
 */
using UnityEngine;
using UnityEngine.UI;

// 「宝石」メニューの処理
public class InfoGemMenu : MenuEntry
{
	public Text FreeGem;
	public Text ChargeGem;
	public PortalController PortalController;

	public override void OnActivate()
	{
		base.OnActivate();
		FreeGem.text = UserDataModel.GetInstance.userItems.GetFreeCurrency().ToString();
		ChargeGem.text = UserDataModel.GetInstance.userItems.GetChargeCurrency().ToString();
	}

	public void OnTap_Exit()
	{
		SimpleSingleton<MenuManager>.GetInstance.CloseCurrentMenu(
			TransitionContainer.Transitions.Alpha
			);
	}
}
