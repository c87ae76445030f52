using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using Models;

/// <summary>
/// The wire between the game and its server.
/// StartApi posts the request as a JSON object to GameConfig.ServerURL + url (with the session the game holds as "session"),
/// the server answers {"result": int, "data": any, "server_time": "yyyy-MM-dd HH:mm:ss"} and ApiResultEvent(url, result, data, request)
/// is raised once per call, on the main thread. Result 2 is maintenance: its fields (type, start_date, end_date, term_disp_flg,
/// message, is_admin; in "data", or beside "result") go to UserDataModel.CurrentMaintenanceInfo and MaintenanceScene is loaded.
/// </summary>
public class NetApiManager : MonoSingleton<NetApiManager>
{
    public static class Results
    {
        public const int SUCCESS = 0;
        public const int MAINTENANCE = 2;
        /// <summary> the answer is not the server's JSON </summary>
        public const int BAD_RESPONSE = 102;
        /// <summary> no answer (network error, HTTP error) </summary>
        public const int NETWORK_ERROR = 9999;
    }

    public enum CommandResult
    {
        Success = Results.SUCCESS,
        Maintenance = Results.MAINTENANCE,
        BadResponse = Results.BAD_RESPONSE,
        NetworkError = Results.NETWORK_ERROR,
    }

    public const string ServerTimeFormat = "yyyy-MM-dd HH:mm:ss";

    private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);

    // server clock: the last server_time received and the engine's real time at that moment
    private static bool hasServerTime = false;
    private static DateTime lastServerTime;
    private static float lastServerTimeReceivedAt;

    private int runningCount = 0;

    public event Action<string, int, object, Hashtable> ApiResultEvent;

    /// <summary> True while a call waits for its answer. </summary>
    public bool IsRuning
    {
        get { return runningCount > 0; }
    }

    public void StartApi(string url, Hashtable request, bool isGameApi = true)
    {
        runningCount++;
        StartCoroutine(CallApi_IE(url, request, isGameApi));
    }

    private IEnumerator CallApi_IE(string url, Hashtable request, bool isGameApi)
    {
        Hashtable body = (request != null) ? new Hashtable(request) : new Hashtable();
        string session = GetSession();
        if (!string.IsNullOrEmpty(session) && !body.ContainsKey("session"))
        {
            body["session"] = session;
        }

        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers["Content-Type"] = "application/json";
        byte[] postData = Encoding.UTF8.GetBytes(NetApiJson.Encode(body));

        WWW www = new WWW(GameConfig.ServerURL + url, postData, headers);
        yield return www;

        int result;
        object data = null;
        Hashtable answer = null;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogWarning("NetApiManager: " + url + " failed: " + www.error);
            result = Results.NETWORK_ERROR;
        }
        else
        {
            answer = NetApiJson.Decode(www.text) as Hashtable;
            if (answer == null || !answer.ContainsKey("result"))
            {
                Debug.LogWarning("NetApiManager: " + url + " bad response: " + www.text);
                result = Results.BAD_RESPONSE;
            }
            else
            {
                result = Convert.ToInt32(answer["result"], CultureInfo.InvariantCulture);
                data = answer["data"];
                ReadServerTime(answer);
                ReadMaintenance(result, answer, data);
            }
        }

        runningCount--;

        if (ApiResultEvent != null)
        {
            ApiResultEvent(url, result, data, request);
        }

        if (result == Results.MAINTENANCE && SceneManager.GetActiveScene().name != Constants.Scene_Maintenance)
        {
            WorldLoader.LoadLevel(Constants.Scene_Maintenance);
        }
    }

    private static string GetSession()
    {
        if (!MonoSingleton<UserDataModel>.HasInstance())
        {
            return null;
        }
        UserAccount account = MonoSingleton<UserDataModel>.GetInstance.userAccount;
        return (account != null) ? account.session : null;
    }

    private static void ReadServerTime(Hashtable answer)
    {
        string text = answer["server_time"] as string;
        DateTime serverTime;
        if (!string.IsNullOrEmpty(text)
            && DateTime.TryParseExact(text, ServerTimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out serverTime))
        {
            hasServerTime = true;
            lastServerTime = serverTime;
            lastServerTimeReceivedAt = Time.realtimeSinceStartup;
        }
    }

    private static void ReadMaintenance(int result, Hashtable answer, object data)
    {
        if (!MonoSingleton<UserDataModel>.HasInstance())
        {
            return;
        }
        CurrentMaintenanceInfoModel info = MonoSingleton<UserDataModel>.GetInstance.CurrentMaintenanceInfo;
        if (result != Results.MAINTENANCE)
        {
            info.Reset();
            return;
        }

        Hashtable fields = (data as Hashtable) ?? answer;
        info.IsMaintenance = true;
        info.type = ReadInt(fields, "type", CurrentMaintenanceInfoModel.TYPE_CONFIG_SETTING);
        info.maintenanceStartTime = ReadDate(fields, "start_date");
        info.maintenanceEndTime = ReadDate(fields, "end_date");
        info.term_disp_flg = ReadInt(fields, "term_disp_flg", CurrentMaintenanceInfoModel.TERM_DISP_FLG_HIDE);
        info.message = (fields["message"] != null) ? fields["message"].ToString() : string.Empty;
        bool isAdmin = MonoSingleton<UserDataModel>.GetInstance.userAccount.is_admin;
        if (fields["is_admin"] != null)
        {
            isAdmin = ReadInt(fields, "is_admin", 0) != 0;
        }
        info.is_admin = isAdmin;
    }

    private static int ReadInt(Hashtable fields, string key, int defaultValue)
    {
        object value = fields[key];
        if (value is bool)
        {
            return ((bool)value) ? 1 : 0;
        }
        int parsed;
        if (value != null && int.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed))
        {
            return parsed;
        }
        return defaultValue;
    }

    private static DateTime ReadDate(Hashtable fields, string key)
    {
        string text = fields[key] as string;
        DateTime date;
        if (!string.IsNullOrEmpty(text) && DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
        {
            return date;
        }
        return DateTime.MinValue;
    }

    /// <summary> The server's clock now: its last server_time plus the time run since (the device clock before any answer). </summary>
    public static DateTime GetCurrentServerTime()
    {
        if (!hasServerTime)
        {
            return DateTime.Now;
        }
        return lastServerTime.AddSeconds(Time.realtimeSinceStartup - lastServerTimeReceivedAt);
    }

    /// <summary> GetCurrentServerTime in seconds since 1970-01-01 00:00:00 (the server's clock read as UTC). </summary>
    public static long GetCurrentServerTimeStamp()
    {
        return (long)(GetCurrentServerTime() - UnixEpoch).TotalSeconds;
    }

    /// <summary> GetCurrentServerTime as "yyyy-MM-dd HH:mm:ss". </summary>
    public static string GetCurrentServerTimeString()
    {
        return GetCurrentServerTime().ToString(ServerTimeFormat, CultureInfo.InvariantCulture);
    }
}
