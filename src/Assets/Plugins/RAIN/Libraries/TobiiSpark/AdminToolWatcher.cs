/*
 * Draws an in-game admin panel for editing the logged-in user's stamina, level, currencies, gacha
 * point, max character count, tutorial step, friend count and presents, and pushes each value to
 * the server through debug API calls. OnBeginDisplay subscribes OnApiResult to NetApiManager's
 * result event, then copies the current values from UserDataModel and TutorialManager into private
 * fields through InitData. OnEndDisplay removes that subscription. Each OnDisplay pass draws one
 * row per setting: the - and + buttons change only the local field, and SET sends a request unless
 * NetApiManager reports a request already running. OnApiResult writes successful replies back into
 * UserDataModel, while the local fields keep their edited values until InitData runs again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 管理者ウォッチャー
/// </summary>
public class AdminToolWatcher : ADebugWatcher
{
	// --------------------------------------------------------------- //
	// Constant
	// --------------------------------------------------------------- //
	/// <summary>
	/// ボタン大きさ
	/// </summary>
	private const float ButtonWidth		= 50.0f;
	/// <summary>
	/// Every -, + and SET button uses these sizes, with matching min and max options, so each
	/// button is fixed at 50 by 50 and all rows line up.
	/// </summary>
	private const float ButtonHeight	= 50.0f;
	
	/// <summary>
	/// カスタムプレゼントID
	/// </summary>
	private const int CustomItemID			= 100;
	/// <summary>
	/// Both custom IDs lie outside the index range of PresentIDs (0 to 3). NowUserPresentObjectType
	/// can therefore hold either a list index or one of these two markers without the cases
	/// overlapping in DisplayPresentSet.
	/// </summary>
	private const int CustomCharacterID		= 200;

	// --------------------------------------------------------------- //
	// ui
	// --------------------------------------------------------------- //
	/// <summary>
	/// スクロール位置
	/// </summary>
	private Vector2 scrollPos = Vector2.zero;

	// --------------------------------------------------------------- //
	// parameter
	// --------------------------------------------------------------- //
	/// <summary>
	/// 現在のユーザスタミナ
	/// </summary>
	private int NowUserStamina = -1;
	/// <summary>
	/// 現在のユーザレベル
	/// </summary>
	private int NowUserLevel = -1;
	/// <summary>
	/// 現在の友達数
	/// </summary>
	private int NowFriendCount = -1;
	/// <summary>
	/// 現在のユーザゲーム内通貨
	/// </summary>
	private int NowUserCoin = -1;
	/// <summary>
	/// 現在のユーザ有料通貨
	/// </summary>
	private int NowUserChargeCurrency = -1;
	/// <summary>
	/// 現在のユーザ無料通貨
	/// </summary>
	private int NowUserFreeCurrency = -1;
	/// <summary>
	/// 現在のユーザガチャポイント
	/// </summary>
	private int NowUserGachaPoint = -1;
	/// <summary>
	/// 現在の最大キャラクター数
	/// </summary>
	private int NowUserMaxCharacterCount = -1;
	/// <summary>
	/// 現在のアイテム数
	/// </summary>
	private int NowUserItem = -1;
	/// <summary>
	/// 現在のアイテムID
	/// </summary>
	private string NowUserItemID = string.Empty;
	/// <summary>
	/// 現在のプレゼント
	/// </summary>
	private int NowUserPresent = -1;
	/// <summary>
	/// 現在のプレゼント
	/// </summary>
	private string NowUserPresentID = string.Empty;
	/// <summary>
	/// 現在のプレゼント
	/// </summary>
	private int NowUserPresentObjectType = 0;
	/// <summary>
	/// 現在のチュートリアルステップ
	/// </summary>
	private TutorialManager.TutorialSteps tutorialStep = TutorialManager.TutorialSteps.None;

	/// <summary>
	/// プレゼントメニュー
	/// </summary>
	public static readonly List<KeyValuePair<string, string>> PresentIDs = new List<KeyValuePair<string, string>>( new KeyValuePair<string, string>[]{
		new KeyValuePair<string, string>( "Charge currency", "I9000001" ),
		new KeyValuePair<string, string>( "Free currency", "I9000002" ),
		new KeyValuePair<string, string>( "Game currency", "I9000003" ),
		new KeyValuePair<string, string>( "Gacha point", "I9000004" ),
	} );
	
    private void displayBoolValue(bool playerPref, ref bool currValue, string label)
    {
        bool val = GUILayout.Toggle(playerPref, label);

        // set values if changed
        if (val != currValue) 
        {
            currValue = val;
        }
    }
	
    /// <summary>
    /// 表示開始
    /// </summary>
	public override void OnBeginDisplay()
	{
		// The result handler is added on each OnBeginDisplay, so OnEndDisplay has to run before
		// the panel is shown again, or each API result would be handled twice.
		base.OnBeginDisplay();
		// プロトコルイベント登録
		NetApiManager.GetInstance.ApiResultEvent += OnApiResult;
		// The fields are refreshed from the model every time the panel opens, which discards edits
		// left unsent from the previous showing.
		InitData();
	}
	/// <summary>
	/// 表示終了
	/// </summary>
	public override void OnEndDisplay()
	{
		// GetInstance is only reached after HasInstance reports an existing manager, so closing
		// the panel with no manager present skips the removal.
		base.OnEndDisplay();
		// プロトコルイベント破棄
		if( ASingleton<NetApiManager>.HasInstance() )
			NetApiManager.GetInstance.ApiResultEvent -= OnApiResult;
	}
	/// <summary>
	/// 表示
	/// </summary>
    public override void OnDisplay()
    {
        GUILayout.BeginVertical("Box");
		GUILayout.Label("ADMIN TOOL : ", DebugMenu.Instance.TitleStyle);
		// ユーザデータ未取得の場合中断
		if( UserDataModel.GetInstance.UserInfo.user_id <= 0 )
		{
			// The box opened above must also be closed on this early exit, otherwise the GUILayout
			// groups would be left unbalanced for the rest of the frame.
			GUILayout.EndVertical();
			return;
		}
		// scrollPos is both returned by the scroll view and changed by Update from touch drags, so
		// either source moves the list.
		scrollPos = GUILayout.BeginScrollView( scrollPos, false, false );
		// スタミナ設定
		DisplayStaminaSet();
		// レベル設定
		DisplayLevelSet();
		// ゲーム内通貨設定
		DisplayCoinSet();
		// 有料通貨設定
		DisplayChargeCurrencySet();
		// 無料通貨設定
		DisplayFreeCurrencySet();
		// ガチャポイント設定
		DisplayGachaPointSet();
		// キャラクター最大数設定
		DisplayCharacterCountSet();
		// チュートリアルステップ
		DisplayTutorialStep();
		// 友達数
		DisplayFriendCount();
		// プレゼント
		DisplayPresentSet();
		// Groups close in reverse order of opening: the scroll view ends before the outer box.
		GUILayout.EndScrollView();

        GUILayout.EndVertical();
    }

    /// <summary>
    /// レベルがロードされたときに
    /// </summary>
	private void OnLevelWasLoaded(int level)
	{
		// Reloading the fields here makes the panel show the model's values again instead of edits
		// made before the load.
		InitData();
	}
	
	/// <summary>
	/// データを初期化する
	/// </summary>
	private void InitData()
	{
		// action_point seeds the stamina row, while max_action_point is read live in
		// DisplayStaminaSet instead of being cached here.
		NowUserStamina = UserDataModel.GetInstance.UserInfo.action_point;
		NowUserLevel = UserDataModel.GetInstance.UserInfo.level;
		// The friend row starts from the size of the loaded friend list.
		NowFriendCount = UserDataModel.GetInstance.FriendContainer.FriendList.Count;
		NowUserCoin = UserDataModel.GetInstance.userItems.GetCoins();
		NowUserChargeCurrency = UserDataModel.GetInstance.userItems.GetChargeCurrency();
		NowUserFreeCurrency = UserDataModel.GetInstance.userItems.GetFreeCurrency();
		NowUserGachaPoint = UserDataModel.GetInstance.userItems.GetGachaPoint();
		NowUserMaxCharacterCount = UserDataModel.GetInstance.userItems.GetMaxCharacterCount();
		// The tutorial row starts at whatever step TutorialManager holds now.
		tutorialStep = TutorialManager.GetInstance.CurrentStep;
		// The item and present amounts restart at 1 and their ID texts are cleared on every
		// refresh. Present type 0 selects the first PresentIDs entry, so these rows never reflect
		// server state.
		NowUserItem = 1;
		NowUserItemID = string.Empty;
		NowUserPresent = 1;
		NowUserPresentID = string.Empty;
		NowUserPresentObjectType = 0;
	}

	/// <summary>
	/// スタミナ設定の表示
	/// </summary>
	private void DisplayStaminaSet()
	{
		GUILayout.BeginHorizontal();
			GUILayout.Label( "Set Stamina : ", GUILayout.MinWidth( 0 ) );
			GUILayout.Label( NowUserStamina.ToString() );
			if( GUILayout.Button( "-", GUILayout.MinWidth( ButtonWidth ), GUILayout.MaxWidth( ButtonWidth ), GUILayout.MinHeight( ButtonHeight ), GUILayout.MaxHeight( ButtonHeight ) ) )
			{
				// Decrement stops at 0.
				NowUserStamina = NowUserStamina - 1;
				if( NowUserStamina < 0 )
					NowUserStamina = 0;
			}
			if( GUILayout.Button( "+", GUILayout.MinWidth( ButtonWidth ), GUILayout.MaxWidth( ButtonWidth ), GUILayout.MinHeight( ButtonHeight ), GUILayout.MaxHeight( ButtonHeight ) ) )
			{
				// Increment is capped at max_action_point as currently held in the model, e.g.
				// with a max of 50 and a value of 50, + leaves it at 50.
				NowUserStamina = NowUserStamina + 1;
				if( NowUserStamina >UserDataModel.GetInstance.UserInfo.max_action_point )
					NowUserStamina = UserDataModel.GetInstance.UserInfo.max_action_point;
			}
			// While NetApiManager reports a running request the click is dropped, not queued, so
			// SET has to be pressed again once it is idle; every row's SET follows this rule.
			if( GUILayout.Button( "SET", GUILayout.MinWidth( ButtonWidth ), GUILayout.MaxWidth( ButtonWidth ), GUILayout.MinHeight( ButtonHeight ), GUILayout.MaxHeight( ButtonHeight ) ) )
			{
				// スタミナ設定送信
				if( NetApiManager.GetInstance.IsRuning == false )
				{
					var request = new Hashtable();
					request.Add( "action_point", NowUserStamina );
					// OnApiResult copies action_point and max_action_point from the reply into
					// UserInfo.
					NetApiManager.GetInstance.StartApi( "debug/set_action_point", request, false );
				}
			}
		GUILayout.EndHorizontal();
	}
	/// <summary>
	/// レベル設定の表示
	/// </summary>
	private void DisplayLevelSet()
	{
		GUILayout.BeginHorizontal();
			GUILayout.Label( "Set Level : ", GUILayout.MinWidth( 0 ) );
			GUILayout.Label( NowUserLevel.ToString() );
			if( GUILayout.Button( "-", GUILayout.MinWidth( ButtonWidth ), GUILayout.MaxWidth( ButtonWidth ), GUILayout.MinHeight( ButtonHeight ), GUILayout.MaxHeight( ButtonHeight ) ) )
			{
				// Level cannot go below 1, and no upper bound is applied here.
				NowUserLevel = NowUserLevel - 1;
				if( NowUserLevel < 1 )
					NowUserLevel = 1;
			}
			if( GUILayout.Button( "+", GUILayout.MinWidth( ButtonWidth ), GUILayout.MaxWidth( ButtonWidth ), GUILayout.MinHeight( ButtonHeight ), GUILayout.MaxHeight( ButtonHeight ) ) )
			{
				NowUserLevel = NowUserLevel + 1;
			}
			if( GUILayout.Button( "SET", GUILayout.MinWidth( ButtonWidth ), GUILayout.MaxWidth( ButtonWidth ), GUILayout.MinHeight( ButtonHeight ), GUILayout.MaxHeight( ButtonHeight ) ) )
			{
				// レベル設定送信
				if( NetApiManager.GetInstance.IsRuning == false )
				{
					var request = new Hashtable();
					request.Add( "level", NowUserLevel );
					// OnApiResult passes the whole reply to UserInfo.LoadData.
					NetApiManager.GetInstance.StartApi( "debug/level_up", request, false );
				}
			}
		GUILayout.EndHorizontal();
	}
	/// <summary>
	/// 友達数の表示
	/// </summary>
	private void DisplayFriendCount()
	{
		GUILayout.BeginHorizontal();
			GUILayout.Label( "Set Friend : ", GUILayout.MinWidth( 0 ) );
			GUILayout.Label( NowFriendCount.ToString() );
			if( GUILayout.Button( "-", GUILayout.MinWidth( ButtonWidth ), GUILayout.MaxWidth( ButtonWidth ), GUILayout.MinHeight( ButtonHeight ), GUILayout.MaxHeight( ButtonHeight ) ) )
			{
				NowFriendCount = NowFriendCount - 1;
				if( NowFriendCount < 0 )
					NowFriendCount = 0;
			}
			if( GUILayout.Button( "+", GUILayout.MinWidth( ButtonWidth ), GUILayout.MaxWidth( ButtonWidth ), GUILayout.MinHeight( ButtonHeight ), GUILayout.MaxHeight( ButtonHeight ) ) )
			{
				// The friend count has no upper bound here.
				NowFriendCount = NowFriendCount + 1;
			}
			if( GUILayout.Button( "SET", GUILayout.MinWidth( ButtonWidth ), GUILayout.MaxWidth( ButtonWidth ), GUILayout.MinHeight( ButtonHeight ), GUILayout.MaxHeight( ButtonHeight ) ) )
			{
				// 友達数設定送信
				if( NetApiManager.GetInstance.IsRuning == false )
				{
					var request = new Hashtable();
					request.Add( "count", NowFriendCount );
					// OnApiResult has no case for this URL, so the model's friend list is not
					// changed by the reply.
					NetApiManager.GetInstance.StartApi( "debug/add_friend", request, false );
				}
			}
		GUILayout.EndHorizontal();
	}

	/// <summary>
	/// コイン設定の表示
	/// </summary>
	private void DisplayCoinSet()
	{
		// Scale is the step for one press. For example, 1500 becomes 500 after -, and a second -
		// gives -500, which is clamped to 0.
		int Scale = 1000;
		GUILayout.BeginHorizontal();
			GUILayout.Label( "Set Coin (I9000003): ", GUILayout.MinWidth( 0 ) );
			GUILayout.Label( NowUserCoin.ToString() );
			if( GUILayout.Button( "-", GUILayout.MinWidth( ButtonWidth ), GUILayout.MaxWidth( ButtonWidth ), GUILayout.MinHeight( ButtonHeight ), GUILayout.MaxHeight( ButtonHeight ) ) )
			{
				NowUserCoin = NowUserCoin - Scale;
				if( NowUserCoin < 0 )
					NowUserCoin = 0;
			}
			if( GUILayout.Button( "+", GUILayout.MinWidth( ButtonWidth ), GUILayout.MaxWidth( ButtonWidth ), GUILayout.MinHeight( ButtonHeight ), GUILayout.MaxHeight( ButtonHeight ) ) )
			{
				NowUserCoin = NowUserCoin + Scale;
			}
			if( GUILayout.Button( "SET", GUILayout.MinWidth( ButtonWidth ), GUILayout.MaxWidth( ButtonWidth ), GUILayout.MinHeight( ButtonHeight ), GUILayout.MaxHeight( ButtonHeight ) ) )
			{
				// ゲーム内通貨設定送信
				if( NetApiManager.GetInstance.IsRuning == false )
				{
					var request = new Hashtable();
					request.Add( "item_id", "I9000003" );
					request.Add( "num", NowUserCoin );
					// The edited total is sent as num under the coin item ID. OnApiResult then
					// hands the returned ArrayList to userItems.ReplaceData.
					NetApiManager.GetInstance.StartApi( "debug/item_gain", request, false );
				}
			}
		GUILayout.EndHorizontal();
	}
	/// <summary>
	/// 有料通貨設定の表示
	/// </summary>
	private void DisplayChargeCurrencySet()
	{
		// Uses the same 1000 step and clamp at 0 as the coin row; only the label and the item ID
		// differ.
		int Scale = 1000;
		GUILayout.BeginHorizontal();
			GUILayout.Label( "Set Cash (I9000001): ", GUILayout.MinWidth( 0 ) );
			GUILayout.Label( NowUserChargeCurrency.ToString() );
			if( GUILayout.Button( "-", GUILayout.MinWidth( ButtonWidth ), GUILayout.MaxWidth( ButtonWidth ), GUILayout.MinHeight( ButtonHeight ), GUILayout.MaxHeight( ButtonHeight ) ) )
			{
				NowUserChargeCurrency = NowUserChargeCurrency - Scale;
				if( NowUserChargeCurrency < 0 )
					NowUserChargeCurrency = 0;
			}
			if( GUILayout.Button( "+", GUILayout.MinWidth( ButtonWidth ), GUILayout.MaxWidth( ButtonWidth ), GUILayout.MinHeight( ButtonHeight ), GUILayout.MaxHeight( ButtonHeight ) ) )
			{
				NowUserChargeCurrency = NowUserChargeCurrency + Scale;
			}
			if( GUILayout.Button( "SET", GUILayout.MinWidth( ButtonWidth ), GUILayout.MaxWidth( ButtonWidth ), GUILayout.MinHeight( ButtonHeight ), GUILayout.MaxHeight( ButtonHeight ) ) )
			{
				// 有料通貨設定送信
				if( NetApiManager.GetInstance.IsRuning == false )
				{
					var request = new Hashtable();
					request.Add( "item_id", "I9000001" );
					request.Add( "num", NowUserChargeCurrency );
					NetApiManager.GetInstance.StartApi( "debug/item_gain", request, false );
				}
			}
		GUILayout.EndHorizontal();
	}
	/// <summary>
	/// 無料通貨設定の表示
	/// </summary>
	private void DisplayFreeCurrencySet()
	{
		// Uses the same 1000 step and clamp at 0 as the coin row, sent under the free currency
		// item ID.
		int Scale = 1000;
		GUILayout.BeginHorizontal();
			GUILayout.Label( "Set Free Cash : (I9000002)", GUILayout.MinWidth( 0 ) );
			GUILayout.Label( NowUserFreeCurrency.ToString() );
			if( GUILayout.Button( "-", GUILayout.MinWidth( ButtonWidth ), GUILayout.MaxWidth( ButtonWidth ), GUILayout.MinHeight( ButtonHeight ), GUILayout.MaxHeight( ButtonHeight ) ) )
			{
				NowUserFreeCurrency = NowUserFreeCurrency - Scale;
				if( NowUserFreeCurrency < 0 )
					NowUserFreeCurrency = 0;
			}
			if( GUILayout.Button( "+", GUILayout.MinWidth( ButtonWidth ), GUILayout.MaxWidth( ButtonWidth ), GUILayout.MinHeight( ButtonHeight ), GUILayout.MaxHeight( ButtonHeight ) ) )
			{
				NowUserFreeCurrency = NowUserFreeCurrency + Scale;
			}
			if( GUILayout.Button( "SET", GUILayout.MinWidth( ButtonWidth ), GUILayout.MaxWidth( ButtonWidth ), GUILayout.MinHeight( ButtonHeight ), GUILayout.MaxHeight( ButtonHeight ) ) )
			{
				// 無料通貨設定送信
				if( NetApiManager.GetInstance.IsRuning == false )
				{
					var request = new Hashtable();
					request.Add( "item_id", "I9000002" );
					request.Add( "num", NowUserFreeCurrency );
					NetApiManager.GetInstance.StartApi( "debug/item_gain", request, false );
				}
			}
		GUILayout.EndHorizontal();
	}
	
	/// <summary>
	/// ガチャポイント設定の表示
	/// </summary>
	private void DisplayGachaPointSet()
	{
		// Uses the same 1000 step and clamp at 0 as the coin row, sent under the gacha point item
		// ID.
		int Scale = 1000;
		GUILayout.BeginHorizontal();
			GUILayout.Label( "Set Gacha Point (I9000004): ", GUILayout.MinWidth( 0 ) );
			GUILayout.Label( NowUserGachaPoint.ToString() );
			if( GUILayout.Button( "-", GUILayout.MinWidth( ButtonWidth ), GUILayout.MaxWidth( ButtonWidth ), GUILayout.MinHeight( ButtonHeight ), GUILayout.MaxHeight( ButtonHeight ) ) )
			{
				NowUserGachaPoint = NowUserGachaPoint - Scale;
				if( NowUserGachaPoint < 0 )
					NowUserGachaPoint = 0;
			}
			if( GUILayout.Button( "+", GUILayout.MinWidth( ButtonWidth ), GUILayout.MaxWidth( ButtonWidth ), GUILayout.MinHeight( ButtonHeight ), GUILayout.MaxHeight( ButtonHeight ) ) )
			{
				NowUserGachaPoint = NowUserGachaPoint + Scale;
			}
			if( GUILayout.Button( "SET", GUILayout.MinWidth( ButtonWidth ), GUILayout.MaxWidth( ButtonWidth ), GUILayout.MinHeight( ButtonHeight ), GUILayout.MaxHeight( ButtonHeight ) ) )
			{
				// ガチャポイント設定送信
				if( NetApiManager.GetInstance.IsRuning == false )
				{
					var request = new Hashtable();
					request.Add( "item_id", "I9000004" );
					request.Add( "num", NowUserGachaPoint );
					NetApiManager.GetInstance.StartApi( "debug/item_gain", request, false );
				}
			}
		GUILayout.EndHorizontal();
	}
	
	/// <summary>
	/// キャラクター最大数設定の表示
	/// </summary>
	private void DisplayCharacterCountSet()
	{
		// Max character count moves in steps of 10 and is sent through item_gain under its own
		// item ID, which is not among PresentIDs.
		int Scale = 10;
		GUILayout.BeginHorizontal();
			GUILayout.Label( "Set Max Character Count (I9000005): ", GUILayout.MinWidth( 0 ) );
			GUILayout.Label( NowUserMaxCharacterCount.ToString() );
			if( GUILayout.Button( "-", GUILayout.MinWidth( ButtonWidth ), GUILayout.MaxWidth( ButtonWidth ), GUILayout.MinHeight( ButtonHeight ), GUILayout.MaxHeight( ButtonHeight ) ) )
			{
				NowUserMaxCharacterCount = NowUserMaxCharacterCount - Scale;
				if( NowUserMaxCharacterCount < 0 )
					NowUserMaxCharacterCount = 0;
			}
			if( GUILayout.Button( "+", GUILayout.MinWidth( ButtonWidth ), GUILayout.MaxWidth( ButtonWidth ), GUILayout.MinHeight( ButtonHeight ), GUILayout.MaxHeight( ButtonHeight ) ) )
			{
				NowUserMaxCharacterCount = NowUserMaxCharacterCount + Scale;
			}
			if( GUILayout.Button( "SET", GUILayout.MinWidth( ButtonWidth ), GUILayout.MaxWidth( ButtonWidth ), GUILayout.MinHeight( ButtonHeight ), GUILayout.MaxHeight( ButtonHeight ) ) )
			{
				// キャラクター最大数設定送信
				if( NetApiManager.GetInstance.IsRuning == false )
				{
					var request = new Hashtable();
					request.Add( "item_id", "I9000005" );
					request.Add( "num", NowUserMaxCharacterCount );
					NetApiManager.GetInstance.StartApi( "debug/item_gain", request, false );
				}
			}
		GUILayout.EndHorizontal();
	}

	/// <summary>
	/// チュートリアルステップの表示
	/// </summary>
	private void DisplayTutorialStep()
	{
		GUILayout.BeginHorizontal();
			GUILayout.Label( "Tutorial step :", GUILayout.MinWidth( 0 ) );
			GUILayout.Label( tutorialStep.ToString() );
			if( GUILayout.Button( "-", GUILayout.MinWidth( ButtonWidth ), GUILayout.MaxWidth( ButtonWidth ), GUILayout.MinHeight( ButtonHeight ), GUILayout.MaxHeight( ButtonHeight ) ) )
			{
				// TutorialManager computes the previous and next steps on int values, so the step
				// is cast to int and back. Nothing is saved until SET is pressed.
				tutorialStep = (TutorialManager.TutorialSteps)TutorialManager.GetInstance.GetPrevTutorialStep( (int)tutorialStep );
			}
			if( GUILayout.Button( "+", GUILayout.MinWidth( ButtonWidth ), GUILayout.MaxWidth( ButtonWidth ), GUILayout.MinHeight( ButtonHeight ), GUILayout.MaxHeight( ButtonHeight ) ) )
			{
				tutorialStep = (TutorialManager.TutorialSteps)TutorialManager.GetInstance.GetNextTutorialStep( (int)tutorialStep );
			}
			if( GUILayout.Button( "SET", GUILayout.MinWidth( ButtonWidth ), GUILayout.MaxWidth( ButtonWidth ), GUILayout.MinHeight( ButtonHeight ), GUILayout.MaxHeight( ButtonHeight ) ) )
			{
				// チュートリアルステップ設定送信
                if (NetApiManager.GetInstance.IsRuning == false)
                {
                    // Unlike the other rows, this saves through TutorialManager instead of
                    // building a request here, yet it still waits for NetApiManager to be idle.
                    TutorialManager.GetInstance.SaveTutorialStep((int)tutorialStep);
                }
			}
		GUILayout.EndHorizontal();
	}
	
	/// <summary>
	/// アイテム設定の表示
	/// </summary>
	private void DisplayItemSet()
	{
		int Scale = 10;
		GUILayout.BeginHorizontal();
			GUILayout.Label( "Set Item : ", GUILayout.MinWidth( 0 ) );
			NowUserItemID = GUILayout.TextField( NowUserItemID );
			string ItemID = string.Empty;
			if( string.IsNullOrEmpty( NowUserItemID ) == true )
			{
				GUILayout.Label( string.Empty, GUILayout.MinWidth( 0 ) );
			}
			else
			{
				int Value = 0;
				if( int.TryParse( NowUserItemID, out Value ) == true )
				{
					if( Value > 0 )
					{
						ItemID = string.Format( "I{0:0000000}", Value );
						ItemID = string.Empty;
						GUILayout.Label( string.Empty, GUILayout.MinWidth( 0 ) );
					}
					else
					{
						GUILayout.Label( string.Empty, GUILayout.MinWidth( 0 ) );
					}
				}
				else
				{
					GUILayout.Label( string.Empty, GUILayout.MinWidth( 0 ) );
				}
			}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
			GUILayout.Label( " Num: ", GUILayout.MinWidth( 0 ) );
			GUILayout.Label( NowUserItem.ToString() );
			if( GUILayout.Button( "-", GUILayout.MinWidth( ButtonWidth ), GUILayout.MaxWidth( ButtonWidth ), GUILayout.MinHeight( ButtonHeight ), GUILayout.MaxHeight( ButtonHeight ) ) )
			{
				NowUserItem = NowUserItem - Scale;
				if( NowUserItem < 0 )
					NowUserItem = 0;
			}
			if( GUILayout.Button( "+", GUILayout.MinWidth( ButtonWidth ), GUILayout.MaxWidth( ButtonWidth ), GUILayout.MinHeight( ButtonHeight ), GUILayout.MaxHeight( ButtonHeight ) ) )
			{
				NowUserItem = NowUserItem + Scale;
			}
			if( GUILayout.Button( "SET", GUILayout.MinWidth( ButtonWidth ), GUILayout.MaxWidth( ButtonWidth ), GUILayout.MinHeight( ButtonHeight ), GUILayout.MaxHeight( ButtonHeight ) ) )
			{
				// アイテム設定送信
				if( NetApiManager.GetInstance.IsRuning == false && ItemID.Length > 0 )
				{
					var request = new Hashtable();
					request.Add( "item_id", ItemID );
					request.Add( "num", NowUserItem );
					NetApiManager.GetInstance.StartApi( "debug/item_gain", request, false );
				}
			}
		GUILayout.EndHorizontal();
	}

	/// <summary>
	/// プレゼント設定の表示
	/// </summary>
	private void DisplayPresentSet()
	{
		// The present amount moves by 1 per press and is clamped at 0, so SET can send a num of 0.
		int Scale = 1;
		GUILayout.BeginHorizontal();
			GUILayout.Label( "Set Present : ", GUILayout.MinWidth( 0 ) );
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
			for( int index = 0; index < PresentIDs.Count; index++ )
			{
				// Even indices end the current row and start a new one, laying the fixed presents
				// out two per row. At index 0 this closes the row opened just above while it is
				// still empty.
				if( ( index % 2 ) == 0 )
				{
					GUILayout.EndHorizontal();
					GUILayout.BeginHorizontal();
				}
				// Toggle returns true only for a checked entry. Clicking an unchecked one selects
				// it, while clicking the checked one returns false and leaves the choice
				// unchanged, so these and the two custom toggles act as one radio group.
				if( GUILayout.Toggle( NowUserPresentObjectType == index, PresentIDs[index].Key ) == true )
				{
					NowUserPresentObjectType = index;
				}
			}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
			if( GUILayout.Toggle( NowUserPresentObjectType == CustomItemID, "custom item" ) == true )
			{
				NowUserPresentObjectType = CustomItemID;
			}
			if( GUILayout.Toggle( NowUserPresentObjectType == CustomCharacterID, "custom character" ) == true )
			{
				NowUserPresentObjectType = CustomCharacterID;
			}
			// The ID text field appears only for the two custom choices, and its text is kept when
			// switching back to a fixed present.
			if( NowUserPresentObjectType == CustomItemID
			 || NowUserPresentObjectType == CustomCharacterID )
			{
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal();
					NowUserPresentID = GUILayout.TextField( NowUserPresentID );
			}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
			GUILayout.Label( " Num: ", GUILayout.MinWidth( 0 ) );
			GUILayout.Label( NowUserPresent.ToString() );
			if( GUILayout.Button( "-", GUILayout.MinWidth( ButtonWidth ), GUILayout.MaxWidth( ButtonWidth ), GUILayout.MinHeight( ButtonHeight ), GUILayout.MaxHeight( ButtonHeight ) ) )
			{
				NowUserPresent = NowUserPresent - Scale;
				if( NowUserPresent < 0 )
					NowUserPresent = 0;
			}
			if( GUILayout.Button( "+", GUILayout.MinWidth( ButtonWidth ), GUILayout.MaxWidth( ButtonWidth ), GUILayout.MinHeight( ButtonHeight ), GUILayout.MaxHeight( ButtonHeight ) ) )
			{
				NowUserPresent = NowUserPresent + Scale;
			}
			if( GUILayout.Button( "SET", GUILayout.MinWidth( ButtonWidth ), GUILayout.MaxWidth( ButtonWidth ), GUILayout.MinHeight( ButtonHeight ), GUILayout.MaxHeight( ButtonHeight ) ) )
			{
				// プレゼント送信
				string ObjectID = string.Empty;
				int Value = 0;
				// A failed parse leaves Result false, so the custom choices then produce no ID and
				// SET sends nothing.
				bool Result = int.TryParse( NowUserPresentID, out Value );
				switch( NowUserPresentObjectType )
				{
				// For example, the text 42 gives I0000042 for a custom item.
				case CustomItemID:
					if( Result == true )
						ObjectID = string.Format( "I{0:0000000}", Value );
					break;
					
				// For example, the text 42 gives C00042 for a custom character.
				case CustomCharacterID:
					if( Result == true )
						ObjectID = string.Format( "C{0:D5}", Value );
					break;
					
				default:
					// The range check keeps an unexpected type value from indexing past the end of
					// PresentIDs.
					if( NowUserPresentObjectType >= 0 && NowUserPresentObjectType < PresentIDs.Count )
						ObjectID = PresentIDs[NowUserPresentObjectType].Value;
					break;
				}
				// An empty ObjectID, which comes from unparsable custom text, blocks the request.
				if( NetApiManager.GetInstance.IsRuning == false && ObjectID.Length > 0 )
				{
					var request = new Hashtable();
					request.Add( "object_id", ObjectID );
					request.Add( "num", NowUserPresent );
					// OnApiResult has an empty case for this URL, so no local data changes after a
					// present is sent.
					NetApiManager.GetInstance.StartApi( "debug/present_send", request, false );
				}
			}
		GUILayout.EndHorizontal();
	}

	/// <summary>
	/// 更新
	/// </summary>
	public override void Update()
	{
		// Only a single-finger drag scrolls. For example, a 12-pixel move raises scrollPos.y by
		// 12, and the value is not clamped here.
		if( Input.touchCount == 1 )
		{
			Touch touch = Input.touches[0];
			if( touch.phase == TouchPhase.Moved )
			{
		        scrollPos.y += touch.deltaPosition.y;
			}
		}
	}
	
	/// <summary>
    /// APIの結果分岐
    /// </summary>
	private void OnApiResult( string url, int result, object data, Hashtable requestData )
	{
		// リクエスト成功時のみ
		if( result != 0 )
			return;
		
		// Each case casts data to the shape it expects: a Hashtable for set_action_point and
		// level_up, and an ArrayList for item_gain. A reply of another shape throws at the cast.
		switch( url )
		{
		case "debug/set_action_point":
			{
				// Values are read through ToString and int.Parse, so a missing key or a
				// non-numeric value throws here.
				int ActionPoint = int.Parse( ((Hashtable)data)["action_point"].ToString() );
				int MaxActionPoint = int.Parse( ((Hashtable)data)["max_action_point"].ToString() );
				// Only the model is updated; NowUserStamina keeps its edited value until InitData
				// runs.
				UserDataModel.GetInstance.UserInfo.action_point = ActionPoint;
				UserDataModel.GetInstance.UserInfo.max_action_point = MaxActionPoint;
				break;
			}
		case "debug/level_up":
			UserDataModel.GetInstance.UserInfo.LoadData( (Hashtable)data );
			break;
		case "debug/item_gain":
			// Every item_gain reply goes through this case, whichever row sent the request.
			UserDataModel.GetInstance.userItems.ReplaceData( (ArrayList)data );
			break;
		case "debug/present_send":
			break;
		}
	}
}
