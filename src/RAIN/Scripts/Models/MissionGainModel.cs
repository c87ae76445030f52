/*
 * Carries a mission id, a status and a reward; PlayerMissionList copies its status onto the
 * matching mission.
 */
namespace Models
{
    public class MissionGainModel : WebModelBase
    {
        #region API properties

        public int mission_id { get; set; }
        public int status { get; set; }
        public BattleResultRewardModel reward { get; set; }

        #endregion

        public MissionModel.States State
        {
            get
            {
                // A plain cast to MissionModel.States: -1 is None, 0 NotAchieved, 1 Clear and 2
                // GotReward.
                return (MissionModel.States)status;
            }
        }
    }
}
