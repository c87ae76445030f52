/*
 * Runs an actor's melee combo as a small state machine ticked in Update. Rest counts a recovery
 * timer, None waits for an attack request, WaitForOtherActionEnd waits until input allows the
 * attack, DoCombo starts the next animation step, and WaitForEvents reacts to animation events
 * until the combo ends and Rest begins again. DoCombo and DoSpecialAttack only record a request,
 * an index and a target, and the states consume them. Attack components are created from the
 * model's combo data when the model loads, and ExecuteAttackEffect fires the one for the current
 * combo index when the animation signals the hit. Movement is locked through the input controller
 * while attacking and released when an animation allows move cancel or the combo resets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(ActorCharacteristicsController), typeof(ActorModelLoader), typeof(EntityInputController))]
public class ActorAttackController : MonoBehaviour
{
	private const float ForwardLerpTime = 0.15f;
	private const float SpeedAnchorValue = 3;
    private StateMachine stateMachine = new StateMachine();
	/// <summary>
	/// The values are ordered so that GoToNextState, which adds one to the current state, walks
	/// None, WaitForOtherActionEnd, DoCombo, WaitForEvents and then Rest; reordering them changes
	/// the flow.
	/// </summary>
	public enum AttackStates
	{
		None,
		WaitForOtherActionEnd,
		DoCombo,
		WaitForEvents,
		Rest,
		End
	}
	/// <summary>
	/// True while a new attack request is accepted: it is set on entering None and again when the
	/// animation allows a combo cancel.
	/// </summary>
	public bool IsListeningToAttack { get; protected set; }
	public bool IsAttacking { get; protected set; }
	public bool LastAttackWasComplete { get; protected set; }
	public bool HasLockedMovement { get; protected set; }

	protected bool HasEntityMoved()
	{

		return false;
	}

	protected void RefreshForward()
	{
	}

	/// <summary>
	/// Default used until the model's combo data supplies MaxComboCount.
	/// </summary>
	private int ComboCount = 5;
	/// <summary>
	/// -1 means no step has played yet, so DoCombo() without an index then asks for step 0.
	/// </summary>
	private int CurrentComboIndex = 0;
	private int NextComboIndex = 0;

	private bool AskedForNextCombo = false;
	private bool AskedForSpecialAttack = false;

	/// <summary>
	/// Indexed by combo step; entries can be null for empty prefab slots, so every lookup checks
	/// for null.
	/// </summary>
	private List<AAttack> Attacks = new List<AAttack>();
	public List<AAttack> SpecialAttacks = new List<AAttack>();
	public List<AAttack> SpecialBuffAttacks = new List<AAttack>();
	public delegate EntityController test();
	/// <summary>
	/// Called for each hit after the first in a multi-hit attack to pick a new target; when it is
	/// unset, the original target is reused.
	/// </summary>
	public test RequestNewTarget;
	private bool allowMoveCancel = false;
	private bool endCombo = false;


	protected Transform localTransform;
	protected EntityController currentTarget = null;

	private Transform AttackHolder;

	/// <summary>
	/// Adding time shortens the rest still to wait: with 0.5 seconds counted and a 2-second target,
	/// adding 1 leaves 0.5 seconds.
	/// </summary>
	public void AddAttackRecastTimer(float value)
	{
		attackRecastTimer += value;
	}
	/// <summary>
	/// Seconds spent in Rest; set to 0 on entering Rest and again when Rest hands over to None.
	/// </summary>
	public float attackRecastTimer { get; private set; }

	protected Vector3 ForwardTarget = Vector3.zero;

	protected ActorController entityController;
	protected ActorCharacteristicsController characteristicsController;
	protected ActorAnimationController animationController;
	protected EntityInputController inputController;

	protected ActorModelLoader modelLoader;

	private ComboData comboHolder;

	/// <summary>
	/// Full path hash of the animator state whose event was last accepted, and whether events from
	/// that state are ignored because a new combo step has started.
	/// </summary>
	private int lastAnimEventHash;
	private bool isLastAnimEventHashConsumed = false;

	protected virtual void Awake()
	{
		HasLockedMovement = false;
		localTransform = transform;
		entityController = GetComponent<ActorController>();
		characteristicsController = GetComponent<ActorCharacteristicsController>();
		animationController = GetComponent<ActorAnimationController>();
		inputController = GetComponent<EntityInputController>();
		modelLoader = GetComponent<ActorModelLoader>();

		modelLoader.OnModelLoaded += onModelLoaded;
		if (modelLoader.IsModelLoaded)
		{
			onModelLoaded(modelLoader.ModelInfos);
		}

		// A stun cancels any combo and sends the machine to Rest.
		characteristicsController.OnReceiveStun += CancelAttack;

		// Attack instances live under this separate holder, which Start moves next to the actor,
		// so the attacks do not follow the actor's movement or rotation.
		GameObject attackHolder = new GameObject("attack_holder");
		AttackHolder = attackHolder.transform;

		animationController.OnAllowMoveCancel += AllowMoveCancel;
		animationController.OnAllowComboCancel += AllowComboCancel;
		animationController.OnCancelCombo += StopComboProcess;
		animationController.OnExecuteAttackEffect += ExecuteAttackEffect;

		ResetCombo();
		InitStateMachine();
	}

	protected virtual void Start()
	{
		AttackHolder.parent = transform.parent;
	}

	void OnEnable()
	{
		ResetCombo();
		// OnEnable runs right after Awake, so an enabled actor starts in None, ready to attack,
		// and not in the Rest state that InitStateMachine chose.
		ResetState(true);
	}

	private void Update()
	{
		stateMachine.Update();
	}

	public bool IsInRange(int attackIndex, Vector3 position)
	{
		bool result = false;
		// Indices past the end of the list and empty slots report not in range.
		if (Attacks.Count > attackIndex && Attacks[attackIndex] != null)
		{
			result = Attacks[attackIndex].IsInRange(position);
		}
		return result;
	}

	public bool IsInRange(int attackIndex, CapsuleCollider capsule)
	{
		bool result = false;
		if ((Attacks.Count > attackIndex) && Attacks[attackIndex] != null && (Attacks[attackIndex].IsInRange(capsule)))
		{
			result = true;
		}
		return result;
	}

	private void onModelLoaded(EntityModelInfos model)
	{
		ModelAttackData modelAttackData = model.GetComponent<ModelAttackData>();
		if (modelAttackData != null)
		{
			comboHolder = modelAttackData.ComboHolder;

			if (comboHolder != null)
			{
				ComboCount = comboHolder.MaxComboCount;

				// Null prefabs still add a null entry, so list positions keep matching combo
				// indices.
				foreach (AAttack attackPrefab in comboHolder.ComboAttacks)
				{
					AAttack attack = null;
					if (attackPrefab != null)
					{
						GameObject attackObject = (GameObject)Instantiate(attackPrefab.gameObject);
						attackObject.transform.parent = AttackHolder;
						attack = attackObject.GetComponent<AAttack>();
						attack.InitAttack(entityController);
					}
					Attacks.Add(attack);
				}

				foreach (AAttack attackPrefab in comboHolder.SpecialComboAttacks)
				{
					AAttack attack = null;
					if (attackPrefab != null)
					{
						GameObject attackObject = (GameObject)Instantiate(attackPrefab.gameObject);
						attackObject.transform.parent = AttackHolder;
						attack = attackObject.GetComponent<AAttack>();
						attack.InitAttack(entityController);
					}
					SpecialAttacks.Add(attack);
				}

				foreach (AAttack attackPrefab in comboHolder.SpecialComboBuffAttacks)
				{
					AAttack attack = null;
					if (attackPrefab != null)
					{
						GameObject attackObject = (GameObject)Instantiate(attackPrefab.gameObject);
						attackObject.transform.parent = AttackHolder;
						attack = attackObject.GetComponent<AAttack>();
						attack.InitAttack(entityController);
					}
					SpecialBuffAttacks.Add(attack);
				}

			}
		}
	}

    private void InitStateMachine()
    {
        stateMachine.AddState((int)AttackStates.None, None_Enter, None_Update);

        stateMachine.AddState((int)AttackStates.WaitForOtherActionEnd, null, WaitForOtherActionEnd_Update);

        stateMachine.AddState((int)AttackStates.DoCombo, DoCombo_Enter, null);

        stateMachine.AddState((int)AttackStates.WaitForEvents, null, WaitForEvents_Update);

        stateMachine.AddState((int)AttackStates.Rest, Rest_Enter, Rest_Update);

        stateMachine.SetState((int)AttackStates.Rest);
    }

    private void ResetState(bool resetRest)
    {
        if (resetRest)
        {
            // true goes straight to None, ready for a new attack; false goes to Rest, which waits
            // out the recovery timer first.
            stateMachine.SetState((int)AttackStates.None, true);
        }
        else
        {
            stateMachine.SetState((int)AttackStates.Rest, true);
        }

    }

    private void GoToNextState()
    {
        // Relies on the enum order; from WaitForEvents this leads to Rest.
        int nextState = stateMachine.GetState() + 1;
        stateMachine.SetState(nextState);
    }

    private AttackStates GetState()
    {
        return (AttackStates)stateMachine.GetState();
    }

    private void None_Enter()
    {
		// Clears the event-filter state so the first event of the next combo is accepted.
		isLastAnimEventHashConsumed = false;
		lastAnimEventHash = -1;
        AskedForNextCombo = false;
		AskedForSpecialAttack = false;
        IsListeningToAttack = true;
        IsAttacking = false;
    }

    private void None_Update()
    {
        if (AskedForNextCombo)
        {
            // A pending request moves on to WaitForOtherActionEnd, and the requested index stays
            // in NextComboIndex for DoCombo_Enter.
            IsAttacking = true;
            AskedForNextCombo = false;
            GoToNextState();
        }
    }

    private void WaitForOtherActionEnd_Update()
    {
        // Waits while input actions are locked, or while movement is locked by something other
        // than this controller.
        if (CanLaunchAttackProcess())
        {
            GoToNextState();
        }
    }

    private void DoCombo_Enter()
    {
		// Marks the previous step's events as stale, so late events from the animation being left
		// do not act on the new step.
		isLastAnimEventHashConsumed = true;
		AskedForNextCombo = false;
        IsListeningToAttack = false;
        allowMoveCancel = false;
		endCombo = false;
        IsAttacking = true;
        LockMovement();
        // ContinueCombo copies NextComboIndex into CurrentComboIndex and sets the animator's combo
        // integer; the state then moves straight on to WaitForEvents.
        ContinueCombo();
        RefreshForward();
		GoToNextState();
    }

    private void WaitForEvents_Update()
    {


        // Once AllowComboCancel opens listening again, the actor no longer counts as attacking,
        // even though the animation may still be playing.
        IsAttacking = !(IsListeningToAttack);

        if(allowMoveCancel)
        {
            UnlockMovement();
        }

        if (allowMoveCancel && HasEntityMoved())
        {
			GoToNextState();
        }

        // Example with ComboCount 5: at CurrentComboIndex 3 a queued request re-enters DoCombo for
        // step 4; at step 4 the request is dropped and the combo runs on to its end event.
        if (AskedForNextCombo && IsListeningToAttack)
        {
            AskedForNextCombo = false;
            IsListeningToAttack = false;
			if (CurrentComboIndex < ComboCount -1)
			{				
				LockMovement();
				stateMachine.SetState((int)AttackStates.DoCombo);
			}
        }

		// A CancelCombo event ends the combo, and the next state is Rest.
		if (endCombo)
		{
			GoToNextState();
		}
    }

    private void Rest_Enter()
    {
        ResetCombo();
        IsAttacking = false;
        IsListeningToAttack = false;
        LastAttackWasComplete = true;
		attackRecastTimer = 0;
    }
	
	public float RestTargetTimer
	{
		get
		{
			// SPD is clamped to the range -3000 to 3000, so the wait stays between 0 and 6
			// seconds: SPD 0 gives 3 s, 1000 gives 2 s and 3000 gives 0 s.
			float SPDValue = Mathf.Clamp( (float)characteristicsController.SPD , -3000, 3000);
			return 3 - (SPDValue / 1000);
		}
	}
    private void Rest_Update()
    {
        // Outside battle the timer stands still, so the actor stays in Rest until battle resumes.
        if (SimpleSingleton<BattlePhaseManager>.GetInstance.IsInBattle)
        {
            attackRecastTimer += Time.deltaTime;

            if (attackRecastTimer >= RestTargetTimer)
            {
                ResetState(true);
                attackRecastTimer = 0;
            }
        }
    }

	public void StopComboProcess(AnimationEvent animEvent)
	{
		if (shouldExecuteAnimEvent(animEvent))
		{
			endCombo= true;
		}
	}

	public void AllowMoveCancel(AnimationEvent animEvent)
	{
		if (shouldExecuteAnimEvent(animEvent))
		{
			allowMoveCancel = true;
		}
	}

    public void AllowComboCancel(AnimationEvent animEvent)
    {
        if (shouldExecuteAnimEvent(animEvent))
        {
            LastAttackWasComplete = true;
            IsListeningToAttack = true;
        }
    }

	/// <summary>
	/// Filters animator events so that each one acts only on the combo step that is active while
	/// waiting for events.
	/// </summary>
	private bool shouldExecuteAnimEvent(AnimationEvent animEvent)
	{
		// si l'event vient d'un autre animator, on execute
		if (!animEvent.isFiredByAnimator)
		{
			return true;
		}

		// si c'est un full hash operation terminé plus tôt, on ignore
		if (isLastAnimEventHashConsumed)
		{
			if (animEvent.animatorStateInfo.fullPathHash == lastAnimEventHash)
			{
				return false;
			}
		}

		if (GetState() != AttackStates.WaitForEvents)
		{
			return false;
		}

		// During a transition on layer 0, events from the outgoing state are rejected and only
		// those from the incoming state are accepted.
		bool isInTransition = animationController.Animator.IsInTransition(0);
		bool isTransitioningTogetHere = animationController.Animator.GetNextAnimatorStateInfo(0).shortNameHash == animEvent.animatorStateInfo.shortNameHash;

		// si on est pas en transition ou si l'animator transitionne vers le state courrant, on évalue l'event.
		if (!isInTransition || isTransitioningTogetHere)
		{
			// Accepting an event records its state and clears the stale flag, so later events from
			// the same state still pass.
			lastAnimEventHash = animEvent.animatorStateInfo.fullPathHash;
			isLastAnimEventHashConsumed = false;
			return true;
		}

		return false;
	}

    public void ExecuteAttackEffect(AnimationEvent animEvent)
    {
        if (shouldExecuteAnimEvent(animEvent))
        {
			// A special attack runs the skill on the actor's UnitSkillController instead of a
			// combo attack.
			if (AskedForSpecialAttack)
			{
				UnitSkillController skillCtrl = this.gameObject.GetComponent<UnitSkillController>();
				skillCtrl.ExecuteSkill();

			}
			else
			{
				List<AAttack> myattackList = AskedForSpecialAttack ? SpecialAttacks : Attacks;

				if (CurrentComboIndex >= 0 && myattackList != null && CurrentComboIndex < myattackList.Count && myattackList[CurrentComboIndex] != null)
				{
					StartCoroutine(LaunchAttack_IE(myattackList, animEvent));
				}
			}
        }
    }

	private IEnumerator LaunchAttack_IE(List<AAttack> attackList, AnimationEvent animEvent)
	{
		// The combo index and the target are captured first, so a combo step that moves on during
		// the waits does not change which attack fires.
		int currentCombo = CurrentComboIndex;

		EntityController target = currentTarget;
		// With AttackCount 3 the attack fires at about 0, 0.1 and 0.2 seconds after the event; a
		// null target skips that hit without ending the loop.
		for (int i = 0; i < entityController.AttackCount; ++i)
		{
			if (i > 0)
			{
				yield return new WaitForSeconds(0.1f);

				if (RequestNewTarget != null)
					target = RequestNewTarget();
			}

			if (target != null)
				attackList[currentCombo].LaunchAttack(entityController, target, (EntityModelInfos.AttackOriginType)animEvent.intParameter);
		}
	}

    public void ResetCombo()
    {
        UnlockMovement();
        IsAttacking = false;
        LastAttackWasComplete = false;
        AskedForNextCombo = false;
        // -1 means no step, so a following DoCombo() asks for step 0.
        CurrentComboIndex = -1;
        NextComboIndex = -1;

        animationController.ResetAttackAnim();
    }

	private IEnumerator ResetAttackAnim_IE()
	{
		yield return 0;

		animationController.ResetAttackAnim();
	}

    public void ExecuteCombo(int comboIndex, EntityController target)
    {
        CurrentComboIndex = comboIndex;

        currentTarget = target;

        LockMovement();

        AskedForNextCombo = false;
        IsListeningToAttack = false;

		if (AskedForSpecialAttack)
		{
			animationController.PlaySpecialAttackAnim(CurrentComboIndex);
		}
		else
		{
			animationController.PlayAttackAnim(CurrentComboIndex);

			// The attack voice plays only on the first step of a normal combo.
			if (0 == CurrentComboIndex && null != entityController && null != entityController.ActorData) {
				Helper.VoiceHelper.PlayVoice (Helper.VoiceHelper.VoiceIds.BATTLE_ATTACK, entityController.ActorData);
			}
		}
    }


    private IEnumerator LerpForward_IE()
    {
        float timer = ForwardLerpTime;
        while (timer > 0)
        {
            timer -= Time.deltaTime;

            Vector3 newForward = Vector3.Lerp(localTransform.forward, ForwardTarget, Time.deltaTime * 6.0f);
            localTransform.forward = newForward;
            yield return 0;
        }

        localTransform.forward = ForwardTarget;
    }

    private void ContinueCombo()
    {
        CurrentComboIndex = NextComboIndex;
        NextComboIndex = 0;

        EntityController target = currentTarget;

        ExecuteCombo(CurrentComboIndex, target);
    }

    public void DoCombo(EntityController target, int comboIndex)
    {
        if (!CanAttack())
        {
            return;
        }

        // CurrentComboIndex is compared with ComboCount here; the tighter limit of ComboCount - 1
        // is applied in WaitForEvents_Update.
        if (CurrentComboIndex < ComboCount)
        {
            NextComboIndex = comboIndex;
            currentTarget = target;

            AskedForNextCombo = true;
            AskedForSpecialAttack = false;
            IsAttacking = true;
            // In None the lock is taken at once; in later states DoCombo_Enter or
            // WaitForEvents_Update takes it when the request is consumed.
            if (GetState() == AttackStates.None)
            {
                LockMovement();
            }
        }
    }

	public void DoSpecialAttack(EntityController target, int comboIndex)
	{
		// Any running combo is cancelled and the machine returned to None before the request is
		// checked.
		CancelAttack(true);

		if (!CanAttack())
		{
			return;
		}

		if (CurrentComboIndex < ComboCount)
		{

			NextComboIndex = comboIndex;
			currentTarget = target;

			AskedForNextCombo = true;
			AskedForSpecialAttack = true;
			IsAttacking = true;
			if (GetState() == AttackStates.None)
			{
				LockMovement();
			}
		}
	}

    public void DoCombo(EntityController target)
    {
        // The next step is one past the current one, so after a reset (-1) the combo starts at 0.
        DoCombo(target, CurrentComboIndex + 1);
    }

	public void DoSpecialAttack(EntityController target)
    {
		DoSpecialAttack(target, CurrentComboIndex + 1);
    }

    public void DoCombo()
    {
        DoCombo(null);
    }

	public void DoSpecialAttack()
	{
		DoSpecialAttack(null);
	}

    protected void LockMovement()
    {
        // The flag keeps lock and unlock paired: this component locks the input controller once
        // and unlocks it only if it was the one that locked it.
        if (!HasLockedMovement)
        {
			if (inputController != null)
			{
				inputController.LockMovement();
			}
            HasLockedMovement = true;
        }
    }

    protected void UnlockMovement()
    {
        if (HasLockedMovement)
        {
			if (inputController != null)
			{
				inputController.UnlockMovement();
			}
            HasLockedMovement = false;
        }
    }

    public virtual bool CanAttack()
    {
        if (!SimpleSingleton<BattlePhaseManager>.GetInstance.IsInBattle)
        {
            return false;
        }

        // Requests are refused until the current step reaches its combo-cancel point.
        if (!IsListeningToAttack)
        {
            return false;
        }

		if (inputController != null && inputController.IsActionLocked)
        {
            return false;
        }

        return true;
    }

    protected bool CanLaunchAttackProcess()
    {
        if (inputController.IsActionLocked)
        {
            return false;
        }

        if (inputController == null || !inputController.IsMovementLocked)
        {
            return true;
        }

		// Movement locked by this controller itself does not block the attack.
		if (inputController.IsMovementLocked && HasLockedMovement)
		{
			return true;
		}

        return false;
    }

    /// <summary>
    /// true returns to None so attacks are accepted at once; false enters Rest and its recovery
    /// wait.
    /// </summary>
    public void CancelAttack(bool resetRest)
    {
        ResetCombo();
        ResetState(resetRest);
    }

	public void CancelAttack()
	{
		CancelAttack(false);
	}

}
