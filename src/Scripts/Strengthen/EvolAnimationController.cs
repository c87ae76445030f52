/*
 * Plays the evolution variant of the combine Spine animation. It loads the same asset path as
 * CombineAnimationController, attaches the materials and the result, and plays an Evolution_N clip
 * where N is the material count clamped to 1..5. It follows the same run rules, with IsPlayingAnim
 * blocking overlap and CanPlayNextAnim turning true near the clip's end, but it counts no
 * level-ups.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class EvolAnimationController : ASpineAnimationController
{
    private const string CombineAnimPath = "SpineAnims/Combine/Combine";


    protected override string SpineAnimPath
    {
        get { return CombineAnimPath; }
    }


    protected override void OnLoadAnim()
    {
        base.OnLoadAnim();
    }


    public Coroutine LaunchAnimation(List<Models.PlayerCharacterModel> materials, Models.PlayerCharacterModel result)
    {
        // While an animation is running it starts nothing and returns null.
        if (!IsPlayingAnim)
        {
            return StartCoroutine(LaunchAnimation_IE(materials, result));
        }

        return null;
    }

    private IEnumerator LaunchAnimation_IE(List<Models.PlayerCharacterModel> materials, Models.PlayerCharacterModel result)
    {
        IsPlayingAnim = true;
        CanPlayNextAnim = false;

        LoadAnim();

        if (SpineAnimInfos != null && SpineAnimator != null)
        {
            // Attaches only as many materials as there are attach points.
            for (int i = 0; i < materials.Count && i < SpineAnimInfos.MaterialAttacher.Count; i++)
            {
                AttachCharacter(SpineAnimInfos.MaterialAttacher[i], materials[i], true);
                AttachFrameCharacter(SpineAnimInfos.MaterialFrameAttacher[i], materials[i]);
                AttachBGCharacter(SpineAnimInfos.MaterialBGAttacher[i], materials[i]);
            }

            AttachCharacter(SpineAnimInfos.ResultAttacher, result, false);
            SpineAnimInfos.LevelUpAnim.gameObject.SetActive(false);

            AnimObj.SetActive(true);

            // Example: 2 materials give Evolution_2, and none gives Evolution_1.
            string animName = string.Format("Evolution_{0}", Mathf.Clamp(materials.Count, 1, 5));

            SpineAnimator.Play(animName);

            yield return new WaitForSeconds(0.2f);

            // Waits until the first animator layer has played 99% of the clip.
            while (SpineAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.99f) { yield return 0; }

            CanPlayNextAnim = true;

            yield return 0;
            yield return 0;

            AnimObj.SetActive(false);
        }

        IsPlayingAnim = false;
    }
}
