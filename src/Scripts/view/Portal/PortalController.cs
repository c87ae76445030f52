/*
 * Drives the portal screen's tab images and routes taps to the menus it holds references to. Start
 * rewinds the visibility tween, builds the gacha-rate table and runs a coroutine. That coroutine
 * preloads each listed menu under a world-loading lock, then either sends the player back to the
 * scenario menu they came from or opens the portal menu. Menus open through MenuManager, which
 * replaces the base menu when one is already open. The To* methods swap tab sprites, backgrounds
 * and the portal character. Update keeps the raycaster off during menu transitions and refreshes
 * the gacha and friend-request badges every frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Models;
using Helper;
using UnityEngine.Events;
using System.Text;

/// <summary>
/// ポータルなど
/// </summary>
public class PortalController : MonoBehaviour
{
	/// <summary>
	/// Menus the Start coroutine loads one after another before any routing happens; OnDestroy
	/// soft-destroys each non-null entry and then empties the list.
	/// </summary>
	public List<MenuEntry> MenusToPreLoad = new List<MenuEntry>();
	public List<Sprite> CharacterFrame = new List<Sprite>();
	public List<Sprite> CharacterFrameBG = new List<Sprite>();
	public List<Sprite> LuckNumber = new List<Sprite>();

	public GameObject PortalButtons;
	public GameObject MainCharacter;
	public GameObject MainCharacterBG;
	public GameObject PortalBg;
	public UITweener VisibilityTweener;
	public bool IsVisible { get; private set; }
	public Button OpenMenuButton;
	public AMenu PortalMenu;
	public AMenu ChapterMenu;
	public AMenu QuestStageMenu;
	public AMenu SpecialStageMenu;
	public AMenu QuestScenariaMenu;
	public AMenu PresentMenu;
	public AMenu MissionMenu;
	public AMenu MenuMenu;
	public AMenu ShopMenu;
	public AMenu GachaMenu;
	public AMenu CharacterList;
	public AMenu FriendMenu;
	public AMenu OtherMenu;
	public AMenu SupportMenu;
	public AMenu InfoGemMenu;
	public AMenu MigrationMenu;
	public AMenu AboutMigrationMenu;
	public AMenu PublishMenu;
	public AMenu MigrationCodeMenu;
	public AMenu UserMigrationMenu;
	public AMenu FriendSearchMenu;
	public AMenu FriendListMenu;

	public Image Portal;
	public Image Character;
	public Image Friend;
	public Image Shop;
	public Image Gacha;
	public Image Menu;
	public Image AreaBG;
	public NumberBubbleController GachaNumber;
	public NumberBubbleController FriendRequestNumber;
	public Image ChapterMenuCover;
	public GameObject LoginUIController;

	public Sprite AreaPlateNormal;
	public Sprite AreaPlateDifficult;
	public Sprite AreaPlateDifficultBG;
	public Sprite AreaPlateExpert;
	public Sprite AreaPlateExpertBG;
	public Sprite StagePlateNormal;
	public Sprite StagePlateDiffcult;
	public Sprite StagePlateExpert;
	public Sprite StagePlateColosseum;
	public Sprite AreaTitlePlateNormal;
	public Sprite AreaTitlePlateDifficult;
	public Sprite AreaTitlePlateExpert;
	public Sprite QuestTypeDifficult;
	public Sprite QuestTypeExpert;

	/// <summary>
	/// Maps gacha ids 1 to 6 to their rate-dialog openers; it stays null until Start builds it, and
	/// OpenGachaRate reads it.
	/// </summary>
	[HideInInspector]
	public Dictionary<int, UnityAction> OpenGachaRateTable;
	/// <summary>
	/// The localized label for each campaign type, filled once in Awake.
	/// </summary>
	[HideInInspector]
	public Dictionary<QuestCampaignModel.CampaignTypes, string> CampainTypeTable = new Dictionary<QuestCampaignModel.CampaignTypes, string>();

	/// <summary>
	/// Fetched lazily by updateRaycaster from this object's components and then cached.
	/// </summary>
	private GraphicRaycaster raycaster;

	void Awake()
	{
		// Dictionary.Add throws on a duplicate key, so these four entries rely on the table being
		// empty when Awake runs.
		this.CampainTypeTable.Add(QuestCampaignModel.CampaignTypes.Stamina, Localization.Get("Campaign_Stamina"));
		this.CampainTypeTable.Add(QuestCampaignModel.CampaignTypes.BonusExp, Localization.Get("Campaign_EXP"));
		this.CampainTypeTable.Add(QuestCampaignModel.CampaignTypes.BonusCoin, Localization.Get("Campaign_Coin"));
		this.CampainTypeTable.Add(QuestCampaignModel.CampaignTypes.BonusCharacter, Localization.Get("Campaign_Character"));
	}
	// Use this for initialization
	void Start()
	{
		// The tween is rewound first; IsVisible starts false, so the SetVisible(true) below plays
		// it forward and hides OpenMenuButton.
		VisibilityTweener.ResetToBeginning();
		SetVisible(true);

		this.OpenGachaRateTable = new Dictionary<int, UnityAction>()
		{
			{1, OpenFreeGacha1Rate},
			{2, OpenFreeGacha2Rate},
			{3, OpenRareGacha1Rate},
			{4, OpenRareGacha2Rate},
			{5, OpenEventGacha1Rate},
			{6, OpenEventGacha2Rate},
		};

		// Preloading and the first routing run in a coroutine, so the loop can wait on each menu's
		// LaunchLoading result across frames.
		StartCoroutine(this.doPreload_IE());
	}

	void OnDestroy()
	{
		// Pre load
		for (int i = 0; i < this.MenusToPreLoad.Count; i++)
		{
			// Null slots are skipped; each live menu is soft-destroyed and its slot set to null
			// before the list itself is cleared.
			if (this.MenusToPreLoad[i] != null)
			{
				this.MenusToPreLoad[i].SoftDestroy();
				this.MenusToPreLoad[i] = null;
			}
		}
		this.MenusToPreLoad.Clear();

		// Portal
		PortalButtons.SoftDestroy();
		PortalBg.SoftDestroy();
		Portal = null;
		Character = null;
		Friend = null;
		Shop = null;
		Gacha = null;
		Menu = null;
		AreaBG = null;
		OpenMenuButton.SoftDestroy();
		OpenMenuButton = null;
		ChapterMenuCover = null;
		CharacterFrame.Clear();
		CharacterFrameBG.Clear();
		LuckNumber.Clear();
		OpenGachaRateTable.Clear();
		CampainTypeTable.Clear();
		LoginUIController.SoftDestroy();

		this.AreaPlateNormal = null;
		this.AreaPlateDifficult = null;
		this.AreaPlateDifficultBG = null;
		this.AreaPlateExpert = null;
		this.AreaPlateExpertBG = null;
		this.StagePlateNormal = null;
		this.StagePlateDiffcult = null;
		this.StagePlateExpert = null;
		this.AreaTitlePlateNormal = null;
		this.AreaTitlePlateDifficult = null;
		this.AreaTitlePlateExpert = null;
		this.QuestTypeDifficult = null;
		this.QuestTypeExpert = null;
	}

	private IEnumerator doPreload_IE()
	{
		// pre load all menus
		WorldLoader.GetInstance.AddLoadingLock(this);
		// The loading lock taken just above stays held while the menus load in list order, each
		// one waiting on the previous LaunchLoading result; it is released only after the last
		// one.
		for (int i = 0; i < this.MenusToPreLoad.Count; i++)
		{
			yield return this.MenusToPreLoad[i].LaunchLoading();
		}
		WorldLoader.GetInstance.ReleaseLoadingLock(this);

		// On a return from a scenario, the login UI is hidden and the player lands on the menu
		// that matches the quest type they left from. Any other quest type falls back to the
		// portal.
		if (AdvReturner.GetInstance.IsFromAdv)
		{
			this.LoginUIController.SetActive(false);
			if (AdvReturner.GetInstance.QuestType == QuestContainer.QuestTypes.Normal)
			{
				OpenQuestAreaMenuScenario();
			}
			else if (AdvReturner.GetInstance.QuestType == QuestContainer.QuestTypes.Custom)
			{
				OpenCustomMenuScenario();
			}
			else
			{
				OnTap_Portal();
			}

			// Cleared after routing, so the next portal load takes the normal branch.
			AdvReturner.GetInstance.IsFromAdv = false;

			SoundManager.FadeOutFadeInBGM("2", true, 0.3f);
		}
		else
		{
			// Opens the portal with the Dummy transition, so nothing visibly animates on first
			// arrival.
			OpenPortal(true);

			//最後に公開したシナリオの数より新規に公開されたシナリオが多い場合に新着シナリオ通知を出す
			if (TutorialManager.GetInstance.IsFinished && UserDataModel.GetInstance.CurrentBattleData.battle_id != 0)
			{
				// This is reached only after the tutorial is finished and with a nonzero battle
				// id. It compares the current open-and-new scenario count with the count
				// OnTap_ToTop stored before the last reset. For example, stored 3 and now 4 shows
				// the notice, while now 3 does not.
				int senarioCount = this.CountReadableSenario();
				if (NewSenarioCount.GetInstance.SenarioCount < senarioCount)
				{
					OpenNewSenario();
				}
			}
		}
	}

	private void updateRaycaster()
	{
		// The GraphicRaycaster is fetched once and cached; if none exists on this object, the
		// lookup repeats every frame and nothing changes.
		if (this.raycaster == null)
		{
			this.raycaster = this.GetComponent<GraphicRaycaster>();
		}

		// An enabled state equal to IsInTransition means the state is out of step: the raycaster
		// must be off exactly while MenuManager is transitioning, so portal taps are ignored
		// mid-transition. It is written only when it differs.
		if (this.raycaster != null && this.raycaster.enabled == MenuManager.GetInstance.IsInTransition)
		{
			this.raycaster.enabled = !MenuManager.GetInstance.IsInTransition;
		}
	}

	// Update is called once per frame
	void Update()
	{
		// The badges are recomputed every frame from the user data, not on change events.
		this.updateRaycaster();
		SetFreeGachaNumber();
		SetFriendRequestNumber();
	}

	/// <summary>
	/// 閲覧可能なシナリオ数をカウント
	/// </summary>
	/// <returns></returns>
	public int CountReadableSenario()
	{
		// Counts adv entries that are both open and new across normal-quest areas and custom
		// areas. For example, two normal areas with 1 and 2 such entries plus a custom area with 1
		// give 4. Areas whose adv list is null add nothing.
		int n = 0;
		// A null normal-area list is skipped, while CustomAreas is iterated directly.
		if (UserDataModel.GetInstance.questContainer.NormalQuests.area != null)
		{
			foreach (QuestAreaModel area in UserDataModel.GetInstance.questContainer.NormalQuests.area)
			{
				if (area.adv != null)
				{
					n += area.adv.FindAll(x => x.IsOpen && x.IsNew).Count;
				}
			}
		}

		for (int i = 0; i < UserDataModel.GetInstance.questContainer.CustomAreas.Count; i++)
		{
			if (UserDataModel.GetInstance.questContainer.CustomAreas[i].adv != null)
			{
				n += UserDataModel.GetInstance.questContainer.CustomAreas[i].adv.FindAll(x => x.IsOpen && x.IsNew).Count;
			}
		}

		return n;
	}

	/// <summary>
	/// クエスト章ADVメニュー遷移
	/// </summary>
	private void OpenQuestAreaMenuScenario()
	{
		// Tabs and backgrounds are reset first, then the chapter menu opens with no visible
		// transition.
		this.ToPortal();

		SimpleSingleton<MenuManager>.GetInstance.OpenMenu(this.ChapterMenu, TransitionContainer.Transitions.Dummy);

		//章メニューを開く
		QuestAreaMenu qa = this.ChapterMenu as QuestAreaMenu;
		Transform holder = qa.GetComponent<QuestAreaMenu>().EntryHolder;
		ADataEntry<QuestAreaModel>[] entries = holder.GetComponentsInChildren<ADataEntry<QuestAreaModel>>();
		// Leaves i at the first entry whose data id equals the id of the scenario's source area.
		int i = 0;
		for (i = 0; i < entries.Length; i++)
		{
			if (entries[i].EntryData.id == AdvReturner.GetInstance.FromId)
			{
				break;
			}
		}
		qa.OpenAreaFromADV(entries[i]);

		//ADVメニューを開く
		QuestStageMenu qs = this.QuestStageMenu as QuestStageMenu;
		// With the area open, the stage menu switches to its scenario view, and both menus are
		// activated.
		qs.OpenScenarioFromADV();
		qs.gameObject.SetActive(true);

		qa.gameObject.SetActive(true);
	}

	/// <summary>
	/// カスタムエリアADVメニュー遷移
	/// </summary>
	private void OpenCustomMenuScenario()
	{
		this.ToPortal();

		QuestStageMenu qs = this.SpecialStageMenu as QuestStageMenu;
		// If no custom area has the source id, only ToPortal runs and the player stays on the
		// portal.
		QuestAreaModel area = UserDataModel.GetInstance.questContainer.CustomAreas.Find(x => x.id == AdvReturner.GetInstance.FromId);
		if (area != null)
		{
			// The data is set before the menu opens, so the menu shows this area's stages and
			// scenarios.
			qs.SetCurrentData(QuestContainer.QuestTypes.Custom, area.stage, area.adv, null, null, QuestStageModel.DifficultyTypes.None);

			//特殊クエストメニューを開く
			SimpleSingleton<MenuManager>.GetInstance.OpenMenu(this.SpecialStageMenu, TransitionContainer.Transitions.Dummy);
			qs.OpenScenarioFromADV();
			qs.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// フレンド申請受信件数
	/// </summary>
	private void SetFriendRequestNumber()
	{
		// The bubble shows the number of received friend requests; a count of zero hides it.
		int requestCount = UserDataModel.GetInstance.FriendContainer.CountType(FriendModel.FriendStatuses.FRIEND_REQUEST_RECIEVED);
		if (requestCount > 0)
		{
			this.FriendRequestNumber.SetNumber(requestCount);
			this.FriendRequestNumber.SetVisible(true);
		}
		else
		{
			this.FriendRequestNumber.SetVisible(false);
		}
	}

	// 無料ガチャの回数をポータルにて表示する
	private void SetFreeGachaNumber()
	{
		// Uses the first gacha whose id is 1 or 2; if there is none, the badge is hidden.
		var gacha_model = UserDataModel.GetInstance.GachaInfo.gachaList.Find(x => x.gacha_id == 1 || x.gacha_id == 2);

		if (gacha_model == null)
		{
			GachaNumber.SetVisible(false);
			return;
		}

		var item_count = UserDataModel.GetInstance.userItems.GetItemCount(gacha_model.consume_item_id);
		var consume_num = gacha_model.price_list[0].consume_num;

		// The number of whole draws the owned items pay for at the first price entry, capped at
		// 99. For example, at 10 items per draw, 250 items give 25 and 1500 items give 150, capped
		// to 99. Integer division turns 5 items into 0, which hides the badge.
		var n = Mathf.Min(item_count / consume_num, 99);
		if (n > 0)
		{
			GachaNumber.SetNumber(n);
			GachaNumber.SetVisible(true);
		}
		else
		{
			GachaNumber.SetVisible(false);
		}
	}

	/// <summary>
	/// ポータルのタップ可能かを設定
	/// </summary>
	public void SetVisible(bool visible)
	{
		// Acts only when the state changes, so repeated calls don't replay the tween.
		// OpenMenuButton is shown exactly while the portal is hidden.
		if (visible && !this.IsVisible)
		{
			VisibilityTweener.PlayForward();
			this.IsVisible = true;
			OpenMenuButton.gameObject.SetActive(false);
		}
		else if (!visible && this.IsVisible)
		{
			this.IsVisible = false;
			VisibilityTweener.PlayReverse();
			OpenMenuButton.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// ポータル表示を切り替える
	/// </summary>
	public void OnTap_SwitchVisible()
	{
		SetVisible(!this.IsVisible);
	}

	/// <summary>
	/// ポータルを隠す
	/// </summary>
	public void OnTap_Hide()
	{
		SetVisible(false);
	}

	private TransitionContainer.Transitions GetCorrectTransition()
	{
		// Alpha is the default; ScreenFade is used when any menu on the stack has ScreenFade as
		// its default transition.
		TransitionContainer.Transitions transition = TransitionContainer.Transitions.Alpha;

		bool shouldDoScreenFade = SimpleSingleton<MenuManager>.GetInstance.MenuStack
			.Exists(x => x.DefaultTransition == TransitionContainer.Transitions.ScreenFade);

		if (shouldDoScreenFade)
		{
			transition = TransitionContainer.Transitions.ScreenFade;
		}

		return transition;
	}

	/// <summary>
	/// メニューを全て閉じる
	/// </summary>
	private void closeAllMenus()
	{
		// Closes every menu from depth 0 with the same transition choice, then resets the tab
		// state to the portal.
		TransitionContainer.Transitions transition = this.GetCorrectTransition();

		SimpleSingleton<MenuManager>.GetInstance.CloseMenusFromDepth(0, transition);

		this.ToPortal();
	}

	private void OpenMenu(AMenu menu)
	{
		TransitionContainer.Transitions transition = this.GetCorrectTransition();
		this.OpenMenu(menu, transition);
	}

	/// <summary>
	/// メニューを開く
	/// </summary>
	/// <param name="menu"></param>
	private void OpenMenu(AMenu menu, TransitionContainer.Transitions transition)
	{
		this.SetVisible(true);

		// With a menu open, the base menu at depth 0 is replaced; otherwise the menu opens on an
		// empty stack. SetVisible(true) runs first, so a caller that wants the portal hidden must
		// hide it afterwards.
		if (MenuManager.GetInstance.CurrentMenu != null)
		{
			MenuManager.GetInstance.ReplaceMenu(menu, 0, transition);
		}
		else
		{
			MenuManager.GetInstance.OpenMenu(menu, transition);
		}
	}

	public void OnTap_Portal()
	{
		// ダイアログを消さない場合、パーティクルで払うので本来はない
		DialogManager.CloseAllDialogs();

		// Dialogs are closed first, then the portal menu opens with the stack-based transition.
		this.OpenPortal(false);
	}

	public void OpenPortal(bool instant)
	{
		// Passing true for instant picks the Dummy transition; otherwise GetCorrectTransition
		// chooses Alpha or ScreenFade.
		this.OpenMenu(PortalMenu, instant ? TransitionContainer.Transitions.Dummy : this.GetCorrectTransition());
		this.ToPortal();
	}

	public void OpenPortalWithFade()
	{
		// Defers the opening: the handler runs on the next menu close and unsubscribes itself
		// first, so it fires once per call.
		MenuManager.GetInstance.OnClosedMenu += this.openPortalWithDelay;
	}

	private void openPortalWithDelay()
	{
		MenuManager.GetInstance.OnClosedMenu -= this.openPortalWithDelay;
		this.ToPortal();
		StartCoroutine(this.delayedOpenPortalMenu_IE());
	}

	private IEnumerator delayedOpenPortalMenu_IE()
	{
		// Waits two frames after the close before the portal menu opens.
		yield return null;
		yield return null;
		MenuManager.GetInstance.OpenMenu(PortalMenu, TransitionContainer.Transitions.Dummy);
		this.transform.localScale = Vector3.one;// なんか伸びてそうだから補正
		yield break;
	}


	/// <summary>
	/// プレゼントを開く
	/// </summary>
	public void OnTap_Present()
	{
		// Opens on top of the current stack with the present menu's own transition, without
		// replacing the base menu.
		this.SetVisible(false);

		SimpleSingleton<MenuManager>.GetInstance.OpenMenu(this.PresentMenu, this.PresentMenu.DefaultTransition);
	}

	/// <summary>
	/// ミッションメニュー
	/// </summary>
	public void OnTap_Mission()
	{
		this.OpenMenu_Mission();
		// The portal is hidden after opening, because OpenMenu has just made it visible.
		SetVisible(false);
	}

	/// <summary>
	/// メニュー メニュー
	/// </summary>
	public void OnTap_Menu()
	{
		this.OpenMenu(this.MenuMenu);
		// ToMenu hides the portal again after OpenMenu showed it, and marks the Menu tab as
		// current.
		this.ToMenu();		
	}

	/// <summary>
	/// ショップメニュー
	/// </summary>
	public void OnTap_Shop()
	{
		this.OpenMenu(this.ShopMenu);
		this.ToShop();
	}

	/// <summary>
	/// ガチャメニュー
	/// </summary>
	public void OnTap_Gacha()
	{
		this.OpenMenu(this.GachaMenu);
		this.ToGacha();
	}

	/// <summary>
	/// キャラクターメニュー
	/// </summary>
	public void OnTap_CharacterList()
	{
		this.OpenMenu(this.CharacterList);
		this.ToCharacter();
	}

	/// <summary>
	/// フレンドメニュー
	/// </summary>
	public void OnTap_Friend()
	{
		this.OpenMenu(this.FriendMenu);
		this.ToFriend();
	}

	/// <summary>
	/// オプションメニュー
	/// </summary>
	public void OnTap_Option()
	{
		DialogManager.OpenDialog_Setting();
	}

	/// <summary>
	/// その他メニュー
	/// </summary>
	public void OnTap_Other()
	{
		SimpleSingleton<MenuManager>.GetInstance.OpenMenu(this.OtherMenu, TransitionContainer.Transitions.Alpha);
	}

	public void OpenMenu_Mission()
	{
		this.OpenMenu(this.MissionMenu);
	}

	public void Open_QuestAreaMenu()
	{
		this.OpenMenu(this.ChapterMenu);
	}

	public void Open_QuestSpecialStageMenu()
	{
		this.OpenMenu(this.SpecialStageMenu, this.SpecialStageMenu.DefaultTransition);
	}

	public void Open_QuestEventStageMenu()
	{
		this.OpenMenu(this.QuestStageMenu, this.QuestStageMenu.DefaultTransition);
	}

	public void ToPortal()
	{
		// The current tab gets its InActive look and every other tab its Active look; the other
		// To* methods follow the same pattern for their own tab.
		this.SetVisible(true);
		this.setInActiveSprite(Portal);
		this.setActiveSprite(Character);
		this.setActiveSprite(Friend);
		this.setActiveSprite(Shop);
		this.setActiveSprite(Gacha);
		this.setActiveSprite(Menu);
		// Resets the character and backgrounds to the portal state, undoing ToShop's shop view or
		// any area background.
		this.MainCharacter.GetComponent<PortalCharacterController>().ToMainCharacter();
		this.shopBgInActive();
		this.AreaBgInActive();

		//お気に入りキャラのボイス
		if (TutorialManager.GetInstance.IsFinished)
		{
			// After the tutorial, at most one voice plays: full stamina is checked first, and the
			// present notice plays only if that voice did not. If no favorite character is found,
			// neither voice plays.
			if (UserDataModel.GetInstance && UserDataModel.GetInstance.UserInfo.max_action_point <= UserDataModel.GetInstance.UserInfo.action_point)
			{
				PlayerCharacterModel character = Helper.VoiceHelper.FindFavoriteCharacter();
				if (character != null)
				{
					VoiceHelper.PlayVoice(VoiceHelper.VoiceIds.NOTIFY_FULL_STAMINA, character);
					return;
				}
			}
			if (UserDataModel.GetInstance && UserDataModel.GetInstance.userPresents.present_list.Count > 0)
			{
				PlayerCharacterModel character = Helper.VoiceHelper.FindFavoriteCharacter();
				if (character != null)
				{
					VoiceHelper.PlayVoice(VoiceHelper.VoiceIds.NOTIFY_PRESENT, character);
					return;
				}
			}
		}
	}

	public void ToCharacter()
	{
		// Dialogs are closed first; unlike ToPortal and ToMenu, this method leaves portal
		// visibility unchanged.
		DialogManager.CloseAllDialogs();

		this.setActiveSprite(Portal);
		this.setInActiveSprite(Character);
		this.setActiveSprite(Friend);
		this.setActiveSprite(Shop);
		this.setActiveSprite(Gacha);
		this.setActiveSprite(Menu);
		this.MainCharacter.GetComponent<PortalCharacterController>().ToMainCharacter();
		this.shopBgInActive();
		this.AreaBgInActive();
	}

	public void ToFriend()
	{
		DialogManager.CloseAllDialogs();

		this.setActiveSprite(Portal);
		this.setActiveSprite(Character);
		this.setInActiveSprite(Friend);
		this.setActiveSprite(Shop);
		this.setActiveSprite(Gacha);
		this.setActiveSprite(Menu);
		this.MainCharacter.GetComponent<PortalCharacterController>().ToMainCharacter();
		this.shopBgInActive();
		this.AreaBgInActive();
	}

	public void ToShop()
	{
		DialogManager.CloseAllDialogs();

		this.setActiveSprite(Portal);
		this.setActiveSprite(Character);
		this.setActiveSprite(Friend);
		this.setInActiveSprite(Shop);
		this.setActiveSprite(Gacha);
		this.setActiveSprite(Menu);
		// Shop is the only tab that switches to the shop character and the shop background.
		this.MainCharacter.GetComponent<PortalCharacterController>().ToShopCharacter();
		this.shopBgActive();
		this.AreaBgInActive();
	}

	public void ToGacha()
	{
		DialogManager.CloseAllDialogs();

		this.setActiveSprite(Portal);
		this.setActiveSprite(Character);
		this.setActiveSprite(Friend);
		this.setActiveSprite(Shop);
		this.setInActiveSprite(Gacha);
		this.setActiveSprite(Menu);
		this.MainCharacter.GetComponent<PortalCharacterController>().ToMainCharacter();
		this.shopBgInActive();
		this.AreaBgInActive();
	}

	public void ToMenu()
	{
		this.SetVisible(false);

		this.setActiveSprite(Portal);
		this.setActiveSprite(Character);
		this.setActiveSprite(Friend);
		this.setActiveSprite(Shop);
		this.setActiveSprite(Gacha);
		this.setInActiveSprite(Menu);
		this.MainCharacter.GetComponent<PortalCharacterController>().ToMainCharacter();
		this.shopBgInActive();
		this.AreaBgInActive();
	}

	private void setActiveSprite(Image parts)
	{
		// Expects children named Active and InActive that carry Image components. The Active
		// sprite is copied onto the tab and the InActive overlay is hidden.
		parts.sprite = parts.transform.FindChild("Active").GetComponent<Image>().sprite;
		parts.transform.FindChild("InActive").GetComponent<Image>().enabled = false;
	}

	private void setInActiveSprite(Image parts)
	{
		// Copies the InActive child's sprite onto the tab and shows that child.
		parts.sprite = parts.transform.FindChild("InActive").GetComponent<Image>().sprite;
		parts.transform.FindChild("InActive").GetComponent<Image>().enabled = true;
	}

	private void shopBgActive()
	{
		// Hides the main character background and the portal background image, and shows the
		// ShopBg child; shopBgInActive reverses all three.
		this.MainCharacterBG.SetActive(false);
		this.PortalBg.GetComponent<Image>().enabled = false;
		this.PortalBg.transform.FindChild("ShopBg").gameObject.SetActive(true);
	}

	private void shopBgInActive()
	{
		this.MainCharacterBG.SetActive(true);
		this.PortalBg.GetComponent<Image>().enabled = true;
		this.PortalBg.transform.FindChild("ShopBg").gameObject.SetActive(false);
	}

	public void AreaBgActive(string bgID = null)
	{
		// A null or empty id leaves AreaBG as it is; otherwise the sprite is loaded from AdvBG/
		// plus the id and shown.
		if (!string.IsNullOrEmpty(bgID))
		{
			this.AreaBG.sprite = AssetLoader.LoadAsset<Sprite>("AdvBG/" + bgID);
			this.AreaBG.gameObject.SetActive(true);
		}
	}

	public void AreaBgInActive()
	{
		this.AreaBG.gameObject.SetActive(false);
	}

	/// <summary>
	/// Webviewを開く
	/// </summary>
	private void OpenURL(string url, string title)
	{
		SimpleSingleton<WebViewController>.GetInstance.OpenURL(url, title, 0.13f, 0.08f, 0.03f);
	}

	/// <summary>
	/// サービス利用規約
	/// </summary>
	public void OpenTOS()
	{
		OpenURL(GameURL.GameURL_TOS, Localization.Get("Help_WebviewTitle_TOS"));
	}

	/// <summary>
	/// ファンドに対する表示事項
	/// </summary>
	public void OpenFund()
	{
		OpenURL(GameURL.GameURL_FUND, Localization.Get("Help_WebviewTitle_FUND"));
	}

	/// <summary>
	/// 特定商取引法
	/// </summary>
	public void OpenSCT()
	{
		OpenURL(GameURL.GameURL_SCT, Localization.Get("Help_WebviewTitle_SCT"));
	}

	/// <summary>
	/// プライバシーポリシー
	/// </summary>
	public void OpenPrivacy()
	{
		OpenURL(GameURL.GameURL_PRIVACY, Localization.Get("Help_WebviewTitle_PRIVACY"));
	}

	/// <summary>
	/// 著作権表示
	/// </summary>
	public void OpenCopyright()
	{
		OpenURL(GameURL.GameURL_COPYRIGHT, Localization.Get("Help_WebviewTitle_COPYRIGHT"));
	}

	public void OpenCredit()
	{
		OpenURL(GameURL.GameURL_CREDIT, Localization.Get("Help_WebviewTitle_CREDIT"));
	}

	public void OpenSupport()
	{
		SimpleSingleton<MenuManager>.GetInstance.OpenMenu(this.SupportMenu, TransitionContainer.Transitions.Alpha);
	}

	/// <summary>
	/// ヘルプWebView
	/// </summary>
	public void OpenHelp()
	{
		OpenURL(GameURL.GameURL_HELP, Localization.Get("Help_WebviewTitle_HELP"));
	}

	/// <summary>
	/// ワールドロウド入れて初期化する
	/// </summary>
	public void OnTap_ToTop()
	{
		//閲覧可能なシナリオ数を測っておく
		NewSenarioCount.GetInstance.SenarioCount = this.CountReadableSenario();

		// doPreload_IE compares the count stored just above after the reload, to decide whether to
		// show the new-scenario notice.
		WorldLoader.LoadLevel("ResetScene");
	}

	public void OpenQuestion()
	{
		var url = UserDataModel.GetInstance.SystemInfo.GetStringValue(SystemDataModel.SystemDataType.SUPPORT_URL);

		// An empty or missing support URL opens nothing.
		if (!string.IsNullOrEmpty(url))
		{
			Application.OpenURL(url);
		}
	}

	public void OpenChange()
	{
		SimpleSingleton<MenuManager>.GetInstance.OpenMenu(this.MigrationMenu, TransitionContainer.Transitions.Alpha);
	}

	public void OpenRepair()
	{
		// The repair label is inserted into the format placeholder of the localized body text.
		string body = string.Format(Localization.Get("Support_Data_Repair_Body"), Localization.Get("Support_Repair"));
		DialogManager.OpenDialog_RepairData(body, DialogDataRepairController.DoDataRepair, DialogManager.CloseDialog_RepairData);
	}

	public void OpenOfficialSite()
	{
		Application.OpenURL(GameURL.GameURL_OFFICIAL);
	}

	public void OpenInfoGem()
	{
		SimpleSingleton<MenuManager>.GetInstance.OpenMenu(this.InfoGemMenu, TransitionContainer.Transitions.Alpha);
	}

	public UnityAction OpenGachaRate(int gachaID)
	{
		// An unknown id returns null instead of throwing.
		if (this.OpenGachaRateTable.ContainsKey(gachaID))
		{
			return this.OpenGachaRateTable[gachaID];
		}
		return null;
	}
	//無料1
	public void OpenFreeGacha1Rate()
	{
		string content = string.Empty;
		// Each opener passes its own gacha id. If no rate model exists, the content is empty and
		// the dialog still opens.
		this.setGachaRateInfo(1, out content);
		this.openGachaRate(content);
	}
	//無料2
	public void OpenFreeGacha2Rate()
	{
		string content = string.Empty;
		this.setGachaRateInfo(2, out content);
		this.openGachaRate(content);
	}
	//レアガチャ1
	public void OpenRareGacha1Rate()
	{
		string content = string.Empty;
		this.setGachaRateInfo(3, out content);
		this.openGachaRate(content);
	}
	//レアガチャ2
	public void OpenRareGacha2Rate()
	{
		string content = string.Empty;
		this.setGachaRateInfo(4, out content);
		this.openGachaRate(content);
	}
	//イベントガチャ1
	public void OpenEventGacha1Rate()
	{
		string content = string.Empty;
		this.setGachaRateInfo(5, out content);
		this.openGachaRate(content);
	}
	//イベントガチャ2
	public void OpenEventGacha2Rate()
	{
		string content = string.Empty;
		this.setGachaRateInfo(6, out content);
		this.openGachaRate(content);
	}

	private void openGachaRate(string content)
	{
		DialogManager.OpenDialog_OK(Localization.Get("Help_WebviewTitle_RATE")
									, content
									, Localization.Get("Common_Button_OK")
									, DialogManager.CloseDialog_OK);
	}

	private void setGachaRateInfo(int gachaRate, out string content)
	{
		// The parameter holds a gacha id, which is used to look up the rate model.
		MasterGachaRateModel gachaRateModel = UserDataModel.GetInstance.MasterGachaRateListModel.GetRateForGachaID(gachaRate);
		if (gachaRateModel == null)
		{
			content = string.Empty;
			return;
		}

		StringBuilder builder = new StringBuilder();
		builder.Append(Localization.Get("Gacha_Offer_Rate_Header"));
		// The header is followed by one formatted line per rate, showing its rarity id and rate;
		// for example, three rates give the header plus three lines.
		for (int i = 0, l = gachaRateModel.rates.Count; i < l; i++)
		{
			builder.Append(string.Format(Localization.Get("Gacha_Offer_Rate_Text"), gachaRateModel.rates[i].rarity_id, gachaRateModel.rates[i].rate));
		}
		content = string.Copy(builder.ToString());
	}

	public void OpenAboutMigration()
	{
		SimpleSingleton<MenuManager>.GetInstance.OpenMenu(this.AboutMigrationMenu, TransitionContainer.Transitions.Alpha); 
	}

	public void OpenPublish()
	{
		SimpleSingleton<MenuManager>.GetInstance.OpenMenu(this.PublishMenu, TransitionContainer.Transitions.Alpha); 
	}

	public void OpenMigrationCode()
	{
		SimpleSingleton<MenuManager>.GetInstance.OpenMenu(this.MigrationCodeMenu, TransitionContainer.Transitions.Alpha); 
	}

	public void OpenUserMigration()
	{
		SimpleSingleton<MenuManager>.GetInstance.OpenMenu(this.UserMigrationMenu, TransitionContainer.Transitions.Alpha); 
	}

	/// <summary>
	/// 新着シナリオのお知らせ
	/// </summary>
	public void OpenNewSenario()
	{
		// Passes only the message and an OK callback that closes the dialog.
		DialogManager.OpenDialog_OK(
			Localization.Get("Senario_New"),
			() =>
			{
				DialogManager.CloseDialog_OK();
			}
		);
	}

	public void OpenRename()
	{
		DialogManager.OpenDialg_Rename();
	}
}
