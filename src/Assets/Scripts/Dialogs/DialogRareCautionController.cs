/*
 * Yes/no caution dialog that also lists characters. OpenDialog sets the texts and callbacks,
 * builds one CharacterEntry for each character whose rarity_id is at least 3 under EntryHolder,
 * then opens. A tap runs the stored callback and then destroys the built entries. Close clears
 * both callbacks, after which taps do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Models;

public class DialogRareCautionController : ADialog {

	public Text Title;
	public Text Content;
	public Button YESButton;
	public Button NOButton;
	public Text YESButtonText;
	public Text NOButtonText;

	private Action OnTapYES;
	private Action OnTapNO;

	public CharacterEntry CharacterEntryPrefab;
	public Transform EntryHolder;
	/// <summary>
	/// Holds the instantiated entries so DestroyEntries can remove them; the list is cleared only
	/// there.
	/// </summary>
	private List<GameObject> Entries = new List<GameObject>();

	public void OpenDialog(string content, Action onTapYES, Action onTapNO, List<PlayerCharacterModel> SelectedList)
	{
		OpenDialog(content, Localization.Get("Common_Button_YES"), Localization.Get("Common_Button_NO"), onTapYES, onTapNO, SelectedList);
	}

	public void OpenDialog(string content, string buttonYESText, string buttonNOText, Action onTapYES, Action onTapNO, List<PlayerCharacterModel> SelectedList)
	{
		Content.text = content;
		YESButtonText.text = buttonYESText;
		NOButtonText.text = buttonNOText;

		OnTapYES = onTapYES;
		OnTapNO = onTapNO;

		GenerateEntry(SelectedList);

		Open();
	}

	public void OnTap_YES()
	{
		// With a null callback the tap does nothing and the entries stay. OnTap_NO follows the
		// same rule.
		if (OnTapYES != null)
		{
			OnTapYES();
			DestroyEntries();
		}
	}

	public void OnTap_NO()
	{
		if (OnTapNO != null)
		{
			OnTapNO();
			DestroyEntries();
		}
	}

	private void DestroyEntries()
	{
		foreach (var entry in Entries)
		{
			Destroy(entry);
		}
		Entries.Clear();
	}

	public override void Close()
	{
		base.Close();
		OnTapYES = null;
		OnTapNO = null;
	}

	/// <summary>
	/// Generates the entry.
	/// </summary>
	/// <param name="SelectedList">Models.</param>
	private void GenerateEntry(List<PlayerCharacterModel> SelectedList)
	{
		// SelectedListのレアリティ3以上のデータを抜き抽出
		foreach (var data in SelectedList)
		{
			if(data.rarity_id >= 3)
			{
				var instancedEntry = GameObject.Instantiate(CharacterEntryPrefab.gameObject) as GameObject;
				
				// Passing false keeps the prefab's local layout values instead of preserving its
				// world position under the holder.
				instancedEntry.transform.SetParent(EntryHolder, false);
				
				var entryController = instancedEntry.GetComponent<CharacterEntry>();
				
				entryController.Init(data);
				// The new and favorite markers are hidden whatever Init set.
				entryController.NewVisual.SetActive(false);
				entryController.FavoriteVisual.SetActive(false);
				Entries.Add(instancedEntry);
			}
		}
	}
}
