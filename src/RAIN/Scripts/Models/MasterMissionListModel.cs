/*
 * Master list of mission definitions, loaded through the cached base class. The three overrides
 * give that base its local file name, download URL and version slot, and OnLoadDataFromCache
 * copies a cached instance's missions into this one. Lookups by id never return null: they fall
 * back to a shared empty default.
 */
using System.Collections.Generic;

namespace Models
{
    [System.Serializable]
    public class MasterMissionListModel : WebModelBaseCached<MasterMissionListModel>
    {
        #region API properties
        public List<MasterMissionModel> mission { get; set; }
        #endregion

        #region Overrides

        protected override string FileName
        {
            get { return "msn_cache.mst"; }
        }
        protected override string FileURL
        {
            get { return GameURL.GameURL_MissionMaster; }
        }
        protected override MasterVersionContainer.VersionTypes VersionType
        {
            get { return MasterVersionContainer.VersionTypes.MasterMission; }
        }
        protected override void OnLoadDataFromCache(MasterMissionListModel cachedObj)
        {
            if (mission == null)
            {
                mission = new List<MasterMissionModel>();
            }
            // Clearing before copying makes a cache load replace the list rather than append to
            // it; a cached object with no list leaves this one empty.
            mission.Clear();
            if (cachedObj.mission != null)
            {
                mission.AddRange(cachedObj.mission);
            }
        }

        #endregion

        #region Accessors

        public MasterMissionModel GetMissionModelFromID(int missionID)
        {
            MasterMissionModel model = null;
            model = mission.Find(x => x.id == missionID);
            // No match returns the default, so callers such as MissionModel's name and description
            // getters can dereference the result; an unknown id yields empty fields.
            if (model == null)
            {
                model = DefaultMissionModel;
            }
            return model;
        }
        #endregion

        #region Member fields

        #region Default form_info
        /// <summary>
        /// One instance is shared by every failed lookup, so any change made to it would show for
        /// all unknown ids.
        /// </summary>
        private MasterMissionModel DefaultMissionModel = new MasterMissionModel();
        #endregion
        #endregion
    }
}
