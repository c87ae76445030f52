/*
 * Shows one party member slot: Init fills the attribute, type and rarity sprites and the name,
 * then LoadCharacter clones the character's model under ModelHolder in a coroutine, or shows a
 * static icon when no model can be cloned. ClearModel runs before every load. It stops any pending
 * load coroutine and destroys the previous model, so a slot holds at most one spawned model.
 * Passing null to Init, or calling Clear, hides the whole slot.
 */
using UnityEngine;
using System.Collections;
using Models;
using UnityEngine.UI;
using System.Collections.Generic;

public class BaseMemberEntry : MonoBehaviour
{
	public GameObject		MemberContainer;
	public Transform		ModelHolder;
	public Image			CharacterIcon;
	public Image			AttributSprite;
	public Image			TypeSprite;
	public Image			RaritySprite;
	public Text				Name;
	protected PlayerCharacterModel	CharacterModel;
	protected GameObject			CharacterObj;

	static readonly Color NewCharacterColor = Color.black;
	
	public void LoadCharacter(PlayerCharacterModel model)
	{
		ClearModel();
		StartCoroutine(LoadChara_IE(model));
	}

	private IEnumerator LoadChara_IE(PlayerCharacterModel charModel)
	{
        // Captured before the load yields: one above the current menu's depth, so the model's
        // renderer draws over that menu.
        int sortingOrder = SimpleSingleton<MenuManager>.GetInstance.CurrentMenu.Depth + 1;

		GameObject	model = null;
		
		string modelPath = Constants.GetCharacterData_Path(charModel.character_id);
		AsyncOperation loadOperation = AssetLoader.LoadAssetAsync<GameObject>(modelPath);
		yield return loadOperation;
		model = AssetLoader.CloneAssetFromAsyncOp<GameObject>(loadOperation);
		
		if (model != null)
		{
			model.gameObject.SetLayerRecursively(gameObject.layer);
			model.transform.SetParent(ModelHolder, false);
			model.GetComponent<EntityModelInfos>().Animator.GetComponent<Renderer>().sortingOrder = sortingOrder;
			CharacterObj = model;
			
			// A newly dropped character the player doesn't own yet is tinted NewCharacterColor on
			// its renderer's material.
			if (charModel.IsDropNew && !charModel.IsOwnedByPlayer)
			{
				model.GetComponent<EntityModelInfos>().Animator.GetComponent<Renderer>().material.color = NewCharacterColor;
			}
			
			CharacterIcon.gameObject.SetActive(false);
		}
		else
		{
			// No model could be cloned, so the icon for the same character_id is loaded
			// synchronously and shown instead.
			string iconPath = Constants.GetCharacterIcon_Path(charModel.character_id);
			CharacterIcon.sprite = AssetLoader.LoadAsset<Sprite>(iconPath);
			CharacterIcon.gameObject.SetActive(true);
		}
	}
	
	private void ClearModel()
	{
		// Stopping coroutines first cancels a load still waiting on its asynchronous operation, so
		// it can't parent a stale model after this clear.
		StopAllCoroutines();
		
		if (CharacterObj != null)
		{
			Destroy(CharacterObj);
			CharacterObj = null;
		}

		if (CharacterIcon != null)
		{
			CharacterIcon.gameObject.SetActive(false);
		}
	}

	private void LoadImages(PlayerCharacterModel characterModel)
	{
		AttributSprite.sprite = SimpleSingleton<CommonResourceHolder>.GetInstance.GetSpriteForAttribut(characterModel.Attribut);
		AttributSprite.gameObject.SetActive(true);
		
		TypeSprite.sprite = SimpleSingleton<CommonResourceHolder>.GetInstance.GetSpriteForUnitTypes(characterModel.Type);
		TypeSprite.gameObject.SetActive(true);
		
		RaritySprite.sprite = SimpleSingleton<CommonResourceHolder>.GetInstance.GetRarityIcon(characterModel.rarity_id);
		RaritySprite.gameObject.SetActive(true);
		
		if (Name != null)
		{
			Name.text = characterModel.name;
			Name.gameObject.SetActive(true);
		}

		LoadCharacter(characterModel);
	}
	
	public virtual void Init(PlayerCharacterModel characterModel)
	{
		if (characterModel != null)
		{
			// Passing the same reference skips reloading sprites and model; only a different model
			// goes through LoadImages, which ends in LoadCharacter.
			if (CharacterModel != characterModel)
			{
				CharacterModel = characterModel;
				LoadImages(characterModel);
			}
			MemberContainer.SetActive(true);
		}
		else
		{
			Clear();
		}
	}
	
	public virtual void Clear()
	{
		CharacterModel = null;
		
		ClearModel();
		
		AttributSprite.gameObject.SetActive(false);
		TypeSprite.gameObject.SetActive(false);
		RaritySprite.gameObject.SetActive(false);
		
		MemberContainer.SetActive(false);
	}
	
	public void OnLongPress()
	{
		if (CharacterModel != null)
		{
			DialogManager.OpenDialog_CharacterDetails(CharacterModel);
		}
	}
}
