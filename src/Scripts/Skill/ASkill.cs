/*
 * Base class for a unit's active skill, run by a state machine: InCharge fills a timer up to
 * RecastTime, then the skill becomes Available. ExecuteSkill runs the subclass's coroutine on the
 * owner and switches to InUse for UseTime seconds, or straight back to InCharge. The owner must
 * call InitSkill before use and call Update every frame, because the timers advance only there or
 * through DecreaseChargeTimer. Each transition raises one of the events so that listeners can
 * follow the charge and use.
 */
using UnityEngine;
using System.Collections;
using Models;
using System.Collections.Generic;
using UnityEngine.UI;


public abstract class ASkill {

    #region Events

    public event System.Action<ASkill> OnStartCharge;

    public event System.Action<ASkill> OnBecameUsable;
    public event System.Action<ASkill> OnBecameUnusable;

    public event System.Action<ASkill> OnDecreaseChargeTimer;

    public event System.Action<ASkill> OnSkillExecution;
    public event System.Action<ASkill> OnSkillExecutionStopped;

    public event System.Action<ASkill> OnBecomeUsing;
    public event System.Action<ASkill> OnStopUsing;

    #endregion

    #region Methods to implement

    protected abstract void OnInitSkill();

    protected abstract void OnExecuteSkillEffects(EntityController target);
    protected abstract IEnumerator OnExecuteSkill_IE();

    #endregion

    #region Properties

    protected AAttack SkillAttack;

    /// <summary>
    /// Seconds; InitSkill overwrites it from the character model.
    /// </summary>
    private float _recastTime = 5f;
    public float UseTime;

    /// <summary>
    /// True only in the Available state.
    /// </summary>
    public bool CanBeUsed {
        get { return this.stateMachine.GetState() == (int)( SkillState.Available ); }
    }    

    public SkillState CurrentState { get { return (SkillState)this.stateMachine.GetState(); } }

    protected StateMachine stateMachine = new StateMachine();

    /// <summary>
    /// Charge progress from 0 to 1; for example, 2.5 s charged out of a 5 s recast gives 0.5.
    /// Returns 0 when RecastTime is not positive.
    /// </summary>
    public float ChargeTimeRatio {
        get {
            if (RecastTime > 0f) {
                return this.ChargeTimer / RecastTime;
            }
            return 0f;
        }
    }

    public float ChargeTimer { get; private set; }
    public float UseTimer { get; private set; }
    /// <summary>
    /// During the battle tutorial's skill explanation step, this ignores the stored value and
    /// returns 5 seconds.
    /// </summary>
    public float RecastTime {
        get {
            if (SimpleSingleton<TutorialManager>.GetInstance.CurrentStep == TutorialManager.TutorialSteps.Battle_01
                && SimpleSingleton<BattleTutorialManager>.GetInstance.BattleTutorial.CurrStep == BattleTutorialController.BattleTutorialSteps.Skill_Explanation ) {
                return 5f;
            }
            return this._recastTime;
        }
        set {
            this._recastTime = value;
        }
        }
    
    public PlayerCharacterModel CharacterModel { get; private set; }
    public UnitController Owner { get; protected set; }
    public bool IsInExecution { get; private set; }

    /// <summary>
    /// Falls back to 1 when the model's skill_atk_num is zero or negative.
    /// </summary>
    public int GetAttackNum
    {
        get { return CharacterModel.skill_atk_num>0 ? CharacterModel.skill_atk_num :  1; }
    }
    public enum SkillState
    {
        InCharge,
        Available,
        WaitExecutionEnd,
        InUse,
    }
    #endregion

    #region MonoBehaviour

    /// <summary>
    /// WaitExecutionEnd shares OnExit_Available as its exit handler, so leaving it also raises
    /// OnBecameUnusable.
    /// </summary>
    public ASkill() {
        this.stateMachine.AddState( (int)(SkillState.InCharge), this.OnEnter_InCharge, this.Update_InCharge);
        this.stateMachine.AddState( (int)(SkillState.WaitExecutionEnd), null, this.Update_WaitExecutionEnd, this.OnExit_Available);

        this.stateMachine.AddState((int)(SkillState.Available), this.OnEnter_Available, null, this.OnExit_Available);
        this.stateMachine.AddState( (int)(SkillState.InUse), this.OnEnter_InUse, this.Update_InUse, this.Exit_InUse );

        this.goToState(SkillState.InCharge);
    }

    #endregion
    public void InitSkill(UnitController owner, PlayerCharacterModel characterModel) {
        this.Owner = owner;

        this.CharacterModel = characterModel;

        // The model stores the cooldown in milliseconds, so 8000 becomes an 8-second recast.
        this.RecastTime = CharacterModel.skill_cool_down_time / 1000f;
        // With UseTime at 0, the skill goes straight back to InCharge after executing, unless
        // OnInitSkill sets UseTime.
        this.UseTime    = 0f;

        this.OnInitSkill();
    }

    /// <summary>
    /// Marks the skill as fully charged (ChargeTimeRatio of 1) and usable.
    /// </summary>
    public void ResetTimers() {
        this.ChargeTimer    = RecastTime;
        this.UseTimer       = UseTime;
        this.goToState( SkillState.Available );
    }

    public void ResetCharge() {
        this.ChargeTimer    = 0f;
        this.UseTimer       = UseTime;
        this.goToState( SkillState.InCharge );
    }

    /// <summary>
    /// Adds the given time to the charge, so it shortens the wait. Calls outside InCharge are
    /// ignored, and reaching RecastTime switches to Available immediately.
    /// </summary>
    public void DecreaseChargeTimer(float timeToDecrease) {
        if ( this.CurrentState == SkillState.InCharge ) {   // charge the skill
            
            this.ChargeTimer += timeToDecrease;

            if ( this.OnDecreaseChargeTimer != null ) {
                this.OnDecreaseChargeTimer( this );
            }
            
            if (this.ChargeTimer >= this.RecastTime) {      // check if skill is available
                this.goToState( SkillState.Available, true );
            }
        }
    }

    public void ExecuteSkill() {
        if (this.CanBeUsed) {

            // ASkill does not derive from MonoBehaviour, so the coroutine runs on the owner. The
            // state change below happens at once, so recharging can start while the skill's
            // coroutine is still running.
            this.Owner.StartCoroutine(this.ExecuteSkill_IE());

            if ( this.UseTime > 0f ) {
                this.goToState(SkillState.InUse);
            }
            else {
                this.goToState(SkillState.InCharge);
            }
        }
    }

    public void TriggerSkillEffects( EntityController target ) {
        this.OnExecuteSkillEffects(target);
    }

    private IEnumerator ExecuteSkill_IE() {
        this.IsInExecution = true;

        this.FireSkillEvent( this.OnSkillExecution );

        // Waits for the subclass coroutine to finish before raising OnSkillExecutionStopped and
        // clearing IsInExecution.
        yield return Owner.StartCoroutine(OnExecuteSkill_IE());

        this.FireSkillEvent( this.OnSkillExecutionStopped );

        this.IsInExecution = false;
    }

    #region MonoBehaviour

    /// <summary>
    /// The owner must call this each frame, because ASkill gets no Unity callbacks of its own.
    /// </summary>
    public void Update() {
        this.stateMachine.Update();
	}

    #endregion

    #region States

    private void goToState( SkillState state, bool immediate = false ) {
        this.stateMachine.SetState( (int)state, immediate );
    }

    private void OnEnter_InCharge() {
        this.FireSkillEvent( this.OnStartCharge );

        // Each entry into InCharge restarts the charge from zero.
        this.ChargeTimer = 0f;
    }
    private void Update_InCharge() {
        // Uses the scaled Time.deltaTime, so a timeScale of 0 also halts the charge.
        this.ChargeTimer += Time.deltaTime;
        if (ChargeTimer >= RecastTime) {
            this.goToState(SkillState.Available);
		}
    }

    /// <summary>
    /// Leaves the state only after ExecuteSkill_IE has cleared IsInExecution, then picks InUse or
    /// InCharge the same way ExecuteSkill does.
    /// </summary>
    private void Update_WaitExecutionEnd() {
        if( !this.IsInExecution ) {
            if ( this.UseTime > 0f ) {

                this.goToState( SkillState.InUse );
            }
            else {
                this.goToState( SkillState.InCharge );
            }
        }
    }

    private void OnEnter_Available() {
        this.FireSkillEvent( this.OnBecameUsable );
    }
    private void OnExit_Available() {
        this.FireSkillEvent( this.OnBecameUnusable );
    }

    private void OnEnter_InUse() {
        this.FireSkillEvent( this.OnBecomeUsing );

        // UseTimer counts up from 0 to UseTime, and then Update_InUse returns to InCharge.
        this.UseTimer = 0f;
	}
	private void Update_InUse() {
        this.UseTimer += Time.deltaTime;
		if( UseTimer >= UseTime ) {
            this.goToState( SkillState.InCharge );
		}
	}
    private void Exit_InUse() {
        this.FireSkillEvent( this.OnStopUsing );
    }

    #endregion

    #region History (events)
    private void FireSkillEvent( System.Action<ASkill> skillAction ) {
        if( skillAction != null ) {
            skillAction( this );
        }
    }
    #endregion

    #region Target helpers
    /// <summary>
    /// Maps an effect's Target to sides. Self on a player owner, or Enemies on an enemy owner,
    /// means the player side. Self on an enemy owner, or Enemies on a player owner, means the enemy
    /// side. Any other Target value sets both.
    /// </summary>
    public void GetSkillEffectMasterTargets( SkillModel effectData, out bool targetMasterPlayer, out bool targetMasterEnemy ) {
        targetMasterPlayer = false;
        targetMasterEnemy = false;

        if( 
            ( effectData.Target == SkillModel.Targets.Self && this.Owner.IsPlayerEntity ) 
            || ( effectData.Target == SkillModel.Targets.Enemies && !this.Owner.IsPlayerEntity ) ) {

            targetMasterPlayer = true;
        }
        else if( 
            ( effectData.Target == SkillModel.Targets.Self && !this.Owner.IsPlayerEntity ) 
            || ( effectData.Target == SkillModel.Targets.Enemies && this.Owner.IsPlayerEntity ) ) {

            targetMasterEnemy = true;
        }
        else {
            targetMasterPlayer = true;
            targetMasterEnemy = true;
        }

    }

    /// <summary>
    /// ORs the sides over all non-null skill effects. For example, one Self and one Enemies effect
    /// on a player owner set both flags, while an empty list leaves both false.
    /// </summary>
    public void GetMasterTargets( out bool targetMasterPlayer, out bool targetMasterEnemy ) {
        targetMasterPlayer = false;
        targetMasterEnemy = false;

        for ( int iSkillEffect = 0; iSkillEffect < this.CharacterModel.skill_effect.Count; iSkillEffect++ ) {
            SkillModel currentEffectData = this.CharacterModel.skill_effect[iSkillEffect];

            if( currentEffectData != null ) {
                bool targetPlayer   = false;
                bool targetEnemy    = false;

                this.GetSkillEffectMasterTargets( currentEffectData, out targetPlayer, out targetEnemy );

                targetMasterPlayer  = targetMasterPlayer || targetPlayer;
                targetMasterEnemy   = targetMasterEnemy || targetEnemy;
            }

        }
    }
    #endregion
}
