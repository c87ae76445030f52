/*
 * Help menu whose buttons each call the matching page or action of the PortalController; other
 * buttons return to the portal or open the present menu.
 */
using UnityEngine;
using UnityEngine.UI;
using Models;

public class HelpMenuController : MenuEntry
{
	public PortalController PortalController;

	private void OnDestroy()
	{
		this.PortalController.SoftDestroy();
	}

	/// <summary>
	/// Tap on the Back. Come back to portal.
	/// </summary>
	public void OnTap_Back()
	{
		// Closes this menu first, then switches back to the portal view.
		MenuManager.GetInstance.CloseCurrentMenu(TransitionContainer.Transitions.Alpha);

		this.PortalController.ToPortal();
	}

	public void OnTap_TOS()
	{
		this.PortalController.OpenTOS();
	}

	public void OnTap_Fund()
	{
		this.PortalController.OpenFund();
	}

	public void OnTap_SCT()
	{
		this.PortalController.OpenSCT();
	}

	public void OnTap_Privacy()
	{
		this.PortalController.OpenPrivacy();
	}

	public void OnTap_Copyright()
	{
		this.PortalController.OpenCopyright();
	}

	public void OnTap_Credit()
	{
		this.PortalController.OpenCredit();
	}

	public void OnTap_Support()
	{
		this.PortalController.OpenSupport();
	}

	public void OnTap_Help()
	{
		this.PortalController.OpenHelp();
	}

	public void OnTap_OfficialSite()
	{
		this.PortalController.OpenOfficialSite();
	}

	public void OnTap_buy()
	{
		this.PortalController.OpenInfoGem();
	}


	public void OnTap_Present()
	{
		// Opens the present menu held by the PortalController on top of this menu.
		MenuManager.GetInstance.OpenMenu(this.PortalController.PresentMenu, TransitionContainer.Transitions.Alpha);
	}
}
