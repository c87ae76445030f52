/*
 * Plays the result of a draw: the characters received through SetData are shown as drop capsules
 * once the menu gains focus, then opened one by one. DoResultProcess_IE blocks input with
 * FGCollider and waits for the drawing animation to end. It then runs DisplayCapsules_IE to drop
 * one capsule per character, and RevealCapsules_IE to open them, playing the get animation and
 * voice for new characters. AskSkip, set by the skip button, shortens both phases. IsProcessing
 * blocks a second run and the exit button until the process finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Models;
using Helper;
using UnityEngine;

/// <summary>
/// Menu to display the result of a gacha, with capsules animations
/// </summary>
public class GachaResultMenu : MenuEntry
{
	public Sprite Sprite_NormalCapsule;
	public Sprite Sprite_RareCapsule;
	public Sprite Sprite_LegendaryCapsule;
	public GachaAnimationController GachaAnimController;
	public CharacterGetAnimationController CharaGetAnimController;

	/// <summary>
	/// Ui Block input during the full running of the result
	/// </summary>
	public GameObject FGCollider;

	/// <summary>
	/// Prefab of the dropped capsules, open at the end of animation
	/// </summary>
	public DropCapsuleController EntryPrefab;

	/// <summary>
	/// Transform in which the DropCapsuleController will be put (usually a horizontal group)
	/// </summary>
	public Transform Holder;
	private List<DropCapsuleController> CharacterEntries = new List<DropCapsuleController>();
	private List<PlayerCharacterModel> CharacterItems;
	private bool AskSkip;

	public bool IsProcessing { get; private set; }

	protected virtual void OnEnable()
	{
		// Every capsule entry refreshes its volatile elements each time the character details
		// dialog closes.
		DialogManager.GetInstance.CharacterDetailsController.OnClose += this.RefreshAllVolatileElements;
	}

	protected virtual void OnDisable()
	{
		if (DialogManager.HasInstance())
		{
			DialogManager.GetInstance.CharacterDetailsController.OnClose -= this.RefreshAllVolatileElements;
		}
	}

	public override void OnGainFocus()
	{
		base.OnGainFocus();
		// Runs only when SetData has stored a list. OnDeactivate clears the list, so the same
		// result isn't replayed on the next focus.
		if (CharacterItems != null)
		{
			LaunchProcess(CharacterItems);
		}
	}

	public override void OnDeactivate()
	{
		base.OnDeactivate();
		this.CharacterItems = null;

		for (int i = 0; i < CharacterEntries.Count; i++)
		{
			this.CharacterEntries[i].gameObject.SetActive(false);
		}
	}

	private void OnDestroy()
	{
		this.GachaAnimController.SoftDestroy();
		this.CharaGetAnimController.SoftDestroy();

		if (this.CharacterItems != null)
		{
			this.CharacterItems.Clear();
			this.CharacterItems = null;
		}

		if (this.CharacterEntries != null)
		{
			for (int i = 0; i < this.CharacterEntries.Count; i++)
			{
				this.CharacterEntries[i].SoftDestroy();
				this.CharacterEntries[i] = null;
			}

			this.CharacterEntries.Clear();
			this.CharacterEntries = null;
		}
	}

	private void RefreshAllVolatileElements()
	{
		for (int i = 0; i < this.CharacterEntries.Count; i++)
		{
			this.CharacterEntries[i].Entry.RefreshVolatileElements();
		}
	}

	//entrypoint when coming from the Gacha Menu
	public void SetData(List<PlayerCharacterModel> characterItems, GachaInfoModel gachaInfoModel)
	{
		// Only the list is kept; OnGainFocus starts the display from it.
		CharacterItems = characterItems;
	}

	//entrypoint when coming from a flashback with not much data
	private void LaunchProcess(List<PlayerCharacterModel> characterItems)
	{
		// A call that arrives while a result process is running is ignored.
		if (!IsProcessing) StartCoroutine(DoResultProcess_IE(characterItems));
	}

	private IEnumerator DisplayCapsules_IE(List<PlayerCharacterModel> characterItems)
	{
		int i = 0;
		while (i < characterItems.Count)
		{
			DropCapsuleController entry = null;
			// Reuses a capsule at this index or instantiates a new one under Holder, keeping its
			// local layout rather than its world position.
			if (CharacterEntries.Count > i)
			{
				entry = CharacterEntries[i];
			}
			else
			{
				GameObject entryObj = GameObject.Instantiate(EntryPrefab.gameObject) as GameObject;
				entryObj.transform.SetParent(Holder, false);
				entry = entryObj.GetComponent<DropCapsuleController>();
				CharacterEntries.Add(entry);
			}

			entry.gameObject.SetActive(true);
			// Waits for this capsule's drop, which is animated unless a skip was asked.
			yield return entry.Init(characterItems[i], !this.AskSkip);

			if (!this.AskSkip)
			{
				yield return new WaitForSeconds(0.1f);
			}

			i++;
		}

		yield break;
	}

	private IEnumerator RevealCapsules_IE()
	{
		// Cleared at the start so a skip during the drop phase doesn't also skip the reveal.
		this.AskSkip = false;
		List<PlayerCharacterModel> charaGetList = new List<PlayerCharacterModel>();

		int i = 0;
		while (i < CharacterEntries.Count)
		{
			if (CharacterEntries[i].gameObject.activeSelf)
			{
				yield return CharacterEntries[i].Execute_Discover(this.AskSkip);

				// A character counts as new only once per reveal. With two copies of the same new
				// character, the first plays the get animation and voice and the second doesn't.
				bool isDropNew = CharacterEntries[i].Entry.EntryData.IsDropNew && !charaGetList.Exists(x => x.character_id == CharacterEntries[i].Entry.EntryData.character_id);
				// Caractère Révélation Animation + Voice
				// [Exception : Si j'ai deja la carte, Si il y a plusieurs caractère identique animation une seul fois]
				if (isDropNew && !this.AskSkip)
				{
					VoiceHelper.PlayVoice(VoiceHelper.VoiceIds.GACHA_GET, CharacterEntries[i].Entry.EntryData);

					yield return CharaGetAnimController.LaunchAnimation(CharacterEntries[i].Entry.EntryData);
				}

				// Marked as no longer new after its reveal, whether or not the animation played.
				PlayerPrefsHelper.SetCharacterNotDropNew(CharacterEntries[i].Entry.EntryData);

				charaGetList.Add(CharacterEntries[i].Entry.EntryData);

				if (!this.AskSkip)
				{
					yield return new WaitForSeconds(0.1f);
				}
			}
			i++;
		}

		yield break;
	}

	private IEnumerator DoResultProcess_IE(List<PlayerCharacterModel> characterItems)
	{
		this.IsProcessing = true;
		// All earlier capsules are destroyed, so DisplayCapsules_IE always instantiates fresh
		// ones.
		for (int i = 0; i < this.CharacterEntries.Count; i++)
		{
			GameObject.Destroy(this.CharacterEntries[i].gameObject);
		}
		this.CharacterEntries.Clear();
		this.FGCollider.gameObject.SetActive(true);

		if (characterItems != null)
		{
			// Ajouter + Play Animation Ensemble
			// need to wait for opening anim
			if (this.GachaAnimController != null)
			{
				// Waits for the drawing animation to finish before the capsules start dropping.
				while (this.GachaAnimController.IsPlayingAnim)
				{
					yield return 0;
				}
			}

			yield return StartCoroutine(this.DisplayCapsules_IE(characterItems));
			yield return StartCoroutine(this.RevealCapsules_IE());
		}

		this.FGCollider.gameObject.SetActive(false);
		this.IsProcessing = false;
	}

	public void OnTap_Exit()
	{
		// Exit is ignored while the drawing animation or the result process is running.
		if (!this.GachaAnimController.IsPlayingAnim && !this.IsProcessing)
		{
			MenuManager.GetInstance.CloseCurrentMenu(TransitionContainer.Transitions.Alpha);
		}
	}

	public void OnTap_Skip()
	{
		// Read by the display and reveal loops, which drop their waits and animations from the
		// next capsule on.
		this.AskSkip = true;
	}
}
