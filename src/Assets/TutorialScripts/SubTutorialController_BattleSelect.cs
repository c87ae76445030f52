/*
 * Guides the player through the battle-select tutorial as a step machine, and runs only while
 * TutorialManager is at its BattleSelect step. OnTryDoStep acts on CurrStep in one of two ways. It
 * advances when a condition holds, or it starts a coroutine that highlights the next control,
 * using a fallback target or ForceEnd when the expected target is missing. IsFinished reports
 * completion once END is reached.
 */
using System.Collections;
using System.Collections.Generic;
using Models;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SubTutorialController_BattleSelect : ASubTutorialController
{
	public Transform BattleStartButton = null;
	public Transform SoloButton;
	public QuestCategoryController  QuestCategoryController = null;
	public PortalMenu PortalMenu = null;
	public QuestAreaMenu AreaMenu = null;
	public QuestStageMenu StageMenu = null;
	public QuestGuestMenu GuestMenu = null;
	public TeamEditMenu TeamEditMenu = null;
	public CharacterListMenu CharacterListMenu = null;
	public Transform CharacterListBackButton = null;

	/// <summary>
	/// A single dialog page, given as localization keys and an image name, shown at the
	/// DeckExplanation step.
	/// </summary>
	private readonly List<BattleTutorialDialog> DeckExplanations = new List<BattleTutorialDialog>()
	{
		new BattleTutorialDialog()
		{
			TitleKey = "TUTORIAL_DECK_TITLE_01",
			ImagePath = "img_tutorial_06",
			ContentKey = "TUTORIAL_DECK_CONTENT_01"
		},
	};

	public enum BattleSelectTutorialSteps
	{
		None,
		WaitForPortalMenu,
		SelectStoryButton,
		SelectAreaButton,
		SelectStageButton,
		SelectGuestButton,
		DeckExplanation,
		DeckMemberEntryTap,
		MemberTap,
		ConfirmTap,
		DeckConfirmTap,
		END
	}

	private BattleSelectTutorialSteps CurrStep = BattleSelectTutorialSteps.None;
	private ADataEntry<QuestAreaModel> tutorialArea = null;

	protected override bool ShouldInit()
	{
		return SimpleSingleton<TutorialManager>.GetInstance.CurrentStep == TutorialManager.TutorialSteps.BattleSelect;
	}

	protected override void GoToNextStep()
	{
		// Relies on the declaration order of the enum. DeckExplanation (6) becomes
		// DeckMemberEntryTap (7), so reordering the members changes the tutorial sequence.
		CurrStep = (BattleSelectTutorialSteps)((int)CurrStep + 1);
	}

	public override bool IsFinished()
	{
		return CurrStep >= BattleSelectTutorialSteps.END;
	}

	protected override void OnInit()
	{
		CurrStep = BattleSelectTutorialSteps.WaitForPortalMenu;
	}

	private void ForceEnd()
	{
		CurrStep = BattleSelectTutorialSteps.END;
	}

	/// <summary>
	/// Blocks input until the character list finishes refreshing. It then points at the first
	/// character whose button is interactable, or at the back button when none is.
	/// </summary>
	private IEnumerator SelectInteractableCharacter_IE()
	{
		IsDisplayingTutorial = true;
		SimpleSingleton<InputEventDisabler>.GetInstance.DisableInput();

		yield return 0;
		while (CharacterListMenu.IsRefreshing)
		{
			yield return 0;
		}

		SimpleSingleton<InputEventDisabler>.GetInstance.EnableInput();
		IsDisplayingTutorial = false;

		// Every entry is cast to CharacterEntry, and the cast must succeed for the Button lookup
		// to work.
		ADataEntry<PlayerCharacterModel> baseEntry = CharacterListMenu.Entries.Find(x => (x as CharacterEntry).Button.IsInteractable());
		if (baseEntry != null)
		{
			StartCoroutine(DisplayTap_IE(baseEntry.transform));
		}
		else
		{
			StartCoroutine(DisplayTap_IE(CharacterListBackButton));
		}
	}

	protected override void OnTryDoStep()
	{
		switch (CurrStep)
		{
			case BattleSelectTutorialSteps.WaitForPortalMenu:
				// Until the portal menu holds focus, the step stays unchanged.
				if (MenuManager.GetInstance.CurrentFocusTarget == PortalMenu)
				{
					GoToNextStep();
				}
				break;
			case BattleSelectTutorialSteps.SelectStoryButton:
				// The step waits while the category controller is uninitialized, and a missing
				// main category ends the whole tutorial.
				if (QuestCategoryController.IsInitialized)
				{
					if (QuestCategoryController.MainCategoryEntry != null)
					{
						StartCoroutine(DisplayTap_IE(QuestCategoryController.MainCategoryEntry.transform));
					}
					else
					{
						ForceEnd();
					}
				}
				break;
			case BattleSelectTutorialSteps.SelectAreaButton:
				// The area id comes from the system settings. If no listed area has that id, the
				// tutorial ends.
				int tutorialAreaID = UserDataModel.GetInstance.SystemInfo.GetIntValue(SystemDataModel.SystemDataType.TUTORIAL_AREA_ID);
				tutorialArea = AreaMenu.Entries.Find(x => (x != null) && (x.EntryData != null) && (x.EntryData.id == tutorialAreaID));
				if (tutorialArea != null)
				{
					StartCoroutine(DisplayTap_IE(tutorialArea.transform));
				}
				else
				{
					ForceEnd();
				}
				break;
			case BattleSelectTutorialSteps.SelectStageButton:
				// Assumes the stage menu has at least one entry.
				StartCoroutine(DisplayTap_IE(StageMenu.Entries[0].transform));
				break;
			case BattleSelectTutorialSteps.SelectGuestButton:
				if (GuestMenu.IsRefreshed)
				{
					// When there is no visible first guest, the solo button is highlighted
					// instead.
					if ((GuestMenu.Entries.Count > 0) && (GuestMenu.Entries[0].gameObject.activeSelf))
					{
						StartCoroutine(DisplayTap_IE(GuestMenu.Entries[0].transform));
					}
					else
					{
						StartCoroutine(DisplayTap_IE(SoloButton));
					}
				}
				break;
			case BattleSelectTutorialSteps.DeckExplanation:
				StartCoroutine(DisplayDialog_IE(DeckExplanations));
				break;
			case BattleSelectTutorialSteps.DeckMemberEntryTap:
				// Points at the third member slot of the current deck.
				StartCoroutine(DisplayTap_IE(TeamEditMenu.CurrentDeck.MemberEntries[2].transform));
				break;
			case BattleSelectTutorialSteps.MemberTap:
				StartCoroutine(SelectInteractableCharacter_IE());
				break;
			case BattleSelectTutorialSteps.ConfirmTap:
				StartCoroutine(DisplayTap_IE(BattleStartButton));
				break;
			case BattleSelectTutorialSteps.DeckConfirmTap:
				StartCoroutine(DisplayTap_IE(DialogManager.GetInstance.YESNOController.YESButton.transform));
				break;
			default:
				// None and END land here. Advancing from END moves past it, but IsFinished still
				// treats that value as finished.
				GoToNextStep();
				break;
		}
	}
}
