/*
 * Loads the player's startup data from the server as a chain of API calls, and reports the outcome
 * of login, account creation and the version check. LoadApiData starts the chain. Each successful
 * result arrives through NetApiManager's ApiResultEvent, is stored in the matching UserDataModel
 * container, and then LoadNextApi requests the next URL, so only one chain request is outstanding
 * at a time. After master/version, a coroutine refreshes the cached master lists before the chain
 * continues. Other code polls the Is* flags, and a failed result stops the chain and raises
 * OnError.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Models;
using UnityEngine;

public class ApiDataController : MonoBehaviour
{
	public enum ActionErrorCode
	{
		ActionErrorCodeCrucial,
		ActionErrorCodeMigrationFail,
		ActionErrorCodeVersion,
	}

	/// <summary>
	/// Request order for the chain. A URL is requested only after the previous one succeeded, and
	/// CheckCacheVersion may append character/history, which grows the count while loading is
	/// running.
	/// </summary>
	private List<string> TaskURLs;

	public ApiDataController()
	{
		TaskURLs = new List<string>();
		TaskURLs.Add("system/config");
		TaskURLs.Add("user/get");
		TaskURLs.Add("helper/get");
		TaskURLs.Add("friend/get");
		TaskURLs.Add("login_bonus/get");
		TaskURLs.Add("item/get");
		TaskURLs.Add("present/get");
		TaskURLs.Add("master/banner");
		TaskURLs.Add("master/store");
		TaskURLs.Add("mission/get");
		TaskURLs.Add("shop/get");
		TaskURLs.Add("gacha/get");
		TaskURLs.Add("character/get");
		TaskURLs.Add("deck/get");
		TaskURLs.Add("quest/get");
		TaskURLs.Add("master/version");
	}

	/// <summary>
	/// Raised for a nonzero result on any URL and for a rejected version check. The chain is not
	/// resumed afterwards, so IsDone stays false.
	/// </summary>
	public event Action<ActionErrorCode> OnError;

	/// <summary>
	/// Index of the request in flight. It is -1 right after LoadApiData and equals the task count
	/// once IsDone is set.
	/// </summary>
	public int CurrentIndex { get; private set; }

	public int APICount()
	{
		return TaskURLs.Count;
	}

	public bool IsDone { get; private set; }

	public bool IsUserCreate { get; private set; }

	public bool IsUserLogin { get; private set; }

	public bool IsVersionChecked { get; private set; }

	/// <summary>
	/// Fraction of tasks started. Example: with 16 URLs and CurrentIndex 8 this is 8/16 = 0.5, and
	/// once IsDone it reads 16/16 = 1.0.
	/// </summary>
	public float TotalProgress
	{
		get
		{
			if (TaskURLs.Count > 0)
			{
				return (CurrentIndex/(float)TaskURLs.Count);
			}
			else
			{
				return 1.0f;
			}
		}
	}

	/// <summary>
	/// Subscribes before any request is sent so that no result is missed. IsDone is reset only in
	/// LoadApiData, not here.
	/// </summary>
	private void OnEnable()
	{
		NetApiManager.GetInstance.ApiResultEvent += OnApiResult;
		IsUserCreate = false;
		IsUserLogin = false;
		IsVersionChecked = false;
	}
	private void OnDisable()
	{
		if (NetApiManager.HasInstance())
		{
			NetApiManager.GetInstance.ApiResultEvent -= OnApiResult;
		}
	}

	public void LoadApiData()
	{
		IsDone = false;
		// Set to -1 so that the increment in LoadNextApi makes the first request index 0.
		CurrentIndex = -1;
		LoadNextApi();
	}

	/// <summary>
	/// Fills user and system info without contacting the server. The chain, its index and its flags
	/// are left untouched.
	/// </summary>
	public void LoadDummyApiData()
	{
		UserDataModel.GetInstance.UserInfo.LoadDummyData();
		UserDataModel.GetInstance.SystemInfo.LoadDummyData();
	}

	private void LoadNextApi()
	{
		CurrentIndex++;
		if (CurrentIndex >= TaskURLs.Count)
		{
			IsDone = true;
			return;
		}
		switch (TaskURLs[CurrentIndex])
		{
		case "master/store":
		{
			Hashtable tableRoot = null;
			NetApiManager.GetInstance.StartApi(TaskURLs[CurrentIndex], tableRoot, false);
		}
			break;
		default:
			NetApiManager.GetInstance.StartApi(TaskURLs[CurrentIndex], null, false);
			break;
		}
	}

	private bool CheckVersionResult(Hashtable dataTable)
	{
		// Env is reset first, so every path that does not return true leaves it Invalid.
		GameConfig.Env = GameConfig.EnvTypes.Invalid;

		if (dataTable != null)
		{
			// The "env" value must be boxed as a long, or this unboxing cast throws.
			long envRow = (long) dataTable["env"];
			// Checking the value as an int first means an undefined number is rejected instead of
			// becoming an unnamed enum value.
			bool isEnvDefined = Enum.IsDefined(typeof (GameConfig.EnvTypes), (int) envRow);

			if (isEnvDefined)
			{
				GameConfig.Env = (GameConfig.EnvTypes) Enum.ToObject(typeof (GameConfig.EnvTypes), envRow);

				if (GameConfig.Env != GameConfig.EnvTypes.Invalid)
				{
					return true;
				}
			}
		}

		// This is reached with a null table, an undefined env or an Invalid env. In each case the
		// player is flagged as needing a new version and sent to TopScene.
		if (GameConfig.Env == GameConfig.EnvTypes.Invalid)
		{
			UserDataModel.GetInstance.CurrentVersionInfo.HasNewVersion = true;
			WorldLoader.LoadLevel("TopScene");
		}

		return false;
	}

	/// <summary>
	/// Chain URLs store their data and then request the next URL. The four account and version URLs
	/// only set the flags that the scene controller polls.
	/// </summary>
	private void OnApiResult(string url, int result, object data, Hashtable requestData)
	{
		if (result != 0)
		{
			if (OnError != null)
			{
				// Only this result code on migration/apply counts as a migration failure. Every
				// other failure is reported as crucial.
				if (url.Equals("migration/apply") && result == 103002)
				{
					OnError(ActionErrorCode.ActionErrorCodeMigrationFail);
				}
				else
				{
					OnError(ActionErrorCode.ActionErrorCodeCrucial);
				}
			}

			return;
		}

		switch (url)
		{
		case "version/check":
			// On failure, CheckVersionResult has already requested TopScene, and IsVersionChecked
			// stays false.
			if (CheckVersionResult((Hashtable)data))
			{
				IsVersionChecked = true;
			}
			else
			{
				if (OnError != null)
				{
					OnError(ActionErrorCode.ActionErrorCodeVersion);
				}
				return;
			}
			break;
		case "user/create":
			if (!UserDataModel.GetInstance.userAccount.SetNewUserInfo((Hashtable)data))
			{
				if (OnError != null)
				{
					OnError(ActionErrorCode.ActionErrorCodeCrucial);
				}
				return;
			}
			IsUserCreate = true;
			break;
		case "migration/apply":
			if (!UserDataModel.GetInstance.userAccount.SetNewUserInfo((Hashtable) data))
			{
				if (OnError != null)
				{
					OnError(ActionErrorCode.ActionErrorCodeCrucial);
				}
				return;
			}
			IsUserCreate = true;
			break;
		case "auth/login":
			if (!UserDataModel.GetInstance.userAccount.SetLoginInfo((Hashtable)data))
			{
				if (OnError != null)
				{
					OnError(ActionErrorCode.ActionErrorCodeCrucial);
				}
				return;
			}
			PlayerPrefsHelper.SaveUserID(UserDataModel.GetInstance.userAccount.support_code.ToString());
			IsUserLogin = true;
			break;
		case "system/config":
			UserDataModel.GetInstance.SystemInfo.LoadData((Hashtable)data);
			LoadNextApi();
			break;
		case "user/get":
			UserDataModel.GetInstance.UserInfo.LoadData((Hashtable)data);
			LoadNextApi();
			break;
		case "helper/get":
			UserDataModel.GetInstance.UserInfo.LoadData((Hashtable)data);
			LoadNextApi();
			break;
		case "friend/get":
			UserDataModel.GetInstance.FriendContainer.Clear();
			UserDataModel.GetInstance.FriendContainer.LoadAPIData((ArrayList)data);
			LoadNextApi();
			break;
		case "item/get":
			UserDataModel.GetInstance.userItems.LoadAPIData((ArrayList)data);
			LoadNextApi();
			break;
		case "present/get":
			UserDataModel.GetInstance.userPresents.LoadData((Hashtable)data);
			LoadNextApi();
			break;
		case "master/banner":
			UserDataModel.GetInstance.MasterBanners.LoadData((ArrayList)data);
			LoadNextApi();
			break;
		case "login_bonus/get":
			UserDataModel.GetInstance.LoginBonusInfo.LoadAPIData(data);
			LoadNextApi();
			break;
		case "mission/get":
			UserDataModel.GetInstance.userMissions.LoadAPIData((ArrayList)data);
			LoadNextApi();
			break;
		case "master/store":
			UserDataModel.GetInstance.purchase.LoadAPIData((ArrayList)data);
			LoadNextApi();
			break;
		case "shop/get":
			UserDataModel.GetInstance.Shops.LoadAPIData((ArrayList)data);
			LoadNextApi();
			break;
		case "gacha/get":
			UserDataModel.GetInstance.GachaInfo.LoadAPIData((ArrayList)data);
			LoadNextApi();
			break;
		case "character/get":
			UserDataModel.GetInstance.userCharacters.ReplaceData((ArrayList)data);
			LoadNextApi();
			break;
		case "deck/get":
			UserDataModel.GetInstance.userDecks.LoadData((ArrayList)data);
			LoadNextApi();
			break;
		case "quest/get":
			UserDataModel.GetInstance.questContainer.LoadAPIData((ArrayList)data);
			LoadNextApi();
			break;
		case "master/version":
			UserDataModel.GetInstance.MasterVersionContainer.LoadData((ArrayList) data);
			// The chain continues from CheckCacheVersion instead of calling LoadNextApi here, so
			// it waits until the cached master lists are current.
			StartCoroutine(CheckCacheVersion());
			break;
		case "character/history":
			PlayerPrefsHelper.LoadCharacterHistory((ArrayList) data);
			LoadNextApi();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Checks five cached master lists in turn and yields each needed download before the next
	/// check.
	/// </summary>
	private IEnumerator CheckCacheVersion()
	{
		if (UserDataModel.GetInstance.MasterCharacterListModel.NeedCacheUpdate())
		{
			yield return UserDataModel.GetInstance.MasterCharacterListModel.DownloadData();
		}

		if (UserDataModel.GetInstance.MasterTipListModel.NeedCacheUpdate())
		{
			yield return UserDataModel.GetInstance.MasterTipListModel.DownloadData();
		}

		if (UserDataModel.GetInstance.MasterGachaRateListModel.NeedCacheUpdate())
		{
			yield return UserDataModel.GetInstance.MasterGachaRateListModel.DownloadData();
		}

		if (UserDataModel.GetInstance.MasterSkillListModel.NeedCacheUpdate())
		{
			yield return UserDataModel.GetInstance.MasterSkillListModel.DownloadData();
		}

		if (UserDataModel.GetInstance.MasterMissionListModel.NeedCacheUpdate())
		{
			yield return UserDataModel.GetInstance.MasterMissionListModel.DownloadData();
		}

		// Becomes the final request. The count grows, for example from 16 to 17, so the next
		// progress reads 16/17 instead of finishing.
		if (!PlayerPrefsHelper.HasCharacterHistory())
		{
			TaskURLs.Add("character/history");
		}

		LoadNextApi();
	}

}
