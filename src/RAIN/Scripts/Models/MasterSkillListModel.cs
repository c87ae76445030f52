/*
 * Master list of skill entries, loaded through the cached base class just like the mission list,
 * with its own file name, URL and version slot. Lookups need both a skill id and a level, and a
 * miss returns a shared empty default instead of null.
 */
using System.Collections.Generic;

namespace Models
{
    [System.Serializable]
    public class MasterSkillListModel : WebModelBaseCached<MasterSkillListModel>
    {
        #region API properties

        public List<MasterSkillModel> skill { get; set; }

        #endregion

        #region Overrides

        protected override string FileName
        {
            get { return "skl_cache.mst"; }
        }

        protected override string FileURL
        {
            get { return GameURL.GameURL_SkillMaster; }
        }

        protected override MasterVersionContainer.VersionTypes VersionType
        {
            get { return MasterVersionContainer.VersionTypes.MasterSkill; }
        }

        protected override void OnLoadDataFromCache(MasterSkillListModel cachedObj)
        {
            if (skill == null)
            {
                skill = new List<MasterSkillModel>();
            }
            // Clearing first means a repeated cache load replaces the entries instead of
            // duplicating them.
            skill.Clear();
            if (cachedObj.skill != null)
            {
                skill.AddRange(cachedObj.skill);
            }
        }

        #endregion

        public MasterSkillModel GeSkillModelFromID(int skillID, int skillLevel)
        {
            MasterSkillModel model = null;
            // Both fields must match, so each level needs its own entry; for example, skill 12 at
            // level 3 never matches the level 2 entry, and that case falls through to the default.
            model = skill.Find(x => (x.skill_id == skillID && x.level == skillLevel));
            if (model == null)
            {
                model = DefaultSKillModel;
            }
            return model;
        }

        #region Member fields

        #region Default form_info
        private MasterSkillModel DefaultSKillModel = new MasterSkillModel();
        #endregion
        #endregion
    }
}
