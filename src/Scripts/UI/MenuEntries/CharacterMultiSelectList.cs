/*
 * Base for character lists where the player picks several entries, up to a cap supplied by the
 * subclass. Awake hooks the list's tap, init and refresh events. A tap toggles an entry in
 * SelectedList, and each change renumbers the selected entries from 1 and updates the count text
 * and buttons. Validate raises OnTapped_Validate with the selection and keeps a copy; Exit clears
 * the selection and restores that copy. Favorites, party members and support characters are
 * dropped from the selection and locked whenever they are initialised or refreshed.
 */
using System;
using System.Collections.Generic;
using Models;
using UnityEngine;
using UnityEngine.UI;

public abstract class CharacterMultiSelectList : CharacterListMenu
{
	public Button ValidateButton;

	public Button ClearButton;

	public Text SelectedCardCountText;

	/// <summary>
	/// Read from GetMaxSelectableElements in Refresh; it stays 0 until then, so no entry can be
	/// added before the first Refresh.
	/// </summary>
	private int MaxSelectableElements;

	/// <summary>
	/// Snapshot of the selection taken at the last Validate; Exit restores it.
	/// </summary>
	protected List<ADataEntry<PlayerCharacterModel>> LastValidSelectedList = new List<ADataEntry<PlayerCharacterModel>>();

	protected List<ADataEntry<PlayerCharacterModel>> SelectedList = new List<ADataEntry<PlayerCharacterModel>>();

	public event Action<List<ADataEntry<PlayerCharacterModel>>> OnTapped_Validate;

	protected override void Awake()
	{
		base.Awake();
		base.OnTappedEntry += OnTapped_Entry;
		base.OnInitEntry += OnInit_Entry;
		base.OnRefreshEntry += OnRefresh_Entry;
	}

	protected abstract int GetMaxSelectableElements();

	public void ClearSelection()
	{
		// Destroyed entries compare equal to null in Unity, so they are purged first; the loop
		// then unselects one entry at a time through the normal removal path.
		SelectedList.RemoveAll((ADataEntry<PlayerCharacterModel> x) => x == null);
		while (SelectedList.Count > 0)
		{
			TryRemoveEntryFromSelectedList(SelectedList[0]);
		}
		SelectedList.Clear();
		RefreshValues();
	}

	public void OnTap_Clear()
	{
		SoundManager.PlaySE("Sounds/SE/2");
		ClearSelection();
	}

	public void OnTap_Validate()
	{
		if (this.OnTapped_Validate != null)
		{
			// Listeners receive the live SelectedList, not a copy.
			this.OnTapped_Validate(SelectedList);
		}
		LastValidSelectedList.Clear();
		LastValidSelectedList.AddRange(SelectedList);
	}

	public override void OnTap_Exit()
	{
		base.OnTap_Exit();
		// The base call closes the menu; the clear and restore then reset the selection to the
		// last validated one, and the restore goes through TryAdd, so the cap still applies.
		OnTap_Clear();
		LastValidSelectedList.RemoveAll((ADataEntry<PlayerCharacterModel> x) => x == null);
		for (int i = 0; i < LastValidSelectedList.Count; i++)
		{
			TryAddEntryToSelectedList(LastValidSelectedList[i]);
		}
	}

	protected virtual void RefreshValues()
	{
		// Besides updating the count, both buttons are enabled only while at least one entry is
		// selected.
		SelectedCardCountText.text = string.Format("{0}", SelectedList.Count);
		ValidateButton.interactable = SelectedList.Count > 0;
		ClearButton.interactable = SelectedList.Count > 0;
	}

	public override void Refresh()
	{
		base.Refresh();
		MaxSelectableElements = GetMaxSelectableElements();
		RefreshValues();
	}

	private void RefreshSelectedIndexes()
	{
		for (int i = 0; i < SelectedList.Count; i++)
		{
			// Each selected entry shows its 1-based order; the first pick shows 1.
			if (SelectedList[i] != null)
			{
				(SelectedList[i] as CharacterEntry).SetSelected(i + 1);
			}
		}
	}

	protected virtual void TryAddEntryToSelectedList(ADataEntry<PlayerCharacterModel> entry)
	{
		// With a cap of 10, the tenth add succeeds and an eleventh is ignored.
		if (SelectedList.Count < MaxSelectableElements)
		{
			SelectedList.Add(entry);
			RefreshSelectedIndexes();
			RefreshValues();
		}
	}

	protected virtual void TryRemoveEntryFromSelectedList(ADataEntry<PlayerCharacterModel> entry)
	{
		// Nulls are purged before the Contains check so the renumbering that follows covers only
		// live entries.
		SelectedList.RemoveAll((ADataEntry<PlayerCharacterModel> x) => x == null);
		if (SelectedList.Contains(entry))
		{
			SelectedList.Remove(entry);
			if (entry != null)
			{
				(entry as CharacterEntry).SetUnselected();
			}
			RefreshSelectedIndexes();
			RefreshValues();
		}
	}

	public virtual void OnTapped_Entry(ADataEntry<PlayerCharacterModel> entry)
	{
		// Taps on null entries, or on entries without data, are ignored.
		if (!(entry == null) && entry.EntryData != null)
		{
			if (SelectedList.Contains(entry))
			{
				TryRemoveEntryFromSelectedList(entry);
			}
			else
			{
				TryAddEntryToSelectedList(entry);
			}
		}
	}

	protected virtual void OnInit_Entry(CharacterEntry entry)
	{
		bool isFavorite = entry.EntryData.IsFavorite;
		bool isInAnyParty = entry.EntryData.IsInAnyParty;
		bool isSupportCharacter = entry.EntryData.IsSupportCharacter;
		if (isInAnyParty || isFavorite || isSupportCharacter)
		{
			TryRemoveEntryFromSelectedList(entry);
			// Style 1 is used when the character is in a party; favorites and support characters
			// get style 0.
			CharacterEntry.LockStyles style = (CharacterEntry.LockStyles)(isInAnyParty ? 1 : 0);
			entry.SetLocked(style);
		}
		if (!SelectedList.Contains(entry))
		{
			entry.SetUnselected();
		}
		else
		{
			// Marks the entry as selected with 0 instead of its order number.
			entry.SetSelected(0);
		}
	}

	protected virtual void OnRefresh_Entry(CharacterEntry entry)
	{
		// The lock is cleared first so an entry that no longer qualifies loses it before being
		// re-evaluated.
		entry.SetUnlock();
		OnInit_Entry(entry);
	}
}
