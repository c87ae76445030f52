using System.Collections;
using System.Collections.Generic;
using Models;

/// <summary>
/// Keeps PvP info entries loaded from API data, plus a stage model that loading leaves untouched.
/// </summary>
public class PvpContainer
{
	public List<PvpInfoModel> PvpInfo;
	public QuestStageModel stageModel;

	#region Load

	public void LoadAPIData(ArrayList data)
	{
		// The list is created on the first load and reused on later ones.
		if (PvpInfo == null)
		{
			PvpInfo = new List<PvpInfoModel>();
		}

		PvpInfo.Clear();

		for (int i = 0; i < data.Count; i++)
		{
			Hashtable ht = (Hashtable)data[i];
			var _PvpInfo = new PvpInfoModel();
			_PvpInfo.LoadData(ht);
			PvpInfo.Add(_PvpInfo);
		}
	}

	#endregion
}
