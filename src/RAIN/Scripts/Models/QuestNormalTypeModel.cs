/*
 * Normal quest data: its areas, the last_area and last_stage ids, a banner id and a sort value.
 */
using System.Collections.Generic;

namespace Models
{
    public class QuestNormalTypeModel : WebModelBase
    {
        #region API properties

        public List<QuestAreaModel> area { get; set; }

        public int last_area { get; set; }

        public int last_stage { get; set; }

        public int banner_id { get; set; }

        public int sort { get; set; }
        #endregion
    }
}
