using System.Collections.Generic;
using Assets._Landano.Scripts.Data.Structure;
using Models;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Handle with the formation icon display logic.
/// </summary>
public class FormationIconController : MonoBehaviour
{
    public List<Image> Bonuses = new List<Image>();

    /// <summary>
    /// Different bonus type (up/down for each stat)
    /// </summary>
    public enum FormationBonusTypes
    {
        AI,
        Attack_Up,
        Attack_Down,
        Speed_Up,
        Speed_Down,
        HP_Up,
        HP_Down,
        DamageRatio_Up,
        DamageRatio_Down
    }

    /// <summary>
    /// Binding between bonus types and its displayed icon (if available)
    /// </summary>
    protected Dictionary<int, Image> BonusIconForTypes = new Dictionary<int, Image>();
    /// <summary>
    /// Current list of active bonuses icons to display.
    /// </summary>
    protected List<FormationBonusTypes> ActiveBonuses = new List<FormationBonusTypes>();

    public Image TargetImage;
    public Text UnitIndexText;

    /// <summary>
    /// Index of the next free slot in Bonuses. It is reset to zero each time the bonuses are
    /// rebuilt.
    /// </summary>
    private int currBonusImageIndex = 0;

    /// <summary>
    /// Set the sprite of the target image and sets it as active/inactive
    /// </summary>
    /// <param name="target"></param>
    /// <param name="sprite"></param>
    private void SetSprite(Image target, Sprite sprite)
    {
        if (sprite != null)
        {
            target.sprite = sprite;
            target.gameObject.SetActive(true);
        }
        else
        {
            target.gameObject.SetActive(false);
        }
    }

    
    /// <summary>
    /// Display the bonus for a unit
    /// </summary>
    /// <param name="value"></param>
    /// <param name="defaultValue"></param>
    /// <param name="bonusTypeUp"></param>
    /// <param name="bonusTypeDown"></param>
    /// <param name="sprites"></param>
    /// <param name="inverted"></param>
    private void displayBonus(float value, float defaultValue, FormationBonusTypes bonusTypeUp, FormationBonusTypes bonusTypeDown, CommonResourceHolder.FormationBonusSprites sprites, bool inverted = false)
    {
        // Bonuses beyond the number of Image slots are dropped without notice.
        if (Bonuses.Count > currBonusImageIndex)
        {
            var bonusType = bonusTypeUp;

            float deltaValue = value - defaultValue;
            // A value equal to its default shows no icon and takes no slot.
            if (Mathf.Abs(deltaValue) > float.Epsilon)
            {
                if (deltaValue > float.Epsilon)
                {
                    // With inverted set, a value above the default gets the down type and sprite,
                    // and a value below it gets the up ones.
                    bonusType = inverted ? bonusTypeDown : bonusTypeUp;
                    Bonuses[currBonusImageIndex].sprite = inverted ? sprites.FormationBonus_Down : sprites.FormationBonus_Up;
                }
                else if (deltaValue < float.Epsilon)
                {
                    bonusType = inverted ? bonusTypeUp : bonusTypeDown;
                    Bonuses[currBonusImageIndex].sprite = inverted ? sprites.FormationBonus_Up : sprites.FormationBonus_Down;
                }

                // Add throws on a repeated key, so each bonus type may be added only once per
                // rebuild.
                BonusIconForTypes.Add((int)bonusType, Bonuses[currBonusImageIndex]);
                ActiveBonuses.Add(bonusType);
                Bonuses[currBonusImageIndex].gameObject.SetActive(true);
                currBonusImageIndex++;
            }
        }
    }
    
    /// <summary>
    /// Display the bonuses of the formation leader;
    /// </summary>
    /// <param name="formationLeader"></param>
    private void displayBonuses(PlayerCharacterModel formationLeader)
    {
        // State is cleared first, because displayBonus adds to the dictionary and would fail on a
        // key left from the last build.
        currBonusImageIndex = 0;
        BonusIconForTypes.Clear();
        ActiveBonuses.Clear();
        // The AI flag is compared against 0 and the other stats against 100. For example,
        // formation_attack 120 shows Attack_Up and 80 shows Attack_Down.
        displayBonus(formationLeader.formation_ai_flg, 0, FormationBonusTypes.AI, FormationBonusTypes.AI, CommonResourceHolder.GetInstance.FormationBonus_AI);
        displayBonus(formationLeader.formation_attack, 100f, FormationBonusTypes.Attack_Up, FormationBonusTypes.Attack_Down, CommonResourceHolder.GetInstance.FormationBonus_Attack);
        displayBonus(formationLeader.formation_speed, 100f, FormationBonusTypes.Speed_Up, FormationBonusTypes.Speed_Down, CommonResourceHolder.GetInstance.FormationBonus_Speed);
        displayBonus(formationLeader.formation_hp, 100f, FormationBonusTypes.HP_Up, FormationBonusTypes.HP_Down, CommonResourceHolder.GetInstance.FormationBonus_Health);
        displayBonus(formationLeader.formation_damage, 100f, FormationBonusTypes.DamageRatio_Up, FormationBonusTypes.DamageRatio_Down, CommonResourceHolder.GetInstance.FormationBonus_Defense, true);

        // Hides the slots left over from an earlier, longer bonus list.
        for (int i = currBonusImageIndex; i < Bonuses.Count; i++)
        {
            Bonuses[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Set the attribut image and formation bonus.
    /// </summary>
    /// <param name="formationLeader"></param>
    /// <param name="unitIndex"></param>
    private void SetAttributImage(PlayerCharacterModel formationLeader, int unitIndex)
    {
        // A formation_id of 0 or less, or exactly 999, shows no target icon.
        if (formationLeader.formation_id > 0 && formationLeader.formation_id != 999)
        {
            var spr = CommonResourceHolder.GetInstance.GetSpriteForFormationTargetType(formationLeader.FormationTargetType);
            SetSprite(TargetImage, spr);
            TargetImage.gameObject.SetActive(true);
        }
        else
        {
            TargetImage.gameObject.SetActive(false);
        }

        if (UnitIndexText != null)
        {
            // unitIndex is zero-based and the label shows it one-based, so index 0 displays as 1.
            UnitIndexText.text = string.Format(Localization.Get("Battle_PlayerIndex"), unitIndex+1);
        }

        displayBonuses(formationLeader);
    }

    /// <summary>
    /// Build formation icon.
    /// </summary>
    /// <param name="characterModel"></param>
    /// <param name="unitIndex"></param>
    public void BuildDisplay(PlayerCharacterModel characterModel, int unitIndex)
	{
		SetAttributImage(characterModel, unitIndex);
	}

    /// <summary>
    /// Build formation icon.
    /// </summary>
    /// <param name="formationData"></param>
    /// <param name="unitIndex"></param>
    public void BuildDisplay(FormationData formationData, int unitIndex)
	{
	    var leader = formationData.FormationLeader.UnitData;
		SetAttributImage(leader, unitIndex);
	}
}
