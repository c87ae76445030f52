/*
 * Shop menu buttons that open the stamina-recovery gem dialog, the inventory-expansion dialog or
 * the gem shop dialog.
 */
using UnityEngine;

public class ShopMenu : MenuEntry
{
	public void OnTap_StaminaRecovery()
	{
		DialogManager.OpenDialog_GemConsume(DialogGemConsumeController.ConsumeGemModes.StaminaHeal);
	}
	
	public void OnTap_CharacterExpand()
	{
		DialogManager.OpenDialog_ExpandInventory();
	}
	
	public void OnTap_Gem()
	{
		DialogManager.OpenDialog_Shop ();
	}
}
