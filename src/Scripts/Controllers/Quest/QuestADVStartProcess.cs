/*
 * Starts an ADV stage. LaunchProcess marks the stage read, clears the shared CurrentADVModel,
 * hands the menu stack to AdvReturner, and starts a coroutine that posts quest/start_adv with the
 * stage id and waits. On a zero result, the handler turns the reply's cmd and text arrays into
 * comma-separated text. It stores that text, together with the reply id, in
 * UserDataModel.CurrentADVModel, then assigns the stage model and loads AdvScene. Error codes go
 * to GenericApiErrorHelper. In every case the wait flag is cleared, so the loading dialog closes.
 * The static helpers build the per-stage cmd and text file names.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Models;
using UnityEngine;


public class QuestADVStartProcess : MonoBehaviour
{
    private QuestStageADVModel CurrentADVModel;
    /// <summary>
    /// Set by SendToAPI_IE and cleared only in OnApiResult. It also blocks a second LaunchProcess
    /// from sending another request.
    /// </summary>
    bool IsWaitingForAPI = false;

    private void OnEnable()
    {
        NetApiManager.GetInstance.ApiResultEvent += OnApiResult;
    }
    
    private void OnDisable()
    {
        if (NetApiManager.HasInstance())
            NetApiManager.GetInstance.ApiResultEvent -= OnApiResult;
    }

    /// <summary>
    /// Builds "&lt;id&gt;_cmd.adv", for example "12_cmd.adv" for id 12. A null model gives an empty
    /// string.
    /// </summary>
    public static string getADVCMDFileName(QuestStageADVModel advModel)
    {
        if(advModel != null)
        {
            return string.Format("{0}_cmd.adv", advModel.id);
        }
        return string.Empty;
    }

    public static string getADVTextFileName(QuestStageADVModel advModel)
    {
        if (advModel != null)
        {
            return string.Format("{0}_text.adv", advModel.id);
        }
        return string.Empty;
    }

    /// <summary>
    /// True only when both the cmd file and the text file exist.
    /// </summary>
    private bool HasCachedADV(QuestStageADVModel stageModel)
    {
        if ( FileTools.FileExists( getADVCMDFileName(stageModel) )
            && FileTools.FileExists( getADVTextFileName(stageModel))
            )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 動的にADVプレイヤーを構築し再生を開始する。
    /// </summary>
    public void LaunchProcess(QuestStageADVModel stageModel)
    {
         // The stage is flagged as read before the request, so this happens even if the request
         // fails.
         stageModel.already_read = true;
         // Cleared first because parseJSonToCSV fills this shared model from the reply.
         MonoSingleton<UserDataModel>.GetInstance.CurrentADVModel.Clear();
         CurrentADVModel = stageModel;

        if (MenuManager.HasInstance() == true)
        {
            // Done only when a MenuManager exists.
            MonoSingleton<AdvReturner>.GetInstance.SetMenuStack(MenuManager.GetInstance.MenuStack);
        }

        if (IsWaitingForAPI == false)
        {
            StartCoroutine(SendToAPI_IE(stageModel));
        }
    }

    private void GoToADV()
    {
        // The stage model is stored only on this success path, after parsing has filled the
        // content.
        MonoSingleton<UserDataModel>.GetInstance.CurrentADVModel.CurrentQuestADVModel = CurrentADVModel;
        SoundManager.FadeOutBGM(0.3f);
        WorldLoader.LoadLevel("AdvScene", true);
    }

    private void cacheCSV(ref string cmdContent, ref string textContent)
    {
        string cmdFileName = getADVCMDFileName(CurrentADVModel);
        string textFileName = getADVTextFileName(CurrentADVModel);

        // The write is skipped when either name is empty, which happens when CurrentADVModel is
        // null.
        if (false == string.IsNullOrEmpty(cmdFileName) && false == string.IsNullOrEmpty(textFileName))
        {
            FileTools.WriteToFile(cmdFileName, cmdContent);
            FileTools.WriteToFile(textFileName, textContent);
        }

    }

    private string parseCMD(ArrayList cmdArray)
    {
        var sb_cmd = new StringBuilder();
        for (int i = 0; i < cmdArray.Count; ++i)
        {
            var rid = string.Empty;
            var end = i;
            var fid = CurrentADVModel.id;

            // Each row starts with an empty field, the row index and the ADV id, followed by every
            // cell in quotes. For example, row 0 of id 5 with cells a and b becomes ,0,5,"a","b".
            sb_cmd.AppendFormat("{0},{1},{2}", rid, end, fid);

            var eachRow = (ArrayList)cmdArray[i];
            for (int k = 0; k < eachRow.Count; ++k)
            {
                // Every cell is cast to string, so a cell of another type throws
                // InvalidCastException.
                sb_cmd.AppendFormat(",\"{0}\"", (string)eachRow[k]);
            }
            sb_cmd.AppendLine();
        }

        return sb_cmd.ToString();
    }

    private string parseText(ArrayList textArray)
    {
        var sb_text = new StringBuilder();
        for (int i = 0; i < textArray.Count; ++i)
        {
            var boxTable = (Hashtable)textArray[i];
            var setsubun = string.Empty;
            // The numeric fields are unboxed as long, the type the parsed reply must use.
            // character_id and line must be strings.
            var id = (long)boxTable["id"];
            var effect = (long)boxTable["effect"];
            var character_id = (string)boxTable["character_id"];
            var line = (string)boxTable["line"];

            // For example, id 3, effect 0, character c1 and line hi give ,3,"0","c1","hi". The
            // first field is empty and only id is left unquoted.
            sb_text.AppendFormat("{0},{1},\"{2}\",\"{3}\",\"{4}\""
                , setsubun, id, effect, character_id, line);

            sb_text.AppendLine();
        }


        return sb_text.ToString();

    }

    private void parseJSonToCSV(Hashtable dataTable)
    {
        var cmdArray = (System.Collections.ArrayList)dataTable["cmd"];
        var textArray = (System.Collections.ArrayList)dataTable["text"];

        string cmdContent = parseCMD(cmdArray);
        string textContent = parseText(textArray);

        // The id arrives boxed as long, so it is unboxed to long before being narrowed to int.
        MonoSingleton<UserDataModel>.GetInstance.CurrentADVModel.ADVRequestID = (int)(long)dataTable["id"];
        MonoSingleton<UserDataModel>.GetInstance.CurrentADVModel.SetCMDContent(cmdContent);
        MonoSingleton<UserDataModel>.GetInstance.CurrentADVModel.SetTextContent(textContent);
    }


    private IEnumerator SendToAPI_IE(QuestStageADVModel stageModel)
    {
        DialogManager.OpenDialog_Loading();
        IsWaitingForAPI = true;
        Hashtable requestData = new Hashtable();
        requestData.Add("adv_id", stageModel.id);
        NetApiManager.GetInstance.StartApi("quest/start_adv", requestData, true);

        while (IsWaitingForAPI)
        {
            yield return 0;
        }

        DialogManager.CloseDialog_Loading();
    }

    private void OnApiResult(string url, int result, object data, Hashtable table)
    {
        if (url == "quest/start_adv")
        {
            if (result != 0)
            {
                // On an error code the error helper runs and no scene change happens.
                GenericApiErrorHelper.CheckError(result);
            }
            else
            {
                var dataTable = (Hashtable)data;
                // A null reply skips parsing and loading but still clears the wait below.
                if (dataTable != null)
                {
                    parseJSonToCSV(dataTable);
                    GoToADV();
                }
            }
            // Cleared on every outcome so that SendToAPI_IE can close the loading dialog.
            IsWaitingForAPI = false;
        }
    }
}
