/*
 * Runs the closing tutorial as a short step machine. It waits until the portal menu has focus,
 * shows one explanation dialog, asks the login bonus controller to display, and ends. GoToNextStep
 * increments the enum, so the step order is the declaration order. It starts only when
 * TutorialManager is on the Conclusion step.
 */
using UnityEngine;
using System.Collections.Generic;

public class SubTutorialController_Conclusion : ASubTutorialController {

    /// <summary>
    /// Declaration order is execution order, since GoToNextStep adds 1; END is the terminal value
    /// IsFinished checks.
    /// </summary>
    public enum ConclusionTutorialSteps {
        None,
        WaitForPortal,
        ConclusionDialog,
        OpenLoginBonus,
        END
    };


    public PortalMenu PortalMenu;
    public LoginBonusController LoginBonusController;

    readonly List<BattleTutorialDialog> ConclusionExplanations = new List<BattleTutorialDialog> {
        new BattleTutorialDialog { TitleKey = "TUTORIAL_CONCLUSION_TITLE_01", ImagePath = "img_tutorial_08", ContentKey = "TUTORIAL_CONCLUSION_CONTENT_01" }
    };

    ConclusionTutorialSteps CurrStep = ConclusionTutorialSteps.None;

    protected override bool ShouldInit() {
        return SimpleSingleton<TutorialManager>.GetInstance.CurrentStep == TutorialManager.TutorialSteps.Conclusion;
    }

    protected override void GoToNextStep() {
        CurrStep += 1;
    }

    public override bool IsFinished() {
        return CurrStep >= ConclusionTutorialSteps.END;
    }

    protected override void OnInit() {
        CurrStep = ConclusionTutorialSteps.WaitForPortal;
    }

    private void ForceEnd() {
        CurrStep = ConclusionTutorialSteps.END;
    }

    protected override void OnTryDoStep() {
        switch (CurrStep) {
            case ConclusionTutorialSteps.WaitForPortal:
                if (SimpleSingleton<MenuManager>.GetInstance.CurrentFocusTarget == this.PortalMenu) {
                    GoToNextStep();
                }
                break;
            case ConclusionTutorialSteps.ConclusionDialog:
                StartCoroutine(DisplayDialog_IE(ConclusionExplanations));
                break;
            case ConclusionTutorialSteps.OpenLoginBonus:
                this.LoginBonusController.TryDisplay(); // If nothing to display, the popup will never appear
                // Advances right away without waiting for the popup, so the tutorial finishes
                // whether or not a bonus was shown.
                GoToNextStep();
                break;
            case ConclusionTutorialSteps.END:
                break;
            // Covers None, which advances to WaitForPortal on the first call.
            default:
                GoToNextStep();
                break;
        }
    }

    
}
