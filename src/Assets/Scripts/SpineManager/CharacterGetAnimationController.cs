/*
 * Plays the character-get Spine animation that matches a character's rarity and puts the
 * character's bust sprite in the result slot. The coroutine ends only after the animation reaches
 * its idle state and the player taps.
 */
using System.Collections;
using Models;
using UnityEngine;

public class CharacterGetAnimationController : ASpineAnimationController
{
	const  string IdleAnim = "CharaGet_Idle";
	const string Trigger_Tap = "Tapped";
	const string Trigger_Skip = "Skipped";	
	const string CharacterGetAnimPath = "SpineAnims/CharacterGet/CharacterGet";
	
	protected override string SpineAnimPath
	{
		get { return CharacterGetAnimPath; }
	}
	
	protected override void OnLoadAnim ()
	{
		base.OnLoadAnim ();
		
		AnimObj.gameObject.layer = this.gameObject.layer;
	}
	
	/// <summary>
	/// Any rarity not listed falls back to the Normal animation.
	/// </summary>
	private string GetAnimNameFromRarity(PlayerCharacterModel.Rarities rarity)
	{
		switch(rarity)
		{
			case PlayerCharacterModel.Rarities.Normal:
				return "CharaGet_N";
			case PlayerCharacterModel.Rarities.NormalPlus:
				return "CharaGet_N+";
			case PlayerCharacterModel.Rarities.Rare:
				return "CharaGet_R";
			case PlayerCharacterModel.Rarities.RarePlus:
				return "CharaGet_R+";
			case PlayerCharacterModel.Rarities.SuperRare:
				return "CharaGet_SR";
			case PlayerCharacterModel.Rarities.SuperRarePlus:
				return "CharaGet_SR+";
		}
		return "CharaGet_N";
	}
	
	public Coroutine LaunchAnimation(PlayerCharacterModel characterModel)
	{
		// Returns null and does nothing while this controller is already playing.
		if(!IsPlayingAnim)
		{
			return StartCoroutine(Anim_IE(characterModel));
		}
		return null;
	}
	
	private IEnumerator Anim_IE(PlayerCharacterModel characterModel)
	{
		IsPlayingAnim = true;
		
		LoadAnim();
		
		if(AnimObj != null)
		{
			// Kept 500 units to the right for the first frame while the skeleton resets and the
			// new animation starts. It moves back into place once the sprite is attached.
			AnimObj.transform.localPosition = Vector3.right * 500;
			SpineAnimInfos.ResultAttacher.Clear();
			
			SpineAnimator.GetComponent<SkeletonRenderer>().Reset();
			
			string animName = GetAnimNameFromRarity(characterModel.Rarity);
			
			AnimObj.gameObject.SetActive(true);
			SpineAnimator.Play(animName);
			
			yield return 0;
			AttachCharacter(SpineAnimInfos.ResultAttacher, characterModel, false);
			AnimObj.transform.localPosition = Vector3.zero;
			
			// The tap wait starts only once the Animator is in the idle state, plus one more
			// frame.
			while(!SpineAnimator.GetCurrentAnimatorStateInfo(0).IsName(IdleAnim))
			{
				yield return 0;
			}
			yield return 0;
			yield return WaitForTap();
			AnimObj.gameObject.SetActive(false);
		}
		
		IsPlayingAnim = false;
		yield break;
	}
}
