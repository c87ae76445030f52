/*
 * Master-level HP bookkeeping for a group of units. Max HP is the sum of the units' max HP, heals
 * are split across the units through DamageManager, and each HP change through AddHP or SubHP
 * re-decides whether units play their low-HP animation. Around a formation switch, the current HP
 * ratio is saved when the switch starts and passed back to RefreshMaxHP when it finishes.
 */
using UnityEngine;

[RequireComponent(typeof(MasterController))]
public class MasterCharacteristicsController : EntityCharacteristicsController
{
    #region Constants
    /// <summary>
    /// Inclusive threshold: a ratio of exactly 0.4 already counts as low HP.
    /// </summary>
    const float HPRatioForLowHPIdle = 0.4f;
    #endregion

    #region private variables
    MasterController masterController;
    float savedHPRatio;
    #endregion

    /// <summary>
    /// Recomputed on every read from the units' own MaxHP, so it follows the current unit list.
    /// </summary>
    public override int natural_MaxHP
    {
        get
        {
            int ret = 0;
            if(masterController.Units != null)
            {
                for(int i = 0; i < masterController.Units.Count; i++)
                {
                    ret += masterController.Units[i].ActorController.CharacteristicsController.MaxHP;
                }
            }
            // Floored at 1, so an empty or null unit list still yields a positive maximum.
            return Mathf.Max(1,ret);
        }
    }

    protected override void Awake()
    {
        base.Awake();
        masterController = GetComponent<MasterController>();
    }

    void Start()
    {
        if (masterController.FormationController != null)
        {
            // The ratio is captured before the formation changes and reapplied after it finishes,
            // so the saved ratio is used when the maximum is refreshed.
            masterController.FormationController.OnStartFormationSwitch += SaveHPRatio;
            masterController.FormationController.OnFinalizeFormationSwitch += LoadHPRatio;

            // Only runs when a formation controller is assigned; the initial refresh passes a
            // ratio of 1.
            RefreshMaxHP(1f);
        }
    }

    void SaveHPRatio()
    {
        savedHPRatio = CurrHPRatio;
    }

    void LoadHPRatio()
    {
        RefreshMaxHP(savedHPRatio);
    }

    public override void DoSelfHeal()
    {
        int healHP = GetSelfHealValue();

        DoHeal(healHP);
    }

    public override void DoSelfFullHeal()
    {
        for (int i = 0; i < masterController.Units.Count; i++)
        {
            // 計算上げ内部で４捨てされたりPassive効果を考慮するため、DoHealの基本処理ではなくDamageManagerを直接使用する
            SimpleSingleton<DamageManager>.GetInstance.DoHeal(entityController, masterController.Units[i].UnitController, masterController.Units[i].UnitController.CharacteristicsController.MaxHP);
        }
    }

    /// <summary>
    /// Splits the heal evenly and gives the integer remainder to the first unit. Example: 10 HP
    /// over 3 units gives 10 / 3 = 3 each with remainder 1, so the units receive 4, 3 and 3.
    /// </summary>
    public void DoHeal(int hpToHeal)
    {
        int basicHPToHeal = hpToHeal / masterController.Units.Count;
        // 端数
        int remainderHPToHeal = hpToHeal % masterController.Units.Count;
        for (int i = 0; i < masterController.Units.Count; i++)
        {
            int tmpHPToHeal = basicHPToHeal;
            if(i == 0)
            {
                tmpHPToHeal += remainderHPToHeal;
            }

            // 計算上げ内部で４捨てされたりPassive効果を考慮するため、DoHealの基本処理ではなくDamageManagerを直接使用する
            SimpleSingleton<DamageManager>.GetInstance.DoHeal(entityController, masterController.Units[i].UnitController, tmpHPToHeal);
        }
    }

    /// <summary>
    /// Applies the same low-HP flag to every unit, based on the master's overall ratio rather than
    /// each unit's own HP.
    /// </summary>
    void refreshLowHPAnimSet()
    {
        if (CurrHPRatio <= HPRatioForLowHPIdle)
        {
            for (int i = 0; i < masterController.Units.Count; i++)
            {
                masterController.Units[i].ActorController.AnimationController.UseLowHPAnim(true);
            }
        }
        else
        {
            for (int i = 0; i < masterController.Units.Count; i++)
            {
                masterController.Units[i].ActorController.AnimationController.UseLowHPAnim(false);
            }
        }
    }

    /// <summary>
    /// The animation state is refreshed after the base class has applied the change, so it sees the
    /// new ratio.
    /// </summary>
    public override void AddHP(int hp)
    {
        base.AddHP(hp);
        refreshLowHPAnimSet();
    }

    public override void SubHP(int hp, DamageOrigins origin)
    {
        base.SubHP(hp, origin);
        refreshLowHPAnimSet();
    }
}
