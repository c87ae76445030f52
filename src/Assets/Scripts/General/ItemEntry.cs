/*
 * Displays one item or character icon with a count, filled from an inventory item, a present or a
 * character model. OnInit and InitRaw show an item sprite and forget any character, while the
 * model overload of InitCharacter keeps the model so OnLongPress can open its details.
 * PlayAppearAnim either runs the Appear animation or, when skipping, makes the entry fully visible
 * at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Models;
using System.Collections.Generic;

public class ItemEntry : ADataEntry<PlayerItemModel>
{
	public CanvasGroup CanvasGroup;
	public Animator Animator;
	public Image Image;
	public Text Number;

	private PlayerCharacterModel characterModel;

	protected override void OnInit(PlayerItemModel entryData)
	{
		this.characterModel = null;
		this.InitRaw(entryData.item_id, entryData.num);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		this.characterModel = null;
	}

	public void InitAsPresent(PlayerPresentModel entryData)
	{
		// Any object_name other than "character", including unknown ones, is shown as an item.
		switch (entryData.object_name)
		{
			case "character":
				this.InitCharacter(entryData.object_id, entryData.num);
				break;
			case "item":
			default:
				this.InitRaw(entryData.object_id, entryData.num);
				break;
		}
	}

	public void InitRaw(string objectID, int num)
	{
		this.characterModel = null;
		this.Image.sprite = CommonResourceHolder.GetInstance.GetSpriteForItemID(objectID);
		this.Number.text = num.ToString();
	}

	public void InitCharacter(string objectID, int num)
	{
		this.Image.sprite = AssetLoader.LoadAsset<Sprite>(Constants.GetCharacterIcon_Path(objectID));
		this.Number.text = num.ToString();
	}

	public void InitCharacter(PlayerCharacterModel model, int num)
	{
		this.characterModel = model;
		this.InitCharacter(model.character_id, num);
	}

	public void OnLongPress()
	{
		if (this.characterModel != null)
		{
			DialogManager.OpenDialog_CharacterDetails(this.characterModel);
		}
	}

	/// <summary>
	/// Returns null when skipping, so the caller gets no coroutine to wait for.
	/// </summary>
	public Coroutine PlayAppearAnim(bool skip)
	{
		if (!skip)
		{
			return StartCoroutine(Appear_IE());
		}
		else
		{
			this.CanvasGroup.alpha = 1f;
		}

		return null;
	}

	private IEnumerator Appear_IE()
	{
		if (Animator != null)
		{
			Animator.Play("Appear");
			// Waits until layer 0 has played 95 percent of its current state. With no Animator,
			// the coroutine ends at once.
			while (Animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.95f)
			{
yield return 0;
			}
		}
	}
}
