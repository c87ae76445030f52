/*
 * Material picker for strengthening, built on CharacterMultiSelectList. The selection limit comes
 * from server system data, the current base is locked in the list, and every entry init refreshes
 * the coin, cost and EXP readouts. SetCurrentBase must be called before the list opens;
 * CharacterStrengthen passes null again before the real combine.
 */
using UnityEngine;


public class MaterialListMenu : CharacterMultiSelectList
{
    private Models.PlayerCharacterModel CharacterModel = null;
    public UnityEngine.UI.Text HaveCoins = null;
    public UnityEngine.UI.Text CostCoins = null;
    public UnityEngine.UI.Text Exp       = null;
    public UnityEngine.UI.Text NeedExp   = null;


    public void SetCurrentBase(Models.PlayerCharacterModel model)
    {
        CharacterModel = model;
    }


    protected override int GetMaxSelectableElements()
    {
        // The limit is read from COMBINE_MATERIAL_MAXCOUNT on each call.
        return MonoSingleton<UserDataModel>.GetInstance.SystemInfo.GetIntValue(SystemDataModel.SystemDataType.COMBINE_MATERIAL_MAXCOUNT);
    }

    protected override void OnInit_Entry(CharacterEntry entry)
    {
        base.OnInit_Entry(entry);

        // The base itself is locked so it cannot be used as a material.
        if (CharacterModel != null && CharacterModel.id == entry.EntryData.id)
        {
            entry.SetLocked(CharacterEntry.LockStyles.BaseElement);
        }
    
        RefreshValues();
    }

    protected override void RefreshValues()
    {
        HaveCoins.text = MonoSingleton<UserDataModel>.GetInstance.userItems.GetCoins().ToString();

        int priceFactor = 0;

        if (CharacterModel != null)
        {
            // Estimated cost is base level × selected count × COMBINE_PRICE_FACTOR; for example
            // level 10, 3 materials and factor 100 give 3000. With no base it shows 0, and the
            // price actually charged comes from the server simulation.
            priceFactor = CharacterModel.level * SelectedList.Count * MonoSingleton<UserDataModel>.GetInstance.SystemInfo.GetIntValue(SystemDataModel.SystemDataType.COMBINE_PRICE_FACTOR);
        }

        CostCoins.text = priceFactor.ToString();

        if (CharacterModel != null){
            if (CharacterModel.IsMaxLevel){
                NeedExp.text = "0";
            } else {
                // EXP the base still needs to reach its next level.
                NeedExp.text = ( CharacterModel.next_exp - CharacterModel.exp ).ToString();
            }
        }

        int calExp = 0;
        foreach (var mData in SelectedList)
        {
            // Each material gives material_exp × its level, times 1.5 and truncated when its
            // Attribut matches the base's. Example: 40 × 5 = 200, or 300 when the attributes
            // match.
            int amount = mData.EntryData.material_exp * mData.EntryData.level;
            if (CharacterModel.Attribut == mData.EntryData.Attribut)
                amount = (int)(amount * 1.5);
            
            calExp += amount;
        }
        Exp.text = calExp.ToString();

        base.RefreshValues();
    }
}
