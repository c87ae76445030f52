// The start: does Unity's part for the game (scene table, animation events, server URL, frames, typed taps).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class GameHost
{
    static readonly Assembly Game = typeof(OpeningSceneController).Assembly;

    /// <summary>The server stand-in the host started (null with GAME_SERVER_URL set): `maintenance on|off` is its operator's switch (J4).</summary>
    public static GameServer.GameServer Server;

    // What each scene holds: its controller and the objects the code finds in it, each by its path in the scene
    // ("Canvas/PortalController"; "Name:Type" where the object's name is not its type's).
    public static readonly string[][] Scenes =
    {
        new[] { "OpeningScene", "OpeningSceneController" },
        new[] { "TopScene", "TopSceneController", "TopSupportMenu",
            // J22: the support menu's migration menu (apply a code on a fresh install)
            "TopMigrationMenu:UserMigrationMenu" },
        new[] { "LoadApiScene", "LoadApiSceneController", "ApiDataController", "UserDialogManager", "UserTopDialog", "UserNewDialog", "UserMigrateDialog", "UserAgreementDialog" },
        new[] { "AssetBundleDownloadScene", "AssetBundleDownloadSceneController" },
        new[] { "TutorialScene", "TutorialSceneController" },
        new[] { "MainScene", "MainSceneController", "Canvas", "Canvas/PortalController", "Canvas/PortalMenu", "Canvas/UserInfosUIController", "Canvas/UserExpUIController", "Canvas/StaminaUIController", "Canvas/LoginBonusController", "Canvas/NoticeController",
            // the menus PortalController's fields name
            "Canvas/ChapterMenu:QuestAreaMenu", "Canvas/QuestStageMenu", "Canvas/SpecialStageMenu:QuestStageMenu", "Canvas/QuestScenariaMenu:QuestScenarioMenu", "Canvas/PresentMenu:PresentPageController",
            "Canvas/MissionMenu:AchievementMenuController", "Canvas/MenuMenu:HelpMenuController", "Canvas/ShopMenu", "Canvas/GachaMenu", "Canvas/CharacterList:CharacterMenu", "Canvas/FriendMenu", "Canvas/OtherMenu", "Canvas/SupportMenu",
            "Canvas/InfoGemMenu", "Canvas/MigrationMenu", "Canvas/AboutMigrationMenu", "Canvas/PublishMenu", "Canvas/MigrationCodeMenu", "Canvas/UserMigrationMenu", "Canvas/FriendSearchMenu", "Canvas/FriendListMenu",
            // J17/J19: the story starter the scenario menu and the mission window share
            "QuestADVStartProcess",
            // J14/J16: the portal's quest categories, the team, guest and colosseum menus, the quest start and the unfinished battle check
            "Canvas/PortalMenu/QuestCategoryController", "Canvas/TeamEditMenu", "Canvas/QuestGuestMenu", "Canvas/ColosseumMenu", "Canvas/QuestStarterProcess:QuestStartProcess", "Canvas/UnfinishedBattleCheckController",
            // the character tab's list
            "Canvas/CharacterListMenu",
            // J15 friends: the menus the friend menus open
            "Canvas/FriendRequestListMenu", "Canvas/FriendDetailMenu",
            // J9: the gacha machine plays over the gacha menu, before its result menu opens
            "Canvas/GachaAnimController:GachaAnimationController",
            // J10-J13 characters: the sale list, the sort menu the character lists open
            "Canvas/CharacterSellMenu", "Canvas/SortMenu",
            // J23 the tutorial: its UI, the portal's sub-tutorials (each named for the manager's field)
            "TutorialUIController", "PortalTutorialManager/CombineSubTutorial:SubTutorialController_Combine", "PortalTutorialManager/BattleSelectTutorial:SubTutorialController_BattleSelect",
            "PortalTutorialManager/GachaTutorial:SubTutorialController_Gacha", "PortalTutorialManager/ConclusionTutorial:SubTutorialController_Conclusion", "PortalTutorialManager" },
        new[] { "BattleScene", "BattleSceneController",
            // J24 the battle: its managers, the two masters (one object each, their modules together) and the battle UI
            "Main Camera:Camera", "Main Camera:CameraController", "MasterManager", "MapManager", "TimeManager", "PauseManager", "InputManager", "DamageManager", "DropManager", "EndGameWatcher", "CutInManager", "BattleResourceHolder", "BattleBGMController", "BattleTextUIController", "UnitUIManager",
            "MasterPlayer:MasterPlayerController", "MasterPlayer:MasterPlayerFormationController", "MasterPlayer:MasterPlayerMoveController", "MasterPlayer:MasterPlayerTargetController", "MasterPlayer:MasterPlayerDeathController", "MasterPlayer:MasterPlayerHPGaugeController", "MasterPlayer:MasterPassiveEffectWatcher",
            "MasterEnemy:MasterEnemyController", "MasterEnemy:MasterEnemyWaveController", "MasterEnemy:MasterCharacteristicsController", "MasterEnemy:MasterDeathController", "MasterEnemy:MasterEnemyHPGaugeController", "MasterEnemy:MasterEnemyDropController", "MasterEnemy:MasterPassiveEffectWatcher", "BattlePhaseManager",
            "Canvas", "Canvas/WaveCountController", "Canvas/PlayerHPGauge:HPGauge", "Canvas/EnemyHPGauge:HPGauge", "Canvas/SkillAnimationController", "Canvas/FormationUIController", "Canvas/PauseUIController", "Canvas/DropUIController", "Canvas/ExDialogController",
            // J25 the battle result: its controller, its screen with the status bar it counts up in
            "Canvas/BattleResultController", "Canvas/BattleResultController/BattleResultUIController", "Canvas/BattleResultController/BattleResultUIController/UserInfosUIController",
            // J23 the first battle's tutorial and its UI
            "BattleTutorialManager", "TutorialUIController" },
        new[] { "AdvScene", "AdvSceneController", "Canvas" },
        new[] { "LoadingScene", "LoadingSceneController" },
        new[] { "ResetScene", "ResetSceneController" },
        new[] { "MaintenanceScene", "MaintenanceSceneController" },
        new[] { "CharacterMotionTestScene", "CharacterMotionTestSceneController",
            // J26 the motion test: the spawn points of a team of four and of the enemies facing it
            "PlayerSpawnPoint1:Transform", "PlayerSpawnPoint2:Transform", "PlayerSpawnPoint3:Transform", "PlayerSpawnPoint4:Transform", "EnemySpawnPoint1:Transform", "EnemySpawnPoint2:Transform", "EnemySpawnPoint3:Transform", "EnemySpawnPoint4:Transform" },
    };

    // What the game's base container prefab (Base/BaseContainer) holds beside the scene and no code creates.
    static readonly string[] BaseContainer = { "GenericApiErrorHelper", "ExceptionHandler" };

    // What the debug menu prefab (Base/DebugMenuPrefab), which ASceneController brings in debug builds, holds (J27).
    static readonly Type[] DebugMenuPrefab = { typeof(DebugMenu), typeof(HUDFPS) };

    // The events the game's animation clips would carry: animator state -> (method, time in s).
    public static readonly Dictionary<string, List<AnimationEventEntry>> AnimationEvents = new Dictionary<string, List<AnimationEventEntry>>
    {
        // J9 the gacha machine (SpineAnims/Gacha/Gacha): its start sound; each turn of the drop hands out a capsule
        { "Start_Free", new List<AnimationEventEntry> { new AnimationEventEntry("Play_SE", 0f, 201) } },
        { "Start_Rare", new List<AnimationEventEntry> { new AnimationEventEntry("Play_SE", 0f, 201) } },
        { "Start_Event", new List<AnimationEventEntry> { new AnimationEventEntry("Play_SE", 0f, 201) } },
        { "Gacha_Drop", new List<AnimationEventEntry> { new AnimationEventEntry("podGet", 0.4f), new AnimationEventEntry("Play_SE", 0.4f, 205) } },
        // J24 a unit's three combo steps and its skill: the hit, then the next step may follow, then the step ends
        { "Attack1", Hit(0.3f) }, { "Attack2", Hit(0.3f) }, { "Attack3", Hit(0.3f) }, { "Skill", Hit(0.5f) },
    };

    // The controllers' transitions: a trigger ("Param") or parameter value ("Param=Value") -> the state it enters; a state played through -> the next
    // (itself: a loop); and the states' lengths in seconds (default 1).
    public static readonly Dictionary<string, string> StateEntries = new Dictionary<string, string>
    {
        { "Tapped", "Gacha_Drop" }, { "End", "Gacha_End" }, // J9 gacha machine
        // J24 a unit's attacks, skill, death and return to idle (a hit plays over idle only: no state of its own here)
        { "AttackCombo=0", "Attack1" }, { "AttackCombo=1", "Attack2" }, { "AttackCombo=2", "Attack3" }, { "SpecialAttackCombo=0", "Skill" },
        { "Death", "Death" }, { "Continue", "Idle" }, { "BackToIdle", "Idle" },
    };
    public static readonly Dictionary<string, string> StateExits = new Dictionary<string, string>
    {
        // J9 gacha machine, character get (SpineAnims/CharacterGet/CharacterGet)
        { "Start_Free", "Idle_Free" }, { "Start_Rare", "Idle_Rare" }, { "Start_Event", "Idle_Event" }, { "Gacha_Drop", "Gacha_Drop" },
        { "CharaGet_N", "CharaGet_Idle" }, { "CharaGet_N+", "CharaGet_Idle" }, { "CharaGet_R", "CharaGet_Idle" },
        { "CharaGet_R+", "CharaGet_Idle" }, { "CharaGet_SR", "CharaGet_Idle" }, { "CharaGet_SR+", "CharaGet_Idle" },
    };
    public static readonly Dictionary<string, float> StateLengths = new Dictionary<string, float>
    {
        { "Gacha_Drop", 0.5f }, { "Appear", 0.5f }, { "Reveal", 0.5f }, // J9 gacha machine, result capsules
    };

    /// <summary>A battle text fades out, then puts itself away.</summary>
    static void FadingText(GameObject text)
    {
        var tween = text.GetComponent<TweenAlpha>();
        text.GetComponent<BattleTextUIElementController>().Tweeners = new UITweener[] { tween };
        tween.AddOnFinished(text.GetComponent<BattleTextUIElementController>().OnTweenOver);
    }

    static List<AnimationEventEntry> Hit(float time)
    {
        return new List<AnimationEventEntry> { new AnimationEventEntry("ExecuteAttackEffect", time), new AnimationEventEntry("AllowComboCancel", time + 0.2f), new AnimationEventEntry("StopAttack", time + 0.5f) };
    }

    // The prefabs the scenes' objects hold (prefab content is the host's): path ('?' any letter, '*' any name) -> its components,
    // each by the path of its object in the prefab ("" the root); PrefabContent puts in the lists and values that fields can't get.
    public static readonly Dictionary<string, string[]> Prefabs = new Dictionary<string, string[]>
    {
        // J24 a player's and an enemy's unit: the container, its unit with the modules; a character's model; the attacks and FX they hold
        { "Battle/PlayerUnit", new[] { "Unit:UnitPlayerController", "Unit:UnitPlayerCharacteristicsController", "Unit:UnitPlayerModelLoader", "Unit:UnitPlayerMoveController", "Unit:UnitPlayerSkillController", "Unit:UnitDeathController",
            "Unit:UnitAIController", "Unit:UnitAnimationController", "Unit:UnitAttackController", "Unit:UnitInputController", "Unit:UnitFXController", "Unit:ActorColorController", "Unit:EntityPassiveEffectController", "Unit:Rigidbody", ":UnitContainer" } },
        { "Battle/EnemyUnit", new[] { "Unit:UnitEnemyController", "Unit:UnitEnemyCharacteristicsController", "Unit:UnitEnemyModelLoader", "Unit:UnitEnemyMoveController", "Unit:UnitEnemySkillController", "Unit:UnitEnemyDeathController", "Unit:UnitEnemyBossController",
            "Unit:UnitAIController", "Unit:UnitAnimationController", "Unit:UnitAttackController", "Unit:UnitInputController", "Unit:UnitFXController", "Unit:ActorColorController", "Unit:EntityPassiveEffectController", "Unit:Rigidbody", ":UnitEnemyContainer" } },
        { "Models_Characters/C?????/C?????", new[] { ":EntityModelInfos", ":SpineFollowBoneManager", ":ModelAttackData", ":PropsAttacher", "Skeleton:SkeletonRenderer", "Combo:ComboData", "SkillFX:SkillFXData" } },
        { "Battle/Attack", new[] { ":ProjectileAttack" } },
        { "Battle/Projectile", new[] { ":Projectile", ":AttackContact_Damage" } },
        { "Battle/PreSkillFX", new[] { ":ParticleSystem", ":ParticleAutoDisable" } },
        { "Battle/DamageText", new[] { ":BattleTextUIDamageController", ":TweenAlpha" } },
        { "Battle/BonusText", new[] { ":BattleFormationBonusController", ":TweenAlpha" } },
        { "Battle/SkillCutIn", new[] { ":SkillCutInController" } },
        { "Battle/UnitUI", new[] { ":UnitUIController" } },
        { "Battle/FormationButton", new[] { ":FormationButtonController" } },
        // J17 the Adventure prefab's five character slots
        { "Adventure/Adventure", new[] { "Pos1:RawImage", "Pos2:RawImage", "Pos3:RawImage", "Pos4:RawImage", "Pos5:RawImage" } },
    };

    static readonly Dictionary<string, Action<GameObject>> PrefabContent = new Dictionary<string, Action<GameObject>>
    {
        // J24 the model's bones, its three-step combo and skill FX; the attack shoots a homing projectile that deals the attacker's damage
        { "Models_Characters/C?????/C?????", model =>
            {
                var infos = model.GetComponent<EntityModelInfos>();
                infos.ShadowBone = "root";
                infos.AttackTargetBone = infos.AttackOriginBone = "body_01";
                model.GetComponentInChildren<ComboData>(true).ComboAttacks.AddRange(Enumerable.Repeat(Resources.Load<AAttack>("Battle/Attack"), 3));
                model.GetComponentInChildren<SkillFXData>(true).PreSkillFX = Resources.Load<ParticleSystem>("Battle/PreSkillFX");
            } },
        { "Battle/PlayerUnit", unit => unit.SetLayerRecursively(Constants.Layer_PlayerUnit) },
        { "Battle/EnemyUnit", unit => unit.SetLayerRecursively(Constants.Layer_EnemyUnit) },
        { "Battle/Attack", attack => { var a = attack.GetComponent<ProjectileAttack>(); a.EstimatedAttackRange = 20f; a.ProjectilePrefab = Resources.Load<AProjectile>("Battle/Projectile"); } },
        { "Battle/Projectile", projectile => projectile.GetComponent<Projectile>().Speed = 20f },
        { "Battle/SkillCutIn", cutIn => cutIn.GetComponent<SkillCutInController>().Animator.updateMode = AnimatorUpdateMode.UnscaledTime },
        { "Battle/DamageText", FadingText }, { "Battle/BonusText", FadingText },
        // J17 the character slots start empty
        { "Adventure/Adventure", adventure => { for (int i = 1; i <= 5; i++) adventure.transform.Find("Pos" + i).gameObject.SetActive(false); } },
        // J23 a unit's skill button and a formation button, wired as their prefabs wire them (the battle's tutorial points at them)
        { "Battle/UnitUI", unitUI => { var ui = unitUI.GetComponent<UnitUIController>(); ui.Button.onClick.AddListener(ui.OnTap_Button); } },
        { "Battle/FormationButton", button => { var b = button.GetComponent<FormationButtonController>(); b.MainButton.onClick.AddListener(b.OnTap_Button); } },
    };

    /// <summary>Points the game at its server and registers the scene table.</summary>
    public static void Setup(string serverUrl)
    {
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", serverUrl);
        GameConfig.ServerURL = serverUrl;
        PlayerPrefs.SetInt(AssetBundleSettings.AssetBundleURLTypePrefKey, (int)AssetBundleSettings.AssetBundleURLType.Custom);
        PlayerPrefs.SetString(AssetBundleSettings.AssetBundleURLCustomPrefKey, serverUrl + "asset_bundle/");
        PlayerPrefs.Save();
        foreach (var scene in Scenes)
            SceneManager.Register(scene[0], scene.Skip(1).Concat(BaseContainer)
                .Select(path => new KeyValuePair<string, Type>(path.Split(':')[0], FindType(path.Substring(path.LastIndexOfAny(new[] { '/', ':' }) + 1))))
                .Where(e => e.Value != null).ToArray());
        var debugMenu = Resources.Load<GameObject>("Base/DebugMenuPrefab");
        foreach (var type in DebugMenuPrefab) debugMenu.AddComponent(type);
        foreach (var prefab in Prefabs)
            Resources.RegisterPrefab(prefab.Key, prefab.Value.Select(part => new KeyValuePair<string, Type>(part.Split(':')[0], FindType(part.Split(':')[1]))).ToArray(), PrefabContent.ContainsKey(prefab.Key) ? PrefabContent[prefab.Key] : null);
        SceneManager.sceneLoaded -= FillLists;
        SceneManager.sceneLoaded += FillLists;
        Animator.AnimationEvents.Clear();
        foreach (var e in AnimationEvents) Animator.AnimationEvents[e.Key] = e.Value;
        Animator.StateEntries.Clear();
        foreach (var e in StateEntries) Animator.StateEntries[e.Key] = e.Value;
        Animator.StateExits.Clear();
        foreach (var e in StateExits) Animator.StateExits[e.Key] = e.Value;
        Animator.StateLengths.Clear();
        foreach (var e in StateLengths) Animator.StateLengths[e.Key] = e.Value;
    }

    /// <summary>What the scenes' objects and prefabs hold that the placeholders can't tell: lists and arrays (they leave them empty),
    /// and fields of one type that the scene wires to different objects. The menus the portal loads ahead (those with loading to do),
    /// the present and mission badges on the portal's buttons, a gacha entry's two price buttons; the curve the menus' transitions follow.</summary>
    static void FillLists(Scene scene, LoadSceneMode mode)
    {
        // J9: the menu transitions' curve (prefab AnimationCurveContainer) goes straight from 0 to 1
        var curves = Resources.Load<GameObject>("AnimationCurveContainer").GetComponent<AnimationCurveContainer>();
        if (curves.DefaultCurve.length == 0) curves.DefaultCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        FillBattle();
        FillMotionTest();
        FillBattleResult();
        FillTutorialUI();
        if (DialogManager.HasInstance()) WireDialogs(DialogManager.GetInstance);
        var portal = UnityEngine.Object.FindObjectOfType<PortalController>();
        if (portal == null) return;
        portal.MenusToPreLoad.AddRange(new[] { portal.GachaMenu, portal.PresentMenu, portal.MissionMenu, (portal.CharacterList as CharacterMenu)?.CharacterList }.OfType<MenuEntry>());
        ((PresentPageController)portal.PresentMenu).NumberBubbleController = Child<NumberBubbleController>(portal, "PresentNumber");
        ((AchievementMenuController)portal.MissionMenu).NumberBubbleController = Child<NumberBubbleController>(portal, "MissionNumber");
        // J15: the search menu's ID field, which hands the typed ID on when the editing ends
        var friendSearchMenu = (FriendSearchMenu)portal.FriendSearchMenu;
        friendSearchMenu.InputField = new List<InputField> { Child<InputField>(friendSearchMenu, "InputField") };
        friendSearchMenu.InputField[0].onEndEdit.AddListener(text => friendSearchMenu.EndInputField());
        var gachaEntry = ((GachaMenu)portal.GachaMenu).GachaEntryPrefab;
        gachaEntry.PriceEntryElements = Enumerable.Range(1, 2).Select(i => new GachaEntry.PriceEntryElement { PriceEntryButton = Child<Button>(gachaEntry, "PriceButton" + i), PriceEntryText = Child<Text>(gachaEntry, "PriceText" + i) }).ToArray();
        // J9: the entry's banner frame names its own entry
        Child<BannerController>(gachaEntry, "Frame").target = gachaEntry;
        var gachaMenu = (GachaMenu)portal.GachaMenu;
        gachaMenu.GachaPoint.transform.SetParent(gachaMenu.GachaPointObj.transform, false);
        // J10-J13: the sort menu's buttons (one a style, named "Sort_<style>", a press picks it), the material slots of strengthen and evolution
        var characterMenu = (CharacterMenu)portal.CharacterList;
        var sortMenu = ((CharacterListMenu)characterMenu.CharacterList).SortMenu;
        sortMenu.SortButtons = Enum.GetValues(typeof(SortComparer.SortStyles)).Cast<SortComparer.SortStyles>().Where(s => s != SortComparer.SortStyles.None).Select(style =>
        {
            var sortButton = Child<SortButton>(sortMenu, "Sort_" + style);
            sortButton.SortStyle = style;
            sortButton.Callback.AddListener(sortMenu.ToggleSort);
            Child<Text>(sortButton, "Text");
            sortButton.gameObject.AddComponent<Button>().onClick.AddListener(() => sortButton.OnValueChanged(true));
            return sortButton;
        }).ToArray();
        characterMenu.CharacterStrengthen.MaterialEntries.AddRange(Enumerable.Range(1, 5).Select(i => MaterialSlot(characterMenu.CharacterStrengthen, i)));
        characterMenu.CharacterEvolution.MaterialEntries.AddRange(Enumerable.Range(1, 5).Select(i => MaterialSlot(characterMenu.CharacterEvolution, i)));
        // the strengthen and evolution screens are saved inactive: they show when the menu manager opens them; the get animation they name sits beside them
        characterMenu.CharacterEvolution.CharaGetAnimController.transform.SetParent(characterMenu.transform, false);
        characterMenu.CharacterStrengthen.gameObject.SetActive(false);
        characterMenu.CharacterEvolution.gameObject.SetActive(false);
        // J14: the portal's character frames, one per element (Fire..Dark), as team member entries read them
        for (int i = portal.CharacterFrame.Count; i < 5; i++) { portal.CharacterFrame.Add(Resources.Load<Sprite>("CharacterFrame" + i)); portal.CharacterFrameBG.Add(Resources.Load<Sprite>("CharacterFrameBG" + i)); }
        // J14: the team menu's formation, a 3x3 grid of slots (formation indexes 1-9)
        var formation = ((QuestStageMenu)portal.QuestStageMenu).TeamEditMenu.FormationController;
        formation.FormationSlots = Enumerable.Range(1, 9).Select(i => Child<Transform>(formation, "Slot" + i)).ToArray();
        FillTutorial(portal);
    }

    /// <summary>J23: the tutorial dialog's title, picture and text sit in the dialog its tweener shows and hides.</summary>
    static void FillTutorialUI()
    {
        var ui = UnityEngine.Object.FindObjectOfType<TutorialUIController>();
        if (ui == null) return;
        foreach (var part in new Component[] { ui.DialogTitleText, ui.DialogImage, ui.DialogText }) part.transform.SetParent(ui.DialogTextTweener.transform, false);
    }

    static DialogManager wiredDialogs;

    /// <summary>J23: the buttons the portal's sub-tutorials point at, wired as the scene wires them (a `click` presses one: its onClick, then the
    /// click handler the tutorial adds to it), the sub-tutorials' targets and menus; the entries' buttons as their prefabs wire them (copies keep it).</summary>
    static void FillTutorial(PortalController portal)
    {
        var manager = UnityEngine.Object.FindObjectOfType<PortalTutorialManager>();
        var combine = (SubTutorialController_Combine)manager.CombineSubTutorial;
        var select = (SubTutorialController_BattleSelect)manager.BattleSelectTutorial;
        var gacha = (SubTutorialController_Gacha)manager.GachaTutorial;
        var characterMenu = (CharacterMenu)portal.CharacterList;
        var strengthen = characterMenu.CharacterStrengthen;
        var gachaMenu = (GachaMenu)portal.GachaMenu;
        combine.PortalButton = gacha.PortalButton = Wire(portal.OpenMenuButton, portal.OnTap_SwitchVisible);
        combine.GoToPortalButton = gacha.GoToPortalButton = Wire(portal.Portal.gameObject.AddComponent<Button>(), portal.OnTap_Portal);
        combine.GoToMenuButton = Wire(portal.Character.gameObject.AddComponent<Button>(), portal.OnTap_CharacterList);
        gacha.GoToMenuButton = Wire(portal.Gacha.gameObject.AddComponent<Button>(), portal.OnTap_Gacha);
        combine.CombineButton = Wire(Child<Button>(characterMenu, "StrengthenButton"), characterMenu.OnTap_Strengthening);
        combine.MaterialSelectionButton = Wire(strengthen.MaterialButton, strengthen.OnTap_Materials);
        combine.ValidateMaterialButton = Wire(strengthen.MaterialListMenu.ValidateButton, strengthen.MaterialListMenu.OnTap_Validate);
        combine.ValidateCombinationButton = Wire(strengthen.Validate, strengthen.OnTap_Validate);
        combine.BackToMenuFromBaseSelectButton = select.CharacterListBackButton = Wire(Child<Button>(strengthen.CharacterListMenu, "BackButton"), strengthen.CharacterListMenu.OnTap_Exit);
        combine.GetAnimController = strengthen.CharaGetAnimController;
        combine.MaterialListMenu = strengthen.MaterialListMenu;
        select.SoloButton = Wire(Child<Button>(select.GuestMenu, "SoloButton"), select.GuestMenu.OnTap_Solo);
        select.BattleStartButton = Wire(Child<Button>(select.TeamEditMenu, "ConfirmButton"), select.TeamEditMenu.OnTap_Confirm);
        gacha.ValidateGachaResult = Wire(Child<Button>(gachaMenu.GachaResultMenu, "ExitButton"), gachaMenu.GachaResultMenu.OnTap_Exit);
        gacha.GachaResultMenu = gachaMenu.GachaResultMenu;
        WireDialogs(DialogManager.GetInstance);
        var characters = CharacterEntryContainer.GetInstance;
        foreach (var entry in characters.CharacterEntries.Cast<CharacterEntry>().Concat(new[] { characters.CharacterEntryPrefab })) Entry(entry.Button, entry.OnTap);
        var category = select.QuestCategoryController.QuestCategoryPrefab;
        Entry(category.gameObject.AddComponent<Button>(), category.OnTap);
        var area = ((QuestAreaMenu)portal.ChapterMenu).EntryPrefab;
        Entry(area.Button, area.OnTap);
        var stage = select.StageMenu.StageEntryPrefab;
        Entry(stage.Button, stage.OnTap);
        var guest = select.GuestMenu.GuestEntryPrefab;
        Entry(guest.gameObject.AddComponent<Button>(), guest.OnTap);
        var member = select.TeamEditMenu.MemberEntryPrefab;
        Entry(member.gameObject.AddComponent<Button>(), member.OnTap_Member);
        var gachaEntry = gachaMenu.GachaEntryPrefab;
        Wire(gachaEntry.PriceEntryElements[0].PriceEntryButton, gachaEntry.OnTap_PriceEntry_0);
        Wire(gachaEntry.PriceEntryElements[1].PriceEntryButton, gachaEntry.OnTap_PriceEntry_1);
    }

    /// <summary>The dialogs' buttons and sliders, wired once as their prefabs wire them: J23 the YES and close buttons the tutorial points at,
    /// J6 the settings dialog's volume sliders and mute buttons.</summary>
    static void WireDialogs(DialogManager dialogs)
    {
        if (wiredDialogs == dialogs) return;
        wiredDialogs = dialogs;
        Wire(dialogs.YESNOController.YESButton, dialogs.YESNOController.OnTap_YES);
        Wire(dialogs.RareCautionController.YESButton, dialogs.RareCautionController.OnTap_YES);
        Wire(dialogs.CharacterDetailsController.CloseButton, dialogs.CharacterDetailsController.OnTap_Close);
        var settings = dialogs.SettingController;
        settings.BGMSlider.onValueChanged.AddListener(value => settings.OnSlider_BGM());
        settings.SESlider.onValueChanged.AddListener(value => settings.OnSlider_SE());
        settings.VoiceSlider.onValueChanged.AddListener(value => settings.OnSlider_Voice());
        Wire(settings.BGMOn, settings.OnTap_BGMOn);
        Wire(settings.BGMOff, settings.OnTap_BGMOff);
        Wire(settings.SEOn, settings.OnTap_SEOn);
        Wire(settings.SEOff, settings.OnTap_SEOff);
        Wire(settings.VoiceOn, settings.OnTap_VoiceOn);
        Wire(settings.VoiceOff, settings.OnTap_VoiceOff);
    }

    static Transform Wire(Button button, UnityAction action)
    {
        button.onClick.AddListener(action);
        return button.transform;
    }

    /// <summary>An entry's button (on the entry, or its first child, before the buttons inside it) calls its handler.</summary>
    static void Entry(Button button, UnityAction action)
    {
        Wire(button, action).SetAsFirstSibling();
    }

    static CharacterEntry MaterialSlot(Component owner, int index)
    {
        var entry = Child<CharacterEntry>(owner, "MaterialEntry" + index);
        entry.gameObject.AddComponent<Image>();
        return entry;
    }

    /// <summary>J24: the prefabs the battle's objects hold; the player's group moving as one, the enemy's ahead of it.</summary>
    static void FillBattle()
    {
        var player = UnityEngine.Object.FindObjectOfType<MasterPlayerController>();
        var enemy = UnityEngine.Object.FindObjectOfType<MasterEnemyWaveController>();
        if (player == null || enemy == null) return;
        player.UnitContainerPrefab = Prefab(player.UnitContainerPrefab, "Battle/PlayerUnit");
        enemy.ActorContainerPrefab = Prefab(enemy.ActorContainerPrefab, "Battle/EnemyUnit");
        var cutIns = UnityEngine.Object.FindObjectOfType<CutInManager>();
        cutIns.SkillCutInPrefab = Prefab(cutIns.SkillCutInPrefab, "Battle/SkillCutIn");
        var unitUI = UnityEngine.Object.FindObjectOfType<UnitUIManager>();
        unitUI.UnitUIPrefab = Prefab(unitUI.UnitUIPrefab, "Battle/UnitUI");
        var formationUI = UnityEngine.Object.FindObjectOfType<FormationUIController>();
        formationUI.FormationButtonPrefab = Prefab(formationUI.FormationButtonPrefab, "Battle/FormationButton");
        var texts = UnityEngine.Object.FindObjectOfType<BattleTextUIController>();
        texts.EnemyDamageTextPrefab = texts.EnemyDamageEffectiveTextPrefab = texts.EnemyDamageNonEffectiveTextPrefab = texts.PlayerDamageTextPrefab
            = texts.PlayerDamageEffectiveTextPrefab = texts.PlayerDamageNonEffectiveTextPrefab = texts.PlayerHealTextPrefab = Prefab(texts.PlayerHealTextPrefab.transform, "Battle/DamageText").gameObject;
        texts.FormationBonusPrefab = Prefab(texts.FormationBonusPrefab.transform, "Battle/BonusText").gameObject;
        player.GetComponent<MasterHPGaugeController>().MasterHPGauge = GameObject.Find("PlayerHPGauge").GetComponent<HPGauge>();
        enemy.GetComponent<MasterHPGaugeController>().MasterHPGauge = GameObject.Find("EnemyHPGauge").GetComponent<HPGauge>();
        player.GetComponent<MasterPlayerMoveController>().MoveTarget = player.transform;
        var camera = UnityEngine.Object.FindObjectOfType<CameraController>();
        camera.Target = player.transform;
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(-1f, 2f, -12f);
        enemy.transform.SetParent(player.transform, false);
        enemy.transform.localPosition = new Vector3(6f, 0f, 0f);
    }

    /// <summary>J26: the motion test's spawn points in its lists, the team on the left, the enemies on the right.</summary>
    static void FillMotionTest()
    {
        var motionTest = UnityEngine.Object.FindObjectOfType<CharacterMotionTestSceneController>();
        if (motionTest == null) return;
        for (int i = 1; i <= 4; i++)
        {
            motionTest.PlayerSpawnPoints.Add(GameObject.Find("PlayerSpawnPoint" + i).transform);
            motionTest.EnemySpawnPoints.Add(GameObject.Find("EnemySpawnPoint" + i).transform);
            motionTest.PlayerSpawnPoints[i - 1].position = new Vector3(-1.5f * i, 0f, 0f);
            motionTest.EnemySpawnPoints[i - 1].position = new Vector3(1.5f * i, 0f, 0f);
        }
    }

    /// <summary>J25: the result's team entries (four members), its three team reward slots; its pop-ups saved closed.</summary>
    static void FillBattleResult()
    {
        var controller = UnityEngine.Object.FindObjectOfType<BattleResultController>();
        if (controller == null) return;
        var result = controller.resultController;
        var team = result.TeamResultController;
        team.CharacterEntries.AddRange(Enumerable.Range(1, 4).Select(i => Child<CharacterEntry>(team, "CharacterEntry" + i)));
        team.TeamRewardEntries.AddRange(Enumerable.Range(1, 3).Select(i => Child<TeamRewardEntry>(team, "TeamRewardEntry" + i)));
        foreach (var popUp in new Component[] { result.LevelUpController, result.StageRewardController, result.AreaRewardController, team, team.TeamRewardPopUp, team.FriendRequestedContainer.transform })
            popUp.gameObject.SetActive(false);
    }

    /// <summary>The registered prefab in place of the placeholder that stood in for it in the scene.</summary>
    static T Prefab<T>(T placeholder, string path) where T : Component
    {
        if (placeholder != null) UnityEngine.Object.DestroyImmediate(placeholder.gameObject);
        return Resources.Load<T>(path);
    }

    static T Child<T>(Component owner, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(owner.transform, false);
        return go.AddComponent<T>();
    }

    static Type FindType(string name)
    {
        return Game.GetTypes().FirstOrDefault(t => t.Name == name) ?? typeof(Canvas).Assembly.GetType("UnityEngine." + name);
    }

    /// <summary>The active objects, roots first in the order they were made, each followed by its children in sibling order.</summary>
    static IEnumerable<GameObject> Hierarchy(Transform t = null)
    {
        var level = t == null ? UnityEngine.Object.FindObjectsOfType<Transform>().Where(r => r.parent == null)
                              : Enumerable.Range(0, t.childCount).Select(t.GetChild);
        foreach (var child in level.Where(c => c.gameObject.activeInHierarchy))
        {
            yield return child.gameObject;
            foreach (var g in Hierarchy(child)) yield return g;
        }
    }

    /// <summary>"Kind" or "Kind#n" (the n-th, from 1): the active component of that type, or the active object of that name.</summary>
    static T Nth<T>(string kind, Func<GameObject, string, T> match) where T : class
    {
        int hash = kind.IndexOf('#');
        int n = hash < 0 ? 1 : int.Parse(kind.Substring(hash + 1));
        var found = Hierarchy().Select(g => match(g, hash < 0 ? kind : kind.Substring(0, hash))).Where(x => x != null).Skip(n - 1).FirstOrDefault();
        if (found == null) throw new ArgumentException("no " + kind + " in the scene");
        return found;
    }

    static Component Find(string componentName)
    {
        var type = FindType(componentName.Split('#')[0]);
        if (type == null) throw new ArgumentException("no component " + componentName);
        return Nth(componentName, (g, k) => g.GetComponents<Component>().FirstOrDefault(type.IsInstanceOfType));
    }

    /// <summary>Under a see-through CanvasGroup (alpha 0), as menus hide themselves.</summary>
    static bool Hidden(Transform t)
    {
        var group = t.GetComponent<CanvasGroup>();
        return group != null && group.alpha <= 0f || t.parent != null && Hidden(t.parent);
    }

    /// <summary>J23: how `click` names an object: its game component's kind and place ("CharacterEntry#9"), else its name.</summary>
    static string ClickName(GameObject g)
    {
        var kind = g.GetComponents<MonoBehaviour>().Select(c => c.GetType()).FirstOrDefault(t => t.Assembly == Game && t != typeof(ButtonPortalTutorialController));
        if (kind == null) return g.name;
        return kind.Name + "#" + (Hierarchy().Where(x => x.GetComponents<Component>().Any(c => c.GetType() == kind)).ToList().IndexOf(g) + 1);
    }

    /// <summary>The control (a Button, a Slider) of the object of that name, or the one inside the object of that component (an entry's).</summary>
    static T Control<T>(string name) where T : Component
    {
        return Nth(name, (g, k) => g.name == k ? g.GetComponent<T>() : g.GetComponents<Component>().Any(c => c.GetType().Name == k) ? g.GetComponentInChildren<T>() : null);
    }

    /// <summary>Whether a finger can work that control: Unity's event system ignores one that isn't interactable (CanvasGroups included).</summary>
    static bool Pressable(Selectable control, string name)
    {
        if (control.IsInteractable()) return true;
        Console.WriteLine("[host] " + name + " is not interactable");
        return false;
    }

    static string PathOf(Transform t)
    {
        return t.parent == null ? "/" + t.name : PathOf(t.parent) + "/" + t.name;
    }

    /// <summary>One typed line: "tap C.M", "click Name", "show [Name]", "type C.F text", "frames N", "gui Text", "hold X Y N" or "key K", "touch [Name]",
    /// "slide Name value", "maintenance on|off".</summary>
    public static void Execute(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#")) return;
        var parts = line.Split(new[] { ' ' }, 3);
        switch (parts[0])
        {
            case "frames":
                RunFrames(int.Parse(parts[1]));
                break;
            case "tap":
            {
                var target = Split(parts[1]);
                var component = Find(target[0]);
                var method = component.GetType().GetMethod(target[1], BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
                if (method == null) throw new ArgumentException("no public " + parts[1] + "()");
                method.Invoke(component, null);
                break;
            }
            case "click": // the button of that object (or of that component's object: an entry's), pressed: its onClick, then its other click handlers (J23: the tutorial's)
            {
                var button = Control<Button>(parts[1]);
                if (!Pressable(button, parts[1])) break;
                button.onClick.Invoke();
                foreach (var handler in button.GetComponents<Component>().OfType<IPointerClickHandler>().Where(h => !(h is Selectable)).ToList())
                    handler.OnPointerClick(new PointerEventData(EventSystem.current));
                break;
            }
            case "slide": // J6: "slide X 0.3": that slider set as a drag sets it (its onValueChanged fires)
            {
                var slider = Control<Slider>(parts[1]);
                if (Pressable(slider, parts[1])) slider.value = float.Parse(parts[2]);
                break;
            }
            case "show":
            {
                var under = parts.Length > 1 ? Nth(parts[1], (g, k) => g.name == k || g.GetComponents<Component>().Any(c => c.GetType().Name == k) ? g : null) : null;
                var objects = (under == null ? Hierarchy() : new[] { under }.Concat(Hierarchy(under.transform))).ToList();
                foreach (var g in objects.Where(x => !Hidden(x.transform)))
                {
                    foreach (var text in g.GetComponents<Text>().Where(x => x.enabled && !string.IsNullOrEmpty(x.text)))
                        Console.WriteLine("[show] " + PathOf(g.transform) + ": " + text.text.Replace("\n", "\\n"));
                    // J6: each slider's value, each button a finger can't press; then each sound playing
                    foreach (var slider in g.GetComponents<Slider>().Where(x => x.enabled))
                        Console.WriteLine("[slider] " + PathOf(g.transform) + ": " + slider.value);
                    if (g.GetComponents<Button>().Any(x => x.enabled && !x.IsInteractable())) Console.WriteLine("[disabled] " + PathOf(g.transform));
                }
                foreach (var g in objects)
                    foreach (var source in g.GetComponents<AudioSource>().Where(x => x.enabled && x.isPlaying))
                        Console.WriteLine("[audio] " + PathOf(g.transform) + ": " + (source.clip == null ? "" : source.clip.name) + " " + source.volume + (source.mute ? " muted" : ""));
                // J27: the on-screen GUIText and what the last OnGUI pass drew (buttons by the name `gui` takes)
                foreach (var g in objects)
                    foreach (var text in g.GetComponents<GUIText>().Where(x => x.enabled && !string.IsNullOrEmpty(x.text)))
                        Console.WriteLine("[show] " + PathOf(g.transform) + ": " + text.text);
                // J26: the state each animator plays (by the host's state names)
                var states = StateEntries.Values.Concat(StateExits.Keys).Concat(AnimationEvents.Keys).Distinct().ToList();
                foreach (var g in objects)
                    foreach (var state in g.GetComponents<Animator>().Select(a => states.FirstOrDefault(n => a.enabled && a.GetCurrentAnimatorStateInfo(0).IsName(n))).Where(n => n != null))
                        Console.WriteLine("[animator] " + PathOf(g.transform) + ": " + state);
                // J23: what the tutorial asks to tap (its target, brought before the input cache) while it waits for the tap
                var tutorial = UnityEngine.Object.FindObjectOfType<TutorialUIController>();
                if (tutorial != null && tutorial.TapIcon.gameObject.activeSelf && (under == null || under == tutorial.gameObject))
                    foreach (var canvas in UnityEngine.Object.FindObjectsOfType<Canvas>().Where(c => c.overrideSorting && c.sortingOrder == tutorial.TutorialCanvas.sortingOrder + TutorialUIController.TargetSortingOrderOffset && c.GetComponentsInChildren<Button>().Any()))
                        Console.WriteLine("[tutorial] tap: " + PathOf(canvas.transform) + " (click " + ClickName(canvas.gameObject) + ")");
                var counts = new Dictionary<string, int>();
                foreach (var control in GUIScreen.Drawn)
                {
                    int nth = 1;
                    if (control.kind != "label") counts[control.text] = nth = counts.TryGetValue(control.text, out nth) ? nth + 1 : 1;
                    if (under == null || control.owner != null && (control.owner == under || control.owner.transform.IsChildOf(under.transform)))
                        Console.WriteLine("[gui] " + control.kind + ": " + (control.text + (nth > 1 ? "#" + nth : "")).Replace("\n", "\\n") + (control.kind == "toggle" ? " = " + control.on : ""));
                }
                break;
            }
            case "touch": // a touch on the screen for one frame (what Input.GetMouseButtonDown(0) sees), or where an object is shown (a tap there)
            {
                var at = parts.Length > 1 ? Camera.main.WorldToScreenPoint(Nth(parts[1], (g, k) => g.name == k || g.GetComponents<Component>().Any(c => c.GetType().Name == k) ? g : null).transform.position) : Input.mousePosition;
                Input.mousePosition = at;
                Input.SetMouseButton(0, true);
                Input.SetTouches(new Touch { fingerId = 1, position = at, phase = TouchPhase.Began });
                RunFrames(1);
                Input.SetMouseButton(0, false);
                Input.SetTouches(new Touch { fingerId = 1, position = at, phase = TouchPhase.Ended });
                RunFrames(1);
                Input.SetTouches();
                break;
            }
            case "maintenance": // J4: "maintenance on|off", the operator's switch on the host's own server (the seed's period and message)
                if (Server == null) throw new ArgumentException("maintenance: the host runs no server of its own (GAME_SERVER_URL is set)");
                Server.Maintenance = parts[1] == "on";
                break;
            case "load": // J26: loads that scene as Unity plays a scene opened in its editor (nothing in the game loads CharacterMotionTestScene)
                SceneManager.LoadScene(parts[1]);
                RunFrames(1);
                break;
            case "type":
            {
                var target = Split(parts[1]);
                var component = Find(target[0]);
                var field = component.GetType().GetField(target[1], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                var input = field == null ? null : field.GetValue(component) as InputField ?? (field.GetValue(component) as List<InputField>)?.FirstOrDefault();
                var shown = field == null ? null : field.GetValue(component) as Text; // the Text an input field shows (J22)
                if (shown != null) { shown.text = parts.Length > 2 ? parts[2] : ""; break; }
                if (input == null) throw new ArgumentException("no InputField " + parts[1]);
                input.text = parts.Length > 2 ? parts[2] : "";
                input.onEndEdit.Invoke(input.text);
                break;
            }
            case "gui": // J27: presses the button or toggle of that text ("SET#2": the second) in the next frame's OnGUI
            {
                var text = line.Substring(4).Trim();
                int hash = text.LastIndexOf('#'), n;
                if (hash > 0 && int.TryParse(text.Substring(hash + 1), out n)) text = text.Substring(0, hash);
                else n = 1;
                GUIScreen.Press(text, n);
                RunFrames(1);
                if (!GUIScreen.Pressed) throw new ArgumentException("no button " + line.Substring(4).Trim() + " on the GUI");
                break;
            }
            case "hold": // J27: "hold X Y FRAMES": the mouse (a finger) pressed at that screen point for that many frames, then lifted
            {
                var at = line.Split(' ');
                Input.mousePosition = new Vector3(float.Parse(at[1]), float.Parse(at[2]), 0f);
                Input.SetMouseButton(0, true);
                RunFrames(int.Parse(at[3]));
                Input.SetMouseButton(0, false);
                break;
            }
            case "key": // J27: "key F4": that key pressed for one frame, then released
            {
                var key = (KeyCode)Enum.Parse(typeof(KeyCode), parts[1], true);
                Input.SetKey(key, true);
                RunFrames(1);
                Input.SetKey(key, false);
                break;
            }
            default:
                throw new ArgumentException("unknown command: " + line);
        }
    }

    static string scene;

    /// <summary>Runs frames until the game quits, telling each scene change.</summary>
    public static void RunFrames(int frames)
    {
        for (int i = 0; i < frames && !Application.IsQuitRequested; i++)
        {
            EngineLoop.Frame();
            var now = SceneManager.GetActiveScene().name;
            if (now != scene) Console.WriteLine("[host] scene " + (scene = now));
        }
    }

    static string[] Split(string target)
    {
        int dot = target.LastIndexOf('.');
        if (dot < 0) throw new ArgumentException("expected Component.Member: " + target);
        return new[] { target.Substring(0, dot), target.Substring(dot + 1) };
    }
}
