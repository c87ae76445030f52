/*
 * Keeps gacha info models loaded from an API list and looks up a gacha's price entry by draw
 * count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GachaInfoContainer
{
    public List<Models.GachaInfoModel> gachaList = new List<Models.GachaInfoModel>();

    public void LoadAPIData(System.Collections.ArrayList data)
    {
        gachaList.Clear();

        foreach (var item in data)
        {
            var gm = new Models.GachaInfoModel();
            gm.LoadData((System.Collections.Hashtable)item);
            gachaList.Add(gm);
        }
    }
    
    public Models.GachaPriceModel GetPriceInfo(int gachaid,int drawcnt)
    {
        var gm = gachaList.Find(x => x.gacha_id == gachaid);
        if (gm == null)
            return null;

        // Returns null both when the gacha id is unknown and when no price entry matches the draw
        // count.
        return gm.price_list.Find(x => x.draw_count == drawcnt);
    }
}
