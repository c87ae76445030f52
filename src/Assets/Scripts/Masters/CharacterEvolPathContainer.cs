/*
 * Holds the evolution paths for one base character, filled from an API hashtable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterEvolPathContainer
{
    public int base_id { get; set; }

    public List<Models.CharacterEvolPathModel> EvolPaths = new List<Models.CharacterEvolPathModel>();

    #region LOAD_DATA

    public void LoadAPIData(System.Collections.Hashtable data)
    {
        base_id = -1;
        EvolPaths.Clear();
        if (data == null) { return; }
        // Fields are reset to base_id -1 and an empty list first, so null data leaves that state.
        // The id arrives boxed as a long, hence the double cast.
        base_id = (int)((long)data["id"]);

        var _array = (System.Collections.ArrayList)data["evol"];

        for (int i = 0; i < _array.Count; ++i)
        {
            var _path = new Models.CharacterEvolPathModel();
            _path.LoadData((System.Collections.Hashtable)_array[i]);

            EvolPaths.Add(_path);
        }
    }
    #endregion
}
