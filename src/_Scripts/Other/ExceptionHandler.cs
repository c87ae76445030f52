/*
 * Sends Assert, Error and Exception log messages to the "log/error" API one at a time. A loading
 * dialog stays open until NetApiManager reports that URL's result through ApiResultEvent, which
 * clears IsWaitingAPI.
 */
using UnityEngine;
using System.Collections;
using System;

public class ExceptionHandler : SimpleSingleton<ExceptionHandler> {
	bool IsWaitingAPI = false;
	
	string LastException = string.Empty;
	
	protected override void Awake()
	{
		base.Awake();
	}
	
	void OnEnable()
	{
		Application.logMessageReceived += HandleException;
		MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent += OnApiResult;
	}
	
	void OnDisable()
	{
		Application.logMessageReceived -= HandleException;
		MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent -= OnApiResult;
	}
	
	protected override void OnDestroy () {
		base.OnDestroy();
	}
	
	void HandleException(string condition, string stackTrace, LogType type)
	{
		if (type == LogType.Assert || type == LogType.Error || type == LogType.Exception) {
			// Messages logged while a send is pending are dropped, and one matching the last sent
			// condition is skipped, so an error repeated back to back is sent only once.
			if (!IsWaitingAPI && condition != LastException) {
				LastException = condition;
				StartCoroutine(SendErrorToAPI_IE(condition, stackTrace, type));
			}
		}
	}
	
	IEnumerator SendErrorToAPI_IE(string condition, string stackTrace, LogType type)
	{
		DialogManager.OpenDialog_Loading();
		// Set before StartApi so that errors logged during the call itself are not sent again.
		IsWaitingAPI = true;
		
		Hashtable data = new Hashtable();
		
		data.Add("tag", type.ToString());
		data.Add("info",(string.Format("condition : \n{0}\nstacktrace :\n{1}",condition, stackTrace)));
		
		MonoSingleton<NetApiManager>.GetInstance.StartApi("log/error", data, true /*isGameApi*/);
		
		while(IsWaitingAPI) {
			yield return 0;
		}
		
		DialogManager.CloseDialog_Loading();
	}
	
	void OnApiResult(string url, int result, object data, Hashtable table)
	{
		if(url == "log/error")
		{
			IsWaitingAPI = false;
		}
	}
}
