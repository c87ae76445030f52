/*
 * Wraps a single event banner id.
 */
namespace Models
{
    public class QuestEventBannerModel : WebModelBase
    {
        #region API properties

        public int event_banner_id { get; set; }
        #endregion
    }
}
