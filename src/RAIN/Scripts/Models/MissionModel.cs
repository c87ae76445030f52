/*
 * Player mission state as sent by the server, together with the reward and update payload types.
 * name and description are not stored: each read looks them up in the master mission list by id,
 * so they depend on that list being loaded, and an unknown id gives the default's empty values.
 * The integer fields status, link and diff are exposed as enums through plain casts.
 */
namespace Models
{
    public class MissionModel : WebModelBase
    {
        #region Enums

        public enum States
        {
            /// <summary>
            /// The explicit -1 makes the following values count up from 0: NotAchieved 0, Clear 1,
            /// GotReward 2.
            /// </summary>
            None = -1,
            NotAchieved,
            Clear,
            GotReward,
        }

        public enum LinkTypes
        {
            None = 0,

            Area = 1,

            Stage = 2,

            Scenario = 3
        }

        #endregion

        #region API properties
        public int id { get; set; }
        public int status { get; set; }
        public int count { get; set; }
        public int max_count { get; set; }
        public string name
        {
            get
            {
                // This lookup runs again on every access, with no cached result.
                return MonoSingleton<UserDataModel>.GetInstance.MasterMissionListModel.GetMissionModelFromID(id).name;
            }
        }
        public string description
        {
            get
            {
                return MonoSingleton<UserDataModel>.GetInstance.MasterMissionListModel.GetMissionModelFromID(id).description;
            }
        }
        public string opened_at { get; set; }
        public string closed_at { get; set; }
        public int link { get; set; }
        public int value { get; set; }
        public int diff { get; set; }
        public MissionRewardModel reward { get; set; }
        #endregion

        #region Accessors

        public States State
        {
            get
            {
                // The cast checks no range; an unlisted status such as 7 becomes an unnamed enum
                // value, not None.
                return (States)status;
            }
        }

        public LinkTypes LinkType
        {
            get
            {
                return (LinkTypes)link;
            }
        }

        public QuestStageModel.DifficultyTypes Difficulty
        {
            get
            {
                // diff is cast straight to QuestStageModel's difficulty enum, so the integer codes
                // must match that enum's values.
                return (QuestStageModel.DifficultyTypes)diff;
            }
        }

        #endregion
    }

    public class MissionRewardModel : WebModelBase
    {
        #region API properties

        public System.Collections.Generic.List<MissionItemRewardModel> item { get; set; }

        public System.Collections.Generic.List<MissionCharacterRewardModel> character { get; set; }

        #endregion
    }

    /// <summary>
    /// Shared shape of one reward entry: an object id and a quantity.
    /// </summary>
    public class MissionSingleRewardModel : WebModelBase
    {
        #region API properties

        public string object_id { get; set; }

        public int num { get; set; }

        #endregion
    }

    public class MissionItemRewardModel : MissionSingleRewardModel
    {
        #region API properties

        public PlayerItemModel detail { get; set; }

        #endregion

        /// <summary>
        /// The base load runs first so that num is filled, and is expected to set detail; the
        /// reward quantity then overwrites the count in detail.
        /// </summary>
        public override void LoadData(System.Collections.Hashtable data)
        {
            base.LoadData(data);
            detail.num = num;
        }
    }

    public class MissionCharacterRewardModel : MissionSingleRewardModel
    {
        #region API properties

        public PlayerCharacterModel detail { get; set; }

        #endregion
    }

    /// <summary>
    /// Partial update payload; PlayerMissionList copies its count and status onto the mission with
    /// the same id.
    /// </summary>
    public class MissionUpdateModel : WebModelBase
    {
        #region API properties
        public int mission_id { get; set; }
        public int status { get; set; }
        public int count { get; set; }
        #endregion
    }
}
