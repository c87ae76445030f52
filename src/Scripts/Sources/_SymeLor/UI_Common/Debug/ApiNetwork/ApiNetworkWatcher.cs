/*
 * Draws a debug panel for the current user and the game server. It shows the user id and admin
 * flag, an offline-mode switch saved to PlayerPrefs and, only while online, a scrolling column of
 * buttons that start debug API calls or clear local data. OnBeginDisplay reads the offline setting
 * and subscribes OnApiResult to NetApiManager's result event, and OnEndDisplay removes it, so the
 * two calls must come in pairs. While subscribed, OnApiResult sees every API result and loads
 * ResetScene after the calls that touch login, cache, codes or tutorial state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ApiNetworkWatcher : ADebugWatcher
{
    private const float MinLabelWidth = 0;
    private const float SwitchButtonWidth = 80f;
    private const float DebugButtonHeight = 40f;
    private const float DebugButtonWidth = 80f;
    
    private Vector2 scrollPos = Vector2.zero;
    private bool isOffline;

    public override void OnBeginDisplay()
    {
        base.OnBeginDisplay();
        // isOffline is read only here, so a change to the offline setting made elsewhere while the
        // panel is open is not shown until the next OnBeginDisplay.
        this.isOffline = ApiSetting.IsOffLineMode();

        MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent += OnApiResult;
    }

    public override void OnEndDisplay()
    {
        base.OnEndDisplay();

        // The handler is removed only if a NetApiManager instance exists; otherwise nothing is
        // unsubscribed.
        if (ASingleton<NetApiManager>.HasInstance())
            MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent -= OnApiResult;
    }

    protected void DisplayAPIUrl()
    {
    }

    /// <summary>
    /// The shown value comes from the pref, with the ref field only as its default. A press writes
    /// the negation to both the field and the pref, so here it flips isOffline and stores it under
    /// OffLineModePrefKey.
    /// </summary>
    protected void DisplaySwitchButton(string playerPref, ref bool currValue, string label)
    {
		GUILayout.BeginHorizontal();
		bool displayValue =  PlayerPrefs.GetInt(playerPref,currValue? 1:0) == 1? true:false;
		GUILayout.Label (label, GUILayout.MinWidth( MinLabelWidth ));
		GUILayout.Label ( displayValue.ToString() );
		if(GUILayout.Button("SWITCH", GUILayout.MinWidth(SwitchButtonWidth), GUILayout.MaxWidth(SwitchButtonWidth)))
		{
			currValue = !displayValue;
			PlayerPrefs.SetInt( playerPref, currValue ? 1 : 0);
		}
		GUILayout.EndHorizontal();
    }
	public override void OnDisplay()
	{
		GUILayout.BeginVertical( "Box" );
        GUILayout.Label("API NETWORK : ", DebugMenu.Instance.TitleStyle);
        // Both labels read UserDataModel on every draw, so the id and admin flag follow the model
        // as it changes.
        GUILayout.Label("USER ID: " + MonoSingleton<UserDataModel>.GetInstance.UserInfo.user_id.ToString(), DebugMenu.Instance.TitleStyle);
        GUILayout.Label("ADMIN USER: " + (MonoSingleton<UserDataModel>.GetInstance.userAccount.is_admin ? "TRUE":"FALSE"), DebugMenu.Instance.TitleStyle);

        // Flipping the switch changes isOffline at once, so the button block below appears or
        // vanishes on the same draw.
        DisplaySwitchButton("OffLineModePrefKey", ref this.isOffline, "Offline Mode?");
        DisplayAPIUrl();

        if (!this.isOffline)
        {
            scrollPos = GUILayout.BeginScrollView(scrollPos);
            if (GUILayout.Button("DELETE USER", GUILayout.MinWidth(DebugButtonWidth), GUILayout.MinHeight(DebugButtonHeight)))
            {
                // Each button handler calls Event.current.Use() first, marking the click as
                // consumed so that GUI code drawn later in the same pass does not react to it.
                Event.current.Use();

                // Clears the local account only and goes straight to ResetScene. No API call is
                // made, so OnApiResult plays no part.
                MonoSingleton<UserDataModel>.GetInstance.userAccount.ClearAll();
                WorldLoader.LoadLevel("ResetScene");
            }
            if (GUILayout.Button("LOGIN RESET", GUILayout.MinWidth(DebugButtonWidth), GUILayout.MinHeight(DebugButtonHeight)))
            {
                Event.current.Use();
                // These server calls pass a null body; when the result arrives, OnApiResult
                // decides whether the game is reset.
                MonoSingleton<NetApiManager>.GetInstance.StartApi("debug/login_reset", null, true);
            }
            if (GUILayout.Button("CACHE CLEAR", GUILayout.MinWidth(DebugButtonWidth), GUILayout.MinHeight(DebugButtonHeight)))
            {
                Event.current.Use();
                MonoSingleton<NetApiManager>.GetInstance.StartApi("debug/cache_clear", null, true);
            }
            if (GUILayout.Button("CAMPAIGN CODE CLEAR", GUILayout.MinWidth(DebugButtonWidth), GUILayout.MinHeight(DebugButtonHeight)))
            {
                Event.current.Use();
                MonoSingleton<NetApiManager>.GetInstance.StartApi("debug/campaign_code_reset", null, true);
            }
            if (GUILayout.Button("INVITE CODE CLEAR", GUILayout.MinWidth(DebugButtonWidth), GUILayout.MinHeight(DebugButtonHeight)))
            {
                Event.current.Use();
                MonoSingleton<NetApiManager>.GetInstance.StartApi("debug/invite_reset", null, true);
            }
            // Only one tutorial button is shown at a time: reset once the tutorial is finished,
            // and finish while it is not.
            if (MonoSingleton<UserDataModel>.GetInstance.UserInfo.IsTutorialFinished())
            {
                if (GUILayout.Button("TUTORIAL RESET", GUILayout.MinWidth(DebugButtonWidth), GUILayout.MinHeight(DebugButtonHeight)))
                {
                    Event.current.Use();
                    MonoSingleton<NetApiManager>.GetInstance.StartApi("debug/tutorial_reset", null, true);
                }
            }
            else
            {
                if (GUILayout.Button("TUTORIAL FINISH", GUILayout.MinWidth(DebugButtonWidth), GUILayout.MinHeight(DebugButtonHeight)))
                {
                    Event.current.Use();
                    MonoSingleton<NetApiManager>.GetInstance.StartApi("debug/tutorial_finish", null, true);
                }
            }
            if (GUILayout.Button("NEWS NOT SHOW TODAY CLEAR", GUILayout.MinWidth(DebugButtonWidth), GUILayout.MinHeight(DebugButtonHeight)))
            {
                Event.current.Use();
                // Removes the HIDE_NEWS_KEY PlayerPrefs entry locally, with no server call.
                PlayerPrefs.DeleteKey("HIDE_NEWS_KEY");
            }
            if (GUILayout.Button("SET CHARACTERS MIN LEVEL", GUILayout.MinWidth(DebugButtonWidth), GUILayout.MinHeight(DebugButtonHeight)))
            {
                Event.current.Use();
                MonoSingleton<NetApiManager>.GetInstance.StartApi("debug/init_all_characters", null, true);
            }
            if (GUILayout.Button("SET CHARACTERS MAX LEVEL", GUILayout.MinWidth(DebugButtonWidth), GUILayout.MinHeight(DebugButtonHeight)))
            {
                Event.current.Use();
                MonoSingleton<NetApiManager>.GetInstance.StartApi("debug/set_all_characters_max", null, true);
            }
            if (GUILayout.Button("GET ALL CHARACTERS", GUILayout.MinWidth(DebugButtonWidth), GUILayout.MinHeight(DebugButtonHeight)))
            {
                Event.current.Use();
                MonoSingleton<NetApiManager>.GetInstance.StartApi("debug/get_all_characters", null, true);
            }
            if (GUILayout.Button("CLEAR STAGE INFOS", GUILayout.MinWidth(DebugButtonWidth), GUILayout.MinHeight(DebugButtonHeight)))
            {
                Event.current.Use();
                MonoSingleton<NetApiManager>.GetInstance.StartApi("debug/clear_stage_info", null, true);
            }
            if (GUILayout.Button("RESET STAGE INFOS", GUILayout.MinWidth(DebugButtonWidth), GUILayout.MinHeight(DebugButtonHeight)))
            {
                Event.current.Use();
                MonoSingleton<NetApiManager>.GetInstance.StartApi("debug/reset_stage_info", null, true);
            }
            if (GUILayout.Button("RESET FRIENDS", GUILayout.MinWidth(DebugButtonWidth), GUILayout.MinHeight(DebugButtonHeight)))
            {
                Event.current.Use();
                MonoSingleton<NetApiManager>.GetInstance.StartApi("debug/remove_friend", null, true);
            }
            if (GUILayout.Button("CLEAR ALL MISSIONS", GUILayout.MinWidth(DebugButtonWidth), GUILayout.MinHeight(DebugButtonHeight)))
            {
                Event.current.Use();

                // Both mission buttons use the same endpoint and differ only in the status field:
                // 1 here, and 0 for the reset button below.
                Hashtable request = new Hashtable();
                request.Add("status", 1);

                MonoSingleton<NetApiManager>.GetInstance.StartApi("debug/mission_set_all", request, true);
            }
            if (GUILayout.Button("RESET ALL MISSIONS", GUILayout.MinWidth(DebugButtonWidth), GUILayout.MinHeight(DebugButtonHeight)))
            {
                Event.current.Use();

                Hashtable request = new Hashtable();
                request.Add("status", 0);

                MonoSingleton<NetApiManager>.GetInstance.StartApi("debug/mission_set_all", request, true);
            }
            GUILayout.EndScrollView();
        }

        GUILayout.EndVertical();

    }

    /// <summary>
    /// Only a one-finger move adds its vertical movement to the scroll offset; the offset is used
    /// only while the button block is drawn.
    /// </summary>
    public override void Update()
    {
        if (Input.touchCount == 1)
        {
            Touch input = Input.touches[0];

            if (input.phase == TouchPhase.Moved)
            {
                this.scrollPos.y += input.deltaPosition.y;
            }
        }
    }

    void OnApiResult(string url, int result, object data, Hashtable requestData)
    {
        // Any nonzero result code is ignored, so no reset follows such a call.
        if (result != 0)
        {
            return;
        }
        switch (url)
        {
            case "debug/cache_clear":
            case "debug/login_reset":
            case "debug/campaign_code_reset":
            case "debug/invite_reset":
            case "debug/tutorial_reset":
            case "debug/tutorial_finish":
                // These six endpoints lead to loading ResetScene. Because the handler gets every
                // result while subscribed, a matching url started by other code also triggers the
                // reset.
                WorldLoader.LoadLevel("ResetScene");
                break;
            // The character endpoints, and any url not listed, change nothing here.
            case "debug/init_all_characters":
            case "debug/set_all_characters_max":
            case "debug/get_all_characters":
                break;
        }
    }
}
