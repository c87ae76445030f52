/*
 * Preloads the stage's normal and boss background music while holding the world loader's loading
 * lock, then switches between the tracks with short fades on request. Tracks with no path are
 * skipped when preloading, and empty ids are ignored when playing.
 */
using UnityEngine;
using System.Collections;

public class BattleBGMController : MonoBehaviour
{
	private void Awake()
	{
		StartCoroutine(PreloadBGMS_IE());
	}

	private IEnumerator PreloadBGMS_IE()
	{
		// The lock is taken before and released after both loads, which run in order: normal, then
		// boss.
		MonoSingleton<WorldLoader>.GetInstance.AddLoadingLock(this);
		yield return StartCoroutine(PreloadBGM_IE(MonoSingleton<UserDataModel>.GetInstance.CurrentBattleData.stage.bgm_id));
		yield return StartCoroutine(PreloadBGM_IE(MonoSingleton<UserDataModel>.GetInstance.CurrentBattleData.stage.bgm_boss_id));
		MonoSingleton<WorldLoader>.GetInstance.ReleaseLoadingLock(this);
	}

	private IEnumerator PreloadBGM_IE(string bgmID)
	{
		string bgmPath = SoundManager.GetBGMPath(bgmID);
		if (!string.IsNullOrEmpty(bgmPath))
		{
			AsyncOperation asynOP = AssetLoader.LoadAssetAsync<AudioClip>(bgmPath);
			yield return asynOP;
		}
		yield break;
	}

	private void PlayBGM(string bgmID)
	{
		if (!string.IsNullOrEmpty(bgmID))
		{
			SoundManager.FadeOutFadeInBGM(bgmID, true, 0.3f);
		}
	}

	public void PlayNormalBGM()
	{
		PlayBGM(MonoSingleton<UserDataModel>.GetInstance.CurrentBattleData.stage.bgm_id);
	}

	public void PlayBossBGM()
	{
		PlayBGM(MonoSingleton<UserDataModel>.GetInstance.CurrentBattleData.stage.bgm_boss_id);
	}

	public void StopBGM()
	{
		SoundManager.FadeOutBGM(0.3f);
	}
}
