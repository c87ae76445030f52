/*
 * Receives animation events, which Unity delivers by calling a method with the event's name on
 * components of the animated object, and re-raises each one as a C# event so other scripts can
 * subscribe. Some receivers only forward to another receiver, so a clip can use either name.
 */
using UnityEngine;

public class AnimationEventDispatcher : MonoBehaviour 
{
	public event System.Action<AnimationEvent> OnAllowMoveCancel;
	public event System.Action<AnimationEvent> OnAllowComboCancel;

	public event System.Action<AnimationEvent> OnCancelCombo;
	public event System.Action<AnimationEvent> OnExecuteAttackEffect;

	public event System.Action<AnimationEvent> OnStartDodge;
	public event System.Action<AnimationEvent> OnEndDodge;

	public event System.Action<AnimationEvent> OnChargeLvlUp;

	void AllowMoveCancel(AnimationEvent animEvent)	{ fireEvent(OnAllowMoveCancel, animEvent); }
	void AllowComboCancel(AnimationEvent animEvent)	{ fireEvent(OnAllowComboCancel, animEvent);}

	void StopAttack(AnimationEvent animEvent)		{ fireEvent(OnCancelCombo, animEvent);}
	void ExecuteAttackEffect(AnimationEvent animEvent)	{ fireEvent(OnExecuteAttackEffect, animEvent); }
	// For animation clip editing ease. LaunchAttack is an alias of ExecuteAttackEffect.
	void LaunchAttack(AnimationEvent animEvent)		{ ExecuteAttackEffect(animEvent); }

	void StartDodge(AnimationEvent animEvent)		{ fireEvent(OnStartDodge, animEvent); }
	void EndDodge(AnimationEvent animEvent)			{ fireEvent(OnEndDodge, animEvent); }
	void StopDodge(AnimationEvent animEvent)		{ EndDodge(animEvent);}

	void	ChargeLvlUp(AnimationEvent animEvent)	{ fireEvent(OnChargeLvlUp, animEvent); }
	void	ChargeUp(AnimationEvent animEvent)		{ ChargeLvlUp(animEvent); }

	/// <summary>
	/// Invokes the event only when it has at least one subscriber; an event with no handlers is
	/// null, and calling it would throw.
	/// </summary>
	void	fireEvent(System.Action<AnimationEvent> eventToFire, AnimationEvent animEvent)
	{
		if(eventToFire != null)
			eventToFire(animEvent);
	}
}
