/*
 * Battle setup for one quest: the chosen stage, deck and helper ids, the resolved characters and
 * helper, stage data, sets, waves and extra reward.
 */
using System.Collections.Generic;

namespace Models
{
    public class QuestBattleModel : WebModelBase
    {
		/// <summary>
		/// Public fields rather than the get/set properties used for API data; LastDifficultyType
		/// starts at Normal.
		/// </summary>
		public bool AutoSelectHighestDifficulty = false;

		public QuestStageModel.DifficultyTypes LastDifficultyType = QuestStageModel.DifficultyTypes.Normal;
		
		#region API properties

        public int stage_id { get; set; }

        public int deck_id { get; set; }

        public int helper_id { get; set; }

        /// <summary>
        /// Id of the selected battle used for battle.simulation.
        /// </summary>
        public int battle_id { get; set; }

        public List<PlayerCharacterModel> character { get; set; }

        public PlayerCharacterModel helper_char { get; set; }

        public StageModel stage { get; set; }

        public List<QuestSetModel> set { get; set; }

        public List<WaveModel> wave { get; set; }

        public MissionRewardModel ex_reward { get; set; }

        #endregion
    }
}
