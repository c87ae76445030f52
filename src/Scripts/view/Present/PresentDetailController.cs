/*
 * Shows the details of one present in a menu and lets the user take it or close the menu. Init
 * refills the title, name, message, item entry and date only when a different present model
 * arrives. Take closes the menu, then passes the stored model to the page controller's
 * ReceivePresent.
 */
using UnityEngine;
using UnityEngine.UI;
using Models;

public class PresentDetailController : MenuEntry
{
	public Text Title;
	public Text Name;
	public Text Description;
	public ItemEntry PresentEntry;
	public Text Date;
	private PlayerPresentModel PresentModel;

	public PresentPageController PresentController;

	void OnDestroy()
	{
		this.PresentEntry = null;
		this.PresentModel = null;

		this.PresentController.SoftDestroy();
	}

	public void Init(PlayerPresentModel presentModel)
	{
		if (presentModel != this.PresentModel)
		{
			this.PresentModel = presentModel;
			Title.text = presentModel.title;
			Name.text = string.Format("{0}", presentModel.name);
			this.Description.GetComponent<NoHeadPunctuationMarks>().GetText(presentModel.message);
			this.PresentEntry.InitAsPresent(presentModel);
			// Keeps the part before the first space and swaps dashes for slashes, so a value like
			// YYYY-MM-DD hh:mm becomes YYYY/MM/DD.
			Date.text = presentModel.created_at.Split(' ')[0].Replace('-', '/');
		}
		
	}

	public void OnTap_Cancel()
	{
		SimpleSingleton<MenuManager>.GetInstance.CloseCurrentMenu(TransitionContainer.Transitions.Alpha);
	}

	public void OnTap_Take()
	{
		SimpleSingleton<MenuManager>.GetInstance.CloseCurrentMenu(TransitionContainer.Transitions.Alpha);
		PresentController.ReceivePresent(this.PresentModel);
	}

	public void OnTap_Ignore()
	{
		SimpleSingleton<MenuManager>.GetInstance.CloseCurrentMenu(TransitionContainer.Transitions.Alpha);
	}
}
