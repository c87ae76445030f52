/*
 * Runs the full skill sequence for one unit. It freezes time scale and puts the caster and the
 * skill's target sides on layer 26. It enables SkillCamera, fades in an element background and
 * zooms toward the caster. It then shows the pre-skill effect and the skill cut-in before running
 * the special attack. Involved animators switch to unscaled time and waits use unscaled time or
 * frame polling, so things keep moving at time scale 0. The teardown at the end reverses each
 * step, and IsInAnim stops LaunchSkillAnim from starting a second sequence meanwhile.
 */
using UnityEngine;
using System.Collections;
using Helper;
using System.Collections.Generic;
using UnityEngine.UI;

public class SkillAnimationController : MonoBehaviour
{
    public bool IsInAnim
    {
        get;
        private set;
    }

    /// <summary>
    /// Formatted with the unit's element_id as two digits; for example, element 3 gives
    /// btlui_cut_element_03_bg.
    /// </summary>
    private const string Path_SkillBG = "Battle/SkillElements/btlui_cut_element_{0:D2}_bg";
    public AudioClip SkillSE;
    public Camera SkillCamera;
    public GameObject BGContainer;
    public RawImage BGImage;
    public UITweener BGTween;
    /// <summary>
    /// Easing curves sampled with the progress of each 0.3 s zoom; position and field of view each
    /// follow their own curve.
    /// </summary>
    public AnimationCurve POSCurve = new AnimationCurve();
    public AnimationCurve FOVCurve = new AnimationCurve();

    /// <summary>
    /// All visuals start hidden and the skill camera starts disabled; SkillAnim_IE turns them on.
    /// </summary>
    private void Awake()
    {
        BGTween.ResetToBeginning();
        BGTween.gameObject.SetActive(false);
        BGContainer.SetActive(false);
        SkillCamera.enabled = false;
    }

    /// <summary>
    /// Loads synchronously despite being a coroutine. If no texture exists for the element, BGImage
    /// keeps the texture it last had.
    /// </summary>
    private IEnumerator LoadBG_IE(UnitController skillOwner)
    {
        string path = string.Format(Path_SkillBG, skillOwner.UnitData.element_id);
        Texture tex = AssetLoader.LoadAsset<Texture>(path);
        if(tex != null)
        {
            BGImage.texture = tex;
        }
        yield break;
    }

    public Coroutine LaunchSkillAnim(UnitController skillOwner)
    {
        if (!IsInAnim)
        {
            return StartCoroutine(SkillAnim_IE(skillOwner));
        }
        return null;
    }

    /// <summary>
    /// Polls tweenFactor each frame until it reaches 1 going forward or 0 going back. The tween
    /// object is hidden only after the reverse has finished.
    /// </summary>
    private IEnumerator FadeBG(bool fadeIn)
    {
        if(fadeIn)
        {
            BGTween.gameObject.SetActive(true);
            BGTween.PlayForward();
            while (BGTween.tweenFactor < 1f)
            {
                yield return null;
            }
        }
        else
        {
            BGTween.PlayReverse();
            while(BGTween.tweenFactor > 0f)
            {
                yield return null;
            }
            BGTween.gameObject.SetActive(false);
        }
        yield break;
    }

    #region SkillAnimation
    /// <summary>
    /// Sets the layer on the whole hierarchy, because each child object has its own layer.
    /// </summary>
    private void SetLayerRecursively(GameObject obj, int newLayer)
    {
        if (null == obj)
        {
            return;
        }

        obj.layer = newLayer;

        foreach (Transform child in obj.transform)
        {
            if (null == child)
            {
                continue;
            }
            SetLayerRecursively(child.gameObject, newLayer);
        }
    }

    private void SetMasterUnitsVisible(MasterController masterTarget, bool visible)
    {
        for (int i = 0; i < masterTarget.Units.Count; i++)
        {
            UnitController unit = masterTarget.Units[i].UnitController;
            if (!unit.DeathController.IsDead)
            {
                // Dead units are skipped both when moving to layer 26 and when restoring layer 0.
                SetLayerRecursively(unit.ModelLoader.LoadedModel, visible ? 26 : 0);
            }
        }
    }

    private void SetTargetVisible(bool visible, bool targetMasterPlayer, bool targetMasterEnemy)
    {
        if(targetMasterPlayer)
        {
            SetMasterUnitsVisible(SimpleSingleton<MasterManager>.GetInstance.MasterPlayer, visible);
        }
        if(targetMasterEnemy)
        {
            SetMasterUnitsVisible(SimpleSingleton<MasterManager>.GetInstance.MasterEnemy, visible);
        }
    }

    /// <summary>
    /// When visible is true, living units' animators run on unscaled time, and each unit's attack
    /// is cancelled and its animation reset to idle. When false, only the update mode is set back
    /// to Normal.
    /// </summary>
    private void SetMasterAnimatorMode(MasterController masterTarget, bool visible)
    {
        for (int i = 0; i < masterTarget.Units.Count; i++)
        {
            if (!masterTarget.Units[i].UnitController.DeathController.IsDead)
            {
                if (masterTarget.Units[i].UnitController.AnimationController.Animator != null)
                {
                    masterTarget.Units[i].UnitController.AnimationController.Animator.updateMode = visible ? AnimatorUpdateMode.UnscaledTime : AnimatorUpdateMode.Normal;
                }

                if (visible)
                {
                    masterTarget.Units[i].ActorController.AttackController.CancelAttack(true);
                    masterTarget.Units[i].UnitController.AnimationController.ResetToIdle();
                }
            }
        }
    }

    private void SetAnimatorMode(bool visible, bool targetMasterPlayer, bool targetMasterEnemy)
    {
        if(targetMasterPlayer)
        {
            SetMasterAnimatorMode(SimpleSingleton<MasterManager>.GetInstance.MasterPlayer, visible);
        }
        if (targetMasterEnemy)
        {
            SetMasterAnimatorMode(SimpleSingleton<MasterManager>.GetInstance.MasterEnemy, visible);
        }
    }

    /// <summary>
    /// Moves the skill camera between its default local position (origin, FOV 75) and a
    /// target-derived position (FOV 45) over 0.3 s of unscaled time. When zoom is false, targetPos
    /// stays at the camera's current local position, so the zoom-out starts from where the zoom-in
    /// ended.
    /// </summary>
    private IEnumerator ZoomCamera(Transform targetTransform, bool zoom)
    {
        int defaultFOV = 75;
        int targetFOV = 45;

        Vector3 defaultPos = Vector3.zero;
        Vector3 targetPos = SkillCamera.transform.localPosition;

        if(zoom)
        {
            // Local x is the horizontal world offset from the camera to the target, and local y
            // takes the target's world z. For example, a target at (4, 0, 2) with the camera at x
            // = 1 gives (3, 2, 0).
            targetPos = Vector3.right * (targetTransform.position.x - SkillCamera.transform.position.x);
            targetPos += Vector3.up * targetTransform.position.z;
        }

        float currTimer = 0f;
        float time = 0.3f;
        while (currTimer < time)
        {
            // Unscaled delta is needed because time scale is 0 here. The last step can push
            // currTimer past time, so the curves may be sampled slightly above 1.
            currTimer += Time.unscaledDeltaTime;
            float posRatio = POSCurve.Evaluate(currTimer / time);
            SkillCamera.transform.localPosition = Vector3.Lerp(zoom ? defaultPos : targetPos, zoom ? targetPos : defaultPos, posRatio);

            float fovRatio = FOVCurve.Evaluate(currTimer / time);
            SkillCamera.fieldOfView = Mathf.Lerp(zoom ? defaultFOV : targetFOV, zoom ? targetFOV : defaultFOV, fovRatio);
            SkillCamera.Render();

            Canvas.ForceUpdateCanvases();

            yield return null;
        }

        yield break;
    }

    /// <summary>
    /// Everything set up here is undone at the end: time scale, animator modes, the colour entry,
    /// the invincible lock, layers and the camera. LaunchSkillAnim is the entry point guarded by
    /// IsInAnim.
    /// </summary>
    public IEnumerator SkillAnim_IE(UnitController unit)
    {
        IsInAnim = true;

        SoundManager.PlaySE(SkillSE);

        if (null != unit)
        {
            VoiceHelper.PlayVoice(VoiceHelper.VoiceIds.BATTLE_USE_SKILL, unit.UnitData);
        }

        yield return StartCoroutine(LoadBG_IE(unit));

        // From here on, only unscaled timers and animators in UnscaledTime mode advance.
        SimpleSingleton<TimeManager>.GetInstance.SetTimeScale(0f, 0f);
        SkillCamera.enabled = true;
        unit.AttackController.CancelAttack(true);
        // Paired with RemoveInvincibleLock in the teardown; the two calls must stay balanced.
        unit.CharacteristicsController.AddInvincibleLock();
        unit.AnimationController.Animator.updateMode = AnimatorUpdateMode.UnscaledTime;
        unit.AnimationController.ResetToIdle();
        // PushColor returns an id that the teardown passes to RemoveColor to drop this exact
        // entry.
        int colorID = unit.ColorController.PushColor(unit.ColorController.DefaultColor, ActorColorController.ColorPriorities.Skill);

        bool targetMasterPlayer = false;
        bool targetMasterEnemy = false;
        // The skill reports which sides, player and/or enemy, are shown and frozen along with the
        // caster.
        unit.SkillController.Skill.GetMasterTargets(out targetMasterPlayer, out targetMasterEnemy);

        SetLayerRecursively(unit.ModelLoader.LoadedModel, 26);
        SetTargetVisible(true, targetMasterPlayer, targetMasterEnemy);
        SetAnimatorMode(true, targetMasterPlayer, targetMasterEnemy);
        BGContainer.gameObject.SetActive(true);

        yield return StartCoroutine(FadeBG(true));
        yield return StartCoroutine(ZoomCamera(unit.LocalTransform, true));
        unit.SkillController.DoPreSkillFX();

        // Waits until the pre-skill effect deactivates its own object.
        while(unit.SkillController.PreSkillFX.gameObject.activeSelf)
        {
            yield return 0;
        }
       
        // Yields on the skill cut-in; if none is loaded for the unit, this yields null and
        // continues after one frame.
        yield return SimpleSingleton<CutInManager>.GetInstance.PlaySkillCutIn(unit);

        yield return StartCoroutine(ZoomCamera(unit.LocalTransform, false));

        // The attack starts once the camera is back at its default. It then runs for at least 2 s
        // of unscaled time and until both the attack and the skill report finished.
        unit.AttackController.DoSpecialAttack();

        float currTime = 0f;
        while (currTime < 2f)
        {
            currTime += Time.unscaledDeltaTime;
            yield return null;
        }

        while (unit.AttackController.IsAttacking || unit.SkillController.Skill.IsInExecution)
        {
            yield return null;
        }


        yield return StartCoroutine(FadeBG(false));
        BGContainer.gameObject.SetActive(false);

        SimpleSingleton<TimeManager>.GetInstance.SetTimeScale( 1f);
        unit.AnimationController.Animator.updateMode = AnimatorUpdateMode.Normal;
        unit.ColorController.RemoveColor(colorID);
        unit.CharacteristicsController.RemoveInvincibleLock();
        // The same target flags as in the setup restore the animators and layers of exactly the
        // sides changed there.
        SetAnimatorMode(false, targetMasterPlayer, targetMasterEnemy);
        SetTargetVisible(false, targetMasterPlayer, targetMasterEnemy);
        SetLayerRecursively(unit.ModelLoader.LoadedModel, 0);
        SkillCamera.enabled = false;
        IsInAnim = false;

        yield break;
    }
    #endregion
}
