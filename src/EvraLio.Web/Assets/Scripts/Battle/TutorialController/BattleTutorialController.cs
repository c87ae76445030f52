/*
 * Drives the first battle tutorial as a sequence of steps that advance through the
 * BattleTutorialSteps enum. It activates only while TutorialManager is at Battle_01, hides the
 * formation UI at start and begins at Intro_Explanation. OnTryDoStep checks the battle state for
 * the current step and, when its conditions hold, starts a dialog or tap hint coroutine; some
 * steps skip ahead when what they point at is missing. TappedSkill, TappedFormation and
 * ExecutedSelfHeal report player actions and act only during the matching step while the component
 * is enabled.
 */
using System.Collections.Generic;

public class BattleTutorialController : ATutorialController
{
    #region	PublicFields

    public const float TutorialRecastTime = 5f;

    /// <summary>
    /// GoToNextStep adds one to the value and IsFinished compares against END, so the member order
    /// is the step order. Reordering or inserting members changes the flow.
    /// </summary>
    public enum BattleTutorialSteps
    {
        None,
        Intro_Explanation,
        Skill_Explanation,
        Skill_Tap,
        HealExplanation,
        Formation_Explanation,
        Formation_Tap,
        END
    }

    public BattleTutorialSteps CurrStep { get; private set; }

    public FormationUIController FormationUIController;

    #endregion PublicFields

    #region PrivateFields

    private const float BattleTimeBeforeFormationTuto = 4f;
    /// <summary>
    /// Each step's dialog list holds the localisation keys and image name passed to
    /// DisplayDialog_IE.
    /// </summary>
    private readonly List<BattleTutorialDialog> IntroExplanationLocKeys;

    private readonly List<BattleTutorialDialog> SkillExplanationLocKeys;
    private readonly List<BattleTutorialDialog> HealExplanationLocKeys;
    private readonly List<BattleTutorialDialog> FormationExplanationLocKeys;
    /// <summary>
    /// Set by ExecutedSelfHeal during HealExplanation; that step shows its dialog only after this
    /// becomes true.
    /// </summary>
    bool executedSelfHeal = false;

    #endregion PrivateFields

    #region PublicMethods

    public BattleTutorialController()
    {
        IntroExplanationLocKeys = new List<BattleTutorialDialog>()
        {
            new BattleTutorialDialog()
            {
                TitleKey = "TUTORIAL_INTRO_TITLE_01",
                ImagePath = "img_tutorial_01",
                ContentKey = "TUTORIAL_INTRO_CONTENT_01"
            }
        };

        SkillExplanationLocKeys = new List<BattleTutorialDialog>()
        {
            new BattleTutorialDialog()
            {
                TitleKey = "TUTORIAL_SKILL_TITLE_01",
                ImagePath = "img_tutorial_02",
                ContentKey = "TUTORIAL_SKILL_CONTENT_01"
            }
        };

        HealExplanationLocKeys = new List<BattleTutorialDialog>()
        {
            new BattleTutorialDialog()
            {
                TitleKey = "TUTORIAL_HEAL_TITLE_01",
                ImagePath = "img_tutorial_03",
                ContentKey = "TUTORIAL_HEAL_CONTENT_01"
            }
        };
        FormationExplanationLocKeys = new List<BattleTutorialDialog>()
        {
            new BattleTutorialDialog()
            {
                TitleKey = "TUTORIAL_FORMATION_TITLE_01",
                ImagePath = "img_tutorial_04",
                ContentKey = "TUTORIAL_FORMATION_CONTENT_01"
            }
        };


    }

    #endregion PublicMethods

    #region ProtectedMethods

    protected override bool ShouldInit()
    {
        return SimpleSingleton<TutorialManager>.GetInstance.CurrentStep == TutorialManager.TutorialSteps.Battle_01;
    }

    protected override void OnInit()
    {
        this.FormationUIController.SetVisible(false);
        this.CurrStep = BattleTutorialSteps.Intro_Explanation;
    }

    protected override void GoToNextStep()
    {
        CurrStep += 1;
    }

    public override bool IsFinished()
    {
        // Uses >= so any value past END also counts as finished.
        return CurrStep >= BattleTutorialSteps.END;
    }

    public void TappedSkill()
    {
        if (base.enabled && CurrStep ==BattleTutorialSteps.Skill_Tap)
        {
            // Counts the tap only during Skill_Tap and passes no delay, unlike the one second used
            // for the formation tap.
            SimpleSingleton<TutorialUIController>.GetInstance.ValidTap(0f);
        }
    }

    public void TappedFormation()
    {
        if (base.enabled && CurrStep == BattleTutorialSteps.Formation_Tap)
        {
            SimpleSingleton<TutorialUIController>.GetInstance.ValidTap(1f);//1.0f dalay for tapping formation. To make it easy to tap the button
        }
    }

    public void ExecutedSelfHeal()
    {
        // A self heal made at any other step leaves the flag unset, so HealExplanation keeps
        // waiting.
        if (base.enabled && CurrStep == BattleTutorialSteps.HealExplanation)
        {
            executedSelfHeal = true;
        }
    }

    protected override void OnTryDoStep()
    {
        switch (this.CurrStep)
        {
            case BattleTutorialSteps.Intro_Explanation:
                // The intro dialog waits until the battle phase is Battle.
                if (SimpleSingleton<BattlePhaseManager>.GetInstance.CurrentState == BattlePhaseManager.States.Battle)
                {
                    StartCoroutine(DisplayDialog_IE(IntroExplanationLocKeys));
                }
                break;

            case BattleTutorialSteps.Skill_Explanation:
                if (SimpleSingleton<BattlePhaseManager>.GetInstance.CurrentState == BattlePhaseManager.States.Battle)
                {
                    // Reads the first player unit. If it has no skill, both skill steps are
                    // skipped by jumping to HealExplanation; if it has a skill that cannot be used
                    // yet, the step waits.
                    if (SimpleSingleton<MasterManager>.GetInstance.MasterPlayer.Units[0].UnitController.SkillController.Skill != null)
                    {
                        if (SimpleSingleton<MasterManager>.GetInstance.MasterPlayer.Units[0].UnitController.SkillController.Skill.CanBeUsed)
                        {
                            StartCoroutine(DisplayDialog_IE(SkillExplanationLocKeys));
                        }
                    }
                    else
                    {
                        CurrStep = BattleTutorialSteps.HealExplanation;
                    }
                }
                break;

            case BattleTutorialSteps.Skill_Tap:
                // If the first unit has no UI controller, the tap hint is skipped by advancing one
                // step to HealExplanation.
                UnitUIController unitUIController = SimpleSingleton<UnitUIManager>.GetInstance.GetUnitUIController(SimpleSingleton<MasterManager>.GetInstance.MasterPlayer.Units[0].UnitController);
                if (unitUIController != null)
                {
                    StartCoroutine(DisplayTap_IE(unitUIController.transform));//show tap a tip around skill icon
                }
                else
                {
                    CurrStep += 1;
                }
                break;
            case BattleTutorialSteps.HealExplanation:
                if (executedSelfHeal==true)
                {
                    StartCoroutine(DisplayDialog_IE(HealExplanationLocKeys));
                }
                break;
            
            case BattleTutorialSteps.Formation_Explanation:
                // This step runs only during a boss wave in the Battle phase.
                if (SimpleSingleton<BattlePhaseManager>.GetInstance.CurrentState == BattlePhaseManager.States.Battle && 
                    SimpleSingleton<MasterManager>.GetInstance.MasterEnemy.EnemyWaveController.CurrentWave.IsBossWave)
                {
                    // If the enemy's HP ratio is zero or below, both formation steps are skipped
                    // by ending at END. Otherwise the formation UI is made visible before its
                    // explanation.
                    if (SimpleSingleton<MasterManager>.GetInstance.MasterEnemy.CharacteristicsController.CurrHPRatio <= 0f)//if the battle is over
                    {                                 
                        CurrStep = BattleTutorialSteps.END;
                    }
                    else
                    {
                        this.FormationUIController.SetVisible(true);
                        StartCoroutine(DisplayDialog_IE(FormationExplanationLocKeys));
                    }                                                                  
                }
                break;

            case BattleTutorialSteps.Formation_Tap://This step wait for the player to tap any circle formation button in boss battle and switch any circle formation.
                if (SimpleSingleton<BattlePhaseManager>.GetInstance.CurrentState == BattlePhaseManager.States.Battle)
                {
                    // Picks the first button that is not the active one, so the hint points at a
                    // formation the player can switch to. If the list is empty or every button is
                    // the active one, the step advances with no hint.
                    List<FormationButtonController> buttons = (SimpleSingleton<MasterManager>.GetInstance.MasterPlayer.FormationController as MasterPlayerFormationController).FormationUIController.FormationButtons;
                    FormationButtonController formationButton = null;

                    for (int i = 0; i < buttons.Count; i++)
                    {
                        if (buttons[i] != (SimpleSingleton<MasterManager>.GetInstance.MasterPlayer.FormationController as MasterPlayerFormationController).FormationUIController.CurrentActiveButton)
                        {
                            formationButton = buttons[i];
                            break;
                        }
                    }

                    if (formationButton)
                    {
                        StartCoroutine(DisplayTap_IE(formationButton.transform));
                    }
                    else
                    {
                        GoToNextStep();
                    }
                }
                break;
        }
    }

    #endregion ProtectedMethods
}
