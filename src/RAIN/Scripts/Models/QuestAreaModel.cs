/*
 * One quest area, holding its stage entries grouped by difficulty along with its story entries.
 * The queries walk stage, a list of QuestStageDifficultyModel, and hand each check to the entry's
 * own per-difficulty methods; they expect stage to be non-null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Models
{
    public class QuestAreaModel : WebModelBase
    {
        #region API properties

        /// <summary>
        /// should be 1 - 6
        /// </summary>
        public int id { get; set; }
        public string name { get; set; }
        public string place { get; set; }
        public string bg_id { get; set; }
        public int sort { get; set; }
        public int state { get; set; }
        public int type { get; set; }
        public bool pvp { get; set; }
        public List<QuestStageDifficultyModel> stage { get; set; }
        public List<QuestStageADVModel> adv { get; set; }
        public QuestCampaignModel campaign { get; set; }        //Campaign of this Area
        public int banner_id { get; set; }
        #endregion

        #region Accessors

        public bool IsOpen
        {
            get
            {
                // Only state 1 counts as open; any other value is closed.
                return state == 1;
            }
        }

        public bool IsNew
        {
            get
            {
                // Always false, whatever the data says.
                return false;
            }
        }

        public bool IsDifficultyLevelOpen(QuestStageModel.DifficultyTypes type)
        {
            // A closed area reports every difficulty as closed without looking at its stages.
            if (!IsOpen) return false;

            return stage.Exists(x => x.IsDifficultyLevelOpen(type));
        }

        public List<QuestStageModel> GetStagesForDifficulty(QuestStageModel.DifficultyTypes type)
        {
            List<QuestStageModel> retval = new List<QuestStageModel>();
            for (int i = 0; i < stage.Count; i++)
            {
                // Entries that have no stage at this difficulty are skipped, so the result can be
                // shorter than stage or even empty.
                QuestStageModel stage_model = stage[i].GetStageForDifficulty(type);
                if (stage_model != null)
                    retval.Add(stage_model);
            }
            return retval;
        }

        /// <summary>
        /// Returns the difficulty of the stageID, return silently if not found.
        /// </summary>
        public QuestStageModel.DifficultyTypes GetDifficultyForStageID(int stageID)
        {
            for (int i = 0; i < stage.Count; i++)
            {
                // The first entry that contains the id wins; if none does, the result is None.
                if (stage[i].ContainsStageID(stageID))
                {
                    return stage[i].GetDifficultyForStageID(stageID);
                }
            }

            return QuestStageModel.DifficultyTypes.None;
        }

        public bool IsClear()
        {
            // Starts true, so an empty stage list counts as cleared; once an entry is uncleared,
            // && short-circuits and IsCleared is no longer read for the rest.
            bool returnValue = true;
            foreach (QuestStageDifficultyModel temp in stage)
            {
                returnValue = returnValue && temp.IsCleared;
            }
            return returnValue;
        }

        #endregion
    }
}
