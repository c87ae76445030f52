/*
 * Hub menu that opens the character list, sell and team-edit menus through MenuManager with an
 * alpha transition. Strengthen and evolution are handed to their own controllers, and closing also
 * returns to the portal.
 */
using UnityEngine;

public class CharacterMenu : MenuEntry
{
	public CharacterStrengthen CharacterStrengthen;

	public CharacterEvolution CharacterEvolution;

	public AMenu CharacterList;

	public AMenu CharacterSell;

	public AMenu TeamEdit;

	public PortalController PortalController;

	public void OnTap_CharacterList()
	{
		(CharacterList as CharacterListMenu).IsMenuCharacterList = true;
		// Setting the flag before opening makes the list respond to taps with a long press.
		SimpleSingleton<MenuManager>.GetInstance.OpenMenu(CharacterList, TransitionContainer.Transitions.Alpha);
	}

	public void OnTap_CharacterSale()
	{
		SimpleSingleton<MenuManager>.GetInstance.OpenMenu(CharacterSell, TransitionContainer.Transitions.Alpha);
	}

	public void OnTap_TeamEdition()
	{
		SimpleSingleton<MenuManager>.GetInstance.OpenMenu(TeamEdit, TransitionContainer.Transitions.Alpha);
	}

	public void OnTap_Close()
	{
		SimpleSingleton<MenuManager>.GetInstance.CloseCurrentMenu(TransitionContainer.Transitions.Alpha);
		// Runs after the close request has been issued to MenuManager.
		PortalController.ToPortal();
	}

	public void OnTap_Strengthening()
	{
		CharacterStrengthen.OpenCombineMenu();
	}

	public void OnTap_Evolution()
	{
		CharacterEvolution.OpenEvolutionMenu();
	}
}
