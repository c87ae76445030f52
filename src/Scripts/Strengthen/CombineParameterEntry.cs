/*
 * Shows a character's level, stats, luck and EXP progress, coloured against a second model: higher
 * values use BetterTextColor, lower values LowerTextColor and equal values DefaultTextColor.
 */
using UnityEngine;
using UnityEngine.UI;


public class CombineParameterEntry : MonoBehaviour
{
    public Text LvlText = null;
    public Text MaxLvlText = null;
    public Text HPText = null;
    public Text ATKText = null;
    public Text SpeedText = null;

    public Text ExpText = null;
    public Text StaticExpText = null;
    public Text NextExpText = null;
    public Slider ExpSlider = null;

    public Text CostText = null;
    public Text LuckText = null;

    public Color LowerTextColor = Color.red;
    public Color DefaultTextColor = Color.black;
    public Color BetterTextColor = Color.green;


    public void CompareTo(Models.PlayerCharacterModel compareModel)
    {
    }

    private void SetText(Text text, int value, int cmpValue)
    {
        text.text = value.ToString();

        if (value > cmpValue)
        {
            text.color = BetterTextColor;
        }
        else if (value < cmpValue)
        {
            text.color = LowerTextColor;
        }
        else
        {
            text.color = DefaultTextColor;
        }
    }

    public void InitAndCompareTo(Models.PlayerCharacterModel characterModel, Models.PlayerCharacterModel compareModel)
    {
        // Does nothing if either model is null, leaving the previous display.
        if (characterModel != null && compareModel != null)
        {
            SetText(LvlText, characterModel.level, compareModel.level);
            SetText(MaxLvlText, characterModel.max_level, compareModel.max_level);
            SetText(HPText, characterModel.hp, compareModel.hp);
            SetText(ATKText, characterModel.attack, compareModel.attack);
            SetText(SpeedText, characterModel.speed, compareModel.speed);
            SetText(LuckText, characterModel.luck, compareModel.luck);
            // Starts as the raw next_exp and is overwritten with the span of the current level
            // when the level is not capped.
            NextExpText.text = characterModel.next_exp.ToString();

            float expValue = 1.0f;

            // The bar covers only the current level, from min_exp to next_exp. Example: min_exp
            // 100, next_exp 300, exp 250 gives 150 / 200 and a slider value of 0.75.
            if (characterModel.level < characterModel.max_level && characterModel.next_exp > 0)
            {
                int curLvLMaxExp = characterModel.next_exp - characterModel.min_exp;
                int curExp = characterModel.exp - characterModel.min_exp;

                ExpText.text = curExp.ToString();
                NextExpText.text = curLvLMaxExp.ToString();

                StaticExpText.text = "/";

                // A zero or negative span, or EXP below min_exp, shows an empty bar instead of
                // dividing by zero or going negative.
                if (curLvLMaxExp > 0 && curExp >= 0)
                {
                    expValue = (float)curExp / (float)curLvLMaxExp;
                }
                else
                {
                    expValue = 0;
                }

                NextExpText.enabled = true;
                ExpText.enabled = true;
            }
            else
            {
                // At max level, or when next_exp is 0, the bar stays full and the numbers are
                // replaced by a localized max label.
                StaticExpText.text = Localization.Get("Generic_EXP_Max");

                NextExpText.enabled = false;
                ExpText.enabled = false;
            }

            ExpSlider.maxValue = 1.0f;
            ExpSlider.value = expValue;
        }
    }

    public void Init(Models.PlayerCharacterModel characterModel)
    {
        if (characterModel != null)
        {
            // Comparing a model with itself makes every value equal, so all stats use
            // DefaultTextColor.
            InitAndCompareTo(characterModel, characterModel);
        }
    }

    public void Clear()
    {
        LvlText.text = string.Empty;
        HPText.text = string.Empty;
        ATKText.text = string.Empty;
        SpeedText.text = string.Empty;
        ExpText.text = string.Empty;
    }

}
