/*
 * Drives an actor's Animator once the model loader supplies it: parameter names are hashed, events
 * from the model's AnimationEventDispatcher are raised again as this component's own events, and
 * root-motion offsets are passed to the move controller. Each LateUpdate measures horizontal
 * displacement since the last sample and writes a smoothed speed into the MoveSpeed float.
 * Gameplay code calls the Set, Play and Charge methods to set triggers, bools and integers, and
 * each does nothing while no Animator exists. Stun start and end from the characteristics
 * controller switch the stun state on and off.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(ActorController))]
public class ActorAnimationController : MonoBehaviour
{
	/// <summary>
	/// Multiplies deltaTime to give the Lerp fraction for move-speed smoothing: at 60 fps that is
	/// about 0.167 per frame, and at 10 fps or slower the fraction reaches 1, so the raw measured
	/// speed is used.
	/// </summary>
	private const float MoveSpeedLerpFactor = 10;
    /// <summary>
    /// These events repeat the dispatcher's animation events, so listeners such as the attack
    /// controller can subscribe in Awake, before the model and its Animator exist.
    /// </summary>
    public event Action<AnimationEvent> OnAllowMoveCancel;
    public event Action<AnimationEvent> OnAllowComboCancel;
	public event Action<AnimationEvent> OnCancelCombo;
	public event Action<AnimationEvent> OnExecuteAttackEffect;
	public event Action<AnimationEvent> OnStartDodge;
	public event Action<AnimationEvent> OnEndDodge;
	public event Action<AnimationEvent> OnChargeLvlUp;

	private const string Param_MoveSpeed = "MoveSpeed";
	private const string Param_Death = "Death";
	private const string Param_AttackCombo = "AttackCombo";
	private const string Param_Continue = "Continue";
	private const string Param_Stun = "Stun";
	private const string Param_Dodge = "Dodge";
	private const string Param_DodgeBack = "DodgeBack";
	private const string Param_Charge = "Charge";
	private const string Param_ChargeSuccess = "ChargeSuccess";
	private const string Param_ChargeCancel = "ChargeCancel";
	private const string Param_LowHPBlend = "LowHPBlend";
	private const string Param_BackToIdle = "BackToIdle";

	public Animator Animator { get; private set; }
	public AnimatorRootMove AnimatorRootMove { get; private set; }

	/// <summary>
	/// While false, LateUpdate leaves MoveSpeed and lastPos untouched, so lastPos goes stale;
	/// calling ResetPositionHistory before setting it back keeps the first new sample from counting
	/// the whole distance moved in the meantime.
	/// </summary>
	[HideInInspector] public bool UpdateMoveSpeed = true;

	protected Transform localTransform;
	protected Vector3 lastPos = Vector3.zero;

	/// <summary>
	/// Each hash stays 0 until OnModelLoaded computes it; every method that uses a hash first
	/// checks that Animator is set.
	/// </summary>
	private int ParamHash_MoveSpeed = 0;
	private int ParamHash_Death = 0;
	private int ParamHash_AttackCombo = 0;
	private int ParamHash_Continue = 0;
	private int ParamHash_Stun = 0;
	private int ParamHash_Dodge = 0;
	private int ParamHash_DodgeBack = 0;
	private int ParamHash_Charge = 0;
	private int ParamHash_ChargeSuccess = 0;
	private int ParamHash_ChargeCancel = 0;
	private int ParamHash_BackToIdle = 0;

	private ActorController actorController;
	/// <summary>
	/// Remembers the last value written to LowHPBlend, so UseLowHPAnim writes the parameter only
	/// when the requested state changes.
	/// </summary>
	private bool isLowHPBlendSet = false;

	private float LastMoveSpeed = 0f;

	/// <summary>
	/// True while a ResetDamageTrigger coroutine is pending, so repeated hits do not stack several
	/// reset coroutines.
	/// </summary>
	private bool IdleTrigger = false;

	protected virtual void Awake()
	{
		actorController = GetComponent<ActorController>();
		localTransform = transform;
		// Starting lastPos at the spawn position keeps the first speed sample from measuring the
		// distance from the world origin.
		lastPos = localTransform.position;
	}

	protected virtual void Start()
	{
		// Subscribing first and then checking IsModelLoaded covers both orders: a model that loads
		// later raises the event, and a model already loaded is handled at once.
		actorController.ModelLoader.OnModelLoaded += OnModelLoaded;
		if (actorController.ModelLoader.IsModelLoaded)
		{
			OnModelLoaded(actorController.ModelLoader.ModelInfos);
		}

		actorController.CharacteristicsController.OnReceiveStun += OnStartStun;
		actorController.CharacteristicsController.OnEndStun += OnEndStun;
	}

	protected virtual void OnModelLoaded(EntityModelInfos modelInfos)
	{
		Animator = modelInfos.Animator;

		// With no Animator the component disables itself, which stops LateUpdate; the public
		// methods still check Animator for null on their own.
		if (Animator == null)
		{
			enabled = false;
			return;
		}

		ParamHash_MoveSpeed = Animator.StringToHash(Param_MoveSpeed);
		ParamHash_Death = Animator.StringToHash(Param_Death);
		ParamHash_AttackCombo = Animator.StringToHash(Param_AttackCombo);
		ParamHash_Continue = Animator.StringToHash(Param_Continue);
		ParamHash_Stun = Animator.StringToHash(Param_Stun);
		ParamHash_Dodge = Animator.StringToHash(Param_Dodge);
		ParamHash_DodgeBack = Animator.StringToHash(Param_DodgeBack);
		ParamHash_Charge = Animator.StringToHash(Param_Charge);
		ParamHash_ChargeSuccess = Animator.StringToHash(Param_ChargeSuccess);
		ParamHash_ChargeCancel = Animator.StringToHash(Param_ChargeCancel);
		ParamHash_BackToIdle = Animator.StringToHash(Param_BackToIdle);

		// Both helpers are looked up on the Animator's own GameObject; when one is missing, its
		// events or its root motion are simply not connected.
		AnimationEventDispatcher animDispatch = Animator.GetComponent<AnimationEventDispatcher>();
		if (animDispatch != null)
		{
			animDispatch.OnAllowComboCancel += AllowComboCancel;
			animDispatch.OnAllowMoveCancel += AllowMoveCancel;
			animDispatch.OnCancelCombo += CancelCombo;
			animDispatch.OnExecuteAttackEffect += ExecuteAttackEffect;
			animDispatch.OnStartDodge += StartDodge;
			animDispatch.OnEndDodge += EndDodge;
            animDispatch.OnChargeLvlUp += ChargeLvlUp;
        }

		AnimatorRootMove = Animator.GetComponent<AnimatorRootMove>();
		if (AnimatorRootMove != null)
		{
			AnimatorRootMove.OnAnimatorMoveEvent += OnAnimatorMove;
		}
	}

	private void OnAnimatorMove()
	{
		if (AnimatorRootMove != null && actorController.MoveController != null)
		{
			// Root-motion offsets go through the move controller instead of being applied to the
			// transform directly.
			actorController.MoveController.MoveByOffset(AnimatorRootMove.OffsetPosition);
		}
	}

	public void ResetPositionHistory()
	{
		// Call this after teleporting the actor, so the jump is not read as movement on the next
		// frame.
		lastPos = localTransform.position;
	}

	private void updateMoveSpeed()
	{
		if (!UpdateMoveSpeed )
		{
			return;
		}

		// Height is zeroed so vertical motion does not count; only the length of the vector is
		// used, so its direction does not matter.
		Vector3 currentMove = lastPos - localTransform.position;
		currentMove.y = 0;

		// Frames with zero or near-zero time are skipped before the division, leaving lastPos and
		// LastMoveSpeed as they are for the next frame.
		if (Time.deltaTime <= 1.4e-44f)
		{
			return;
		}

		float speed = currentMove.magnitude / Time.deltaTime;

		speed = float.IsNaN(speed) ? 0 : speed;

		// Exponential smoothing: with LastMoveSpeed 0, a measured 6 units/s and deltaTime 1/60, t
		// is about 0.167 and the speed written is 1; the next frame continues from 1.
		speed = Mathf.Lerp(LastMoveSpeed, speed, Time.deltaTime * MoveSpeedLerpFactor);
		speed = float.IsNaN(speed) ? 0 : speed;
		Animator.SetFloat(ParamHash_MoveSpeed, speed);

		LastMoveSpeed = speed;
		lastPos = localTransform.position;
	}

	private void LateUpdate()
	{
		// Speed is sampled only once the world loader reports ready.
		if (Animator != null && WorldLoader.GetInstance.IsReady)
		{
			updateMoveSpeed();
		}

	}

	public void SetDead()
	{
		if (Animator != null)
		{
			Animator.SetTrigger(ParamHash_Death);
		}
	}

	public void SetDamage()
	{
		if (Animator != null)
		{
			Animator.SetTrigger("IdleDamage");
			// The trigger is set on every hit, but only one reset coroutine runs at a time, so a
			// hit that lands while a reset is pending is cleared by that same reset.
			if (!IdleTrigger) {
				StartCoroutine (ResetDamageTrigger ());
			}
		}

		if (null != actorController && null != actorController.ActorData) {
			Helper.VoiceHelper.PlayVoice (Helper.VoiceHelper.VoiceIds.BATTLE_DAMAGE, actorController.ActorData);
		}
	}

	private System.Collections.IEnumerator ResetDamageTrigger()
	{
		IdleTrigger = true;
		yield return StartCoroutine(ResetTrigger_IE("IdleDamage"));
		IdleTrigger = false;
	}

	private System.Collections.IEnumerator ResetTrigger_IE(string trigger)
	{
		// Waits 0.2 seconds plus one frame, then clears the trigger, so an IdleDamage trigger the
		// animator never consumed does not fire later.
		yield return new WaitForSeconds(0.2f);
		yield return 0;
		Animator.ResetTrigger(trigger);
	}
	

	public void SetKnockback(bool knockback)
	{
		if (Animator != null)
		{
			// The Stun bool holds the stunned state, while StunTrigger is set only on entry;
			// ending a stun just clears the bool.
			Animator.SetBool(ParamHash_Stun, knockback);
			if (knockback)
			{
				Animator.SetTrigger("StunTrigger");
			}
		}
	}

	public void OnStartStun()
	{
		SetKnockback(true);
	}

	public void OnEndStun()
	{
		SetKnockback(false);
	}

	public void ResetAttackAnim()
	{
		// -1 is the no-attack combo index, the same value ResetCombo in the attack controller
		// gives CurrentComboIndex.
		PlayAttackAnim(-1);
		PlaySpecialAttackAnim(-1);
	}

	public void ResetToIdle()
	{
		ResetAttackAnim();
		if(Animator != null)
		{
			Animator.SetTrigger(ParamHash_BackToIdle);
		}
	}

	public virtual void PlayAttackAnim(int comboStep)
	{
		if (Animator != null)
		{
			// comboStep is the combo index chosen by the attack controller: 0 for the first hit,
			// one more for each later step, and -1 to clear.
			Animator.SetInteger(ParamHash_AttackCombo, comboStep);
		}
	}

	public virtual void PlaySpecialAttackAnim(int comboStep)
	{
		if (Animator != null)
		{
			Animator.SetInteger("SpecialAttackCombo", comboStep);
		}
	}

	public void PlayDodgeAnim(bool dodgeFront)
	{
		if (Animator != null)
		{
			if (dodgeFront)
			{
				Animator.SetTrigger(ParamHash_Dodge);
			}
			else
			{
				Animator.SetTrigger(ParamHash_DodgeBack);
			}
		}
	}


	public void StartCharge()
	{
		if (Animator != null)
		{
			Animator.SetTrigger(ParamHash_Charge);
		}
	}

	public void CancelCharge()
	{
		if (Animator != null)
		{
			Animator.SetTrigger(ParamHash_ChargeCancel);
		}
	}


	public void ExecuteCharge()
	{
		if (Animator != null)
		{
			Animator.SetTrigger(ParamHash_ChargeSuccess);
		}
	}

	public void ExecuteContinue()
	{
		if (Animator != null)
		{
			Animator.SetTrigger(ParamHash_Continue);
		}
	}

	public void UseLowHPAnim(bool uselowHPAnim)
	{
		if (uselowHPAnim)
		{
			if (!isLowHPBlendSet)
			{
				if (Animator != null)
				{
					// Uses the string overload because no hash is cached for this parameter; the
					// flag is updated even when there is no Animator.
					Animator.SetFloat(Param_LowHPBlend, 1);
				}
				isLowHPBlendSet = true;
			}
		}
		else 
		{
			if (isLowHPBlendSet)
			{
				if (Animator != null)
				{
					Animator.SetFloat(Param_LowHPBlend, 0);
				}
				isLowHPBlendSet = false;
			}

		}
	}

	private void AllowMoveCancel(AnimationEvent animEvent)
    {
		fireEvent(OnAllowMoveCancel, animEvent);
    }

    private void AllowComboCancel(AnimationEvent animEvent)
    {
		fireEvent(OnAllowComboCancel, animEvent);
    }

    private void CancelCombo(AnimationEvent animEvent)
    {
		fireEvent(OnCancelCombo, animEvent);
    }

    private void ExecuteAttackEffect(AnimationEvent animEvent)
    {
		fireEvent(OnExecuteAttackEffect, animEvent);
    }

	private void StartDodge(AnimationEvent animEvent)
	{
		fireEvent(OnStartDodge, animEvent);
    }

	private void EndDodge(AnimationEvent animEvent)
	{
		fireEvent(OnEndDodge, animEvent);
	}

    private void ChargeLvlUp(AnimationEvent animEvent)
    {
        fireEvent(OnChargeLvlUp, animEvent);
    }

    /// <summary>
    /// The null check covers events that have no subscribers; handlers run at once, in the order
    /// they subscribed.
    /// </summary>
    protected void fireEvent(Action<AnimationEvent> eventToFire, AnimationEvent animEvent)
    {
		if (eventToFire != null)
		{
			eventToFire(animEvent);
		}
    }
}
