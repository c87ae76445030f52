/*
 * Bundles a PvP side: user info and deck, plus a helper profile and helper character.
 */
using System.Collections.Generic;

namespace Models
{
    public class PvpInfoModel : WebModelBase
    {
        public int num;

        #region API properties

        public PvpUserInfoModel user_info { get; set; }
        public List<PlayerCharacterModel> user_deck { get; set; }

        public PvpHelperInfoModel helper_info { get; set; }
        public PlayerCharacterModel helper_character { get; set; }
        #endregion
    }
}
