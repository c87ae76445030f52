/*
 * PvP profile of a user: id, nickname, avatar, level, experience, status, last login, and a
 * support code kept as a string.
 */
namespace Models
{
    public class PvpUserInfoModel : WebModelBase
    {
        #region API properties

        public int user_id { get; set; }

        public string nickname { get; set; }

        public string avatar_id { get; set; }

        public int level { get; set; }

        public int exp { get; set; }

        public int status { get; set; }

        public string last_login { get; set; }

        /// <summary>
        /// Support Player Id
        /// </summary>
        public string support_code { get; set; }

        #endregion
    }
}
