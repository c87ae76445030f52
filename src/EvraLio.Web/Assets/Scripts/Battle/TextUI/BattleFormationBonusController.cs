/*
 * Floating battle UI element that shows a formation bonus as an icon instead of text.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleFormationBonusController : BattleTextUIElementController
{
    public Image BonusImage;

    /// <summary>
    /// Each stat has its own up and down sprite in BattleResourceHolder. An unlisted type returns
    /// null, which leaves the image without a sprite.
    /// </summary>
    private Sprite GetSpriteForBonusType(BattleTextUIController.FormationBonusTypes bonusType)
    {
        switch (bonusType)
        {
            case BattleTextUIController.FormationBonusTypes.AttackUp: return SimpleSingleton<BattleResourceHolder>.GetInstance.FormationFireBonus_Attack.FormationBonus_Up;      
            case BattleTextUIController.FormationBonusTypes.AttackDown: return SimpleSingleton<BattleResourceHolder>.GetInstance.FormationFireBonus_Attack.FormationBonus_Down;           
            case BattleTextUIController.FormationBonusTypes.DefenseUp: return SimpleSingleton<BattleResourceHolder>.GetInstance.FormationFireBonus_Defense.FormationBonus_Up;      
            case BattleTextUIController.FormationBonusTypes.DefenseDown: return SimpleSingleton<BattleResourceHolder>.GetInstance.FormationFireBonus_Defense.FormationBonus_Down;           
            case BattleTextUIController.FormationBonusTypes.HealthUp: return SimpleSingleton<BattleResourceHolder>.GetInstance.FormationFireBonus_Health.FormationBonus_Up;      
            case BattleTextUIController.FormationBonusTypes.HealthDown: return SimpleSingleton<BattleResourceHolder>.GetInstance.FormationFireBonus_Health.FormationBonus_Down;     
            case BattleTextUIController.FormationBonusTypes.SpeedUp: return SimpleSingleton<BattleResourceHolder>.GetInstance.FormationFireBonus_Speed.FormationBonus_Up;      
            case BattleTextUIController.FormationBonusTypes.SpeedDown: return SimpleSingleton<BattleResourceHolder>.GetInstance.FormationFireBonus_Speed.FormationBonus_Down;
            default: return null;
        }
    }

    /// <summary>
    /// The base element is initialised with empty text because this element conveys the bonus
    /// through BonusImage; the sprite for the given bonus type is then set on it.
    /// </summary>
    public void Init(Transform target, BattleTextUIController.FormationBonusTypes bonusType)
    {
        base.Init(target, string.Empty);
        BonusImage.sprite = this.GetSpriteForBonusType(bonusType);
    }
}
