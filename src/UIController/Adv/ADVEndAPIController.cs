/*
 * Reports the end of an ADV scene to the server and lets the caller wait for the reply. The
 * coroutine opens a loading dialog, sends quest/end_adv with the request id and a result code, and
 * polls a flag. The API result handler is subscribed only while the component is enabled; it
 * clears the flag when it sees that URL.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class AdvEndAPIController : MonoBehaviour
{
    bool IsWaitingForAPI = false;

    void OnEnable()
    {
        MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent += OnApiResult;
    }

    void OnDisable()
    {
        if (ASingleton<NetApiManager>.HasInstance())
        {
            MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent -= OnApiResult;
        }
    }

    public Coroutine LaunchADVEndAPI(bool usedSkip)
    {
        // A second call while a request is still pending returns null, so it starts no second
        // request. The caller can yield on the returned Coroutine to wait for the reply.
        if (!IsWaitingForAPI)
            return StartCoroutine(LaunchADVEndAPI_IE(usedSkip));
        return null;
    }

    IEnumerator LaunchADVEndAPI_IE(bool usedSkip)
    {
        DialogManager.OpenDialog_Loading();

        IsWaitingForAPI = true;

        Hashtable data = new Hashtable();
        data.Add("id", UserDataModel.GetInstance.CurrentADVModel.ADVRequestID);

        // Result code 2 means the scene was skipped, and 1 means it was played through.
        data.Add("result", usedSkip ? 2 : 1);

        MonoSingleton<NetApiManager>.GetInstance.StartApi("quest/end_adv", data, true);

        while (IsWaitingForAPI)
        {
            yield return 0;
        }

        DialogManager.CloseDialog_Loading();
    }

    void OnApiResult(string url, int result, object data, Hashtable table)
    {
        if (url == "quest/end_adv")
        {
            IsWaitingForAPI = false;
        }
    }
}
