/*
 * Runs a character's configured skill effects against the player side, the enemy side or both, and
 * spreads the hits over frames. OnExecuteSkill_IE works out which sides the effects target, then
 * runs LaunchAttacks once for each side. Each round of LaunchAttacks either fires the caster's
 * first special attack at a unit or applies the effects at once. Fired attacks raise
 * AttackLockCount and OnExecuteSkillEffects lowers it, so the coroutine ends only after every
 * launched attack has been resolved. OnExecuteSkillEffects looks each effect up in SkillExecutors,
 * whose handlers split the configured amounts across hits and targets before calling
 * DamageManager.
 */
using System;
using System.Collections.Generic;
using Models;
using UnityEngine;

public class Skill_Generic : ASkill
{
    #region Private Fields

    /// <summary>
    /// Signature shared by every effect handler, so the constructor can map each effect kind to a
    /// method.
    /// </summary>
    private delegate void SkillEffectExecutor(SkillModel skillEffectData, UnitController unitTarget);

    private SkillFXData SkillFXData;

    /// <summary>
    /// Number of special attacks launched and not yet resolved; OnExecuteSkill_IE waits for it to
    /// drop to zero before finishing.
    /// </summary>
    private int AttackLockCount;

    private readonly Dictionary<SkillModel.SkillEffects, SkillEffectExecutor> SkillExecutors = new Dictionary<SkillModel.SkillEffects, SkillEffectExecutor>();
    private PoolSystem AttackFXPool = new PoolSystem();
    private PoolSystem AllyFXPool = new PoolSystem();

    #endregion

    #region Public Methods

    /// <summary>
    /// Each effect kind is registered once, since Dictionary.Add throws on a duplicate key. Every
    /// passive kind shares ExecutePassive, and OnExecuteSkillEffects skips kinds with no entry.
    /// </summary>
    public Skill_Generic()
    {
        this.SkillExecutors.Add(SkillModel.SkillEffects.Damage_Value, ExecuteDamage_Value);
        this.SkillExecutors.Add(SkillModel.SkillEffects.Damage_Percent, ExecuteDamage_Percent);
        this.SkillExecutors.Add(SkillModel.SkillEffects.Damage_EnemyHPPercent, ExecuteDamage_EnemyHPPercent);
        this.SkillExecutors.Add(SkillModel.SkillEffects.Heal_Percent, ExecuteHeal_Percent);
        this.SkillExecutors.Add(SkillModel.SkillEffects.Heal_Value, ExecuteHeal_Value);
        this.SkillExecutors.Add(SkillModel.SkillEffects.DamageCut_Percent, ExecutePassive);
        this.SkillExecutors.Add(SkillModel.SkillEffects.AttackUp_Percent, ExecutePassive);
        this.SkillExecutors.Add(SkillModel.SkillEffects.Poison, ExecutePassive);
        this.SkillExecutors.Add(SkillModel.SkillEffects.Regen, ExecutePassive);
        this.SkillExecutors.Add(SkillModel.SkillEffects.SpeedUp, ExecutePassive);
        this.SkillExecutors.Add(SkillModel.SkillEffects.Stun, ExecutePassive);
    }

    #endregion

    #region Private Methods

    private void AddAttackLock()
    {
        this.AttackLockCount++;
    }

    private void RemoveAttackLock()
    {
        // Clamped at zero because OnExecuteSkillEffects also releases a lock when effects were
        // applied directly with no attack launched; a count of 0 stays 0 rather than becoming -1.
        this.AttackLockCount = Mathf.Max(0, this.AttackLockCount - 1);
    }

    protected override void OnInitSkill()
    {
        // FX pools are built only when the model carries ModelAttackData with SkillFXData.
        // Per-target FX get nine pooled instances and others get one, all parented under the skill
        // holder.
        ModelAttackData modelAttackData = this.Owner.ModelLoader.ModelInfos.GetComponent<ModelAttackData>();
        if (modelAttackData != null && modelAttackData.SkillFXData != null)
        {
            this.SkillFXData = modelAttackData.SkillFXData;
            if (this.SkillFXData.EnemySkillFX != null)
            {
                this.AttackFXPool.GeneratePoolFromPrefab(this.SkillFXData.EnemySkillFX.gameObject, (this.SkillFXData.UseEnemyFXPerTarget) ? 9 : 1, this.Owner.SkillController.SkillHolder);
            }

            if (this.SkillFXData.AllySkillFX != null)
            {
                this.AllyFXPool.GeneratePoolFromPrefab(this.SkillFXData.AllySkillFX.gameObject, (this.SkillFXData.UseAllyFXPerTarget) ? 9 : 1, this.Owner.SkillController.SkillHolder);
            }
        }
    }

    protected virtual void ExecutePassive(SkillModel data, UnitController unitController)
    {
        // Applies only when passive_flag is above zero. passive_time and passive_tick are
        // converted from milliseconds to seconds (3000 becomes 3), and value from percent to a
        // fraction (25 becomes 0.25).
        if (data.passive_flag > 0)
        {
            SimpleSingleton<DamageManager>.GetInstance.DoPassiveEffect(this.Owner, unitController, data.SkillEffect, (float)data.passive_time / 1000f, (float)data.passive_tick / 1000f, (float)data.value / 100f);
        }
    }

    protected virtual void ExecuteHeal_Percent(SkillModel data, UnitController unitController)
    {
        // Heals a share of the caster's max HP, split over the hit count but not over targets: max
        // HP 1000, value 30 and 2 hits give 150 per hit.
        int healValue = Mathf.RoundToInt(this.Owner.CharacteristicsController.MaxHP * ((float)data.value / 100f) / this.GetAttackNum);

        SimpleSingleton<DamageManager>.GetInstance.DoHeal(this.Owner, unitController, healValue);
    }

    protected virtual void ExecuteHeal_Value(SkillModel data, UnitController unitController)
    {
        // Integer division splits the flat amount over hits and targets and drops the remainder:
        // value 100, 3 hits and 3 units give 11 each.
        int healValue = data.value / (this.GetAttackNum * unitController.MasterController.Units.Count);

        SimpleSingleton<DamageManager>.GetInstance.DoHeal(this.Owner, unitController, healValue);
    }

    protected virtual void ExecuteDamage_Value(SkillModel data, UnitController unitController)
    {
        // The division is integer division done before the float cast, so the rounding changes
        // nothing: value 100, 2 hits and 3 units give 16.
        int damageValue = Mathf.RoundToInt((float)(data.value / (this.GetAttackNum * unitController.MasterController.Units.Count)));

        SimpleSingleton<DamageManager>.GetInstance.DoDamage(this.Owner, unitController, damageValue, true, true);
    }

    protected virtual void ExecuteDamage_Percent(SkillModel data, UnitController unitController)
    {
        // Caster's ATK times the percent, spread over every hit on every unit: ATK 200 and value
        // 150 give 300, and with 3 hits on 2 units that is 300 / 6 = 50 per hit.
        int damageValue = Mathf.RoundToInt(this.Owner.CharacteristicsController.ATK * ((float)data.value / 100f) / (this.GetAttackNum * unitController.MasterController.Units.Count));

        SimpleSingleton<DamageManager>.GetInstance.DoDamage(this.Owner, unitController, damageValue);
    }

    protected virtual void ExecuteDamage_EnemyHPPercent(SkillModel data, UnitController unitController)
    {
        // Based on the target's own max HP and split over hits only: max HP 5000, value 10 and 2
        // hits give 250 per hit.
        int damageValue = Mathf.RoundToInt(unitController.CharacteristicsController.MaxHP * ((float)data.value / 100f) / this.GetAttackNum);

        SimpleSingleton<DamageManager>.GetInstance.DoDamage(this.Owner, unitController, damageValue, true, true);
    }

    private void SpawnFXAtTarget(EntityController target, PoolSystem fxPool)
    {
        GameObject fx = fxPool.Get();
        fx.transform.position = target.LocalTransform.position;
        fx.SetActive(true);
        ParticleSystem fxParticleSystem = fx.GetComponent<ParticleSystem>();
        fxParticleSystem.Play(withChildren: true);
    }

    /// <summary>
    /// Takes the lock before launching. Buffs use the first special buff attack and other attacks
    /// use the first special attack; LaunchAttacks checks the matching list count before calling
    /// this method.
    /// </summary>
    private void LaunchAttack(UnitController target, bool isBuff)
    {
        this.AddAttackLock();

        if (isBuff)
        {
            if (this.Owner.AttackController.SpecialBuffAttacks.Count > 0)
            {
                this.Owner.AttackController.SpecialBuffAttacks[0].LaunchAttack(this.Owner, target);
            }
        }
        else if (this.Owner.AttackController.SpecialAttacks.Count > 0)
        {
            this.Owner.AttackController.SpecialAttacks[0].LaunchAttack(this.Owner, target);
        }
    }

    /// <summary>
    /// Runs GetAttackNum rounds over every unit of one side and skips units that fail
    /// IsEntityValidTarget.
    /// </summary>
    private System.Collections.IEnumerator LaunchAttacks(MasterController masterTarget, bool isBuff)
    {
        for (int i = 0; i < this.GetAttackNum; i++)
        {
            for (int j = 0; j < masterTarget.Units.Count; j++)
            {
                UnitController unitTarget = masterTarget.Units[j].UnitController;

                if (MasterPlayerTargetController.IsEntityValidTarget(unitTarget))
                {
                    // When a special attack is available, that attack delivers the effect. Without
                    // one, the effects are applied at once through OnExecuteSkillEffects and no
                    // lock is held.
                    if ((isBuff ? this.Owner.AttackController.SpecialBuffAttacks.Count : this.Owner.AttackController.SpecialAttacks.Count) > 0)
                    {
                        this.LaunchAttack(unitTarget, isBuff);

                        float timer = 0f;
                        while (timer < 0.05f)//So it doesnt happen on the same frame
                        {
                            // Uses unscaled time so the 0.05 second gap between launches holds
                            // whatever the game's time scale is.
                            timer += (Time.unscaledDeltaTime);
                            yield return 0;
                        }
                    }
                    else
                    {
                        this.OnExecuteSkillEffects(unitTarget);
                    }
                }

            }
        }
        yield break;
    }

    protected override void OnExecuteSkillEffects(EntityController target)
    {
        // Releases one lock per call. For effects applied directly, the count is already zero and
        // stays there.
        this.RemoveAttackLock();

        for (int i = 0; i < this.CharacterModel.skill_effect.Count; i++)
        {
            SkillModel activeSkillEffect = this.CharacterModel.skill_effect[i];

            bool currtargetMasterPlayer;
            bool currtargetMasterEnemy;
            this.GetSkillEffectMasterTargets(activeSkillEffect, out currtargetMasterPlayer, out currtargetMasterEnemy);

            // An effect applies only when the target's side is one that effect targets, so a
            // single call can heal an ally while skipping a damage effect on that same ally.
            if ((target.IsPlayerEntity == true && currtargetMasterPlayer == true) || (target.IsPlayerEntity == false && currtargetMasterEnemy == true))
            {
                SkillEffectExecutor executor;
                bool hasExecutor = this.SkillExecutors.TryGetValue(activeSkillEffect.SkillEffect, out executor);

                if (hasExecutor == true && executor != null)
                {
                    // Each handler receives the target as a UnitController.
                    executor(activeSkillEffect, target as UnitController);
                }
            }
        }
    }

    protected override System.Collections.IEnumerator OnExecuteSkill_IE()
    {
        bool targetMasterPlayer = false;
        bool targetMasterEnemy = false;

        // Merges the targeted sides over all effects, so each side gets at most one LaunchAttacks
        // pass.
        for (int i = 0; i < this.CharacterModel.skill_effect.Count; i++)
        {
            SkillModel activeSkillEffect = this.CharacterModel.skill_effect[i];

            bool currtargetMasterPlayer;
            bool currtargetMasterEnemy;
            this.GetSkillEffectMasterTargets(activeSkillEffect, out currtargetMasterPlayer, out currtargetMasterEnemy);

            targetMasterPlayer |= currtargetMasterPlayer;
            targetMasterEnemy |= currtargetMasterEnemy;
        }

        if (targetMasterPlayer == true)
        {
            
            // isBuff is true when the targeted side is the caster's own side, which selects the
            // buff attack list.
            yield return this.Owner.StartCoroutine(this.LaunchAttacks(SimpleSingleton<MasterManager>.GetInstance.MasterPlayer, this.Owner.MasterController == SimpleSingleton<MasterManager>.GetInstance.MasterPlayer));
        }

        if (targetMasterEnemy == true)
        {
            yield return this.Owner.StartCoroutine(this.LaunchAttacks(SimpleSingleton<MasterManager>.GetInstance.MasterEnemy, this.Owner.MasterController == SimpleSingleton<MasterManager>.GetInstance.MasterEnemy));
        }

        //Wait until ALL attacks are done
        while (this.AttackLockCount > 0)
        {
            yield return 0;
        }

        yield break;
    }

    #endregion
}
