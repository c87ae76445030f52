/*
 * Applies a migration code in two API steps. Execute rejects an empty code, then subscribes
 * through ApiStart and runs DoMigration, which sends migration/apply with the code and device ID.
 * When that succeeds and SetNewUserInfo accepts the reply, a success dialog appears; its OK runs
 * DoLogin. DoLogin subscribes again and sends auth/login, and on success loads LoadApiScene.
 * ApiStart and ApiDone pair the handler subscription with the isApiDone wait flag that both
 * coroutines poll.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

// 「引継ぎを実施」メニューの処理
public class UserMigrationMenu : MenuEntry
{
	public Text Message;
	public Text MigrationCode;
	public Button ExecuteButton;
	/// <summary>
	/// Cleared by ApiStart and set by ApiDone. Each coroutine waits on it.
	/// </summary>
	bool isApiDone = false;
	/// <summary>
	/// Written by OnApiResult before ApiDone, and read by the coroutine once the wait ends.
	/// </summary>
	bool isSuccess = false;

	public override void OnActivate()
	{
		base.OnActivate();
		Message.text = Localization.Get("Migration_Execute");
	}

	IEnumerator DoMigration()
	{
		DialogManager.OpenDialog_Loading();

		Hashtable requestData = new Hashtable();
		requestData.Add("code", MigrationCode.text);
		requestData.Add("uuid", DeviceIDManager.GetDevideID());

		NetApiManager.GetInstance.StartApi("migration/apply", requestData, true);

		while(isApiDone == false)
		{
			yield return null;
		}

		DialogManager.CloseDialog_Loading();
		// On failure the error dialog was already opened by OnApiResult, so nothing more happens
		// here.
		if(isSuccess)
		{
			// リロード前に成功したと表示して、次で処理
			DialogManager.OpenDialog_OK(Localization.Get("Migration_Execute_Success"), DoLogin);
		}
	}

	private void OnApiResult(string url, int result, object data, Hashtable table)
	{
		if(url == "migration/apply")
		{
			if(result != 0)
			{
				DialogManager.OpenDialog_OK(Localization.Get("Migration_Execute_Error"),  DialogManager.CloseDialog_OK);
				isSuccess = false;
			}
			else
			{
				// Success needs both a zero result and SetNewUserInfo returning true. A false
				// return fails without showing a dialog here.
				if(UserDataModel.GetInstance.userAccount.SetNewUserInfo((Hashtable)data))
				{
					isSuccess = true;
				}
				else
				{
					isSuccess = false;
				}
			}
			ApiDone();
		}
		else if(url == "auth/login")
		{
			if(result != 0)
			{
				DialogManager.OpenDialog_OK(Localization.Get("Migration_Login_Fail"), DialogManager.CloseDialog_OK);
				isSuccess = false;
			}
			else
			{
				isSuccess = true;
			}
			ApiDone();
		}
	}

	private void ApiStart()
	{
		NetApiManager.GetInstance.ApiResultEvent += OnApiResult;
		// The reset is needed because the flag is still true from the migration step. Without it,
		// Login_IE would stop waiting at once.
		isApiDone = false;
	}

	private void ApiDone()
	{
		NetApiManager.GetInstance.ApiResultEvent -= OnApiResult;
		isApiDone = true;
	}

	private void ToTop()
	{
		WorldLoader.LoadLevel("LoadApiScene");
	}

	// Login処理
	private void DoLogin()
	{
		DialogManager.CloseDialog_OK();
		// A fresh subscription is required because ApiDone in the apply step removed the handler.
		ApiStart();
		StartCoroutine(Login_IE());
	}

	private IEnumerator Login_IE()
	{
		DialogManager.OpenDialog_Loading();

		Hashtable requestData = new Hashtable();
		// These credentials are read after SetNewUserInfo has accepted the migration reply.
		requestData.Add("uuid", UserDataModel.GetInstance.userAccount.auth_uuid);
		requestData.Add("password", UserDataModel.GetInstance.userAccount.password);

		NetApiManager.GetInstance.StartApi("auth/login", requestData, true);

		while(isApiDone == false)
		{
			yield return null;
		}

		DialogManager.CloseDialog_Loading();
		if(isSuccess)
		{
			ToTop();
		}
	}

	// 送信処理
	public void OnTap_Execute()
	{
		// An empty code only shows a dialog; no request is sent.
		if(string.IsNullOrEmpty(MigrationCode.text))
		{
			DialogManager.OpenDialog_OK(Localization.Get("Migration_Code_Empty"), DialogManager.CloseDialog_OK);
		}
		else
		{
			ApiStart();
			StartCoroutine(DoMigration());
		}
	}

	public void OnTap_Exit()
	{
		SimpleSingleton<MenuManager>.GetInstance.CloseCurrentMenu(
			TransitionContainer.Transitions.Alpha
			);
	}
}
