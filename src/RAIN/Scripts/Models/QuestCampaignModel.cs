/*
 * A campaign attached to an area, with a type code, a value and an end time string.
 */
namespace Models
{
    public class QuestCampaignModel : WebModelBase
    {
        #region Enums
        public enum CampaignTypes
        {
            Stamina = 1,
            BonusCoin = 2,
            BonusCharacter = 3,
            BonusExp = 4
        }
        #endregion

        #region API properties

        public int conf_type { get; set; }
		public int value { get; set; }
		public string end_at { get; set; }
		#endregion

		#region Accessors

		public CampaignTypes Type
        {
            get
            {
                // A plain cast; codes outside 1-4 give unnamed enum values.
                return (CampaignTypes)conf_type;
            }
        }
        #endregion
    }
}
