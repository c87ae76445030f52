/*
 * Sends the quest/start request for a chosen stage, guest and deck and, on success, loads the
 * battle data and moves to the battle scene. LaunchProcess starts SendToAPI_IE, which builds the
 * request, shows a loading dialog and waits until OnApiResult clears IsWaitingForAPI. OnApiResult
 * is subscribed only while the component is enabled. usedActionCost carries the cost sent in the
 * request to the success handler, which subtracts it from the player's action points.
 */
using UnityEngine;
using System.Collections;
using Helper;

public class QuestStartProcess : MonoBehaviour
{
    private bool IsWaitingForAPI;
    private int usedActionCost;

    private void OnEnable()
    {
        MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent += OnApiResult;
    }

    private void OnDisable()
    {
        if (NetApiManager.HasInstance())
            MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent -= OnApiResult;
    }

    public void LaunchProcess(Models.QuestStageModel stageModel, Models.FriendModel guestModel, PlayerDeckModel deckModel)
    {
        // A launch while a request is pending is ignored, so a double tap sends a single request.
        if (!this.IsWaitingForAPI)
            this.StartCoroutine(SendToAPI_IE(stageModel, guestModel, deckModel));
    }

    public void LaunchTutorialProcess()
    {

    }

    private IEnumerator SendToAPI_IE(Models.QuestStageModel stageModel, Models.FriendModel guestModel, PlayerDeckModel deckModel)
    {
        DialogManager.OpenDialog_Loading();
        this.IsWaitingForAPI = true;

        MonoSingleton<UserDataModel>.GetInstance.CurrentBattleHelper = guestModel;
        Hashtable data = new Hashtable();
        data.Add("stage_id", stageModel.id);
        data.Add("deck_id", deckModel.id);
        // Without a guest, the helper id is 0.
        data.Add("helper", guestModel != null ? guestModel.user_id : 0);

        int actioncost = stageModel.action_cost;
        if (stageModel.campaign != null)
        {
            // Only Stamina campaigns scale the cost, as a percentage. Cost 10 at value 50 gives 5;
            // cost 5 at value 50 gives 2.5, which Mathf.RoundToInt rounds to even (2), and the
            // added 0.0001 makes it 3.
            if(stageModel.campaign.Type == Models.QuestCampaignModel.CampaignTypes.Stamina)
            actioncost = Mathf.RoundToInt((stageModel.action_cost * stageModel.campaign.value / 100f) + 0.0001f);
            // A campaign of any type is still sent with its conf_type and value; without one, the
            // key is sent as null.
            Hashtable campaign = new Hashtable();
            campaign.Add("conf_type", stageModel.campaign.conf_type);
            campaign.Add("value", stageModel.campaign.value);
            data.Add("campaign", campaign);
        }
        else
        {
            data.Add("campaign", null);
        }
        data.Add("action_point", actioncost);
        // Kept for OnApiResult, which subtracts it only after the server accepts the start.
        usedActionCost = actioncost;

        MonoSingleton<NetApiManager>.GetInstance.StartApi("quest/start", data, true);

        while (this.IsWaitingForAPI)
        {
            yield return 0;
        }

        // The loading dialog closes once a quest/start reply arrives, success or failure; on
        // success the scene load has already been started.
        DialogManager.CloseDialog_Loading();
    }

    private void OnApiResult(string url, int result, object data, Hashtable table)
    {
        // Only quest/start replies are handled, and only they end the wait.
        if ("quest/start" == url)
        {
            if (0 != result)
            {
                GenericApiErrorHelper.CheckError(result);
            }
            else
            {
                // The success path loads the battle data, subtracts the cost sent, empties the
                // guest list and refreshes the header if one exists, then fades the BGM and loads
                // BattleScene.
                Hashtable data_table = (Hashtable)data;
                MonoSingleton<UserDataModel>.GetInstance.CurrentBattleData.LoadData(data_table);
                MonoSingleton<UserDataModel>.GetInstance.UserInfo.SubActionPoint(usedActionCost);
                MonoSingleton<UserDataModel>.GetInstance.GuestContainer.Guests.Clear();
                if (UserInfosUIController.HasInstance())
                {
                    UserInfosUIController.GetInstance.Refresh();
                }
                SoundManager.FadeOutBGM(0.3f);
                WorldLoader.LoadLevel("BattleScene", true);
            }
            this.IsWaitingForAPI = false;
        }
    }
}
