/*
 * Turns server error codes into OK dialogs with localized text. While enabled it listens to every
 * NetApiManager result and, for the few result codes it knows, shows a message whose OK button
 * calls ResetGame to load Scene_Reset. CheckError is a static entry point for the detailed codes:
 * each case looks up "ERROR_MSG_" followed by the code and, on OK, either resets the game or only
 * closes the dialog. Codes not listed in either switch do nothing.
 */
using UnityEngine;
using System.Collections;

public class GenericApiErrorHelper : SimpleSingleton<GenericApiErrorHelper> {
	
	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable keeps the pair balanced, so a disabled
	/// helper shows no dialogs and the event does not keep a handler for it.
	/// </summary>
	void OnEnable()
	{
		MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent += OnApiResult;
	}
	
	void OnDisable()
	{
		MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent -= OnApiResult;
	}
	
	void OnApiResult(string url, int result, object data, Hashtable table)
	{
	    // The url is not checked, so these codes trigger the same dialog for every endpoint,
	    // including the "log/error" call sent by ExceptionHandler; any other result value falls
	    // through untouched.
	    switch(result) 
		{
			case 2:
				DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_MAINTENANCE"), ResetGame);
			break;
			// Codes 102 and 103 show the same ERROR_MSG_BAD_RESPONSE text.
			case 102:
				DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_BAD_RESPONSE"), ResetGame);
			break;
			case 103:
				DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_BAD_RESPONSE"), ResetGame);
			break;
			case 999:
				DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_BAD_REQUEST"), ResetGame);
			break;
			case 9999:
				// The localized ERROR_MSG_GENERIC text is used as a format string with the code as
				// {0}, so 9999 replaces {0}; text with a higher placeholder would throw
				// FormatException.
				DialogManager.OpenDialog_OK(string.Format(Localization.Get("ERROR_MSG_GENERIC"), result), ResetGame);
				break;
		}
	}
	
	/// <summary>
	/// Public and static so it can be passed to OpenDialog_OK as the OK callback from both the
	/// instance handler and the static CheckError.
	/// </summary>
	public static void ResetGame()
	{
		WorldLoader.LoadLevel(Constants.Scene_Reset, true);
	}
	
	
	/// <summary>
	/// Can be called without an instance or subscription; it only opens a dialog, and any reload
	/// happens through the OK callback.
	/// </summary>
	public static bool CheckError(int errorCode)
	{
		// retVal is never reassigned, so every code, known or not, returns true; the result does
		// not show whether a dialog was opened.
		bool retVal = true;
		// Adding a code needs both a case here and a matching "ERROR_MSG_" + code localization
		// key.
		switch (errorCode) {
		// Codes 100000–103007 reset the game on OK, except 100003.
		case 100000:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_100000"), ResetGame);
			break;
		case 100001:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_100001"), ResetGame);
			break;
		case 100002:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_100002"), ResetGame);
			break;
		case 100003:
			// 100003 is the only code in the reset range whose OK just closes the dialog.
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_100003"), DialogManager.CloseDialog_OK);
			break;
		case 100004:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_100004"), ResetGame);
			break;
		case 100005:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_100005"), ResetGame);
			break;
		case 101001:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_101001"), ResetGame);
			break;
		case 101002:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_101002"), ResetGame);
			break;
		case 101003:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_101003"), ResetGame);
			break;
		case 101004:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_101004"), ResetGame);
			break;
		case 101005:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_101005"), ResetGame);
			break;
		case 101006:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_101006"), ResetGame);
			break;
		case 103001:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_103001"), ResetGame);
			break;
		case 103002:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_103002"), ResetGame);
			break;
		case 103003:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_103003"), ResetGame);
			break;
		case 103004:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_103004"), ResetGame);
			break;
		case 103005:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_103005"), ResetGame);
			break;
		case 103006:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_103006"), ResetGame);
			break;
		case 103007:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_103007"), ResetGame);
			break;
		// From Here, NOT Acceptable //
		case 104001:
			// Codes 104001 through 110005 close the dialog on OK instead of calling ResetGame.
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_104001"), DialogManager.CloseDialog_OK);
			
			break;
		case 104002:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_104002"), DialogManager.CloseDialog_OK);
			
			break;
		case 104003:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_104003"), DialogManager.CloseDialog_OK);
			
			break;
		case 105001:
			// 105001 is the only code that opens the gem-consume dialog in NotEnoughStamina mode
			// instead of a text message.
			DialogManager.OpenDialog_GemConsume(DialogGemConsumeController.ConsumeGemModes.NotEnoughStamina);

			break;
		case 105002:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_105002"), DialogManager.CloseDialog_OK);
			
			break;
		case 105003:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_105003"), DialogManager.CloseDialog_OK);
			
			break;
		case 105004:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_105004"), DialogManager.CloseDialog_OK);
			
			break;
		case 106001:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_106001"), DialogManager.CloseDialog_OK);
			
			break;
		case 106002:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_106002"), DialogManager.CloseDialog_OK);
			
			break;
		
		case 106003:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_106003"), DialogManager.CloseDialog_OK);
			
			break;
		case 107001:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_107001"), DialogManager.CloseDialog_OK);
			
			break;
		case 108001:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_108001"), DialogManager.CloseDialog_OK);
			
			break;
		case 108002:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_108002"), DialogManager.CloseDialog_OK);
			
			break;
		case 108003:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_108003"), DialogManager.CloseDialog_OK);
			
			break;
		case 108004:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_108004"), DialogManager.CloseDialog_OK);
			
			break;
		case 108005:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_108005"), DialogManager.CloseDialog_OK);
			
			break;
		case 108006:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_108006"), DialogManager.CloseDialog_OK);
			
			break;
		case 109001:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_109001"), DialogManager.CloseDialog_OK);
			
			break;
		case 109002:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_109002"), DialogManager.CloseDialog_OK);
			
			break;
		case 109003:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_109003"), DialogManager.CloseDialog_OK);
			
			break;
		case 110001:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_110001"), DialogManager.CloseDialog_OK);
			
			break;
		case 110002:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_110002"), DialogManager.CloseDialog_OK);
			
			break;
		case 110003:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_110003"), DialogManager.CloseDialog_OK);
			
			break;
		case 110004:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_110004"), DialogManager.CloseDialog_OK);
			
			break;
		case 110005:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_110005"), DialogManager.CloseDialog_OK);
			
			break;
		case 111001:
			// Codes 111001–111007 go back to calling ResetGame.
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_111001"), ResetGame);
			
			break;
		case 111002:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_111002"), ResetGame);
			
			break;
		case 111003:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_111003"), ResetGame);
			
			break;
		case 111004:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_111004"), ResetGame);
			
			break;
		case 111005:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_111005"), ResetGame);
			
			break;
		case 111006:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_111006"), ResetGame);
			
			break;
		case 111007:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_111007"), ResetGame);
			
			break;
		case 201001:
			// All 201xxx and 202xxx codes only close the dialog.
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_201001"), DialogManager.CloseDialog_OK);
			
			break;
		case 201002:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_201002"), DialogManager.CloseDialog_OK);
			
			break;
		case 201003:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_201003"), DialogManager.CloseDialog_OK);
			
			break;
		case 201004:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_201004"), DialogManager.CloseDialog_OK);
			
			break;
		case 201005:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_201005"), DialogManager.CloseDialog_OK);
			
			break;
		case 201006:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_201006"), DialogManager.CloseDialog_OK);
			
			break;
		case 201007:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_201007"), DialogManager.CloseDialog_OK);
			
			break;
		
		case 201008:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_201008"), DialogManager.CloseDialog_OK);
			
			break;
		
		case 201009:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_201009"), DialogManager.CloseDialog_OK);
			
			break;
		
		case 202001:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_202001"), DialogManager.CloseDialog_OK);
			
			break;

		case 202002:
			DialogManager.OpenDialog_OK(Localization.Get("ERROR_MSG_202002"), DialogManager.CloseDialog_OK);
			break;

		// Unknown codes open nothing and still return true.
		default:
			break;
		}
		
		return retVal;
	}
}
