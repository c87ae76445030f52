/*
 * Stores version entries for master tables and finds the entry for a version type by mapping that
 * type to a table name.
 */
using System.Collections.Generic;

using Models;

public class MasterVersionContainer
{
  public enum VersionTypes
  {
    MasterCharacter,
    MasterTips,
    MasterGachaRate,
    MasterSkill,
    MasterMission
  };
  /// <summary>
  /// Keyed by the enum's integer value, so the keys must follow the order of VersionTypes:
  /// MasterSkill is 3 and maps to master_skill_levels.
  /// </summary>
  private readonly Dictionary<int, string> TableNameForType = new Dictionary<int, string> {
    { 0, "master_characters" },
    { 1, "master_tips" },
    { 2, "master_gacha_rate_infos" },
    { 3, "master_skill_levels"},
    { 4, "master_missions" }
  };

  public List<MasterVersionModel> Versions = new List<MasterVersionModel>();

  public void LoadData(System.Collections.ArrayList data)
  {
    Versions.Clear();

    if (data != null)
      for (int i = 0; i < data.Count; i++)
      {
        var _version = new MasterVersionModel();
        _version.LoadData((System.Collections.Hashtable)data[i]);
        Versions.Add(_version);
      }
  }

  public MasterVersionModel GetVersionData(VersionTypes versionType)
  {
    MasterVersionModel _versionModel = null;

    string _tableName = string.Empty;
    bool _hasTableName = TableNameForType.TryGetValue((int)versionType, out _tableName);
    if (_hasTableName && !string.IsNullOrEmpty(_tableName))
    {
      // Takes the first entry whose table_name matches, or null when none does or the type has no
      // name.
      _versionModel = Versions.Find((x) => { return x.table_name == _tableName; });
    }

    return _versionModel;
  }
} // end class
