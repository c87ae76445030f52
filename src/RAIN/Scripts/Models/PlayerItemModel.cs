/*
 * An item stack from the server: id, type, text and count, with the four constants naming
 * item_type values 0-3.
 */
namespace Models
{
    public class PlayerItemModel : WebModelBase
    {
        public const int ItemTypeSpecial = 0;
        public const int ItemTypeConsumption = 1;
        public const int ItemTypeMaterial = 2;
        public const int ItemTypeOthers = 3;

        #region API properties

        public string item_id { get; set; }

        public int item_type { get; set; }

        public string name { get; set; }

        public string description { get; set; }

        /// <summary>
        /// MissionItemRewardModel overwrites this count with the reward quantity.
        /// </summary>
        public int num { get; set; }

        #endregion
    }
}
