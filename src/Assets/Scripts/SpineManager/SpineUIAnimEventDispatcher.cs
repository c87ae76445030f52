/*
 * Forwards Unity animation events, which call these private methods by name, to C# events; an
 * event with no subscribers is dropped.
 */
using UnityEngine;

public class SpineUIAnimEventDispatcher : MonoBehaviour 
{
	
	public event System.Action<AnimationEvent> OnCapsuleReceived;
	public event System.Action<AnimationEvent> OnSkillLevelUp;
	/// <summary>
	/// ASpineAnimationController subscribes here to play sound effects.
	/// </summary>
	public event System.Action<AnimationEvent> OnPlaySE;
	
	private void podGet(AnimationEvent animEvent)
	{
		fireEvent(OnCapsuleReceived, animEvent);
	}
	
	private void Skill_LevelUp(AnimationEvent animEvent)
	{
		fireEvent(OnSkillLevelUp, animEvent);
	}

	private void Play_SE(AnimationEvent animEvent)
	{
		fireEvent(OnPlaySE, animEvent);
	}
	
	private void fireEvent(System.Action<AnimationEvent> eventToFire, AnimationEvent animEvent)
	{
		if(eventToFire != null)
		{
			eventToFire(animEvent);
		}
	}
}
