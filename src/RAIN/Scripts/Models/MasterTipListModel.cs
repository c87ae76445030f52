/*
 * Master tip data, cached like the other master lists and organised as categories that each hold
 * tips. GetRandomTipFromCategory first finds the category with GetCategoryFromID, then asks it for
 * a random tip. Unlike the mission and skill lookups there is no default entry, so a missing
 * category or an empty one returns null.
 */
using System.Collections.Generic;

namespace Models
{
    [System.Serializable]
    public class MasterTipListModel : WebModelBaseCached<MasterTipListModel>
    {
        #region Constants
        /// <summary>
        /// Home scene
        /// </summary>
        public const int CATEGORY_1 = 1;

        /// <summary>
        /// Quest, Battle, etc
        /// </summary>
        public const int CATEGORY_2 = 2;

        #endregion

        #region API properties

        public List<MasterTipCategoryModel> info { get; set; }

        #endregion

        #region Overrides

        protected override string FileName
        {
            get { return "tip_cache.mst"; }
        }

        protected override MasterVersionContainer.VersionTypes VersionType
        {
            get { return MasterVersionContainer.VersionTypes.MasterTips; }
        }

        protected override string FileURL
        {
            get { return GameURL.GameURL_TipMaster; }
        }

        protected override void OnLoadDataFromCache(MasterTipListModel cachedObj)
        {
            if (info == null)
            {
                info = new List<MasterTipCategoryModel>();
            }
            // Clearing first makes a cache load replace the categories rather than add to them.
            info.Clear();
            if (cachedObj.info != null)
            {
                info.AddRange(cachedObj.info);
            }
        }

        #endregion

        #region Accessors

        public MasterTipCategoryModel GetCategoryFromID(int categoryID)
        {
            MasterTipCategoryModel model = null;
            // info stays null until data loads; until then every lookup returns null.
            if (info != null)
            {
                model = info.Find(x => x.category_id == categoryID);
            }
            return model;
        }

        public MasterTipModel GetRandomTipFromCategory(int categoryID)
        {
            MasterTipModel result = null;
            // Null propagates: an unknown category id gives a null tip rather than an exception.
            MasterTipCategoryModel cat = GetCategoryFromID(categoryID);
            if (cat != null)
            {
                result = cat.GetRandomTip();
            }
            return result;
        }

        #endregion
    }
}
