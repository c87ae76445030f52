/*
 * Shows a character's level, stats, luck and EXP bar as plain values on top of BaseMemberEntry's
 * own display. Init redraws only for a non-null model that differs from the current one, and a
 * null model clears the fields to dashes.
 */
using UnityEngine;
using UnityEngine.UI;

public class EvolParameterEntry : BaseMemberEntry
{
    private const string ClearTextValue = "-";

    public Text LvlText = null;
    public Text MaxLvlText = null;
    public Text HPText = null;
    public Text ATKText = null;
    public Text SPDText = null;
    public Text CostText = null;
    public Text LuckText = null;

    public Slider ExpGauge = null;
    public Text ExpText = null;
    public Text StaticExpText = null;
    public Text NextExpText = null;

    public override void Init(Models.PlayerCharacterModel characterModel)
    {
        // Passing the same model again does nothing, so changes to the current model's fields are
        // not redrawn until a different model is set.
        if (characterModel != null && characterModel != CharacterModel)
        {
            base.Init(characterModel);

            LvlText.text = characterModel.level.ToString();
            MaxLvlText.text = characterModel.max_level.ToString();
            HPText.text = characterModel.hp.ToString();
            ATKText.text = characterModel.attack.ToString();
            SPDText.text = characterModel.speed.ToString();
            NextExpText.text = characterModel.next_exp.ToString();
            LuckText.text = characterModel.luck.ToString();

            float expValue = 1.0f;

            // The bar shows progress within the current level. Example: min_exp 0, next_exp 50,
            // exp 20 gives 20 / 50 and expValue 0.4.
            if (characterModel.level < characterModel.max_level && characterModel.next_exp > 0)
            {
                int curLvLMaxExp = characterModel.next_exp - characterModel.min_exp;
                int curExp = characterModel.exp - characterModel.min_exp;

                ExpText.text = curExp.ToString();
                StaticExpText.text = "/";
                NextExpText.text = curLvLMaxExp.ToString();

                // A zero or negative span, or EXP below min_exp, gives an empty gauge instead of a
                // division by zero.
                if (curLvLMaxExp > 0 && curExp >= 0)
                {
                    expValue = (float)curExp / (float)curLvLMaxExp;
                }
                else
                {
                    expValue = 0;
                }

                ExpText.enabled = true;
                NextExpText.enabled = true;
            }
            else
            {
                // At max level, or when next_exp is 0, the gauge stays full and the numbers are
                // replaced by a localized max label.
                StaticExpText.text = Localization.Get("Generic_EXP_Max");

                ExpText.enabled = false;
                NextExpText.enabled = false;
            }

            ExpGauge.value = expValue;
        }
        else if (characterModel == null)
        {
            Clear();
        }
    }

    public override void Clear()
    {
        base.Clear();

        // Cleared text fields show "-" rather than an empty string.
        LvlText.text = ClearTextValue;
        MaxLvlText.text = ClearTextValue;
        HPText.text = ClearTextValue;
        ATKText.text = ClearTextValue;
        SPDText.text = ClearTextValue;
        NextExpText.text = ClearTextValue;
        CostText.text = ClearTextValue;

        ExpGauge.value = 0;
    }
}
