/*
 * Plays one of three combine-success Spine animations and hides the clone once the current state
 * is nearly done, with input locked meanwhile through the base class.
 */
using System.Collections;
using Models;
using UnityEngine;

public class CombineResultAnimationController : ASpineAnimationController
{
	public enum CombineResultTypes
	{
		Normal = 1,
		Super = 2,
		Ultra = 3,
	}
	
	public const string CombineResultAnimPath = "SpineAnims/Combine/CombineSuccess";
	
	protected override string SpineAnimPath
	{
		get { return CombineResultAnimPath; }
	}
	
	private string GetAnimName(CombineResultTypes result)
	{
		switch(result)
		{
		case CombineResultTypes.Normal:
			return "Success_Normal";
		case CombineResultTypes.Super:
			return "Success_Super";
		case CombineResultTypes.Ultra:
			return "Success_Ultra";
		}
		// Values outside the enum fall back to the Normal animation.
		return "Success_Normal";
	}
	
	public Coroutine LaunchAnimation(CombineResultTypes resultType)
	{
		if(!IsPlayingAnim)
		{
			return StartCoroutine(Anim_IE(resultType));
		}
		return null;
	}
	
	private IEnumerator Anim_IE(CombineResultTypes resultType)
	{
		IsPlayingAnim = true;
		
		LoadAnim();
		
		if(AnimObj != null)
		{
			// Kept off to the side for the first frame while the new animation starts.
			AnimObj.transform.localPosition = Vector3.right * 500;
			
			SpineAnimator.GetComponent<SkeletonRenderer>().Reset();
			
			string animName = GetAnimName(resultType);
			
			AnimObj.gameObject.SetActive(true);
			SpineAnimator.Play(animName);
			
			yield return 0;
			
			AnimObj.transform.localPosition = Vector3.zero;
			
			// normalizedTime counts plays of the clip, so 0.99 means the first play is 99%
			// through.
			while(!(SpineAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.99f))
			{
				yield return 0;
			}
			AnimObj.gameObject.SetActive(false);
		}
		
		IsPlayingAnim = false;
		yield break;
	}
}
