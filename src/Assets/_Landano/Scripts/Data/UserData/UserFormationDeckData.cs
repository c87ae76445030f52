/*
 * Rebuilds the deck's formations from a list of unit containers. Each unit that has unit data is
 * tried as a formation leader, and only formations that pass IsValid are completed to nine cells
 * and stored. If none survive, the first unit is tried once more through the same path.
 */
using System.Collections.Generic;
using Assets._Landano.Scripts.Data.Structure;
using UnityEngine;

namespace Assets._Landano.Scripts.Data.UserData
{
    public class UserFormationDeckData
    {
        public List<FormationData> FormationDatas = new List<FormationData>();

        private void buildFormationData(UnitController formationLeader)
        {
            FormationData formationData;
            formationData = FormationData.Build(formationLeader);

            if (formationData.IsValid())
            {
                formationData.CompleteFormation();
                FormationDatas.Add(formationData);
            }
        }

        private void buildDefaultFormationData(UnitController formationLeader)
        {
            buildFormationData(formationLeader);
        }

        public void Build(List<UnitContainer> units)
        {
            // Clearing first means each call replaces the deck rather than adding to it.
            FormationDatas.Clear();
            for (int i = 0; i < units.Count; i++)
            {
                if (units[i].UnitController.UnitData == null)
                {
                    continue;
                }

                buildFormationData(units[i].UnitController);
            }

            // The fallback only runs when at least one unit exists. It applies the same validity
            // check, so the list can still end up empty.
            if (FormationDatas.Count == 0 && units.Count > 0)
            {
                buildDefaultFormationData(units[0].UnitController);
            }
        }
    }
}
