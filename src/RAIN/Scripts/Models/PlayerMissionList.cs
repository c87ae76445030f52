/*
 * Holds the player's missions and keeps them in step with server responses. LoadAPIData rebuilds
 * the whole list from a raw array of hashtables, while the two update methods patch a single
 * mission found by id.
 */
using System.Collections.Generic;

namespace Models
{
    public class PlayerMissionList : WebModelBase
    {
        #region API properties

        public List<MissionModel> mission { get; set; }

        #endregion

        #region API functions

        public void LoadAPIData(System.Collections.ArrayList arrayList)
        {
            if (mission == null)
            {
                mission = new List<MissionModel>();
            }
            // Clearing first makes a load replace the list rather than append; every element must
            // be a Hashtable or the cast throws.
            mission.Clear();
            for (int i = 0; i < arrayList.Count; i++)
            {
                MissionModel model = new MissionModel();
                model.LoadData((System.Collections.Hashtable)arrayList[i]);
                mission.Add(model);
            }
        }

        public void UpdateMissionFromGain(MissionGainModel gainModel)
        {
            if (gainModel != null && mission != null)
            {
                // Only status changes and count is left as it was; a null gain, an unloaded list
                // or an unknown id does nothing.
                MissionModel myModel = mission.Find(x => x.id == gainModel.mission_id);
                if (myModel != null)
                {
                    myModel.status = gainModel.status;
                }
            }
        }

        public void UpdateMissionFromUpdate(MissionUpdateModel updateModel)
        {
            if (updateModel != null && mission != null)
            {
                // Count and status are updated together; unknown ids are ignored silently.
                MissionModel myModel = mission.Find(x => x.id == updateModel.mission_id);
                if (myModel != null)
                {
                    myModel.count = updateModel.count;
                    myModel.status = updateModel.status;
                }
            }
        }

        #endregion
    }
}
