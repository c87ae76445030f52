/*
 * Tracks the player's tutorial progress, which is stored as an int in the user's info, and pushes
 * each change to the server. SetCurrentStepFinished moves the stored step forward through
 * GetNextTutorialStep, which skips END_TUTORIAL_MAP. It then starts a coroutine that opens a
 * loading dialog, calls "tutorial/set" and waits until OnApiResult clears the IsWaitingAPI flag.
 * That flag is shared between the coroutine and the API callback, so the subscription made in
 * OnEnable must be in place for the coroutine to finish. When the tutorial ends, 999 is sent to
 * the server along with the tracking event. A successful reply at END raises OnFinishTutorial.
 */
using UnityEngine;
using System.Collections;
using com.adjust.sdk;

public class TutorialManager : SimpleSingleton<TutorialManager>
{
	/// <summary>
	/// Token for the tracking event that is sent when the tutorial is completed.
	/// </summary>
	const string adjustEventID = "ADJUST_EVENT_TOKEN";

    /// <summary>
    /// Raised from OnApiResult only after a successful "tutorial/set" reply, and only when
    /// CurrentStep is already END.
    /// </summary>
    public event System.Action OnFinishTutorial;

	private void OnEnable()
	{
        // OnApiResult is the only shown code that clears IsWaitingAPI, so SendTutorialStep_IE
        // depends on this subscription to return.
        MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent += OnApiResult;
	}

	private void OnDisable()
	{
        // Skips unsubscribing when no NetApiManager instance exists, instead of reaching for
        // GetInstance.
        if (ASingleton<NetApiManager>.HasInstance())
        {
            MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent -= OnApiResult;
        }
	}

	/// <summary>
	/// Called from SendTutorialStep_IE each time the completion value 999 is about to be sent.
	/// </summary>
	void Adjust_SetTutorialFinished()
	{
		AdjustEvent adjustEvent = new AdjustEvent( adjustEventID );
		Adjust.trackEvent( adjustEvent );
        Ad.Fox.SendLTV( Ad.Fox.LTV.Tutorial );
	}

	/// <summary>
	/// The values match the int in UserInfo.tutorial; GetNextTutorialStep and GetPrevTutorialStep
	/// step over END_TUTORIAL_MAP and never land on it.
	/// </summary>
	public enum TutorialSteps
    {
        None = -1,
        ADV_01 = 0,
        Battle_01 = 1,
        ADV_02 = 2,
		END_TUTORIAL_MAP = 3,
        Combine = 4,
        BattleSelect = 5,
        Battle = 6,
        Gacha = 7,
        Conclusion = 8,
        END = 9
    }

    /// <summary>
    /// True for an unfinished player who is still before END_TUTORIAL_MAP (ADV_01, Battle_01,
    /// ADV_02), or whenever the stored step is exactly Battle, whether or not the tutorial is
    /// marked finished.
    /// </summary>
    public bool ShouldLoadTutorialScene
    {
        get
        {
			if (!MonoSingleton<UserDataModel>.GetInstance.UserInfo.IsTutorialFinished() && MonoSingleton<UserDataModel>.GetInstance.UserInfo.tutorial < (int)TutorialSteps.END_TUTORIAL_MAP)
				return true;

			if ( MonoSingleton<UserDataModel>.GetInstance.UserInfo.tutorial == (int)TutorialSteps.Battle )
				return true;

            return false;
        }
    }

    public TutorialSteps CurrentStep
    {
        get
        {
            // Any stored value at or above END, such as 999, collapses to END, so the cast below
            // only sees values under END.
            if (MonoSingleton<UserDataModel>.GetInstance.UserInfo.IsTutorialFinished() || MonoSingleton<UserDataModel>.GetInstance.UserInfo.tutorial >= (int)TutorialSteps.END)
            {
                return TutorialSteps.END;
            }

            return (TutorialSteps)MonoSingleton<UserDataModel>.GetInstance.UserInfo.tutorial;
        }
    }

    public bool IsFinished
    {
        get
        {
            return CurrentStep == TutorialSteps.END;
        }
    }

    /// <summary>
    /// Steps back one, skipping END_TUTORIAL_MAP and clamping at 0: for example 4 gives 3, which is
    /// then skipped to 2, and 0 gives -1, which is raised back to 0.
    /// </summary>
    public int GetPrevTutorialStep(int currTutorialStep)
    {

        int __prevValue = currTutorialStep - 1;

		if ( __prevValue == (int)TutorialSteps.END_TUTORIAL_MAP )
		{
			//On skip le TutorialSteps.END_TUTORIAL_MAP, car dans le script il y a pas de ce step
			__prevValue = __prevValue - 1;
		}

		//-1 == debut du game
		if ( __prevValue <= -1 )
            __prevValue = __prevValue + 1;

        return __prevValue;
    }

    public int GetNextTutorialStep()
    {
        return GetNextTutorialStep(MonoSingleton<UserDataModel>.GetInstance.UserInfo.tutorial);
    }

    /// <summary>
    /// For example 2 gives 3, which is skipped to 4; 8 gives 9 (END); 9 gives 10, which is capped
    /// to 9, so repeated calls at the end stay at END.
    /// </summary>
    public int GetNextTutorialStep(int currTutorialStep)
    {

        int __nextValue = currTutorialStep + 1;

		if ( __nextValue == (int)TutorialSteps.END_TUTORIAL_MAP )
		{
			//On skip le TutorialSteps.END_TUTORIAL_MAP, car dans le script il y a pas de ce step
			__nextValue = __nextValue + 1;
		}


        if ( __nextValue >= (int)TutorialSteps.END )
        {
            __nextValue = (int)TutorialSteps.END; 
        }

        return __nextValue;
    }

	/// <summary>
	/// The step is written locally before the request is sent, so CurrentStep and IsFinished
	/// already show the new value when OnApiResult runs. The returned coroutine lets callers yield
	/// until the server answers.
	/// </summary>
	public Coroutine SetCurrentStepFinished()
	{
		MonoSingleton<UserDataModel>.GetInstance.UserInfo.tutorial = this.GetNextTutorialStep();
		
		if ( CurrentStep != TutorialSteps.END )
			return SaveTutorialStep(MonoSingleton<UserDataModel>.GetInstance.UserInfo.tutorial);
		else
			return SaveTutorialStep(999);
	}

    public Coroutine SaveTutorialStep(int tutorialStep)
    {
        return StartCoroutine(SendTutorialStep_IE(tutorialStep));
    }

    /// <summary>
    /// Turns END into 999, so direct SaveTutorialStep(END) calls also send the completion value.
    /// The loading dialog stays open until the reply clears the flag.
    /// </summary>
    public IEnumerator SendTutorialStep_IE(int tutorialStep)
    {
        DialogManager.OpenDialog_Loading();

        if (tutorialStep == (int)TutorialSteps.END) 
			tutorialStep = 999;
		
		if (tutorialStep == 999)
		{
			// The tracking event fires before the request is sent, so it does not depend on the
			// server's result.
			Adjust_SetTutorialFinished();
		}

        // The flag is set before StartApi, so a reply raised during that call still clears it.
        IsWaitingAPI = true;
        Hashtable data = new Hashtable();
        data.Add("tutorial", tutorialStep);
        MonoSingleton<NetApiManager>.GetInstance.StartApi("tutorial/set", data, true);

        // yield return 0 resumes on the next frame, so this polls the flag once per frame.
        while (IsWaitingAPI)
        {
            yield return 0;
        }

        DialogManager.CloseDialog_Loading();
        yield break;
    }

    /// <summary>
    /// One flag for all sends: if two sends overlap, the first "tutorial/set" reply ends the wait
    /// for both.
    /// </summary>
    private bool IsWaitingAPI = false;
    /// <summary>
    /// Every API result passes through here, so the url is checked first. Errors go to the generic
    /// helper, and the flag is cleared either way, so the coroutine ends even when the request
    /// fails.
    /// </summary>
    private void OnApiResult(string url, int result, object data, Hashtable table)
    {
        if (url == "tutorial/set")
        {
            if (result != 0)
            {
                GenericApiErrorHelper.CheckError(result);
            }
            else
            {
                if (this.IsFinished)
                {
                    if (OnFinishTutorial != null)
                    {
                        OnFinishTutorial();
                    }
                }
            }

            IsWaitingAPI = false;
        }
    }
}
