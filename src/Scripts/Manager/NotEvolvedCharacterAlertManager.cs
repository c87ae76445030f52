/*
 * Builds one UI entry per owned character and keeps them for the character menus to share. On
 * Awake a coroutine walks the user's character list and spawns entries under DefaultHolder. It
 * holds a WorldLoader loading lock until every entry exists. Entries are tracked twice:
 * CharacterEntries, in creation order, which menus read and sort, and CharacterEntriesForModel,
 * keyed by model, both matched against duplicates by id. Refresh calls redraw the volatile parts
 * of matching entries and pass each one to OnRefreshVolatileElement listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Models;
using UnityEngine;

public class CharacterEntryContainer : SimpleSingleton<CharacterEntryContainer>
{
	public CharacterEntry CharacterEntryPrefab;

	public Transform DefaultHolder;

	public Action<CharacterEntry> OnRefreshVolatileElement;

	public List<ADataEntry<PlayerCharacterModel>> CharacterEntries = new List<ADataEntry<PlayerCharacterModel>>();

	public Dictionary<PlayerCharacterModel, CharacterEntry> CharacterEntriesForModel = new Dictionary<PlayerCharacterModel, CharacterEntry>();

	protected override void OnDestroy()
	{
		base.OnDestroy();
		CharacterEntries.Clear();
		CharacterEntries = null;
		CharacterEntriesForModel.Clear();
		CharacterEntriesForModel = null;
		OnRefreshVolatileElement = null;
	}

	protected override void Awake()
	{
		base.Awake();
		base.StartCoroutine(Preload_IE());
	}

	private IEnumerator Preload_IE()
	{
		// The lock is released only after the last entry is built, so world loading waits for the
		// whole list.
		WorldLoader.GetInstance.AddLoadingLock(this);
		for (int l = 0; l < UserDataModel.GetInstance.userCharacters.Characters.Count; l++)
		{
			AddEntry(UserDataModel.GetInstance.userCharacters.Characters[l]);
			// Yields after index 0 and then after every 20th index, spreading the work over
			// frames; with 45 characters it yields after indices 0, 20 and 40.
			if (l % 20 == 0)
			{
				yield return 0;
			}
		}
		WorldLoader.GetInstance.ReleaseLoadingLock(this);
	}

	public void RemoveEntry(int id)
	{
		// Every entry whose model id matches is removed from both collections and destroyed;
		// FindAll gives an empty list when nothing matches, so the loop then does nothing.
		List<ADataEntry<PlayerCharacterModel>> list = CharacterEntries.FindAll((ADataEntry<PlayerCharacterModel> x) => x.EntryData.id == id);
		if (list != null)
		{
			for (int i = 0; i < list.Count; i++)
			{
				CharacterEntries.Remove(list[i]);
				CharacterEntriesForModel.Remove(list[i].EntryData);
				UnityEngine.Object.Destroy(list[i].gameObject);
			}
		}
	}

	private CharacterEntry GenerateEntry()
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(CharacterEntryPrefab.gameObject);
		CharacterEntry component = gameObject.GetComponent<CharacterEntry>();
		// Passing false keeps the prefab's local position and scale instead of preserving its
		// world transform under the new parent.
		component.LocalTransform.SetParent(DefaultHolder, false);
		return component;
	}

	public void AddEntry(PlayerCharacterModel characterModel)
	{
		CharacterEntry value = null;
		bool flag = CharacterEntriesForModel.TryGetValue(characterModel, out value);
		// A new entry is built when the model has no key, or when its key maps to an entry that is
		// null or already destroyed.
		if (!flag || value == null)
		{
			value = GenerateEntry();
			value.Init(characterModel);
			if (!flag)
			{
				// Another model with the same id may already be mapped; in that case the new entry
				// is not added to the dictionary.
				bool flag2 = false;
				foreach (CharacterEntry value2 in CharacterEntriesForModel.Values)
				{
					if (value2.EntryData.id == value.EntryData.id)
					{
						flag2 = true;
						break;
					}
				}
				if (!flag2)
				{
					CharacterEntriesForModel.Add(characterModel, value);
				}
			}
			else
			{
				CharacterEntriesForModel[characterModel] = value;
			}
			// The list keeps at most one entry per id; if one already exists, the newly built
			// entry is destroyed.
			if (CharacterEntries.Find((ADataEntry<PlayerCharacterModel> x) => x.EntryData.id == value.EntryData.id) == null)
			{
				CharacterEntries.Add(value);
				return;
			}
			UnityEngine.Object.Destroy(value.gameObject);
		}
	}

	public void UpdateEntry(PlayerCharacterModel oldCharacterModelPlayer, PlayerCharacterModel newCharacterModell)
	{
		CharacterEntry value = null;
		bool flag = CharacterEntriesForModel.TryGetValue(oldCharacterModelPlayer, out value);
		// With no live entry for the old model, this falls back to building one for the new model.
		if (!flag || value == null)
		{
			AddEntry(newCharacterModell);
			return;
		}
		value.Init(newCharacterModell);
		CharacterEntriesForModel.Remove(oldCharacterModelPlayer);
		// The same entry object stays in CharacterEntries; only the dictionary key changes.
		// Dictionary.Add throws if the new model is already a key.
		CharacterEntriesForModel.Add(newCharacterModell, value);
	}

	public void RefreshNewVolatileElements(string characterID)
	{
		for (int i = 0; i < SimpleSingleton<CharacterEntryContainer>.GetInstance.CharacterEntries.Count; i++)
		{
			// Matches on character_id, so several owned copies of one character can all be
			// refreshed and reported.
			if (CharacterEntries[i].EntryData.character_id == characterID)
			{
				CharacterEntry characterEntry = SimpleSingleton<CharacterEntryContainer>.GetInstance.CharacterEntries[i] as CharacterEntry;
				characterEntry.RefreshVolatileElements();
				if (OnRefreshVolatileElement != null)
				{
					OnRefreshVolatileElement(characterEntry);
				}
			}
		}
	}

	public void RefreshFavoriteVolatileElement(PlayerCharacterModel characterModel)
	{
		// Looks up the entry whose EntryData equals the given model, so the model must already
		// have an entry in the list.
		CharacterEntry characterEntry = CharacterEntries.Find((ADataEntry<PlayerCharacterModel> x) => x.EntryData == characterModel) as CharacterEntry;
		characterEntry.RefreshVolatileElements();
		if (OnRefreshVolatileElement != null)
		{
			OnRefreshVolatileElement(characterEntry);
		}
	}
}
