/*
 * Shows the player's progress within the current level as a gauge ratio and an exp text, both
 * measured from the level's minimum exp.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserExpUIController : MonoBehaviour
{
    [SerializeField]
    public UIGauge Gauge;
    [SerializeField]
    public Text txt;

    //-----------------------------------------------------------------------
    /// <summary>
    /// Get current level exp ratio ( 0 - 1 )
    /// </summary>
    /// <param name="exp"></param>
    /// <param name="minExp"></param>
    /// <param name="maxExp"></param>
    /// <returns></returns>
    public static float GetCurrLevelExpRatio(int exp, int minExp, int maxExp)
    {
        // Returns 1 when maxExp is 0 or less. It returns 0 when the level span is empty or exp is
        // below the minimum, and otherwise the fraction. For example, exp 150, min 100 and max 300
        // give 50 / 200 = 0.25.
        float ratio = 1;

        if (maxExp > 0)
        {
            int currLevelExp = maxExp - minExp;
            int currExp = exp - minExp;
            if (currLevelExp > 0 && currExp >= 0)
            {
                ratio = (float)currExp / (float)currLevelExp;
            }
            else
            {
                ratio = 0;
            }
        };

        return ratio;
    }

    public void Refresh()
    {
        float ratio = 1;

        ratio = GetCurrLevelExpRatio(
            UserDataModel.GetInstance.UserInfo.exp,
            UserDataModel.GetInstance.UserInfo.min_exp,
            UserDataModel.GetInstance.UserInfo.max_exp);

        int minExp = UserDataModel.GetInstance.UserInfo.min_exp;
        int maxExp = UserDataModel.GetInstance.UserInfo.max_exp;
        int currExp = UserDataModel.GetInstance.UserInfo.exp;
        // The text is blank when the level has no exp span; otherwise it shows exp gained in the
        // level over exp needed, such as 50/200.
        if (minExp < maxExp)
        {
            txt.text = (currExp - minExp) + "/" + (maxExp - minExp);
        }
        else
        {
            txt.text = string.Empty;
        }
        Gauge.SetValue(ratio);
    }
}
