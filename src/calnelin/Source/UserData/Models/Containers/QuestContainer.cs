using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Models;

/// <summary>
/// Splits API quest data into one normal quest model and a list of custom areas. Each one's sort
/// field is set to its index in the incoming array.
/// </summary>
public class QuestContainer {
    
	public QuestNormalTypeModel NormalQuests;
	public List<QuestAreaModel> CustomAreas = new List<QuestAreaModel>();

	#region Load

	public void LoadAPIData(ArrayList data)
	{
		// Replaced on each load, so references held from an earlier load keep the old data.
		NormalQuests = new QuestNormalTypeModel();
		CustomAreas.Clear();
        for (int i = 0; i < data.Count; i++)
		{
			Hashtable ht = (Hashtable)data[i];

			// Elements with an "area" key all load into the same NormalQuests object. If there are
			// several, the last one's index ends up in sort. Every other element becomes a new
			// custom area.
			if (ht.ContainsKey("area"))
			{
				NormalQuests.LoadData(ht);
				NormalQuests.sort = i;
			}
			else
			{
				var ca = new QuestAreaModel();
				ca.LoadData(ht);
				ca.sort = i;
				CustomAreas.Add(ca);
			}
           
        }
	}

	#endregion

	#region Statics

	public enum QuestTypes
	{
		NONE = 0,
		Normal = 1,
		Custom = 2,
	}
	#endregion
}
