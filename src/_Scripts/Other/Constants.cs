/*
 * Central store of fixed values (screen size, Unity layer indices, scene names, resource paths,
 * file names and game IDs) plus helpers that build resource paths. Character paths join a package
 * folder with the character ID, and the package groups IDs in blocks of 50; background packages
 * group IDs in blocks of ten. String overloads find the package by dropping the first character
 * and calling int.Parse on the rest. PlayerCharacterModel overloads use the model's own
 * CharacterPackageName instead.
 */
using UnityEngine;
using Models;
using System.Collections.Generic;

public static class Constants
{
	/// <summary>
	/// 1280 by 720 is a 16:9 ratio.
	/// </summary>
	public const int Screen_Width = 1280;
	public const int Screen_Height = 720;
	
	// Miscs
	public const string OpeningMoviePath = "Videos/LogoIntro.mp4";
	// Layers
	public const int Layer_Default   = 0;
	/// <summary>
	/// Layer values are indices, not masks, so use 1 &lt;&lt; layer to build a LayerMask. Default
	/// (0) and UI (5) are Unity's built-in layers.
	/// </summary>
	public const int Layer_UI		   = 5;
	public const int Layer_Player    = 10;
	public const int Layer_Enemy     = 11;
	public const int Layer_PlayerUnit = 12;
	public const int Layer_EnemyUnit = 13;
	public const int Layer_Attacks   = 15;
	public const int Layer_Skill = 25;
	public const int Layer_SkillUnits = 26;
	public const int Layer_DialogUI	 = 30;
	// Scene Names
	public const string Scene_Top	   = "TopScene";
	/// <summary>
	/// These are scene names; GenericApiErrorHelper.ResetGame loads Scene_Reset by this name.
	/// </summary>
	public const string Scene_AssetBundleDL = "AssetBundleDownloadScene";
	public const string Scene_Main   = "MainScene";
	public const string Scene_Battle = "BattleScene";
	public const string Scene_Adventure = "AdvScene";
	public const string Scene_Maintenance = "MaintenanceScene";
	public const string Scene_LoadApi = "LoadApiScene";
	public const string Scene_Reset = "ResetScene";
	public const string Scene_Opening = "OpeningScene";
	public const string Scene_Tutorial = "TutorialScene";
	
	public const string Scene_TestCharacter = "CharacterMotionTestScene";
	
	// BGM
	public const string BGM_Path_Common = "Sounds/BGM/BGM_Common/";
	/// <summary>
	/// Each folder ends in a slash so a file name can be appended directly; PathForBGMIDs repeats
	/// these strings.
	/// </summary>
	public const string BGM_Path_Battle = "Sounds/BGM/BGM_Battle/";
	public const string BGM_Path_ADV = "Sounds/BGM/BGM_ADV/";
	public const string BGM_Name_TopMenu = "1";
	public const string BGM_Name_MainMenu = "2";
	// BG Path
	public const string BG_Path_ADV = "AdvBG/";
	// Navi Character
	public const string NaviCharacterTexture = "Models_Characters/C00700/C00700_medium";
	// SE
	public const string SE_Path = "Sounds/SE/{0}";
    /// <summary>
    /// SE_ButtonValidate and SE_ButtonBeep point to the same clip, as do SE_AttackHitGeneric and
    /// SE_AttackHitNonEffective.
    /// </summary>
    public const string SE_ButtonValidate = "Sounds/SE/1";
    public const string SE_ButtonCancel = "Sounds/SE/2";
    public const string SE_ButtonBeep = "Sounds/SE/1";
    public const string SE_Heal = "Sounds/SE/110";
    public const string SE_AttackHitGeneric = "Sounds/SE/103";
    public const string SE_AttackHitNonEffective = "Sounds/SE/103";
    public const string SE_AttackHitEffective = "Sounds/SE/105";
    public const string SE_AttackHitKill = "Sounds/SE/104";
	// BattleFormationCounts
	public const int UnitsPerDeck = 4;
	public const int FormationsPerDeck = 3;
	public const int MaxFormationPlacementCount = 9;
	public const float FormationSwitchTimer = 1.00f;
	
	/// <summary>
	/// readonly fixes only the reference, so entries can still change at runtime. IDs 1 and 2 share
	/// the ADV folder, and indexing with a key outside 0–3 throws KeyNotFoundException.
	/// </summary>
	public static readonly Dictionary<int, string> PathForBGMIDs = new Dictionary<int, string>() {
		{ 0, "Sounds/BGM/BGM_Common/" },
		{ 1, "Sounds/BGM/BGM_ADV/" },
		{ 2, "Sounds/BGM/BGM_ADV/" },
		{ 3, "Sounds/BGM/BGM_Battle/" },
	};
	
	//Cut In Texture
	public const string TextureScreensPath = "TutorialScreens/{0}";

	//A2服課金ガチャ消えたけれどTutorial用にお願いだから抜いて欲しい
	public const int Tutorial_Gacha_Id = 4;
	
	// Master File Names
	public const string MASTER_CharaFileName = "chr_cache.mst";
	public const string MASTER_TipsFileName = "tip_cache.mst";
	public const string MASTER_GachaRateFileName = "gar_cache.mst";
	public const string MASTER_SkillFileName = "skl_cache.mst";
	public const string MASTER_MissionFileName = "msn_cache.mst";
	
	// ADV file names
	public const string ADV_CMDFileName = "{0}_cmd.adv";
	/// <summary>
	/// Format with an ADV ID: "A1" gives "A1_text.adv", and ADV_CMDFileName works the same way.
	/// </summary>
	public const string ADV_TEXTFileName = "{0}_text.adv";
	
	public const float MinDepth = -1.5f;
	public const float MaxDepth = 1.5f;
	
	// Map Data Name
	private const string MapData_Path = "Map/Models/{0}/{1}_MapData";
	/// <summary>
	/// This matches what GetBGPackageName returns for IDs 10–19, such as "b15".
	/// </summary>
	public const string MapName_Default = "b10";
	// Character Unit Data
	private const string CharacterData_Path 		= "Models_Characters/{0}/{1}";
	
	// Icon path for names with CHR_ID naming
	private const string CharacterIcon_Path 		= "Models_Characters/{0}/{1}_icon";
	// Character Image
	private const string CharacterStand_Path		= "Models_Characters/{0}/{1}_detail";
	/// <summary>
	/// Every character pattern puts the package folder at {0} and the character ID at {1}, the
	/// order in which GetCharacter_Path fills them.
	/// </summary>
	private const string CharacterMenu_Path			= "Models_Characters/{0}/{1}_menu";
	/// <summary>
	/// This is the same pattern as CharacterCutIn_Path, so the bust and cut-in getters give the
	/// same resource path.
	/// </summary>
	private const string CharacterBust_Path 		= "Models_Characters/{0}/{1}_medium";
	// Voice Data 
	private const string CharacterVoice_Path		= "Voice_Characters/G{0:D5}/{1}/{2}";
	
	// Character Name images
	private const string CharacteName_Path			= "CharacterNames/txt_cname_chrid_{0:D5}";
	
	// Character CutIn Texture
	private const string CharacterCutIn_Path		= "Models_Characters/{0}/{1}_medium";
	private const string CharacterCutInTextData_Path 	= "Models_Characters/{0}/{1}_CutInText";
	// Character Battle Se
	private const string CharacterBattleSe_Path		= "Sounds/BATTLE_SE/{0}";

	// API Return Values
	public const int Response_Status_OK = 200;
	
	//NewsFlow API
	public const string HIDE_NEWS_KEY = "HIDE_NEWS_KEY";
	public const string Maintenance_Term_Format = "-- {0}〜{1} --";
	/// <summary>
	/// Custom DateTime format with two-digit month, day, 24-hour hour and minute, each followed by
	/// a Japanese unit character.
	/// </summary>
	public const string Maintenance_Date_Format = "MM月dd日HH時mm分";
	/// <summary>
	/// This is a plain static field, not const, so it can be reassigned at runtime.
	/// </summary>
	public static string USER_NEWS_HISTORY = "USER_NEWS_HISTORY";

	// Gacha Constants
	public const int Free_Gacha_Bubble_Max = 99;
	public const int Free_Gacha_ID_Part1 = 1;
	public const int Free_Gacha_ID_Part2 = 2;

	//Rare Gacha
	public const int Rare_Gacha_ID_Part1 = 3;
	public const int Rare_Gacha_ID_Part2 = 4;

	//Event Gacha
	public const int Event_Gacha_ID_Part1 = 5;
	public const int Event_Gacha_ID_Part2 = 6;

	//Banner Coming Soon String
	public const int Banner_Coming_Soon_Part1 = 1;
	public const int Banner_Coming_Soon_Part2 = 100000;

	// Adventure / Colosseum Constants
	public const int Area_Colosseum = 40000;
	public const int Pvp_Easy		= 129;
	public const int Pvp_Normal 	= 130;
	public const int Pvp_Hard 		= 131;
	public const int Pvp_Expert 	= 132;	

	//Default System Values
	public const int RET_NO_DATA = -1;
	public const int TUTORIAL_FINISH = 999;

	// Returns the current character package name
	public static string GetCharacterPackageName(string characterID)
	{
		// Null or empty input gives string.Empty; if the rest is not an integer, int.Parse throws
		// FormatException.
		if(!string.IsNullOrEmpty(characterID))
		{
			string s_charID = characterID.Substring(1);	// NOTE: Substring of the CHR_ID, removes the "C"
			// Integer division runs before RoundToInt, so IDs floor to a multiple of 50: "C00123"
			// gives 123/50 = 2, times 50 = 100, formatted as "C00100".
			int groupCharID = Mathf.RoundToInt(int.Parse(s_charID) / 50) * 50;
			return string.Format("C{0:D5}", groupCharID);
		}
		
		return string.Empty;
	}
	// Returns the background package namne
	public static string GetBGPackageName(string bgID)
	{
		if(!string.IsNullOrEmpty(bgID))
		{
			string s_bgID = bgID.Substring(1);
			// Groups by Layer_Player (10) and floors the same way: "b123" gives 12 × 10 = 120,
			// formatted as "b120", while "b5" gives "b00".
			int groupBgID = Mathf.RoundToInt(int.Parse(s_bgID) / Layer_Player) * Layer_Player;
			return string.Format("b{0:D2}", groupBgID);
		}
		
		return string.Empty;
	}
	// Returns the background map data name (the filename)
	public static string GetBGMapDataName(string bgID) {
		if(!string.IsNullOrEmpty(bgID))
		{
			string s_bgID = bgID.Substring(1);
			// Pads the whole ID to four digits without grouping, so "b123" gives "b0123".
			return string.Format("b{0:D4}", int.Parse(s_bgID));
		}

		return string.Empty;
	}
	// Map Paths
	public static string GetMapData_Path(string bgID) {
		// "b123" gives "Map/Models/b120/b0123_MapData", and an empty ID gives
		// "Map/Models//_MapData".
		return string.Format(MapData_Path, GetBGPackageName(bgID), GetBGMapDataName(bgID));
	}
	// Character Paths
	public static string GetCharacter_Path(string path, string characterPackageName, string characterID)
	{
		// path needs {0} for the package and {1} for the ID; a pattern that uses {2} would throw
		// FormatException.
		return string.Format(path, characterPackageName, characterID);
	}
	
	public static string GetCharacterData_Path(string characterID)
	{
		return GetCharacter_Path(CharacterData_Path, GetCharacterPackageName(characterID), characterID);
	}
	/// <summary>
	/// The result follows whatever CharacterPackageName the model stores; nothing here recomputes
	/// it from character_id.
	/// </summary>
	public static string GetCharacterData_Path(PlayerCharacterModel characterModel)
	{
		return GetCharacter_Path(CharacterData_Path, characterModel.CharacterPackageName, characterModel.character_id);
	}
	
	public static string GetCharacterIcon_Path(string characterID)
	{
		return GetCharacter_Path(CharacterIcon_Path, GetCharacterPackageName(characterID), characterID);
	}
	public static string GetCharacterIcon_Path(PlayerCharacterModel characterModel)
	{
		return GetCharacter_Path(CharacterIcon_Path, characterModel.CharacterPackageName, characterModel.character_id);
	}
	
	public static string GetCharacterVoice_Path(int characterGroupID, int voiceId)
	{
		// Each subfolder holds five voices: group 12 with voice 7 gives (7-1)/5 = 1, so
		// "Voice_Characters/G00012/1/7", and voices 1–5 share folder 0.
		return string.Format(CharacterVoice_Path, characterGroupID, (voiceId-1)/5, voiceId);
	}
	
	public static string GetCharacterVoice_Path(PlayerCharacterModel characterModel, int voiceId)
	{
		// Uses group_id, not character_id.
		return GetCharacterVoice_Path(characterModel.group_id, voiceId);
	}
	
	public static string GetCharacterStand_Path(PlayerCharacterModel characterModel) 
	{
		return GetCharacter_Path(CharacterStand_Path, characterModel.CharacterPackageName, characterModel.character_id);
	}

	public static string GetCharacterMenu_Path(PlayerCharacterModel characterModel) 
	{
		return GetCharacter_Path(CharacterMenu_Path, characterModel.CharacterPackageName, characterModel.character_id);
	}

	public static string GetCharacterBust_Path(string characterID)
	{
		return GetCharacter_Path(CharacterBust_Path, GetCharacterPackageName(characterID), characterID);
	}
	
	public static string GetCharacterBust_Path(PlayerCharacterModel characterModel) 
	{
		return GetCharacter_Path(CharacterBust_Path, characterModel.CharacterPackageName, characterModel.character_id);
	}
	
	public static string GetCharacterCutIn_Path(PlayerCharacterModel characterModel)
	{
		return GetCharacter_Path(CharacterCutIn_Path, characterModel.CharacterPackageName, characterModel.character_id);
	}
		
	public static string GetCharacterName_Path(PlayerCharacterModel characterModel)
	{
		// group_id is padded to five digits, so 12 gives "CharacterNames/txt_cname_chrid_00012".
		return string.Format(CharacteName_Path, characterModel.group_id);
	}
	
	public static string GetCharacterBattleSe_Path(string name)
	{
		return string.Format(CharacterBattleSe_Path, name);
	}
}
