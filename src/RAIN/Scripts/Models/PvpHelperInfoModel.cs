/*
 * Profile of the helper player in a PvP match as the server sends it: ids, nickname, avatar,
 * progress values and timestamps.
 */
namespace Models
{
    public class PvpHelperInfoModel : WebModelBase
    {
        #region API properties

        public int id { get; set; }

        /// <summary>
        /// multiplayer player ID
        /// </summary>
        public int user_id { get; set; }

        public string nickname { get; set; }

        public string avatar_id { get; set; }

        public int level { get; set; }

        public int exp { get; set; }

        public int action_point { get; set; }

        public int tutorial { get; set; }

        /// <summary>
        /// These timestamps stay as raw strings; nothing here parses them.
        /// </summary>
        public string last_ap_recovered_at { get; set; }

        public string last_logined_at { get; set; }

        public string created_at { get; set; }

        public string updated_at { get; set; }
        #endregion
    }
}
