/*
 * Sortable menu that shows the shared entries owned by CharacterEntryContainer instead of creating
 * its own. Refresh updates the owned-to-maximum count and runs Refresh_IE, which moves each entry
 * into EntryHolder, resets it, wires its tap to this menu, hides those outside the character
 * filter, raises OnInitEntry and sorts. The menu is hidden by alpha, and OnActivate and
 * OnDeactivate call OnEnable and OnDisable themselves, guarded by isEnabled. While it is enabled,
 * the container's volatile-refresh event is forwarded as OnRefreshEntry, which subclasses hook
 * along with OnTappedEntry and OnInitEntry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Models;
using UnityEngine;
using UnityEngine.UI;

public class CharacterListMenu : ASortableDataMenu<PlayerCharacterModel>
{
	public CharacterEntry CharacterEntryPrefab;

	public SortMenu CharacterSortMenu;

	public GameObject RemoveObject;

	public Text CharCountText;

	public ScrollRect ScrollRect;

	public RectTransform ScrollViewContainer;

	/// <summary>
	/// Guards the enable and disable logic so that Unity's own calls and the activate and
	/// deactivate calls do not run it twice.
	/// </summary>
	protected bool isEnabled;

	private bool isMenuCharacterList;

	private string FilterCharacterID = string.Empty;

	/// <summary>
	/// Returned when the container is absent, so callers get an empty list instead of null.
	/// </summary>
	private List<ADataEntry<PlayerCharacterModel>> dummyList = new List<ADataEntry<PlayerCharacterModel>>();

	public bool IsRefreshing
	{
		get;
		private set;
	}

	protected override PlayerPrefsHelper.SortTypes SortType
	{
		get
		{
			return PlayerPrefsHelper.SortTypes.Characters;
		}
	}

	public override ADataEntry<PlayerCharacterModel> Prefab
	{
		get
		{
			return CharacterEntryPrefab;
		}
		set
		{
			CharacterEntryPrefab = null;
		}
	}

	public override List<ADataEntry<PlayerCharacterModel>> Entries
	{
		get
		{
			// Reads the container's own list, so sorting here reorders the shared list for every
			// menu.
			if (!ASingleton<CharacterEntryContainer>.HasInstance() || SimpleSingleton<CharacterEntryContainer>.GetInstance.CharacterEntries == null)
			{
				return dummyList;
			}
			return SimpleSingleton<CharacterEntryContainer>.GetInstance.CharacterEntries;
		}
	}

	public bool IsMenuCharacterList
	{
		get
		{
			return isMenuCharacterList;
		}
		set
		{
			isMenuCharacterList = value;
		}
	}

	public event Action<ADataEntry<PlayerCharacterModel>> OnTappedEntry;

	public event Action OnTappedRemove;

	public event Action<CharacterEntry> OnInitEntry;

	public event Action<CharacterEntry> OnRefreshEntry;

	public event Action OnExitMenu;

	protected override void Awake()
	{
		base.Awake();
		SetRemoveButtonActive(false);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		this.OnTappedEntry = null;
		this.OnTappedRemove = null;
		this.OnInitEntry = null;
		this.OnRefreshEntry = null;
		this.OnExitMenu = null;
		if (CharacterSortMenu != null)
		{
			UnityEngine.Object.Destroy(CharacterSortMenu.gameObject);
			CharacterSortMenu = null;
		}
	}

	public override void OnActivate()
	{
		base.OnActivate();
		CanvasGroup.alpha = 1f;
		if (!isEnabled)
		{
			// When Unity has already run OnEnable, the flag is set and this call is skipped.
			OnEnable();
			isEnabled = true;
		}
		if (IsMenuCharacterList)
		{
			// Only for the plain character list, opened through CharacterMenu; taps then trigger
			// the entry's long-press action.
			OnTappedEntry += OnTap_Character;
		}
	}

	public override void OnDeactivate()
	{
		// The menu is hidden by transparency and a low sorting order rather than by deactivating
		// its GameObject.
		CanvasGroup.alpha = 0f;
		Canvas.sortingOrder = -10;
		if (isEnabled)
		{
			OnDisable();
			isEnabled = false;
		}
		if (ScrollRect != null)
		{
			// A vertical normalized position of 1 is the top, so the list reopens scrolled to the
			// start.
			ScrollRect.verticalNormalizedPosition = 1f;
		}
		if (IsMenuCharacterList)
		{
			// The flag is cleared so the next opening by another path does not keep the long-press
			// behaviour.
			IsMenuCharacterList = false;
			OnTappedEntry -= OnTap_Character;
		}
		SetRemoveButtonActive(false);
	}

	protected override int OrderingSiblingIndexOffset
	{
		get
		{
			// RemoveObject is kept as the first child, so while it is shown the entry ordering is
			// offset by one.
			if (RemoveObject != null && RemoveObject.activeSelf)
			{
				return 1;
			}
			return base.OrderingSiblingIndexOffset;
		}
	}

	protected override void DoSortList(List<ADataEntry<PlayerCharacterModel>> entryList, SortComparer.SortStyles sortStyle)
	{
		CharacterSortComparer.Sort(entryList, sortStyle);
	}

	protected override IEnumerator ExecuteLoad_IE()
	{
		// Builds the list once and then hides the menu, leaving the entries prepared for the first
		// opening.
		base.gameObject.SetActive(true);
		Refresh();
		OnDeactivate();
		yield break;
	}

	protected virtual void OnEnable()
	{
		if (!isEnabled)
		{
			isEnabled = true;
			// Removing before adding keeps the handler from being subscribed twice.
			SimpleSingleton<CharacterEntryContainer>.GetInstance.OnRefreshVolatileElement -= fireEntryRefreshEvent;
			SimpleSingleton<CharacterEntryContainer>.GetInstance.OnRefreshVolatileElement += fireEntryRefreshEvent;
		}
	}

	protected virtual void OnDisable()
	{
		if (isEnabled)
		{
			isEnabled = false;
			if (ASingleton<CharacterEntryContainer>.HasInstance())
			{
				SimpleSingleton<CharacterEntryContainer>.GetInstance.OnRefreshVolatileElement -= fireEntryRefreshEvent;
			}
			// OnExitMenu fires whenever the menu leaves its enabled state.
			if (this.OnExitMenu != null)
			{
				this.OnExitMenu();
			}
		}
	}

	private void fireEntryRefreshEvent(CharacterEntry characterEntry)
	{
		if (this.OnRefreshEntry != null)
		{
			this.OnRefreshEntry(characterEntry);
		}
	}

	private void OnRefresh()
	{
		ReloadSortInfos();
		int num = UserDataModel.GetInstance.userCharacters.Characters.Count;
		int maxCharacterCount = UserDataModel.GetInstance.userItems.GetMaxCharacterCount();
		CharCountText.text = string.Format("{0} / {1}", num, maxCharacterCount);
		// The flag blocks a second pass while one is already running.
		if (!IsRefreshing)
		{
			// Started on the container so the pass does not depend on this menu's GameObject being
			// active, since Unity will not start a coroutine on an inactive object.
			SimpleSingleton<CharacterEntryContainer>.GetInstance.StartCoroutine(Refresh_IE());
		}
	}

	private IEnumerator Refresh_IE()
	{
		this.IsRefreshing = true;
		for (int index = 0; index < SimpleSingleton<CharacterEntryContainer>.GetInstance.CharacterEntries.Count; index++)
		{
			CharacterEntry entry = SimpleSingleton<CharacterEntryContainer>.GetInstance.CharacterEntries[index] as CharacterEntry;
			// An empty filter shows every entry. With a filter set, non-matching entries are
			// hidden and skipped, so they keep their old parent and handlers.
			if (!string.IsNullOrEmpty(FilterCharacterID) && FilterCharacterID != entry.EntryData.character_id)
			{
				entry.gameObject.SetActive(false);
				continue;
			}
			// Entries are shared, so another menu may have moved them under its own holder.
			if (entry.LocalTransform.parent != EntryHolder)
			{
				entry.LocalTransform.SetParent(EntryHolder, false);
			}
			// Each pass resets the shared entry with ClearEvents and ClearMasks before attaching
			// this menu's tap handler.
			entry.ClearEvents();
			entry.ClearMasks();
			entry.RefreshVolatileElements();
			entry.OnTapped += OnTap_Entry;
			entry.gameObject.SetActive(true);
			if (this.OnInitEntry != null)
			{
				this.OnInitEntry(entry);
			}
		}
		// Sorting runs after every entry is reset, and the remove button is then moved back to the
		// top.
		Sort(base.CurrentSortStyle, true);
		if (RemoveObject != null)
		{
			RemoveObject.transform.SetAsFirstSibling();
		}
		this.IsRefreshing = false;
		yield break;
	}

	private void OnTap_Entry(ADataEntry<PlayerCharacterModel> entry)
	{
		// The tap sound plays only when something is subscribed to handle the tap.
		if (this.OnTappedEntry != null)
		{
			SoundManager.PlaySE("Sounds/SE/1");
			this.OnTappedEntry(entry);
		}
	}

	public void SetRemoveButtonActive(bool active)
	{
		if (RemoveObject != null)
		{
			RemoveObject.SetActive(active);
			// Kept as the first child so the remove button stays ahead of the entries.
			RemoveObject.transform.SetAsFirstSibling();
		}
	}

	public void OnTap_Remove()
	{
		if (this.OnTappedRemove != null)
		{
			this.OnTappedRemove();
		}
	}

	public override void Refresh()
	{
		OnRefresh();
	}

	public void RefreshVolatileElementsForCharacter(string characterID)
	{
		for (int i = 0; i < SimpleSingleton<CharacterEntryContainer>.GetInstance.CharacterEntries.Count; i++)
		{
			CharacterEntry characterEntry = SimpleSingleton<CharacterEntryContainer>.GetInstance.CharacterEntries[i] as CharacterEntry;
			// Raises this menu's OnRefreshEntry directly for each entry with the given
			// character_id.
			if (characterEntry.EntryData.character_id == characterID)
			{
				characterEntry.RefreshVolatileElements();
				fireEntryRefreshEvent(characterEntry);
			}
		}
	}

	protected void RefreshAllVolatileElements()
	{
		for (int i = 0; i < SimpleSingleton<CharacterEntryContainer>.GetInstance.CharacterEntries.Count; i++)
		{
			CharacterEntry characterEntry = SimpleSingleton<CharacterEntryContainer>.GetInstance.CharacterEntries[i] as CharacterEntry;
			characterEntry.RefreshVolatileElements();
			fireEntryRefreshEvent(characterEntry);
		}
	}

	public void SetFilter(string characterID)
	{
		// Takes effect on the next Refresh.
		FilterCharacterID = characterID;
	}

	public void ClearFilter()
	{
		FilterCharacterID = string.Empty;
	}

	public virtual void OnTap_Exit()
	{
		SimpleSingleton<MenuManager>.GetInstance.CloseCurrentMenu(TransitionContainer.Transitions.Alpha);
	}

	private void OnTap_Character(ADataEntry<PlayerCharacterModel> entry)
	{
		(entry as CharacterEntry).OnLongPress();
	}
}
