/*
 * Groups tips under a category id and picks one of them at random.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Models
{
    [System.Serializable]
    public class MasterTipCategoryModel : WebModelBase
    {
        #region API properties
        public int category_id { get; set; }

        public List<MasterTipModel> tips { get; set; }
        #endregion

        #region Accessors

        public MasterTipModel GetRandomTip()
        {
            MasterTipModel tip = null;

            if (tips != null && tips.Count > 0)
            {
                // Unity's integer Random.Range excludes its upper bound, so the index runs 0 to
                // Count-1; a null or empty list yields null.
                tip = tips[Random.Range(0, tips.Count)];
            }

            return tip;
        }

        #endregion
    }
}
