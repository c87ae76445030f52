/*
 * Keeps the account's credentials and session, persisting the uuid, password and support code
 * through ObscuredPrefs. In offline mode, LoadData fills fixed dummy values, and ClearAll,
 * SetNewUserInfo and SetLoginInfo return early without touching prefs. Otherwise credentials are
 * read at load and written when the server creates the user, and only SetLoginInfo sets the
 * session.
 */
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
namespace Models{
public class UserAccount {
	public string session;

	// サポート web への認証通過後に追加で設定された値
	public string support_code = string.Empty;

	// サポート web へのログイン権限フラグ
	public bool is_admin = false;

	public string auth_uuid { 
		get; 
		set; 
	}

	public string password { 
		get; 
		set; 
	}

	public void LoadData() {
        if (ApiSetting.IsOffLineMode())
        {
            LoadDummyData();
        }
        else
        {
            LoadPrefData();
        }
	}

	/// <summary>
	/// The session and admin flag are not restored from prefs, so after loading isLogin is false
	/// until SetLoginInfo runs.
	/// </summary>
	public void LoadPrefData() {
		auth_uuid = ObscuredPrefs.GetString ("uuid", string.Empty);
		password = ObscuredPrefs.GetString ("password", string.Empty);
		support_code = ObscuredPrefs.GetString ("support_code", string.Empty);
		session = string.Empty;
		is_admin = false;
	}

	public void LoadDummyData()
	{
		auth_uuid = "DummpyUUID";
		password = "DummpyPassword";
        support_code = "DummySupport";
		session = "DummySession";
		is_admin = true;
	}

	public bool isCreated() {
		return !string.IsNullOrEmpty (auth_uuid);
	}

	public bool isLogin() {
		return !string.IsNullOrEmpty (session);
	}

	/// <summary>
	/// Removes only the uuid and password keys; support_code stays in prefs and memory, and
	/// is_admin is left as is.
	/// </summary>
	public void ClearAll() {
		if (ApiSetting.IsOffLineMode())
        {
            return;
        }
		ObscuredPrefs.DeleteKey ("uuid");
		ObscuredPrefs.DeleteKey ("password");
		auth_uuid = string.Empty;
		password = string.Empty;
		session = string.Empty;
	}

	/// <summary>
	/// Both uuid and password must be present or nothing changes. On success the session is
	/// cleared, so a fresh login is needed.
	/// </summary>
	public bool SetNewUserInfo(Hashtable data) {
        if (ApiSetting.IsOffLineMode())
        {
            return true;
        }
		if (!data.ContainsKey ("uuid") || !data.ContainsKey ("password")) {
			return false;
		}

		//各パラメーター
		auth_uuid = data ["uuid"].ToString ();
        password = data["password"].ToString();
        ObscuredPrefs.SetString("uuid", auth_uuid);
        ObscuredPrefs.SetString("password", password);
        session = string.Empty;
        return true;
    }

    public bool SetLoginInfo(Hashtable data){
		if (ApiSetting.IsOffLineMode())
        {
            return true;
        }
		if (!data.ContainsKey ("session")) {
			return false;
		}

		session = data ["session"].ToString ();
		
		// サポート web のログインのとき渡される情報
		is_admin = false;
		// is_admin becomes true only when the value's text parses with bool.TryParse. Example:
		// "true" or "True" count, while "1" leaves it false.
		if (data.ContainsKey ("is_admin")) {
			bool flag = false;
			if (bool.TryParse (data ["is_admin"].ToString (), out flag)) {
				is_admin = flag;
			}
		}
		// Without a support_code key, the previously stored code stays.
		if (data.ContainsKey ("support_code")) {
			support_code = data ["support_code"].ToString ();
			ObscuredPrefs.SetString("support_code", support_code);
		}

		return true;
	}
}

}
