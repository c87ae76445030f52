/*
 * Parses the current ADV model's command text as CSV once, in Start. GetCmd then gives out each
 * stored row's fields as a new list of lists.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class AdvCmdReader : MonoBehaviour {

    Dictionary<string, List<string>> data;

    // Use this for initialization
    void Start () {
        string cmd = UserDataModel.GetInstance.CurrentADVModel.GetCMDContent;
		if(!string.IsNullOrEmpty(cmd))
		{
	        CsvReader reader = new CsvReader(new StringBuilder(cmd));
	        data = reader.ReadToEnd();
			// The parsed rows are kept in data, so the raw text is not needed after this.
			cmd = null;
		}
	}

	// Update is called once per frame
	void Update () {
        
    }

    void OnDestroy()
    {
        data = null;
    }

    public List<List<string>> GetCmd(int stage)
    {
        return GetCmd(stage.ToString());
    }

    public List<List<string>> GetCmd(string stage)
    {
        List<List<string>> cmds = new List<List<string>>();

        // With no command text, or after OnDestroy, data is null and an empty list is returned.
        if(data != null)
        {
            foreach(KeyValuePair<string, List<string>> pair in data)
            {
                cmds.Add(pair.Value);
            }
        }

        return cmds;
    }
}
