/*
 * Builds and manages the row of formation buttons. AddFormationButton instantiates the prefab
 * under the container, initializes it and listens for its tap. A tap on a different button
 * notifies the tutorial, plays the switch cut-in, applies that unit's formation and locks all
 * buttons for one second. The buttons also follow the input controller's UI lock, and
 * SetSelectedButtonIndex moves the highlight.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Assets._Landano.Scripts.Data.Structure;
using Assets._Landano.Scripts.Data;

using Models;

public class FormationUIController : MonoBehaviour
{
	public MasterPlayerFormationController FormationController;
	public MasterPlayerInputController InputController;
	public UITweener VisibilityTweener;
	public FormationButtonController FormationButtonPrefab;
	public Transform FormationButtonContainer;
	
	public List<FormationButtonController> FormationButtons { get; private set; }
	public FormationButtonController CurrentActiveButton { get; private set; }

	#region Init & cleanup
		
	private void Awake()
	{
		FormationButtons = new List<FormationButtonController>();
	}

	private void Start()
	{
		// Subscribing and then applying the current lock state keeps the buttons in step from the
		// start.
		InputController.OnChangeUIActionLock += OnLockUIAction;
		OnLockUIAction(InputController.IsUIActionLocked);
	}
	#endregion

	#region Helpers
	public Sprite GetSpriteForAttribut(PlayerCharacterModel.Attributs attribut)
	{
		return CommonResourceHolder.GetInstance.GetSpriteForAttribut(attribut);
	}
	#endregion

	public void AddFormationButton(FormationData formationData, int unitIndex)
	{
		if (FormationButtonPrefab != null)
		{
			GameObject newButton = Instantiate(FormationButtonPrefab.gameObject) as GameObject;
			if (FormationButtonContainer != null)
			{
				newButton.transform.SetParent(FormationButtonContainer, false);
			}

			FormationButtonController newButtonController = newButton.GetComponent<FormationButtonController>();
			newButtonController.InitButton(formationData, unitIndex, this);
			newButtonController.OnTapButton += OnTap_FormationButton;
			FormationButtons.Add(newButtonController);

			// A leader with formation_id zero or less gives its button one lock at creation.
			// Because locks are counted, a later unlock from OnLockUIAction or from the switch
			// cooldown also releases it.
			if (formationData.FormationLeader.UnitData.formation_id <= 0)
			{
				newButtonController.SetButtonActive(false);
			}
		}
	}

	public void SetVisible(bool visible)
	{
		if (visible)
		{
			VisibilityTweener.PlayForward();
		}
		else
		{
			VisibilityTweener.PlayReverse();
		}
	}

	public void SetSelectedButtonIndex(int buttonIndex)
	{
		if (CurrentActiveButton != null)
		{
			CurrentActiveButton.SetButtonSelected(false);
		}
		
		// An index out of range leaves the previous button deselected but still referenced as
		// CurrentActiveButton.
		if (buttonIndex >= 0 && buttonIndex < FormationButtons.Count)
		{
			CurrentActiveButton = FormationButtons[buttonIndex];
			CurrentActiveButton.SetButtonSelected(true);
		}
		else if (FormationButtons.Count > 0)
		{
		}
	}

	#region GUI events
	private void OnTap_FormationButton(FormationButtonController button)
	{
		// Tapping the current button is ignored. This handler does not move the highlight, which
		// only SetSelectedButtonIndex changes.
		if (CurrentActiveButton == button)
		{
			return;
		}
		if (button != null && button.FormationData != null)
		{
			SimpleSingleton<BattleTutorialManager>.GetInstance.TappedFormation();

			SimpleSingleton<CutInManager>.GetInstance.PlayCutIn(CutInManager.CutInTypes.FormationSwitch);
			FormationController.SetFormation(button.UnitIndexHoldingFormation);

			StartCoroutine(DeactivateFormationSwitch_IE());
		}
	}

	private void SetAllButtonsActive(bool active)
	{
		for (int i = 0; i < FormationButtons.Count; i++)
		{
			FormationButtons[i].SetButtonActive(active);
		}
	}

	public void OnLockUIAction(bool lockAction)
	{
		if (lockAction)
		{
			SetAllButtonsActive(false);
		}
		else
		{
			SetAllButtonsActive(true);
		}
	}
	#endregion

	private IEnumerator DeactivateFormationSwitch_IE()
	{
		// Adds one lock to every button and removes it after one second of scaled time, so it
		// stacks with any UI lock held at the same time.
		SetAllButtonsActive(false);
		yield return new WaitForSeconds(1f);
		SetAllButtonsActive(true);
	}
}
