/*
 * Stores system settings as strings keyed by their server names and reads them back by enum.
 * SysdataKeys maps each enum value to its server key. LoadData or LoadDummyData fills SystemData.
 * The typed getters parse on demand and return -1, -1.0f or an empty string when a key is absent
 * or does not parse.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// システム用の設定値を持たせるクラス
/// </summary>
public class SystemDataModel
{
    public enum SystemDataType
    {
        AP_RECOV_SEC = 1,   //        ap_rcover_second回  [60]
        AP_RECOV_PNT,       //        ap_recover_point秒毎に回復[10]
		PRT_LMT_CNT,
        INFO_VIEW_MAX,      //        最大閲覧回数[5]
        QUEST_TIME_LIMIT,   //        探索制限時間            (探索終了に関わるため、クエスト側で取得する)
		SELL_CHARACTER_MAXCOUNT,      //        キャラクターが自動売却される最大数
		COMBINE_MATERIAL_MAXCOUNT,      //        合成素材として囲む最大数
		DECK_LIMIT_COUNT,
		CHARACTER_COUNT_IN_DECK,
		TUTORIAL_AREA_ID,
		QUEST_HELPER_REWARD_POINT,
		QUEST_FRIEND_REWARD_POINT,
		COMBINE_PRICE_FACTOR,
		SUPPORT_URL,
    }

    /// <summary>
    /// Every enum value passed to HasData or a getter needs an entry here, because the dictionary
    /// indexer throws KeyNotFoundException for a missing one.
    /// </summary>
    Dictionary<SystemDataType,string> SysdataKeys = new Dictionary<SystemDataType, string>
    {
        { SystemDataType.AP_RECOV_SEC, "ap_rcover_second" },
        { SystemDataType.AP_RECOV_PNT, "ap_recover_point" },
        { SystemDataType.PRT_LMT_CNT, "present_limit_count" },
        { SystemDataType.INFO_VIEW_MAX, "information_max_view_count" },
        { SystemDataType.SELL_CHARACTER_MAXCOUNT, "character_sale_max_count" },
		{ SystemDataType.COMBINE_MATERIAL_MAXCOUNT, "combine_material_max_count" },
		{ SystemDataType.DECK_LIMIT_COUNT, "deck_limit_count" },
		{ SystemDataType.CHARACTER_COUNT_IN_DECK, "character_count_in_deck" },
		{ SystemDataType.TUTORIAL_AREA_ID, "tutorial_area_id" },
		{ SystemDataType.QUEST_HELPER_REWARD_POINT, "quest_helper_reward_point" },
		{ SystemDataType.QUEST_FRIEND_REWARD_POINT, "quest_friend_reward_point" },
		{ SystemDataType.COMBINE_PRICE_FACTOR, "combine_coin_cost_base" },
		{ SystemDataType.SUPPORT_URL, "game_support_url" },
    };

    public SystemDataModel()
    {
    }

    private Dictionary<string, string> SystemData = new Dictionary<string, string>();

    /// <summary>
    /// Replaces all stored values. Keys and values are kept as their ToString text, so numbers are
    /// stored as strings and parsed only when read.
    /// </summary>
    public void LoadData(Hashtable data)
    {
        SystemData.Clear();
        foreach (DictionaryEntry entry in data) {
            SystemData.Add (entry.Key.ToString (), entry.Value.ToString ());
        }
    }

    /// <summary>
    /// Fills a fixed offline set. Settings not added here, such as the support URL, read back as -1
    /// or an empty string.
    /// </summary>
    public void LoadDummyData(){

        SystemData.Clear();
        SystemData.Add(SysdataKeys[SystemDataType.AP_RECOV_SEC], "60");
        SystemData.Add(SysdataKeys[SystemDataType.AP_RECOV_PNT], "10");
        SystemData.Add(SysdataKeys[SystemDataType.PRT_LMT_CNT], "50");
        SystemData.Add(SysdataKeys[SystemDataType.INFO_VIEW_MAX], "5");
        SystemData.Add(SysdataKeys[SystemDataType.SELL_CHARACTER_MAXCOUNT], "10");
		SystemData.Add(SysdataKeys[SystemDataType.COMBINE_MATERIAL_MAXCOUNT], "5");
		SystemData.Add(SysdataKeys[SystemDataType.DECK_LIMIT_COUNT], "3");
		SystemData.Add(SysdataKeys[SystemDataType.CHARACTER_COUNT_IN_DECK], "3");
		SystemData.Add(SysdataKeys[SystemDataType.COMBINE_PRICE_FACTOR], "100");
		SystemData.Add(SysdataKeys[SystemDataType.TUTORIAL_AREA_ID], "1");
    }

    public bool HasData(SystemDataType key){
        return SystemData.ContainsKey(SysdataKeys[key]);
    }

    /// <summary>
    /// A stored value of "-1" reads the same as a missing or unparsable one. Example: after
    /// LoadDummyData, AP_RECOV_SEC gives 60, while a stored "abc" gives -1.
    /// </summary>
    public int GetIntValue(SystemDataType key)
    {
        if (!HasData(key)) {
            return -1;
        }
        int val = 0;
		if (!int.TryParse(SystemData[SysdataKeys[key]],out val)) {
			return -1;
		}
		return val;
    }

    public string GetStringValue(SystemDataType key)
    {
        if (!HasData(key)) {
            return string.Empty;
        }
		return SystemData[SysdataKeys[key]];
    }

    /// <summary>
    /// Follows the same pattern as GetIntValue, with -1.0f as the value for missing or unparsable
    /// entries.
    /// </summary>
    public float GetFloatValue(SystemDataType key)
    {
        if (!HasData(key)) {
            return -1.0f;
        }
        float val = 0.0f;
        if (!float.TryParse(SystemData[SysdataKeys[key]],out val)) {
            return -1.0f;
        }
        return val;
    }
}
