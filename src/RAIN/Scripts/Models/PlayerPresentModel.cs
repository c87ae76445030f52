/*
 * Present box data: a count plus a list of entries. Each present carries an object id, a quantity,
 * a kind, text, sender details and an expiry kept as a string.
 */
using System.Collections.Generic;

namespace Models
{
    public class PlayerPresentList : WebModelBase
    {
        #region API properties

        public int count { get; set; }

        public List<PlayerPresentModel> present_list { get; set; }

        #endregion

        #region Accessors
        public void Clear()
        {
            // When present_list is null nothing is reset, so count also keeps its value.
            if (present_list != null)
            {
                count = 0;
                present_list.Clear();
            }
        }
        #endregion
    }

    public class PlayerPresentModel : WebModelBase
    {
        #region API properties

        public int id { get; set; }

        public string object_name { get; set; }

        public string object_id { get; set; }

        public int num { get; set; }

        public int kind { get; set; }

        public string name { get; set; }

        public string description { get; set; }

        public string message { get; set; }

        public int from_user_id { get; set; }

        public string from_user_name { get; set; }

        public string expired_date { get; set; }

        public string created_at { get; set; }

        public string title { get; set; }

        #endregion
    }
}
