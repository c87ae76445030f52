/*
 * Store product entry with product id, title, amounts of paid and free currency, and price; the
 * enum names platform codes 1 and 2.
 */
namespace Models
{
    public class PurchaseItemModel : WebModelBase
    {
        #region Enums

        public enum PurchasePlatform
        {
            PurchasePlatformiOS = 1,
            PurchasePlatformAndroid = 2
        }
        #endregion

        #region API properties

        public string product_id { get; set; }

        public string title { get; set; }

        public int buy_cash { get; set; }

        public int free_cash { get; set; }

        public int price { get; set; }

        #endregion
    }
}
