/*
 * Runs the loading scene, which signs the player in and pulls startup data before moving on to the
 * asset bundle download. After a short delay it sends a version check. It then either logs in an
 * existing account, using dummy data when offline, or opens the agreement dialog for a new
 * account. Completion of each server request is detected by polling a flag on ApiDataController
 * every frame. After login, LoadApiData runs the data chain while WaitForAPIDL draws progress.
 */
using System.Collections;
using System.Collections.Generic;
using Models;
using UnityEngine;
using UnityEngine.UI;

public class LoadApiSceneController : ASceneController
{
	public Text gaugeLabel;
	public Text detailLabel;
	public ApiDataController apiDataloader;
	public UserDialogManager userDialogManager;
	public UITweener DLVisibilityTweener;

	public UIGauge Gauge;

	public GameObject TipsScene = null;
	public Text TipsTitle = null;
	public Text TipsBody = null;

	private void Start()
	{
		// Keeps the screen awake during loading, and OnDestroy restores the system setting.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		apiDataloader.OnError += OnPressedOkAfterError;

		DLVisibilityTweener.ResetToBeginning();
		DLVisibilityTweener.gameObject.SetActive(false);
		gaugeLabel.enabled = false;
		detailLabel.enabled = false;

		// A tip is shown only when the tip list is already loaded.
		if (UserDataModel.GetInstance.MasterTipListModel.IsLoaded)
		{
			TipsScene.SetActive(true);
			MasterTipModel randomTip = UserDataModel.GetInstance.MasterTipListModel.GetRandomTipFromCategory(1);
			TipsTitle.text = randomTip.title;
			TipsBody.text = randomTip.text;
		}

		StartCoroutine(CheckUser_IE());
	}

	private IEnumerator CheckUser_IE()
	{
		yield return new WaitForSeconds(0.5f);
		// The version check must finish before the stored account is examined.
		yield return StartCoroutine(DoVersionCheck_IE());
		CheckUser();
	}

	private void CheckUser()
	{
		UserDataModel.GetInstance.userAccount.LoadData();

		if (UserDataModel.GetInstance.userAccount.isCreated())
		{
			// Offline mode skips the server and goes straight to the download scene with dummy
			// data.
			if (ApiSetting.IsOffLineMode())
			{
				DummyLogin();
			}
			else
			{
				DoLogin();
			}
		}
		else
		{
			DoAgreementCeck();
		}
	}

	private IEnumerator DoVersionCheck_IE()
	{
		GameConfig.ResetEnv();
		DialogManager.OpenDialog_Loading();

		Hashtable versionCheckData = new Hashtable();
		versionCheckData.Add("platform_id", 2);
		versionCheckData.Add("version", "1.4.11");

		NetApiManager.GetInstance.StartApi("version/check", versionCheckData, false);

		// Only a successful check sets this flag. On failure, ApiDataController has already
		// requested TopScene, and this loop does not end on its own.
		while (!apiDataloader.IsVersionChecked)
		{
			yield return 0;
		}

		DialogManager.CloseDialog_Loading();
	}

	// do login and load 
	private void DoLogin()
	{
		Hashtable data = new Hashtable();
		data.Add("uuid", UserDataModel.GetInstance.userAccount.auth_uuid);
		data.Add("password", UserDataModel.GetInstance.userAccount.password);

		NetApiManager.GetInstance.StartApi("auth/login", data, true);

		StartCoroutine(Login_IE());
	}

	private IEnumerator Login_IE()
	{
		while (!apiDataloader.IsUserLogin)
		{
			yield return 0;
		}

		gaugeLabel.enabled = true;
		detailLabel.enabled = true;
		gaugeLabel.text = "0%";
		detailLabel.text = string.Empty;

		apiDataloader.LoadApiData();

		StartCoroutine(WaitForAPIDL());
	}

	private void DummyLogin()
	{
		// load dummy user
		apiDataloader.LoadDummyApiData();

		// go to download
		WorldLoader.LoadLevel("AssetBundleDownloadScene");
	}

	private void DoAgreementCeck()
	{
		userDialogManager.OpenAgreementDialog();
	}

	private void DoCreateUser()
	{
		userDialogManager.OpenTopDialog();
	}

	public void SendCreateUser(string nickname)
	{
		Hashtable data = new Hashtable();
		data.Add("name", nickname);
		data.Add("uuid", DeviceIDManager.GetDevideID());

		NetApiManager.GetInstance.StartApi("user/create", data, true);

		StartCoroutine(CreateUser_IE());
	}

	public void SendMigrationUser(string migrationcode)
	{
		Hashtable data = new Hashtable();
		data.Add("code", migrationcode);
		data.Add("uuid", DeviceIDManager.GetDevideID());

		NetApiManager.GetInstance.StartApi("migration/apply", data, true);

		StartCoroutine(CreateUser_IE());
	}

	/// <summary>
	/// Both the create and migration paths wait here for their result to be accepted, then log in
	/// with the account data that result stored.
	/// </summary>
	private IEnumerator CreateUser_IE()
	{
		while (!apiDataloader.IsUserCreate)
		{
			yield return 0;
		}

		DoLogin();
	}

	private void OnDestroy()
	{
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
	}

	private void OnPressedOkAfterError(ApiDataController.ActionErrorCode code)
	{
		// A failed migration offers the top dialog again. Any other error, including a version
		// failure, loads TopScene.
		if (code == ApiDataController.ActionErrorCode.ActionErrorCodeMigrationFail)
		{
			DialogManager.OpenDialog_OK(Localization.Get("Migration_Execute_Error"), MigrationFailToTop);
		}
		else
		{
			WorldLoader.LoadLevel("TopScene");
		}
	}

	private void MigrationFailToTop()
	{
		DialogManager.CloseDialog_OK();
		StopAllCoroutines(); // the failed migration's CreateUser_IE would log in again beside the next try

		userDialogManager.OpenTopDialog();
	}

	// wait for api data load and load asset bundle data
	private IEnumerator WaitForAPIDL()
	{
		DLVisibilityTweener.gameObject.SetActive(true);
		DLVisibilityTweener.PlayForward();

		while (!apiDataloader.IsDone)
		{
			Gauge.SetValue(apiDataloader.TotalProgress);
			// Example: CurrentIndex 7 of 16 gives progress 0.4375, so the label shows "43%" and
			// the detail shows "8/16".
			gaugeLabel.text = "" + (int) (apiDataloader.TotalProgress*100.0f) + "%";
			detailLabel.text = "" + (apiDataloader.CurrentIndex + 1) + "/" + apiDataloader.APICount();
			yield return 0;
		}
		// Shows a full gauge for one frame before leaving the scene.
		Gauge.SetValue(1.0f);
		yield return 0;

		WorldLoader.LoadLevel("AssetBundleDownloadScene");
	}
}
