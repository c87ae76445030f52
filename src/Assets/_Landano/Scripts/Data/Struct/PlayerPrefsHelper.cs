/*
 * Wraps ObscuredPrefs to store local settings on the device. Typed getters return the caller's
 * default when a key is absent. On top of them sit audio volume and mute settings, the sort style
 * and order for each list, and per-ID flags for favorite characters, favorite players, and the
 * "new" and "drop new" markers. Flag keys are built by formatting an ID into a key template, and
 * for these flags only the presence of the key is checked, never its stored value.
 */
using UnityEngine;
using System.Collections;
using Models;
using CodeStage.AntiCheat.ObscuredTypes;

public static class PlayerPrefsHelper
{
    /// <summary>
    /// Chooses which pair of sort keys GetListSortKey and GetListOrderSortKey return.
    /// </summary>
    public enum SortTypes
    {
        Characters,
        Guests
    }

    private const string KEY_CHARACTER_LIST_SORT = "key_character_list_sort";
	private const string KEY_CHARACTER_LIST_SORT_ORDER = "key_character_list_sort_order";
    private const string KEY_GUEST_LIST_SORT = "key_guest_list_sort";
	private const string KEY_GUEST_LIST_SORT_ORDER = "key_guest_list_sort_order";
    private const string KEY_CHARACTER_HISTORY = "key_history";
    /// <summary>
    /// Formatted with PlayerCharacterModel.id, while the "new" and "drop new" keys below are
    /// formatted with character_id.
    /// </summary>
    private const string KEY_CHARACTER_FAVORITE = "key_favorite_{0}";
    private const string KEY_CHARACTER_NEW = "key_new_{0}";
    private const string KEY_CHARACTER_DROP_NEW = "key_drop_new_{0}";
	//settings
	private const string KEY_SETTINGS_VOLUME_BGM = "key_settings_bgm_volume";
	private const string KEY_SETTINGS_MUTE_BGM = "key_settings_bgm_mute";
	private const string KEY_SETTINGS_VOLUME_SE = "key_settings_se_volume";
	private const string KEY_SETTINGS_MUTE_SE = "key_settings_se_mute";
	private const string KEY_SETTINGS_VOLUME_VOICE = "key_settings_voice_volume";
	private const string KEY_SETTINGS_MUTE_VOICE = "key_settings_voice_mute";

	//PortraitZoom
	private const string KEY_USER_ID = "key_user_id";
	private const string KEY_PLAYER_FAVORITE = "key_player_favorite_{0}";


	// SET AND GET PLAYER PREFS
	//==========================================================================

	public static void SetIntValue(string key, int value)
    {
        ObscuredPrefs.SetInt(key, value);
    }

    /// <summary>
    /// HasKey is checked first, so an absent key returns the caller's default rather than
    /// ObscuredPrefs' own; for example, GetBGMVolume gives 0.4 until a volume is saved.
    /// </summary>
    public static int GetIntValue(string key, int defaultValue)
    {
        int retValue = defaultValue;
        if (ObscuredPrefs.HasKey(key))
        {
            retValue = ObscuredPrefs.GetInt(key);
        }

        return retValue;
    }

    public static void SetFloatValue(string key, float value)
    {
        ObscuredPrefs.SetFloat(key, value);
    }

    public static float GetFloatValue(string key, float defaultValue)
    {
        float retValue = defaultValue;
        if (ObscuredPrefs.HasKey(key))
        {
            retValue = ObscuredPrefs.GetFloat(key);
        }


        return retValue;
    }

    public static void SetBoolValue(string key, bool value)
    {
        ObscuredPrefs.SetBool(key, value);
    }

    public static bool GetBoolValue(string key, bool defaultValue)
    {
        bool retValue = defaultValue;
        if (ObscuredPrefs.HasKey(key))
        {
            retValue = ObscuredPrefs.GetBool(key);
        }
        return retValue;
    }

    public static float GetBGMVolume()
	{
		// The defaults are 0.4 for BGM, 0.6 for sound effects and 1 for voice, used until a value
		// has been saved.
		float __value = GetFloatValue(KEY_SETTINGS_VOLUME_BGM, 0.4f);
        return __value;
    }
	public static bool GetBGMMute()
	{
		return GetBoolValue(KEY_SETTINGS_MUTE_BGM, false);
	}
	public static void SetBGMVolume(float value)
	{
		SetFloatValue(KEY_SETTINGS_VOLUME_BGM, value);
	}
	public static void SetBGMMute(bool value)
	{
		SetBoolValue(KEY_SETTINGS_MUTE_BGM, value);
	}

	public static float GetSEVolume()
	{
		float __value = GetFloatValue(KEY_SETTINGS_VOLUME_SE, 0.6f);
		return __value;
	}
	public static bool GetSEMute()
	{
		return GetBoolValue(KEY_SETTINGS_MUTE_SE, false);
	}
	public static void SetSEVolume(float value)
	{
		SetFloatValue(KEY_SETTINGS_VOLUME_SE, value);
	}
	public static void SetSEMute(bool value)
	{
		SetBoolValue(KEY_SETTINGS_MUTE_SE, value);
	}

	public static float GetVoiceVolume()
	{
		float __value = GetFloatValue(KEY_SETTINGS_VOLUME_VOICE, 1f);
		return __value;
	}
	public static bool GetVoiceMute()
	{
		return GetBoolValue(KEY_SETTINGS_MUTE_VOICE, false);
	}
	public static void SetVoiceVolume(float value)
	{
		SetFloatValue(KEY_SETTINGS_VOLUME_VOICE, value);
	}
	public static void SetVoiceMute(bool value)
	{
		SetBoolValue(KEY_SETTINGS_MUTE_VOICE, value);
	}

	/// <summary>
	/// Flag that LoadCharacterHistory sets once it has processed a list.
	/// </summary>
	public static bool HasCharacterHistory()
    {
        return GetBoolValue(KEY_CHARACTER_HISTORY, false);
    }

	public static void SetCharacterHistory()
    {
        SetBoolValue(KEY_CHARACTER_HISTORY, true);
	}

	/// <summary>
	/// Writes the drop-new key for each ID in the list, so none of them count as drop-new
	/// afterwards, then sets the history flag that HasCharacterHistory reads.
	/// </summary>
	public static void LoadCharacterHistory(ArrayList dataList)
    {
		for (int i = 0; i < dataList.Count; i++)
		{
			string __id = dataList[i] as string;
			SetCharacterNotDropNew(__id);
		}

		SetCharacterHistory();
    }

	// SET AND GET SORT STYLE
	//==========================================================================
	static string GetListSortKey(SortTypes sortType)
	{
		// Only the two SortTypes values have stored keys.
		switch(sortType)
		{
		case SortTypes.Characters:
			return KEY_CHARACTER_LIST_SORT;
		case SortTypes.Guests:
			return KEY_GUEST_LIST_SORT;

		default:
			return string.Empty;
		}
	}

	static string GetListOrderSortKey(SortTypes sortType)
	{
		switch(sortType)
		{
		case SortTypes.Characters:
			return KEY_CHARACTER_LIST_SORT_ORDER;
		case SortTypes.Guests:
			return KEY_GUEST_LIST_SORT_ORDER;

		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Falls back to Attack when nothing is stored; the stored int is cast back to SortStyles as it
	/// is.
	/// </summary>
	public static SortComparer.SortStyles GetSortType(SortTypes sortType)
    {
        int value = GetIntValue(GetListSortKey(sortType), (int)SortComparer.SortStyles.Attack);
        SortComparer.SortStyles retValue = (SortComparer.SortStyles)value;
        return retValue;
    }

	public static void SetSortType(SortTypes sortType, SortComparer.SortStyles sortStyle)
    {
        SetIntValue(GetListSortKey(sortType), (int)sortStyle);
    }

	/// <summary>
	/// Returns the invertSortOrder flag given to SetSortOrder for this list, or false if none was
	/// saved.
	/// </summary>
	public static bool GetSortOrder(SortTypes sortType)
	{
		bool retValue = GetBoolValue(GetListOrderSortKey(sortType), false);
		return retValue;
	}

	public static void SetSortOrder(SortTypes sortType, bool invertSortOrder)
	{
		SetBoolValue(GetListOrderSortKey(sortType), invertSortOrder);
	}

	// CHARACTER -> FAVORITE
	//==========================================================================

	public static void AddCharacterToFavorite(PlayerCharacterModel model)
    {
        if (!IsCharacterInFavorite(model))
        {
            string key = string.Format(KEY_CHARACTER_FAVORITE, model.id);
            ObscuredPrefs.SetBool(key, true);
        }
    }

    /// <summary>
    /// The key's presence alone marks a favorite; the bool written by AddCharacterToFavorite is
    /// never read.
    /// </summary>
    public static bool IsCharacterInFavorite(PlayerCharacterModel model)
    {
        string key = string.Format(KEY_CHARACTER_FAVORITE, model.id);
        if (ObscuredPrefs.HasKey(key))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Un-favoriting deletes the key, since presence is the flag.
    /// </summary>
    public static void RemoveCharacterFromFavorite(PlayerCharacterModel model)
    {
        if (IsCharacterInFavorite(model))
        {
            string key = string.Format(KEY_CHARACTER_FAVORITE, model.id);
            ObscuredPrefs.DeleteKey(key);
        }
    }

	// DROP NEW
    //==========================================================================

	public static bool IsCharacterDropNew(PlayerCharacterModel model)
    {
		// A character counts as drop-new until SetCharacterNotDropNew has written its key.
		string key = string.Format(KEY_CHARACTER_DROP_NEW, model.character_id);
        return ObscuredPrefs.HasKey(key) ? false : true;
    }

	/// <summary>
	/// Returns true only on the first call for an ID, when the key is written; later calls return
	/// false, so callers can tell whether this call changed anything.
	/// </summary>
	public static bool SetCharacterNotDropNew(string characterID)
	{
		string __key = string.Format(KEY_CHARACTER_DROP_NEW, characterID);
		
		if (!ObscuredPrefs.HasKey(__key)) {
			ObscuredPrefs.SetBool(__key, true);
			return true;
		}

		return false;
	}

	public static bool SetCharacterNotDropNew(PlayerCharacterModel model)
    {
		return SetCharacterNotDropNew( model.character_id );
    }

	// NEW
	//==========================================================================

	private static bool IsCharacterNew(string key)
	{
		// Takes an already formatted key; both public overloads reach it through the
		// character_id-based key.
		if (ObscuredPrefs.HasKey(key))
		{
			return false;
		}
		return true;
	}


	public static bool IsCharacterNew(PlayerCharacterModel model)
    {
		string key = string.Format(KEY_CHARACTER_NEW, model.character_id);
		return IsCharacterNew( key );
    }

	/// <summary>
	/// Same first-call-returns-true pattern as SetCharacterNotDropNew, but with its own key, so the
	/// two markers are cleared independently.
	/// </summary>
	public static bool SetCharacterNotNew(string characterID)
	{
		string __key = string.Format(KEY_CHARACTER_NEW, characterID);
		if ( IsCharacterNew( __key ) ) {
			ObscuredPrefs.SetBool(__key, true);
			return true;
		}

		return false;
	}

	public static bool SetCharacterNotNew(PlayerCharacterModel model)
	{
		return SetCharacterNotNew( model.character_id );
	}

	// PORTRAIT ZOOM ---------
	//==========================================================================

	public static string GetUserID()
	{
		// Returns an empty string when no user ID has been saved.
		string __id = ObscuredPrefs.GetString(PlayerPrefsHelper.KEY_USER_ID, string.Empty);
		return __id;
	}

	public static void SaveUserID(string userID)
	{
		ObscuredPrefs.SetString(PlayerPrefsHelper.KEY_USER_ID, userID);
	}
	
	/// <summary>
	/// Keyed by the int user ID, separate from the character favorite keys.
	/// </summary>
	public static void AddPlayerToFavorite(int userID)
	{
		if (!IsPlayerInFavorite(userID))
		{
			string __key = string.Format(KEY_PLAYER_FAVORITE, userID);
			ObscuredPrefs.SetBool(__key, true);
		}
	}
	
	public static bool IsPlayerInFavorite(int userID)
	{
		string __key = string.Format(KEY_PLAYER_FAVORITE, userID);
		if (ObscuredPrefs.HasKey(__key))
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	
	public static void RemovePlayerFromFavorite(int userID)
	{
		if (IsPlayerInFavorite(userID))
		{
			string __key = string.Format(KEY_PLAYER_FAVORITE, userID);
			ObscuredPrefs.DeleteKey(__key);
		}
	}
}
