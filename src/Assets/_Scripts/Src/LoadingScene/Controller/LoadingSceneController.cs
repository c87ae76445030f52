/*
 * Loads WorldLoader.NextScene asynchronously but holds its activation until WorldLoader is ready
 * and a screen fade finishes, then clears caches once loading completes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingSceneController : ASceneController
{
    public float SliderLerpSpeed = 5;

    private AsyncOperation ASyncLoadOp;

	private void Start()
	{
		StartCoroutine(LoadLevel_IE(WorldLoader.NextScene));
		clearMemory();

	}

	private void clearMemory()
	{
		ResourceLoader.ClearAssets();
		AssetLoader.ClearCache();
		System.GC.Collect();
	}

    private IEnumerator LoadLevel_IE(string nextScene)
    {
        ASyncLoadOp = SceneManager.LoadSceneAsync(nextScene);
        // With activation held, progress stops at 0.9, which is why the fade check waits for that
        // value.
        ASyncLoadOp.allowSceneActivation = false;

        var launchedFade = false;

        while (!ASyncLoadOp.isDone)
        {
			// The fade is launched only once; OnFadeFinished then allows activation, which lets
			// isDone become true.
			if ( !launchedFade && ASyncLoadOp.progress >= 0.9f && WorldLoader.GetInstance.IsReady )
			{
				launchedFade = true;

				WorldLoader.GetInstance.ForceNotReady();
				ScreenTransition.GetInstance.LaunchTransition(true, 0.2f, OnFadeFinished);
			}

            yield return 0;
        }

		clearMemory();
		yield return 0;
		clearMemory();

	}

    private void OnFadeFinished()
    {
        ASyncLoadOp.allowSceneActivation = true;
    }
}
