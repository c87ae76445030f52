/*
 * Shows the player's stamina as a count, a gauge and a countdown to the next recovery, and adds
 * recovered points locally between server syncs. While stamina is below max, Update measures the
 * time since the last recovery against server time each frame and refreshes the countdown. Once a
 * full interval has passed, it adds the recovery amount and re-syncs the display from the user
 * model.
 */
using UnityEngine.UI;
using UnityEngine;

public class StaminaUIController : MonoBehaviour
{
    public Text StaminaCount;
    public Slider Gauge;
    public Text TimerView;

    private int currStamina;
    private int maxStamina;

    public GameObject StaminaMax;

    #region API parameter
    long StaminaTimer;
    int StaminaRecovery;
    #endregion

    long CurrStaminaTimer;
    /// <summary>
    /// Server timestamp of the last recovery applied locally, or -1 to fall back to the user's
    /// last_recover_date.
    /// </summary>
    long localLastRevoveryStamp = -1;

    /// <summary>
    /// The last minutes and seconds written to the timer text, so the string is rebuilt only when
    /// one of them changes.
    /// </summary>
    int lastStaminaTimer_m = -1;
    int lastStaminaTimer_s = -1;

    void Awake()
    {
        SyncStamina();

        StaminaTimer = UserDataModel.GetInstance.SystemInfo.GetIntValue(SystemDataModel.SystemDataType.AP_RECOV_SEC);
        StaminaRecovery = UserDataModel.GetInstance.SystemInfo.GetIntValue(SystemDataModel.SystemDataType.AP_RECOV_PNT);
    }

    public void RefreshStaminaDisplay()
    {
        // Stamina above max is shown in yellow.
        if (currStamina > maxStamina)
        {
            StaminaCount.color = Color.yellow;
        }
        else
        {
            StaminaCount.color = Color.white;
        }

        StaminaCount.text = string.Format("{0}/{1}", currStamina, maxStamina);
    }

    public void RefreshStaminaTimer()
    {
        long localCountdown;

        if (currStamina < maxStamina)
        {
            localCountdown = StaminaTimer - CurrStaminaTimer;
            StaminaMax.SetActive(false);
        }
        else
        {
            localCountdown = 0;
            StaminaMax.SetActive(true);
        }

        // Splits the countdown seconds into minutes and seconds; for example, 125 gives 2:05.
        // Negative parts are shown as 0.
        int localCountdown_m = Mathf.FloorToInt(localCountdown / 60);
        int localCountdown_s = Mathf.FloorToInt(localCountdown % 60);

        if (lastStaminaTimer_m != localCountdown_m || lastStaminaTimer_s != localCountdown_s)
        {
            lastStaminaTimer_m = localCountdown_m;
            lastStaminaTimer_s = localCountdown_s;

            TimerView.text = string.Format("{0}:{1:00}",
                Mathf.Max(0, localCountdown_m),
                Mathf.Max(0, localCountdown_s));
        }
    }

    public void SyncStamina()
    {
        currStamina = UserDataModel.GetInstance.UserInfo.action_point;
        maxStamina = UserDataModel.GetInstance.UserInfo.max_action_point;
        Gauge.maxValue = maxStamina;
        Gauge.value = currStamina;
        RefreshStaminaDisplay();
        RefreshStaminaTimer();
    }

    long GetStaminaTimer()
    {
        long timer = 0;

        if (localLastRevoveryStamp > 0)
        {
            timer = NetApiManager.GetCurrentServerTimeStamp() - localLastRevoveryStamp;
        }
        else
        {
            timer = NetApiManager.GetCurrentServerTimeStamp() - UserDataModel.GetInstance.UserInfo.last_recover_date;
        }

        return timer;
    }

    void Update()
    {
        if (!UserDataModel.GetInstance.UserInfo.IsActionPointMax())
        {
            CurrStaminaTimer = GetStaminaTimer();
            RefreshStaminaTimer();

            if (CurrStaminaTimer >= StaminaTimer)
            {
                // The stamp advances by exactly one interval, not to the current time, so leftover
                // time is kept. After a long pause, one interval is recovered per frame until the
                // count catches up or reaches max.
                if (localLastRevoveryStamp > 0)
                    localLastRevoveryStamp += StaminaTimer;
                else
                    localLastRevoveryStamp = UserDataModel.GetInstance.UserInfo.last_recover_date + StaminaTimer;

                UserDataModel.GetInstance.UserInfo.AddActionPoint(StaminaRecovery);
                SyncStamina();
            }
        }
        else
        {
            // At max the local stamp is reset, so the next countdown starts from the user model's
            // last_recover_date.
            localLastRevoveryStamp = -1;
        }
    }
}
