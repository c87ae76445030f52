/*
 * Shows the age verification dialog with localized texts and stores the chosen purchase age type
 * on the user data. The LessThan16 and LessThan19 choices lead to the ParentForgiven dialog, while
 * MoreThan20 closes this dialog and opens the shop.
 */
using Models;
using UnityEngine.UI;

public class DialogVerifyAgeController : ADialog
{
    public Text Content;
    public Text U15ButtonText;
    public Text F16To20ButtonText;
    public Text O20ButtonText;

    public Text U15Text;
    public Text F16To20Text;
    public Text O20Text;

    public void OpenDialog()
    {
        Content.text = Localization.Get("Age_Verify_Text");
        U15ButtonText.text = Localization.Get("Age_Verify_Under15");
        F16To20ButtonText.text = Localization.Get("Age_Verify_From16To19");
        O20ButtonText.text = Localization.Get("Age_Verify_Over20");
        U15Text.text = Localization.Get("Age_Verify_Limit_Under15");
        F16To20Text.text = Localization.Get("Age_Verify_Limit_From16To19");
        O20Text.text = Localization.Get("Age_Verify_Limit_Over20");

        Open();
    }

    /// <summary>
    /// Sets the age type that DialogShopController.TryOpen checks, so later shop opens go straight
    /// to ParentForgiven.
    /// </summary>
    public void OnTap_Under15()
    {
        var age_type = PurchageAgeInfoModel.PurchaseAgeType.PurchaseAgeTypeLessThan16;
        UserDataModel.GetInstance.PurchageAgeInfo.age_type = age_type;
        OpenParentForgiven();
    }

    public void OnTap_Under19()
    {
        var age_type = PurchageAgeInfoModel.PurchaseAgeType.PurchaseAgeTypeLessThan19;
        UserDataModel.GetInstance.PurchageAgeInfo.age_type = age_type;
        OpenParentForgiven();
    }

    public void OnTap_Over20()
    {
        var age_type = PurchageAgeInfoModel.PurchaseAgeType.PurchaseAgeTypeMoreThan20;
        UserDataModel.GetInstance.PurchageAgeInfo.age_type = age_type;
        // Closes this dialog before opening the shop, now with the MoreThan20 type stored.
        DialogManager.CloseDialog_VerifyAge();
        DialogManager.OpenDialog_Shop();
    }

    private void OpenParentForgiven()
    {
        DialogManager.CloseDialog_VerifyAge();
        DialogManager.OpenDialog_ParentForgiven();
    }
}
