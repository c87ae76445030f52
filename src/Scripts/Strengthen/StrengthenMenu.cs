/*
 * Hub menu that routes taps to the strengthen, evolution and portal controllers; when destroyed it
 * calls SoftDestroy on all three, and closing it returns to the portal.
 */
using UnityEngine;


public class StrengthenMenu : MenuEntry
{
    public CharacterStrengthen CharacterStrengthen = null;
    public CharacterEvolution CharacterEvolution = null;
    public PortalController PortalController = null;

    private void OnDestroy()
    {
        this.CharacterStrengthen.SoftDestroy();
        this.CharacterEvolution.SoftDestroy();
        this.PortalController.SoftDestroy();
    }

    public void OnTap_Strengthening()
    {
        this.CharacterStrengthen.OpenCombineMenu();
    }

    public void OnTap_Evolution()
    {
        this.CharacterEvolution.OpenEvolutionMenu();
    }

    public void OnTap_Close()
    {
        // Closes this menu first, then hands control to the portal.
        SimpleSingleton<MenuManager>.GetInstance.CloseCurrentMenu(TransitionContainer.Transitions.Alpha);
        this.PortalController.ToPortal();
    }
}
