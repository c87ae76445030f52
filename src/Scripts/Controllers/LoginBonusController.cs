/*
 * Drives the login-bonus popup and the data refresh that follows it. When the tutorial is already
 * finished at Start, the popup is shown straight from cached user data. Otherwise the controller
 * waits for the tutorial-finished event, opens any notice screen, and then runs a request chain:
 * login_bonus/get, then item/get, then present/get. The coroutines share one wait flag,
 * IsWaitingForAPI. Each coroutine sets the flag before its request and polls it every frame, and
 * OnApiResult clears it when the matching URL replies. A second flag, requestSuccess, lets
 * item/get failure stop the chain before present/get.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Models;

public class LoginBonusController : MonoBehaviour
{
	public LoginBonusUIController LoginBonusUIController;
	public PresentPageController PresentController;
	public UserInfosUIController UserInfosUIController;

	/// <summary>
	/// Set by each request coroutine and cleared only in OnApiResult. While it is set,
	/// AskForLoginBonus will not start a new chain.
	/// </summary>
	bool IsWaitingForAPI = false;
	/// <summary>
	/// Reset to false before every DoAPIRequest_IE request and set true only on a zero result.
	/// APIRefresh_IE reads it between its two requests.
	/// </summary>
	bool requestSuccess = false;

	void OnEnable()
	{
		NetApiManager.GetInstance.ApiResultEvent += OnApiResult;

		// Subscribes only while the tutorial is still running. The finished case is handled
		// directly in Start.
		if(!TutorialManager.GetInstance.IsFinished)
		{
			TutorialManager.GetInstance.OnFinishTutorial += OnTutorialFinished;
		}
	}

	void OnDisable()
	{
		// HasInstance is checked first so that teardown never goes through GetInstance when the
		// manager no longer exists.
		if(NetApiManager.HasInstance())
			NetApiManager.GetInstance.ApiResultEvent -= OnApiResult;

		if(TutorialManager.HasInstance())
			TutorialManager.GetInstance.OnFinishTutorial -= OnTutorialFinished;
	}

	void Start()
	{
		if(TutorialManager.GetInstance.IsFinished)
		{
			TryDisplay();
		}
	}

	public void TryDisplay()
	{
		// Nothing is shown unless the cached info reports a bonus and also carries a dialog model.
		if(UserDataModel.GetInstance.LoginBonusInfo.HasLoginBonus())
		{
			LoginBonusDialogModel dialogModel = UserDataModel.GetInstance.LoginBonusInfo.dialog;
			if(dialogModel != null)
				LoginBonusUIController.Show(dialogModel.title, dialogModel.message);
		}
	}

	void OnTutorialFinished()
	{
		NoticeController noticeController = GameObject.FindObjectOfType<NoticeController>();
		if(noticeController != null)
		{
			// Notices are marked hidden for now before being opened, and only when a
			// NoticeController exists in the scene.
			UserDataModel.GetInstance.NewsNotShowInfo.SetHideNow();
			noticeController.OpenNotice();
		}

		StartCoroutine(AskForLoginBonus());
	}

	public IEnumerator AskForLoginBonus()
	{
		// If a request is already in flight, the whole chain is skipped rather than queued.
		if( !IsWaitingForAPI)
		{
			yield return StartCoroutine( SendToAPI_IE() );

			yield return StartCoroutine( APIRefresh_IE() );
		}
	}

	IEnumerator SendToAPI_IE()
	{
		DialogManager.OpenDialog_Loading();
		IsWaitingForAPI = true;
		NetApiManager.GetInstance.StartApi("login_bonus/get", null, true);

		while(IsWaitingForAPI)
		{
			yield return 0;
		}
		DialogManager.CloseDialog_Loading();
	}

	IEnumerator APIRefresh_IE()
	{
		yield return StartCoroutine( DoAPIRequest_IE("item/get") );

		// If item/get did not return 0, present/get is never sent.
		if(!requestSuccess)
		{
			yield break;
		}

		yield return StartCoroutine( DoAPIRequest_IE("present/get") );
	}

	IEnumerator DoAPIRequest_IE(string url)
	{
		DialogManager.OpenDialog_Loading();
		IsWaitingForAPI = true;
		requestSuccess = false;
		NetApiManager.GetInstance.StartApi(url, null, false);
		while(IsWaitingForAPI)
		{
			yield return 0;
		}
		DialogManager.CloseDialog_Loading();
	}

	void OnApiResult(string url, int result, object data, Hashtable table)
	{
		// The login bonus data is loaded and the popup shown whatever the result code. The flag is
		// cleared only after that, so the loading dialog stays open until then.
		if(url == "login_bonus/get")
		{
			UserDataModel.GetInstance.LoginBonusInfo.LoadAPIData(data);
			TryDisplay();
			IsWaitingForAPI = false;
		}

		if(url == "item/get")
		{
			IsWaitingForAPI = false;
			if(result == 0)
			{
				UserDataModel.GetInstance.userItems.LoadAPIData((ArrayList)data);
				UserInfosUIController.Refresh();
				requestSuccess = true;
			}
		}

		if(url == "present/get")
		{
			IsWaitingForAPI = false;
			if(result == 0)
			{
				UserDataModel.GetInstance.userPresents.LoadData((Hashtable)data);
				PresentController.Refresh();
				requestSuccess = true;
			}
		}

		if (url == "character/get")
		{
			IsWaitingForAPI = false;
			if(result == 0)
			{
				UserDataModel.GetInstance.userCharacters.ReplaceData((ArrayList)data);
				requestSuccess = true;
			}
		}
	}
}
