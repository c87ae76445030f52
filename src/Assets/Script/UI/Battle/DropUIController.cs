/*
 * Battle drop HUD. It mirrors DropManager's per-type counts in four labels and pulses a label's
 * tweener when its count changes. It also animates drop icons from a world position toward the
 * matching HUD element. RefreshValue runs once in Awake and then on every OnDropCountChanged
 * event. LaunchDrop takes an element from a preloaded pool, places it near the source on the
 * canvas, picks its sprite and gives it a target Transform.
 */
using UnityEngine;
using UnityEngine.UI;
using Models;

public class DropUIController : MonoBehaviour
{
    public Canvas RootCanvas;

    public Text CoinText;
    public Text Chara_Common;
    public Text Chara_Rare;
    public Text Chara_Legendary;
    public UITweener CoinTweener;
    public UITweener CharaCommonTweener;
    public UITweener CharaRareTweener;
    public UITweener CharaLegendaryTweener;

    public Transform HealMedium_Transform;
    public Transform SkillTimer_Transform;

    public Sprite Icon_DropCoinBronze;
    public Sprite Icon_DropCoinSilver;
    public Sprite Icon_DropCoinGold;
    public Sprite Icon_DropCharaCommon;
    public Sprite Icon_DropCharaRare;
    public Sprite Icon_DropCharaLegendary;

    public Sprite Icon_HealSmall;
    public Sprite Icon_HealMedium;
    public Sprite Icon_HealLarge;

    public Sprite Icon_SkillTimerSmall;
    public Sprite Icon_SkillTimerMedium;
    public Sprite Icon_SkillTimerLarge;

    /// <summary>
    /// Last shown value per counter, compared by RefreshValue to decide whether to replay the pulse
    /// tween.
    /// </summary>
    private int lastCointValue = 0;
    private int lastCharaCommonValue = 0;
    private int lastCharaRareValue = 0;
    private int lastCharaLegendaryValue = 0;

    public DropUIElement DropUIElementPrefab;
    public Transform DropUIElementHolder;

    /// <summary>
    /// Filled with 10 instances under DropUIElementHolder in Awake; LaunchDrop takes its elements
    /// from here.
    /// </summary>
    private PoolSystem DropUIElementPool = new PoolSystem();
    /// <summary>
    /// Radius, in canvas units, of the random scatter around a drop's start point.
    /// </summary>
    private const float DropUIElementRadius = 50f;

    private void Awake()
    {
        // Shows the current counts before any change event arrives. Last values start at 0, so any
        // counter already above 0 also pulses here.
        RefreshValue();
        SimpleSingleton<DropManager>.GetInstance.OnDropCountChanged += RefreshValue;
        DropUIElementPool.GeneratePoolFromPrefab(DropUIElementPrefab.gameObject, 10, DropUIElementHolder);
    }

    /// <summary>
    /// Always rewrites the label, but replays the tweener only when the count differs from
    /// lastValue. lastValue is passed by ref so the caller's field is updated.
    /// </summary>
    private void RefreshValue(Text labelText, DropManager.DropTypes dropType, ref int lastValue, UITweener tweener)
    {
        int newValue = SimpleSingleton<DropManager>.GetInstance.GetDropCount(dropType);
        labelText.text = newValue.ToString();
        if(newValue != lastValue)
        {
            tweener.ResetToBeginning();
            tweener.PlayForward();
            lastValue = newValue;
        }
    }

    private void RefreshValue()
    {
        RefreshValue(CoinText, DropManager.DropTypes.Coin, ref lastCointValue, CoinTweener);
        RefreshValue(Chara_Common, DropManager.DropTypes.Chara_Common, ref lastCharaCommonValue, CharaCommonTweener);
        RefreshValue(Chara_Rare, DropManager.DropTypes.Chara_Rare, ref lastCharaRareValue, CharaRareTweener);
        RefreshValue(Chara_Legendary, DropManager.DropTypes.Chara_Legendary, ref lastCharaLegendaryValue, CharaLegendaryTweener);
    }

    /// <summary>
    /// Counter types fly to their own label. All three health sizes share HealMedium_Transform, and
    /// all three skill timer sizes share SkillTimer_Transform. Any other type gives null.
    /// </summary>
    public Transform GetDropTargetTransform(DropManager.DropTypes dropType)
    {
        switch(dropType)
        {
            case DropManager.DropTypes.Coin:
                return CoinTweener.transform;
            case DropManager.DropTypes.Chara_Common:
                return CharaCommonTweener.transform;
            case DropManager.DropTypes.Chara_Rare:
                return CharaRareTweener.transform;
            case DropManager.DropTypes.Chara_Legendary:
                return CharaLegendaryTweener.transform;

            case DropManager.DropTypes.Health_Small:
            case DropManager.DropTypes.Health_Medium:
            case DropManager.DropTypes.Health_Large:
                return HealMedium_Transform;

            case DropManager.DropTypes.SkillTimer_Small:
            case DropManager.DropTypes.SkillTimer_Medium:
            case DropManager.DropTypes.SkillTimer_Large:
                return SkillTimer_Transform;
        }
        return null;
    }

    /// <summary>
    /// Coin always maps to the gold icon here; LaunchDrop uses GetCoinSpriteForNum for coins
    /// instead.
    /// </summary>
    public Sprite GetSpriteForDropType(DropManager.DropTypes dropType)
    {
        switch (dropType)
        {
            case DropManager.DropTypes.Coin:
                return Icon_DropCoinGold;
            case DropManager.DropTypes.Chara_Common:
                return Icon_DropCharaCommon;
            case DropManager.DropTypes.Chara_Rare:
                return Icon_DropCharaRare;
            case DropManager.DropTypes.Chara_Legendary:
                return Icon_DropCharaLegendary;

            case DropManager.DropTypes.Health_Small:
                return Icon_HealSmall;
            case DropManager.DropTypes.Health_Medium:
                return Icon_HealMedium;
            case DropManager.DropTypes.Health_Large:
                return Icon_HealLarge;

            case DropManager.DropTypes.SkillTimer_Small:
                return Icon_SkillTimerSmall;
            case DropManager.DropTypes.SkillTimer_Medium:
                return Icon_SkillTimerMedium;
            case DropManager.DropTypes.SkillTimer_Large:
                return Icon_SkillTimerLarge;
        }
        return null;
    }

    /// <summary>
    /// Thresholds are exclusive: 1001 and up is gold, 101 to 1000 is silver, and 100 or less is
    /// bronze. For example, 1000 gives silver.
    /// </summary>
    public Sprite GetCoinSpriteForNum(int coinNum)
    {
        if(coinNum > 1000)
        {
            return Icon_DropCoinGold;
        }
        if(coinNum > 100)
        {
            return Icon_DropCoinSilver;
        }
        return Icon_DropCoinBronze;
    }
    
    /// <summary>
    /// Converts the source world position to canvas space using the UI camera, then scatters it by
    /// up to DropUIElementRadius. Coins get an icon chosen by their amount; other types get their
    /// fixed icon.
    /// </summary>
    public void LaunchDrop(Transform from, DropModel model)
    {
        GameObject dropUIgo = DropUIElementPool.Get();
        Vector2 fromUiPos = CanvasExtensions.WorldToCanvas(RootCanvas, from.position, SimpleSingleton<BattleCameraManager>.GetInstance.UICamera);
        dropUIgo.GetComponent<RectTransform>().anchoredPosition = fromUiPos + Random.insideUnitCircle * DropUIElementRadius;
        DropUIElement dropUI = dropUIgo.GetComponent<DropUIElement>();

        if(model.DropType == DropManager.DropTypes.Coin)
        {
            dropUI.SetSprite(GetCoinSpriteForNum(model.num));
            dropUI.LaunchElement(model, GetDropTargetTransform(model.DropType), model.num);
        }
        else
        {
            dropUI.SetSprite(GetSpriteForDropType(model.DropType));
            dropUI.LaunchElement(model, GetDropTargetTransform(model.DropType), model.num);
        }
    }
}
