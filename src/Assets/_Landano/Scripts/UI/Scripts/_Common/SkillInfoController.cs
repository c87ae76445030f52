/*
 * Fills a skill panel from a character model and shows either the skill block or the no-skill
 * block.
 */
using Models;
using UnityEngine;
using UnityEngine.UI;

namespace MasterDataTable
{
    /// <summary>
    /// Displays the skill of a character : name, level and description.
    /// </summary>
    public class SkillInfoController : MonoBehaviour
    {
        public GameObject SkillObj;
        public Text SkillName;
        public Text SkillLevel;
        public Text SkillDescription;

        public GameObject NoSkillObj;

        private void OnDestroy()
        {
            SkillObj.SoftDestroy();
            NoSkillObj.SoftDestroy();
        }

        private void SetText(Text text, string value)
        {
            if (text != null)
            {
                text.text = value;
            }
        }

        /// <summary>
        /// Initialize the skill info based on character model.
        /// </summary>
        /// <param name="characterModel"></param>
        public void Init(PlayerCharacterModel characterModel)
        {
            // A null model, or a skill_id of 0 or less, counts as no skill. In that case the texts
            // keep what they showed before and only the blocks switch.
            bool hasSkill = characterModel != null && characterModel.skill_id > 0;
            if (hasSkill)
            {
                SetText(SkillName, characterModel.skill_name);
                // Shows the level over the maximum, so level 3 of 10 reads "3/10".
                SetText(SkillLevel, string.Format("{0}/{1}", characterModel.skill_level, characterModel.skill_max_level));
                // Turns each backslash-n sequence in the data into a real line break; a null
                // description shows as empty.
                SetText(SkillDescription, characterModel.skill_desc == null ? string.Empty : characterModel.skill_desc.Replace("\\n", "\n"));
            }

            if (SkillObj != null)
            {
                SkillObj.SetActive(hasSkill);
            }
            if (NoSkillObj != null)
            {
                NoSkillObj.SetActive(!hasSkill);
            }
        }
    }
}
