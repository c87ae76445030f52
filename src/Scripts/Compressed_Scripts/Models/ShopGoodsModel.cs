/*
 * Describes one goods entry of a shop item; WebModelBase.LoadData fills its fields by key.
 */
namespace Models{
public class ShopGoodsModel : WebModelBase
{
    public ShopGoodsModel()
    {

    }

    public string object_id {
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

    public int num {
        get; 
        set; 
    }
}

}
