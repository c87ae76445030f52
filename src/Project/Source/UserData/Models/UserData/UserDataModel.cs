/*
 * A MonoSingleton component that keeps the player's data and the master data in memory. Each area
 * has its own public field: account, items, characters, decks, quests, presents, missions, shops,
 * gacha, masters, maintenance and version state, and the current battle and ADV state. Each field
 * except CurrentBattleHelper is created by its field initializer when the component is built, so
 * the others are non-null from the start. Other code reaches the fields through
 * MonoSingleton<UserDataModel>.GetInstance, as LoginBonusModel.LoadAPIData does, and fills them
 * through the containers' own load methods. The Models namespace below declares the shapes of a
 * battle result: reward groups for the whole run, the area, the stage and dropped items; a
 * per-rank team reward list; updated user info; and a helper reward count.
 */
using UnityEngine;
using System.Collections.Generic;
using Models;

//player data hold only on memory. if need , it will be save as file or others.
public class UserDataModel : MonoSingleton<UserDataModel>
{
	/// <summary>
	/// Only code inside this class can set this.
	/// </summary>
	public bool IsLoaded { get; private set; }

	/// <summary>
	/// Has no initializer, so it is null until some code assigns a helper.
	/// </summary>
	[HideInInspector]
	public FriendModel CurrentBattleHelper;

	/// <summary>
	/// HideInInspector keeps these public fields out of the Unity Inspector while leaving them
	/// public to scripts.
	/// </summary>
	[HideInInspector]
	public UserAccount userAccount = new UserAccount();

	[HideInInspector]
	public SystemDataModel SystemInfo = new SystemDataModel();

	[HideInInspector]
	public PlayerItemContainer userItems = new PlayerItemContainer();

	[HideInInspector]
	public PlayerCharacterContainer userCharacters = new PlayerCharacterContainer();

	[HideInInspector]
	public PlayerDeckContainer userDecks = new PlayerDeckContainer();

	[HideInInspector]
	public QuestContainer questContainer = new QuestContainer();

	[HideInInspector]
	public PlayerPresentList userPresents = new PlayerPresentList();

	[HideInInspector]
	public PlayerMissionList userMissions = new PlayerMissionList();

	[HideInInspector]
	public UserInfoModel UserInfo = new UserInfoModel();

	[HideInInspector]
	public LoginBonusModel LoginBonusInfo = new LoginBonusModel();

	[HideInInspector]
	public ShopContainer Shops = new ShopContainer();

	[HideInInspector]
	public PurchaseItemContainer purchase = new PurchaseItemContainer();

    [HideInInspector]
    public MasterBannerConstainer MasterBanners = new MasterBannerConstainer();

	[HideInInspector]
	public GachaInfoContainer GachaInfo = new GachaInfoContainer();

	[HideInInspector]
	public MasterVersionContainer MasterVersionContainer = new MasterVersionContainer();

	[HideInInspector]
	public MasterCharacterListModel MasterCharacterListModel = new MasterCharacterListModel();

    [HideInInspector]
    public MasterTipListModel MasterTipListModel = new MasterTipListModel();

	[HideInInspector]
	public MasterGachaRateListModel MasterGachaRateListModel = new MasterGachaRateListModel();

	[HideInInspector]
	public MasterSkillListModel MasterSkillListModel = new MasterSkillListModel();

	[HideInInspector]
	public MasterMissionListModel MasterMissionListModel = new MasterMissionListModel();

	/// <summary>
	/// Constructed with a Reset call, which does nothing on a fresh instance because IsMaintenance
	/// starts false.
	/// </summary>
	[HideInInspector]
	public CurrentMaintenanceInfoModel CurrentMaintenanceInfo = new CurrentMaintenanceInfoModel();

	[HideInInspector]
	public LoadScreenManageModel LoadScreenManageModel = new LoadScreenManageModel();

	[HideInInspector]
	public PurchageAgeInfoModel PurchageAgeInfo = new PurchageAgeInfoModel();

	[HideInInspector]
	public NewsNotShowInfoModel NewsNotShowInfo = new NewsNotShowInfoModel();

	[HideInInspector]
	public CurrentVersionInfoModel CurrentVersionInfo = new CurrentVersionInfoModel();

    [HideInInspector]
    public QuestGuestContainer GuestContainer = new QuestGuestContainer();

	[HideInInspector]
	public QuestBattleModel CurrentBattleData = new QuestBattleModel();

	/// <summary>
	/// Holds the latest battle's outcome. Its Result is None until it is set.
	/// </summary>
	[HideInInspector]
	public CurrentBattleResult CurrentBattleResult = new CurrentBattleResult();

	/// <summary>
	/// One shared ADV state. Calling Clear on it forces both contents to reload on the next read.
	/// </summary>
	[HideInInspector]
	public CurrentADVModel CurrentADVModel = new CurrentADVModel();

	[HideInInspector]
	public FriendContainer FriendContainer = new FriendContainer();

	[HideInInspector]
	public PvpContainer PvpContainer = new PvpContainer ();
}

namespace Models
{
	/// <summary>
	/// Each reward group holds lists of items and characters. The team reward list holds one entry
	/// per rank.
	/// </summary>
	public class BattleResultModel : WebModelBase
	{
		public BattleResultModel() {} // empty constructor. read data from jsonString
        
		public BattleResultRewardModel reward { get; set; }
		public BattleResultRewardModel area_reward { get; set; }
		public BattleResultRewardModel stage_reward { get; set; }
	    
		public List<BattleResultTeamRewardEntryModel> team_reward { get; set; }
	    
		public BattleResultRewardModel drop_item { get; set; }
	    
		public UserInfoModel user_info { get; set; }
	    
		public int helper_reward { get; set; }
	}
	
	public class BattleResultRewardModel : WebModelBase
	{
		public BattleResultRewardModel() {} // empty constructor. read data from jsonString
		
		public List<PlayerItemModel> item { get; set;}
		public List<PlayerCharacterModel> character { get; set; }
	}
	
	/// <summary>
	/// One rank of team rewards. It pairs counts and flags for unlocking and opening with that
	/// rank's own reward group.
	/// </summary>
	public class BattleResultTeamRewardEntryModel : WebModelBase
	{
		public BattleResultTeamRewardEntryModel() {} // empty constructor. read data from jsonString
		
		public int rank { get; set; }
		public int unlock_num { get; set; }
		public int open_num { get; set; }
		public int type { get; set; }
		public bool unlock { get; set; }
		public bool open { get; set; }
		public BattleResultRewardModel rewards { get; set; }
	}

	/// <summary>
	/// Declares no fields of its own.
	/// </summary>
	public class BattleResultTeamRewardModel : WebModelBase
	{
		public BattleResultTeamRewardModel() {} // empty constructor. read data from jsonString
		
	}
}
