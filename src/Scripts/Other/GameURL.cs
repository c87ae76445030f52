/// <summary>
/// Web pages and master data addresses of the game, all built on the server's base URL (GameConfig.ServerURL).
/// </summary>
public static class GameURL
{
    // web pages (web view / browser)
    public static string GameURL_HELP { get { return Page("help"); } }
    public static string GameURL_NOTICE { get { return Page("notice"); } }
    public static string GameURL_TOS { get { return Page("tos"); } }
    public static string GameURL_PRIVACY { get { return Page("privacy"); } }
    public static string GameURL_FUND { get { return Page("fund"); } }
    public static string GameURL_SCT { get { return Page("sct"); } }
    public static string GameURL_COPYRIGHT { get { return Page("copyright"); } }
    public static string GameURL_CREDIT { get { return Page("credit"); } }
    public static string GameURL_OFFICIAL { get { return Page("official"); } }

    // banner images: the image name is appended
    public static string GameURL_BANNER_IMG { get { return GameConfig.ServerURL + "banner/"; } }

    // master data (JSON, named as master/version names the tables)
    public static string GameURL_CharacterMaster { get { return MasterData("master_characters"); } }
    public static string GameURL_TipMaster { get { return MasterData("master_tips"); } }
    public static string GameURL_GachaMaster { get { return MasterData("master_gacha_rate_infos"); } }
    public static string GameURL_SkillMaster { get { return MasterData("master_skill_levels"); } }
    public static string GameURL_MissionMaster { get { return MasterData("master_missions"); } }

    private static string Page(string name)
    {
        return GameConfig.ServerURL + "page/" + name;
    }

    private static string MasterData(string table)
    {
        return GameConfig.ServerURL + "master_data/" + table;
    }
}
