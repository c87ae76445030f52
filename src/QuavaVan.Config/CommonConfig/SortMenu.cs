/*
 * Picks a sort style for the ISortableDataMenu given to SetCharacterListTarget, which must be set
 * before the menu is activated. On activation it copies the target's style, ToggleSort keeps a
 * pending choice, and only validation passes that choice to the target's Sort.
 */
using UnityEngine;
using UnityEngine.UI;

public class SortMenu : MenuEntry
{
	public SortButton[] SortButtons;

	private ISortableDataMenu CharacterListMenu;

	private SortComparer.SortStyles CurrentSortStyle = SortComparer.SortStyles.AddedTime;

	public void SetCharacterListTarget(ISortableDataMenu listMenu)
	{
		this.CharacterListMenu = listMenu;
	}

	public override void OnActivate()
	{
		base.OnActivate();
		this.CurrentSortStyle = this.CharacterListMenu.CurrentSortStyle;
		this.refreshSortButtons();
	}

	private void refreshSortButtons()
	{
	}

	public void ToggleSort(SortComparer.SortStyles sortStyle)
	{
		this.CurrentSortStyle = sortStyle;
	}

	public void OnTap_Validation()
	{
		this.CharacterListMenu.Sort(this.CurrentSortStyle);
		SimpleSingleton<MenuManager>.GetInstance.CloseCurrentMenu(TransitionContainer.Transitions.Alpha);
	}

	/// <summary>
	/// Restores the pending choice to the target's style, so a cancelled pick is not carried into
	/// the next opening.
	/// </summary>
	public void OnTap_Cancel()
	{
		this.CurrentSortStyle = this.CharacterListMenu.CurrentSortStyle;
		SimpleSingleton<MenuManager>.GetInstance.CloseCurrentMenu(TransitionContainer.Transitions.Alpha);
	}
}
