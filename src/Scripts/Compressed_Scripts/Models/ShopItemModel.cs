/*
 * Holds one shop entry as sent by the server, with plain fields that WebModelBase.LoadData fills
 * by key, plus a list of ShopGoodsModel entries.
 */
using System.Collections.Generic;
namespace Models{
public class ShopItemModel : WebModelBase
{
    public ShopItemModel()
    {

    }

    public int shop_id {
        get; 
        set; 
    }

    public int kind {
        get; 
        set; 
    }

    public string name {
        get; 
        set; 
    }

    public string description {
        get; 
        set; 
    }

    public int consume_type {
        get; 
        set; 
    }

    public string consume_item_id {
        get; 
        set; 
    }

    public string consume_item_name {
        get; 
        set; 
    }

    public int consume_num {
        get; 
        set; 
    }

    public int discount_count {
        get; 
        set; 
    }

    public int discount_consume_num {
        get; 
        set; 
    }

    public int limit {
        get; 
        set; 
    }

    public int limit_term {
        get; 
        set; 
    }

    public int buy_count {
        get; 
        set; 
    }

    /// <summary>
    /// LoadData builds this list from an array of tables. Because the element type is a class, it
    /// creates and loads one ShopGoodsModel per element, so every element must be a table.
    /// </summary>
    public List<ShopGoodsModel> shop_goods {
        get; 
        set; 
    }
}

}
