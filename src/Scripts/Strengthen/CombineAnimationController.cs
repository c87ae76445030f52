/*
 * Plays the Spine combine animation for a finished strengthen. The material characters and the
 * result are attached to the animation's slots, and the clip matching the material count is
 * played. A level-up effect plays on each skill-level-up event while the caller's level-up count
 * lasts. CanPlayNextAnim turns true near the end of the clip so a waiting caller can start the
 * next animation, and IsPlayingAnim blocks overlapping runs.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class CombineAnimationController : ASpineAnimationController
{
    private const string CombineAnimPath = "SpineAnims/Combine/Combine";

    
    /// <summary>
    /// Level-up effects still to show; set from levelUpCount on each run and decremented by every
    /// OnSkillLevelUp event.
    /// </summary>
    private int RemainingLevelUpCount = 0;

    protected override string SpineAnimPath
    {
        get { return CombineAnimPath; }
    }


    protected override void OnLoadAnim()
    {
        base.OnLoadAnim();

        // Without a dispatcher, no level-up effect can play.
        if (SpineEventDispatcher != null)
        {
            SpineEventDispatcher.OnSkillLevelUp += OnSkillLevelUp;
        }
    }


    public Coroutine LaunchAnimation(List<Models.PlayerCharacterModel> materials, Models.PlayerCharacterModel result, int levelUpCount)
    {
        // While a run is in progress it starts nothing and returns null, so callers must handle a
        // null Coroutine.
        if (!IsPlayingAnim)
        {
            return StartCoroutine(LaunchAnimation_IE(materials, result, levelUpCount));
        }

        return null;
    }

    private IEnumerator LaunchAnimation_IE(List<Models.PlayerCharacterModel> materials, Models.PlayerCharacterModel result, int levelUpCount)
    {
        IsPlayingAnim = true;
        CanPlayNextAnim = false;

        LoadAnim();

        if (SpineAnimInfos != null && SpineAnimator != null)
        {
            RemainingLevelUpCount = levelUpCount;


            // Stops at whichever is shorter, the materials or the attach points, so extra
            // materials are not shown.
            for (int i = 0; i < materials.Count && i < SpineAnimInfos.MaterialAttacher.Count; i++)
            {
                AttachCharacter(SpineAnimInfos.MaterialAttacher[i], materials[i], true);
                AttachFrameCharacter(SpineAnimInfos.MaterialFrameAttacher[i], materials[i]);
                AttachBGCharacter(SpineAnimInfos.MaterialBGAttacher[i], materials[i]);
            }

            AttachCharacter(SpineAnimInfos.ResultAttacher, result, false);
            SpineAnimInfos.LevelUpAnim.gameObject.SetActive(false);


            AnimObj.SetActive(true);

            // The material count is clamped to 1..5: 0 materials gives Combine_1, and 7 gives
            // Combine_5.
            string animName = string.Format("Combine_{0}", Mathf.Clamp(materials.Count, 1, 5));

            SpineAnimator.Play(animName);

            Helper.VoiceHelper.VoiceIds voiceId = Helper.VoiceHelper.VoiceIds.STRENGTH_DONE;
            Helper.VoiceHelper.PlayVoice(voiceId, result);

            // The short wait lets the animator enter the new state before its normalizedTime is
            // polled.
            yield return new WaitForSeconds(0.2f);

            while (SpineAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.99f) { yield return 0; }

            CanPlayNextAnim = true;

            // Two frames pass after signalling the caller before the animation object is hidden.
            yield return 0;
            yield return 0;

            AnimObj.SetActive(false);

            voiceId = Helper.VoiceHelper.VoiceIds.LEVELUP;
            Helper.VoiceHelper.PlayVoice(voiceId, result);
        }

        IsPlayingAnim = false;
    }

    private void PlayLevelUpAnim()
    {
        SpineAnimInfos.LevelUpAnim.gameObject.SetActive(true);

        SpineAnimInfos.LevelUpAnim.Play("LevelUp");
        SpineAnimInfos.LevelUpAnim.SetTrigger("LevelUp");
    }

    private void OnSkillLevelUp(AnimationEvent animEvent)
    {
        // Example: levelUpCount 2 with three events plays the effect on the first two only; the
        // counter keeps counting below zero.
        if (RemainingLevelUpCount > 0)
        {
            PlayLevelUpAnim();
        }

        RemainingLevelUpCount--;
    }
}
