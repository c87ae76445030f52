/*
 * Keeps a data menu's sort style and direction in step with values saved per list through
 * PlayerPrefsHelper, and shows them in a label and a toggle. Awake loads the saved pair for the
 * subclass's SortType. OnTap_Sort opens SortMenu aimed back at this menu, and SortMenu later calls
 * Sort. Sort saves the style, lets the subclass order Entries through DoSortList, then rewrites
 * the sibling order of the active entries forwards or backwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public abstract class ASortableDataMenu<T> : ADataMenu<T>, ISortableDataMenu where T : class
{
	public Text SortStyleText;

	public ToggleGameObject SortOrderToggle;

	public SortMenu SortMenu;

	/// <summary>
	/// Set only by ReloadSortInfos and Sort, so it always matches the style last loaded or saved
	/// for SortType.
	/// </summary>
	public SortComparer.SortStyles CurrentSortStyle { get; private set; }

	public bool UseInvertSort { get; private set; }

	/// <summary>
	/// Key that picks which saved style and order pair this list reads and writes, so each subclass
	/// keeps its own settings.
	/// </summary>
	protected abstract PlayerPrefsHelper.SortTypes SortType
	{
		get;
	}

	protected override void Awake()
	{
		base.Awake();
		ReloadSortInfos();
	}

	protected void ReloadSortInfos()
	{
		this.CurrentSortStyle = PlayerPrefsHelper.GetSortType(this.SortType);
		this.UseInvertSort = PlayerPrefsHelper.GetSortOrder(this.SortType);
		this.SortOrderToggle.SetToggle(this.UseInvertSort);
		this.refreshSortText();
	}

	public void OnTap_Sort()
	{
		this.SortMenu.SetCharacterListTarget(this);
		SimpleSingleton<MenuManager>.GetInstance.OpenMenu(this.SortMenu, TransitionContainer.Transitions.Alpha);
	}

	private void refreshSortText()
	{
		this.SortStyleText.text = CharacterSortComparer.GetSortTextForStyle(this.CurrentSortStyle);
	}

	protected abstract void DoSortList(List<ADataEntry<T>> entryList, SortComparer.SortStyles sortStyle);

	/// <summary>
	/// Lets a subclass keep earlier children of the holder in front of the entries; with offset 1,
	/// the first active entry goes to sibling index 1.
	/// </summary>
	protected virtual int OrderingSiblingIndexOffset
	{
		get
		{
			return 0;
		}
	}

	/// <summary>
	/// Active entries get consecutive sibling indices in list order and inactive ones are skipped;
	/// with A active, B hidden and C active, A goes to index 0 and C to index 1.
	/// </summary>
	private void orderAsc()
	{
		int num = 0;
		for (int i = 0; i < this.Entries.Count; i++)
		{
			if (this.Entries[i].gameObject.activeSelf)
			{
				this.Entries[i].transform.SetSiblingIndex(num + this.OrderingSiblingIndexOffset);
				num++;
			}
		}
	}

	/// <summary>
	/// Same as orderAsc but walks from the end, so the last active entry comes first.
	/// </summary>
	private void orderDesc()
	{
		int num = 0;
		for (int i = this.Entries.Count - 1; i >= 0; i--)
		{
			if (this.Entries[i].gameObject.activeSelf)
			{
				this.Entries[i].transform.SetSiblingIndex(num + this.OrderingSiblingIndexOffset);
				num++;
			}
		}
	}

	private void ArrangeList(bool isReversed)
	{
		if (isReversed)
		{
			this.orderDesc();
		}
		else
		{
			this.orderAsc();
		}
		// Turning the grid off and on again makes it lay out the children in their new sibling
		// order.
		GridLayoutGroup component = base.EntryHolder.GetComponent<GridLayoutGroup>();
		if (component != null)
		{
			component.enabled = false;
			component.enabled = true;
		}
	}

	/// <summary>
	/// Inverting does not sort again; it reverses the on-screen order of the list as it already
	/// stands, then saves the flag.
	/// </summary>
	public void OnTap_InvertSort()
	{
		this.UseInvertSort = !this.UseInvertSort;
		this.SortOrderToggle.SetToggle(this.UseInvertSort);
		this.ArrangeList(this.UseInvertSort);
		PlayerPrefsHelper.SetSortOrder(this.SortType, this.UseInvertSort);
	}

	public void Sort(SortComparer.SortStyles sortStyle)
	{
		this.Sort(sortStyle, false);
	}

	/// <summary>
	/// A call with the current style does nothing unless force is set. Sorting always runs before
	/// ArrangeList, so the saved direction is applied to the new order.
	/// </summary>
	public void Sort(SortComparer.SortStyles sortStyle, bool force)
	{
		if (this.CurrentSortStyle != sortStyle || force)
		{
			this.CurrentSortStyle = sortStyle;
			PlayerPrefsHelper.SetSortType(this.SortType, this.CurrentSortStyle);
			this.refreshSortText();
			this.DoSortList(this.Entries, sortStyle);
			this.ArrangeList(this.UseInvertSort);
		}
	}

	private void DoSortList<U>(List<U> entries, SortComparer.SortStyles sortStyle) where U : class
	{
	}
}
