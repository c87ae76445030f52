/*
 * Runs the gacha tutorial as a linear step machine over GachaTutorialSteps. It waits for the
 * portal menu, explains the gacha, guides taps through the portal and menu, and scrolls to the
 * gacha whose gacha_id is 4. It then highlights that gacha's first price button, waits for the
 * result screen to start and finish, and leads back to the portal. GachaEntry carries the found
 * entry from SelectGacha to GachaButtonTap. When no entry or price button exists, ForceEnd jumps
 * to END. It starts only when TutorialManager is on the Gacha step.
 */
using UnityEngine;
using System.Collections.Generic;

public class SubTutorialController_Gacha : ASubTutorialController {


    /// <summary>
    /// Declaration order is execution order, because GoToNextStep adds 1; the two WaitGachaResult
    /// steps must stay in this order.
    /// </summary>
    public enum GachaTutorialSteps {
        None,
        WaitForPortalMenu,
        GachaIntro,
        OpenPortal,
        GoToMenu,
        SelectGacha,
        GachaButtonTap,
        WaitGachaResultStart,
        WaitGachaResultEnd,
        OpenPortalForExit,
        BackToPortal,
        END
    };

    public Transform PortalButton;
    public Transform GoToMenuButton;
    public Transform ValidateGachaResult;
    public Transform GoToPortalButton;
    public PortalMenu PortalMenu;
    public PortalController PortalController;
    public GachaMenu GachaMenu;
    public GachaResultMenu GachaResultMenu;

    readonly List<BattleTutorialDialog> GachaExplanations = new List<BattleTutorialDialog> {
        new BattleTutorialDialog { TitleKey = "TUTORIAL_GACHA_TITLE_01", ImagePath = "img_tutorial_07", ContentKey = "TUTORIAL_GACHA_CONTENT_01" }
    };

    GachaTutorialSteps CurrStep = GachaTutorialSteps.None;

    /// <summary>
    /// Set in SelectGacha and read in GachaButtonTap; it stays null if the search fails, and then
    /// the tutorial has already ended.
    /// </summary>
    GachaEntry GachaEntry;

    protected override bool ShouldInit() {
        return SimpleSingleton<TutorialManager>.GetInstance.CurrentStep == TutorialManager.TutorialSteps.Gacha;
    }

    protected override void GoToNextStep() {
        CurrStep += 1;
    }

    public override bool IsFinished() {
        return CurrStep >= GachaTutorialSteps.END;
    }

    protected override void OnInit() {
        CurrStep = GachaTutorialSteps.WaitForPortalMenu;
    }

    private void ForceEnd() {
        CurrStep = GachaTutorialSteps.END;
    }

    protected override void OnTryDoStep() {
        switch (CurrStep) {
            case GachaTutorialSteps.WaitForPortalMenu:
                if (SimpleSingleton<MenuManager>.GetInstance.CurrentFocusTarget == this.PortalMenu) {
                    GoToNextStep();
                }
                break;
            case GachaTutorialSteps.GachaIntro:
                StartCoroutine(DisplayDialog_IE(GachaExplanations));
                break;
            case GachaTutorialSteps.OpenPortal:
                if (!this.PortalController.IsVisible) {
                    StartCoroutine(DisplayTap_IE(PortalButton));
                }
                else {
                    GoToNextStep();
                }
                break;
            case GachaTutorialSteps.GoToMenu:
                StartCoroutine(DisplayTap_IE(GoToMenuButton));
                break;
            case GachaTutorialSteps.SelectGacha:
                // Finds the entry with gacha_id 4, scrolls the list to its index and advances; if
                // it is absent the tutorial ends.
                this.GachaEntry = this.GachaMenu.Entries.Find(x => x.EntryData.gacha_id == 4) as GachaEntry;

                if (this.GachaEntry != null) {
                    int index = this.GachaMenu.Entries.IndexOf(this.GachaEntry);
                    this.GachaMenu.GachaScrollRect.GoToSubDivision(index);
                    GoToNextStep();
                }
                else {
                    ForceEnd();
            }
                break;
            case GachaTutorialSteps.GachaButtonTap:
                Transform target = null;

                if (this.GachaEntry != null) {
                    // Always takes the first price element when any exist; an entry with no price
                    // elements leaves target null and ends the tutorial.
                    int priceEntryIndex = -1;
                    if (this.GachaEntry.PriceEntryElements.Length > 0) {
                        priceEntryIndex = 0;
                    }
                    if (priceEntryIndex >= 0) {
                        target = this.GachaEntry.PriceEntryElements[priceEntryIndex].PriceEntryButton.transform;
                    }
                }

                if (target != null) {
                    StartCoroutine(DisplayTap_IE(target));
                }
                else {
                    ForceEnd();
                }
                break;
            case GachaTutorialSteps.WaitGachaResultStart:
                // Advances only once the result menu reports processing, so the next step cannot
                // mistake the idle state before the draw for a finished result.
                if (this.GachaResultMenu.IsProcessing) {
                    GoToNextStep();
                }
                break;
            case GachaTutorialSteps.WaitGachaResultEnd:
                // Highlights the validate button only after processing has stopped, that is, once
                // the result display is done.
                if (!this.GachaResultMenu.IsProcessing) {
                    StartCoroutine(DisplayTap_IE(ValidateGachaResult));
                }
                break;
            case GachaTutorialSteps.OpenPortalForExit:
                if (!this.PortalController.IsVisible) {
                    StartCoroutine(DisplayTap_IE(PortalButton));
                }
                else {
                    GoToNextStep();
                }
                break;
            case GachaTutorialSteps.BackToPortal:
                StartCoroutine(DisplayTap_IE(GoToPortalButton));
                break;

            case GachaTutorialSteps.END:
                break;
            // Covers None, which advances to WaitForPortalMenu on the first call.
            default:
                GoToNextStep();
                break;
        }
    }
}
