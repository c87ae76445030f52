/*
 * Runs the combine tutorial as a linear step machine over CombineTutorialSteps. Each OnTryDoStep
 * call handles the current step: it either advances at once when a condition already holds or
 * starts a base-class coroutine (DisplayTap_IE, DisplayDialog_IE) that highlights a button or
 * shows a dialog. GoToNextStep increments the enum, so step order is declaration order, and
 * ForceEnd jumps to END when no tappable target exists. It starts only when TutorialManager is on
 * the Combine step. Progress is saved partway through, before the combine is validated.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Models;

public class SubTutorialController_Combine : ASubTutorialController {

    /// <summary>
    /// Steps run in declaration order because GoToNextStep adds 1. None is handled by the default
    /// case and advances to WaitForPortalMenu, and END is the terminal value IsFinished checks.
    /// </summary>
    public enum CombineTutorialSteps {
        None,
        WaitForPortalMenu,
        CombineIntro,
        OpenPortal,
        GoToMenu,
        SelectCombineButton,
        SelectBase,
        OpenMaterialSelection,
        SelectMaterial,
        ValidateMaterial,
        SaveTutorial,
        ValidateCombine,
        ConfirmCombine,
        ConfirmCombineRarity,
        CloseDetail,
        BackToMenu,
        OpenPortalForExit,
        BackToPortal,
        END
    };

    public Transform PortalButton;
    public Transform GoToMenuButton;
    public Transform CombineButton;
    public Transform MaterialSelectionButton;
    public Transform ValidateMaterialButton;
    public Transform ValidateCombinationButton;
    public Transform GoToPortalButton;
    public Transform BackToMenuFromBaseSelectButton;
    public CharacterGetAnimationController GetAnimController;
    public PortalMenu PortalMenu;
    public PortalController PortalController;
    public CharacterListMenu CharacterListMenu;
    public MaterialListMenu MaterialListMenu;

    /// <summary>
    /// A single dialog page, identified by localization keys and an image path, shown at
    /// CombineIntro.
    /// </summary>
    readonly List<BattleTutorialDialog> CombineExplanations = new List<BattleTutorialDialog> {
        new BattleTutorialDialog { TitleKey = "TUTORIAL_COMBINE_TITLE_01", ImagePath = "img_tutorial_05", ContentKey = "TUTORIAL_COMBINE_CONTENT_01" }
    };

    CombineTutorialSteps CurrStep = CombineTutorialSteps.None;

    protected override bool ShouldInit() {
        return SimpleSingleton<TutorialManager>.GetInstance.CurrentStep == TutorialManager.TutorialSteps.Combine;
    }

    protected override void GoToNextStep() {
        CurrStep += 1;
    }

    public override bool IsFinished() {
        // Uses >= so ForceEnd, or any increment past END, counts as finished.
        return CurrStep >= CombineTutorialSteps.END;
    }

    protected override void OnInit() {
        CurrStep = CombineTutorialSteps.WaitForPortalMenu;
    }

    private void ForceEnd() {
        CurrStep = CombineTutorialSteps.END;
    }
    /// <summary>
    /// Blocks input for at least one frame and then until the character list stops refreshing, so
    /// entries are final before the search. It then highlights the first entry with an interactable
    /// button, or ends the tutorial if none exists.
    /// </summary>
    private IEnumerator SelectInteractableCharacter_IE() {
        IsDisplayingTutorial = true;
        SimpleSingleton<InputEventDisabler>.GetInstance.DisableInput();
        yield return 0;
        while (this.CharacterListMenu.IsRefreshing) yield return 0;
        SimpleSingleton<InputEventDisabler>.GetInstance.EnableInput();
        IsDisplayingTutorial = false;

        ADataEntry<PlayerCharacterModel> baseEntry = this.CharacterListMenu.Entries.Find(x => (x as CharacterEntry).Button.IsInteractable());

        if (baseEntry != null) {
            StartCoroutine(DisplayTap_IE(baseEntry.transform));
        }
        else {
            ForceEnd();
        }
    }
    /// <summary>
    /// Same waiting as above, but prefers the entry holding the first character of deck 0 and falls
    /// back to any interactable entry.
    /// </summary>
    private IEnumerator SelectInteractableMainCharacter_IE() {
        IsDisplayingTutorial = true;
        SimpleSingleton<InputEventDisabler>.GetInstance.DisableInput();
        yield return 0;
        while (this.CharacterListMenu.IsRefreshing) yield return 0;
        SimpleSingleton<InputEventDisabler>.GetInstance.EnableInput();
        IsDisplayingTutorial = false;

        //!\ Assuming only the main char (index = 0) can be combine base, as in current tuto
        PlayerCharacterModel mainChar = MonoSingleton<UserDataModel>.GetInstance.userDecks.Decks[0].GetCharacterAtIndex(0);
        ADataEntry<PlayerCharacterModel> baseEntry = null;
        if (mainChar != null) {
            baseEntry = this.CharacterListMenu.Entries.Find(x => (x as CharacterEntry).EntryData == mainChar && (x as CharacterEntry).Button.IsInteractable());
        }
        // Fallback when the deck has no character at index 0 or its entry is not interactable.
        if (baseEntry == null) {
            baseEntry = this.CharacterListMenu.Entries.Find(x => (x as CharacterEntry).Button.IsInteractable());
        }


        if (baseEntry != null) {
            StartCoroutine(DisplayTap_IE(baseEntry.transform));
        }
        else {
            ForceEnd();
        }
    }
    /// <summary>
    /// Prefers an interactable StrengthMaterial entry and otherwise takes any interactable entry;
    /// ends the tutorial if the list has none.
    /// </summary>
    private IEnumerator SelectInteractableMaterialCharacter_IE() {
        IsDisplayingTutorial = true;
        SimpleSingleton<InputEventDisabler>.GetInstance.DisableInput();
        yield return 0;
        while (this.CharacterListMenu.IsRefreshing) yield return 0;
        SimpleSingleton<InputEventDisabler>.GetInstance.EnableInput();
        IsDisplayingTutorial = false;

        //!\ Assuming only SM cards can be combine material, as in current tuto

        ADataEntry<PlayerCharacterModel> baseEntry = this.CharacterListMenu.Entries.Find(x => (x as CharacterEntry).Button.IsInteractable() && (x as CharacterEntry).EntryData.Type == PlayerCharacterModel.UnitTypes.StrengthMaterial);
        if (baseEntry == null) {
            baseEntry = this.CharacterListMenu.Entries.Find(x => (x as CharacterEntry).Button.IsInteractable());
        }


        if (baseEntry != null) {
            StartCoroutine(DisplayTap_IE(baseEntry.transform));
        }
        else {
            ForceEnd();
        }
    }


    protected override void OnTryDoStep() {
        switch (CurrStep) {
            case CombineTutorialSteps.WaitForPortalMenu:
                if (SimpleSingleton<MenuManager>.GetInstance.CurrentFocusTarget == this.PortalMenu) {
                    GoToNextStep();
                }
                break;
            case CombineTutorialSteps.CombineIntro:
                StartCoroutine(DisplayDialog_IE(CombineExplanations));
                break;
            case CombineTutorialSteps.OpenPortal:
                if (!this.PortalController.IsVisible) {
                    StartCoroutine(DisplayTap_IE(PortalButton));
                }
                else {
                    GoToNextStep();
                }
                break;
            case CombineTutorialSteps.GoToMenu:
                StartCoroutine(DisplayTap_IE(GoToMenuButton));
                break;
            case CombineTutorialSteps.SelectCombineButton:
                StartCoroutine(DisplayTap_IE(CombineButton));
                break;
            case CombineTutorialSteps.SelectBase:
                StartCoroutine(SelectInteractableMainCharacter_IE());
                break;                
            case CombineTutorialSteps.OpenMaterialSelection:
                StartCoroutine(DisplayTap_IE(MaterialSelectionButton));
                break;
            case CombineTutorialSteps.SelectMaterial:
                StartCoroutine(SelectInteractableMaterialCharacter_IE());
                break;
            case CombineTutorialSteps.ValidateMaterial:
                StartCoroutine(DisplayTap_IE(ValidateMaterialButton));
                break;
            case CombineTutorialSteps.SaveTutorial:
                // Saves the value GetNextTutorialStep returns for the current step and advances in
                // the same call, so this step needs no user action and later steps run with
                // progress already stored.
                SimpleSingleton<TutorialManager>.GetInstance.SaveTutorialStep(SimpleSingleton<TutorialManager>.GetInstance.GetNextTutorialStep((int)SimpleSingleton<TutorialManager>.GetInstance.CurrentStep));
                GoToNextStep();
                break;
            case CombineTutorialSteps.ValidateCombine:
                StartCoroutine(DisplayTap_IE(ValidateCombinationButton));
                break;
            case CombineTutorialSteps.ConfirmCombine:
                StartCoroutine(DisplayTap_IE(MonoSingleton<DialogManager>.GetInstance.YESNOController.YESButton.transform));
                break;
            case CombineTutorialSteps.ConfirmCombineRarity:
                // The rarity caution dialog only sometimes opens; when it is closed this step is
                // skipped.
                if (MonoSingleton<DialogManager>.GetInstance.RareCautionController.IsOpen) {
                    StartCoroutine(DisplayTap_IE(MonoSingleton<DialogManager>.GetInstance.RareCautionController.YESButton.transform));
                }
                else {
                    GoToNextStep();
                }
                break;
            case CombineTutorialSteps.CloseDetail:
                // Waits until the details dialog is open and the get animation has finished. It
                // then lifts the character info into the foreground alongside the tap highlight on
                // the close button.
                if (MonoSingleton<DialogManager>.GetInstance.CharacterDetailsController.IsOpen && !GetAnimController.IsPlayingAnim) {
                    StartCoroutine(ChangeTransformDepth_IE(MonoSingleton<DialogManager>.GetInstance.CharacterDetailsController.CharacterInfosObj));
                    StartCoroutine(DisplayTap_IE(MonoSingleton<DialogManager>.GetInstance.CharacterDetailsController.CloseButton.transform));
                }
                break;
            case CombineTutorialSteps.BackToMenu:
                StartCoroutine(DisplayTap_IE(BackToMenuFromBaseSelectButton.transform));
                break;
            case CombineTutorialSteps.OpenPortalForExit:
                if (!this.PortalController.IsVisible) {
                    StartCoroutine(DisplayTap_IE(PortalButton));
                }
                else {
                    GoToNextStep();
                }
                break;
            case CombineTutorialSteps.BackToPortal:
                StartCoroutine(DisplayTap_IE(GoToPortalButton));
                break;

            // END does nothing; default covers None and any value without a case by advancing.
            case CombineTutorialSteps.END:
                break;
            default:
                GoToNextStep();
                break;
        }
    }

    /// <summary>
    /// Moves the transform onto a foreground canvas and refreshes it every frame while
    /// IsDisplayingTutorial is true, then restores it. The first one-frame yield means the loop is
    /// first checked after DisplayTap_IE, started right after this in OnTryDoStep, has begun
    /// running.
    /// </summary>
    private IEnumerator ChangeTransformDepth_IE(Transform transform) {
        /// Change combine candidate depth (to allow combine validation)

        Canvas rememberCanvas = SimpleSingleton<TutorialUIController>.GetInstance.SetTransformInForeground(transform);
        yield return 0;
        while (IsDisplayingTutorial) {
            SimpleSingleton<TutorialUIController>.GetInstance.UpdateForegroundCanvas(rememberCanvas);
            yield return 0;
        }
        SimpleSingleton<TutorialUIController>.GetInstance.UnsetCanvasFromForeground(rememberCanvas, true);
    }
}
