/*
 * Issues and displays a migration code. Activation subscribes to API results and starts a
 * coroutine that opens the loading dialog and calls migration/reset. On success, the handler
 * chains straight into migration/get and writes the returned code into the text. ApiDone then
 * unsubscribes and sets isApiDone, which ends the coroutine's wait and closes the loading dialog.
 * A failure at either step shows an error dialog and also ends the wait. Copy and mail buttons
 * both use the displayed code.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

// 「MigrationCode発行」画面
public class MigrationCodeMenu : MenuEntry
{
	public Text Message;
	public Text MigrationCode;
	public Button CopyButton;
	public Button MailButton;
	public PortalController PortalController;
	/// <summary>
	/// Set only in ApiDone; GetMigration polls it every frame.
	/// </summary>
	bool isApiDone = false;

	public override void OnActivate()
	{
		base.OnActivate();
		NetApiManager.GetInstance.ApiResultEvent += OnApiResult;
		StartCoroutine(GetMigration());
	}

	public override void OnDeactivate()
	{
		base.OnDeactivate();
		// Also unsubscribes here, for when the menu is left before a reply arrives.
		NetApiManager.GetInstance.ApiResultEvent -= OnApiResult;
	}

	IEnumerator GetMigration()
	{
		DialogManager.OpenDialog_Loading();

		Message.text = Localization.Get("Migration_Publish_Fnish");

		Hashtable requestData = new Hashtable();
		NetApiManager.GetInstance.StartApi("migration/reset", requestData, true);

		while(isApiDone == false)
		{
			yield return null;
		}
		DialogManager.CloseDialog_Loading();
	}

	private void OnApiResult(string url, int result, object data, Hashtable table)
	{
		if(url == "migration/reset")
		{
			// A nonzero result stops the chain here, so migration/get is never requested.
			if(result != 0)
			{
				DialogManager.OpenDialog_OK(Localization.Get("UserAccount_MigrationCode_Reset_Error"),DialogManager.CloseDialog_OK);
				ApiDone();
				return;
			}
			// MigrationCode取得
			Hashtable requestData = new Hashtable();
			NetApiManager.GetInstance.StartApi("migration/get", requestData, true);
		}
		else if(url == "migration/get")
		{
			if(result != 0)
			{
				DialogManager.OpenDialog_OK(Localization.Get("UserAccount_MigrationCode_Get_Error"), DialogManager.CloseDialog_OK);
				ApiDone();
				return;
			}
			Hashtable apiData = (Hashtable)data;
			// If the reply has no "code" key, the code text keeps whatever it held before.
			if(apiData.ContainsKey("code"))
			{
				MigrationCode.text = apiData["code"].ToString();
			}
			ApiDone();
		}
	}

	private void ApiDone()
	{
		// Unsubscribing first means any later result is ignored by this menu.
		NetApiManager.GetInstance.ApiResultEvent -= OnApiResult;
		isApiDone = true;
	}

	// クリップボードにコードをコピー
	public void OnTap_Copy()
	{
		ClipboardWriter.Write(Localization.Get("UserAccount_Migration_Label"), MigrationCode.text);
		DialogManager.OpenDialog_OK(Localization.Get("UserAccount_Migration_Copy_Confirmation"), DialogManager.CloseDialog_OK);
	}

	// メーラを開いてコードを送信
	public void OnTap_Mail()
	{
		// Only the subject is URL-escaped; the code is appended as the body.
		Application.OpenURL("mailto:?subject=" + WWW.EscapeURL(Localization.Get("UserAccount_Migration_Mail_Subject")) + "&body=" + MigrationCode.text);
	}

	public void OnTap_Exit()
	{
		this.PortalController.OnTap_Portal();
	}
}
