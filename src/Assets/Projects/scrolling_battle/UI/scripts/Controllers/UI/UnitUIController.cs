/*
 * Shows one unit's skill button. Portrait, attribute frame, skill-type icon and deck index load
 * asynchronously under a WorldLoader loading lock. The unit's skill events then drive a charge
 * timer and a ready indicator. Taps are forwarded through OnTap, and the button is interactable
 * only when enabled and a skill is assigned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UnitUIController : MonoBehaviour
{
    public Image UnitPortrait;
    public Image UnitBG;
    public Image Timer;
    public Image AttributIcon;
    public Image SkillTypeIcon;
    public Text PlayerIndexText;

    public TweenAlpha SkillReadyTweener;
    public Button Button;
    public UITweener FlashTweener;

    private ASkill Skill;

    public event System.Action OnTap;

    void Awake()
    {
        SkillReadyTweener.ResetToBeginning();
        SkillReadyTweener.gameObject.SetActive(false);
        // Starts with a full, visible charge timer.
        StartCharge(null);
        FlashTweener.ResetToBeginning();
    }

    public Coroutine LoadUnitUI(UnitController unit)
    {
        return StartCoroutine(LoadUnitUI_IE(unit));
    }

    IEnumerator LoadUnitUI_IE(UnitController unit)
    {
        MonoSingleton<WorldLoader>.GetInstance.AddLoadingLock(this);

        if (UnitPortrait != null)
        {
            // A unit missing from the battle roster is numbered with CHARACTER_COUNT_IN_DECK
            // instead; with a value of 5 it shows as player 6.
            int unitIndex = MonoSingleton<UserDataModel>.GetInstance.CurrentBattleData.character.IndexOf(unit.UnitData);
            if(unitIndex < 0)
            {
                // garbage character (lol)
                unitIndex = MonoSingleton<UserDataModel>.GetInstance.SystemInfo.GetIntValue(SystemDataModel.SystemDataType.CHARACTER_COUNT_IN_DECK);
            }
            // The shown index is one-based, so index 0 is displayed as 1.
            PlayerIndexText.text = string.Format(Localization.Get("Battle_PlayerIndex"), unitIndex+1);
            
            string imagePath = Constants.GetCharacterIcon_Path(unit.UnitData);

            var asyncOp = AssetLoader.LoadAssetAsync<Sprite>(imagePath);
            yield return asyncOp;
            var characterSprite = AssetLoader.GetAssetFromAsyncOp<Sprite>(asyncOp);

            AttributIcon.sprite = SimpleSingleton<BattleResourceHolder>.GetInstance.GetSpriteForSkillAttribut(unit.NaturalAttribut);
            UnitBG.sprite = SimpleSingleton<CommonResourceHolder>.GetInstance.GetFrameBGSpriteForAttribut(unit.NaturalAttribut);

            // The type icon comes from the first skill effect and is hidden when the unit has no
            // skill or no effects.
            if (unit.UnitData.skill_id > 0 && unit.UnitData.skill_effect != null && unit.UnitData.skill_effect.Count > 0)
            {
                Models.SkillModel.SkillEffects se = (Models.SkillModel.SkillEffects)unit.UnitData.skill_effect[0].effect_id;
                SkillTypeIcon.sprite = SimpleSingleton<BattleResourceHolder>.GetInstance.GetSpriteForSkillEffect(se);
            }
            else
            {
                SkillTypeIcon.gameObject.SetActive(false);
            }

            if (characterSprite != null)
            {
                UnitPortrait.sprite = characterSprite;
            }

        }

        // The lock is also released when UnitPortrait is unset.
        MonoSingleton<WorldLoader>.GetInstance.ReleaseLoadingLock(this);

        yield break;
    }

    /// <summary>
    /// Subscribes to the skill's charge events; each call adds another set of handlers.
    /// </summary>
    public void SetSkill(ASkill skill)
    {
        Skill = skill;
        Skill.OnStartCharge += this.StartCharge;
        Skill.OnBecameUsable += this.OnBecamseUsable;
        Skill.OnBecameUnusable += this.OnBecameUnusable;
        Skill.OnDecreaseChargeTimer += this.OnDecreaseChargeTimer;
    }

    private void OnDecreaseChargeTimer(ASkill skill)
    {
        Flash();
    }

    public void Flash()
    {
        FlashTweener.ResetToBeginning();
        FlashTweener.PlayForward();
    }

    private void StartCharge(ASkill skill)
    {
        Timer.gameObject.SetActive(true);
        Timer.fillAmount = 1.0f;
    }

    private void OnBecamseUsable(ASkill skill)
    {
        Timer.gameObject.SetActive(false);
        SkillReadyTweener.gameObject.SetActive(true);
        SkillReadyTweener.PlayForward();
    }

    private void OnBecameUnusable(ASkill skill)
    {
        // Only reverses the ready fade; the timer stays hidden until the skill's next StartCharge.
        SkillReadyTweener.PlayReverse();
    }

    // Update is called once per frame
    void Update()
    {
        if (Skill != null && Timer.gameObject.activeSelf)
        {
            // The timer empties as the charge progresses, so a ratio of 0.25 gives a fill of 0.75;
            // it updates only between StartCharge and OnBecameUsable, while the timer is shown.
            Timer.fillAmount = 1.0f - Skill.ChargeTimeRatio;
        }
    }

    public void OnTap_Button()
    {
        if(OnTap != null)
        {
            OnTap();
        }
    }

    public void SetActive(bool active)
    {
        Button.interactable = active && (Skill != null);
    }
}
