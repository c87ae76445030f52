/*
 * Fills the header with the player's nickname, level, coins, currency and gacha points from the
 * user data model. It also refreshes the exp and stamina child views. This runs on Awake and again
 * on each Refresh call.
 */
using UnityEngine;
using UnityEngine.UI;


public class UserInfosUIController : SimpleSingleton<UserInfosUIController>
{
    [SerializeField]
    public Text NickName;

    [SerializeField]
    public Text Level;

    [SerializeField]
    public Text Coins;

    [SerializeField]
    public Text Currency;

    [SerializeField]
    public Text Points;

    [SerializeField]
    public UserExpUIController UserExpUI;

    [SerializeField]
    public StaminaUIController StaminaUI;

    protected override void Awake()
    {
        base.Awake();
        Init();
    }

    void Init()
    {
        NickName.text = UserDataModel.GetInstance.UserInfo.nickname;
        Level.text = UserDataModel.GetInstance.UserInfo.level.ToString();
        Coins.text = UserDataModel.GetInstance.userItems.GetCoins().ToString();
        Currency.text = UserDataModel.GetInstance.userItems.GetCurrency().ToString();
        Points.text = UserDataModel.GetInstance.userItems.GetGachaPoint().ToString();
        UserExpUI.Refresh();
        // SyncStamina rereads the action points, so stamina spent or gained elsewhere shows up
        // here.
        StaminaUI.SyncStamina();
    }

    public void Refresh()
    {
        Init();
    }
}
