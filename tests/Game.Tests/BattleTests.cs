using System.Linq;
using UnityEngine;
using Xunit;
using States = BattlePhaseManager.States;

/// <summary>J24 the battle: from quest/start through the waves to a win, or to the continue dialog after a loss.</summary>
public class BattleTests : GameTest
{
    static BattlePhaseManager Phase { get { return BattlePhaseManager.GetInstance; } }
    static MasterPlayerController Player { get { return MasterManager.GetInstance.MasterPlayer; } }
    static MasterEnemyController Enemy { get { return MasterManager.GetInstance.MasterEnemy; } }

    /// <summary>From the portal, quest/start on the stage as QuestStartProcess sends it (deck 1, the guest if named) fills the battle data and loads BattleScene.</summary>
    static void StartBattle(int stageId, string guest = null)
    {
        ReachPortal();
        var data = UserDataModel.GetInstance;
        var stage = data.questContainer.CustomAreas.SelectMany(a => a.stage).Select(s => s.GetFilteredStageForDifficulty(Models.QuestStageModel.DifficultyTypes.Normal)).First(s => s.id == stageId);
        var helper = data.FriendContainer.FriendList.FirstOrDefault(f => f.nickname == guest);
        new GameObject("QuestStartProcess").AddComponent<QuestStartProcess>().LaunchProcess(stage, helper, data.userDecks.Decks[0]);
        RunUntil(() => ActiveScene == "BattleScene");
    }

    static void RunUntilPhase(States state, int maxFrames = 3000)
    {
        RunUntil(() => Phase.CurrentState == state, maxFrames);
    }

    static UnitController Unit(MasterController master, string characterId)
    {
        return master.Units.Select(u => u.UnitController).First(u => u.UnitData.character_id == characterId);
    }

    [Fact]
    public void J24_TrialOfWaves_WithGuest_FocusAndSkill_BothWavesCleared_BossBGM_Win()
    {
        StartBattle(3001, "Fiona");
        RunUntilPhase(States.Battle);
        Assert.Equal(new[] { "C00100", "C00200", "C00300", "C00400", "C00300" }, Player.Units.Select(u => u.UnitController.UnitData.character_id));
        Assert.Equal(25, Player.Units[4].UnitController.UnitData.level);   // Fiona's Cyra
        Assert.Equal(new[] { "C05050", "C05050", "C05000" }, Enemy.Units.Select(u => u.UnitController.UnitData.character_id));
        Assert.Equal("1", Find<WaveCountController>().CurrWaveText.text);

        // a tap on the slime: the player's units hit it (the wave's units share their master's HP)
        var slime = Unit(Enemy, "C05000");
        var at = Camera.main.WorldToScreenPoint(slime.LocalTransform.position);
        Input.SetTouches(new Touch { fingerId = 1, position = at, phase = TouchPhase.Began });
        EngineLoop.Run(1);
        Input.SetTouches(new Touch { fingerId = 1, position = at, phase = TouchPhase.Ended });
        EngineLoop.Run(1);
        Input.SetTouches();
        Assert.Same(slime, Player.TargetController.CurrentTarget);
        RunUntil(() => Enemy.CharacteristicsController.LastAttackedUnit != null);
        Assert.Same(slime, Enemy.CharacteristicsController.LastAttackedUnit);

        // the boss wave, its BGM; Aldo's skill once charged, on a tap of his unit's button: the battle stops while it plays
        RunUntil(() => Phase.CurrentWaveIndex == 2 && Phase.IsInBattle, 1500);
        Assert.True(Enemy.EnemyWaveController.CurrentWave.IsBossWave);
        Assert.Equal("2", Find<WaveCountController>().CurrWaveText.text);
        var aldo = Unit(Player, "C00100");
        RunUntil(() => aldo.SkillController.Skill.CanBeUsed, 1500);
        int hp = Enemy.CharacteristicsController.CurrHP;
        UnitUIManager.GetInstance.GetUnitUIController(aldo).OnTap_Button();
        RunUntil(() => Time.timeScale == 0f);
        Assert.True(CutInManager.GetInstance.SkillAnimController.IsInAnim);
        RunUntil(() => !CutInManager.GetInstance.SkillAnimController.IsInAnim);
        Assert.True(Enemy.CharacteristicsController.CurrHP < hp);
        Assert.Equal(ASkill.SkillState.InCharge, aldo.SkillController.Skill.CurrentState);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("32", SoundManager.GetInstance.GetComponent<AudioSource>().clip.name);

        RunUntilPhase(States.DisplayResult);
        Assert.Equal(BattlePhaseManager.Results.Win, Phase.Result);
        Assert.Equal(Models.CurrentBattleResult.BattleResultTypes.Win, UserDataModel.GetInstance.CurrentBattleResult.Result);
        Assert.True(Enemy.DeathController.IsDead);
        Assert.Equal("0 / 4350", GameObject.Find("EnemyHPGauge").GetComponent<HPGauge>().UIText.text);
        Assert.False(Player.DeathController.IsDead);
    }

    [Fact]
    public void J24_DragonsAbyss_Lost_ContinueForGems_ThenPauseAndExit()
    {
        StartBattle(3002);
        RunUntilPhase(States.AskForContinue, 1500);
        Assert.True(Player.DeathController.IsDead);
        var gems = DialogManager.GetInstance.GemConsumeController;
        RunUntil(() => gems.IsOpen);
        Assert.Equal(Localization.Get("GemConsume_Title_Continue"), gems.TitleText.text);

        // continue: shop/buy of the continue shop (10 gems), the team back on its feet and the battle goes on
        gems.OnClick_YES();
        RunUntilPhase(States.Battle);
        Assert.Equal(290, GameServer.GameServer.I(Server.State["items"].AsArray().First(i => (string)i["item_id"] == "I9000001"), "num"));
        Assert.Equal(1, GameServer.GameServer.I(Server.State["active_battle"], "continues"));
        Assert.False(Player.DeathController.IsDead);
        Assert.Equal(Player.CharacteristicsController.MaxHP, Player.CharacteristicsController.CurrHP);

        // pause stops the time; exit, confirmed, cancels the battle
        var pause = Find<PauseUIController>();
        pause.OnTap_PauseButton();
        Assert.Equal(0f, Time.timeScale);
        pause.OnTap_Exit();
        DialogManager.GetInstance.YESNOController.OnTap_YES();
        RunUntilPhase(States.DisplayResult);
        Assert.Equal(BattlePhaseManager.Results.CancelBattle, Phase.Result);
        Assert.Equal(Models.CurrentBattleResult.BattleResultTypes.Cancel, UserDataModel.GetInstance.CurrentBattleResult.Result);
    }

    /// <summary>Damage by element less defence (at least 1), heals, a passive effect watched by its master, the formation leader's bonus;
    /// a leader with fewer than four placements leads no formation.</summary>
    [Fact]
    public void J24_Rules_ElementDefenceHealPassiveFormation()
    {
        Server.State["character_defs"]["C00300"]["formation_data"] = 12;
        StartBattle(3001);
        RunUntilPhase(States.Battle);
        var damage = DamageManager.GetInstance;
        var goblin = Unit(Enemy, "C05050");
        System.Func<UnitController, int, int> hit = (from, value) =>
        {
            int before = Enemy.CharacteristicsController.CurrHP;
            damage.DoDamage(from, goblin, value);
            return before - Enemy.CharacteristicsController.CurrHP;
        };
        int def = goblin.CharacteristicsController.DEF; // 30 at level 1, 44 at level 10
        Assert.Equal(44, def);
        Assert.Equal(200 - def, hit(Unit(Player, "C00200"), 100));   // water on fire: double
        Assert.Equal(100 - def, hit(Unit(Player, "C00100"), 100));   // fire on fire
        Assert.Equal(1, hit(Unit(Player, "C00300"), 60));            // wind on fire: half, less the defence, at least 1

        // heal: the master's HP, up to its max
        var bria = Unit(Player, "C00200");
        damage.DoDamage(goblin, bria, 500);
        int hp = Player.CharacteristicsController.CurrHP;
        damage.DoHeal(bria, bria, 100);
        Assert.Equal(hp + 100, Player.CharacteristicsController.CurrHP);
        damage.DoHeal(bria, bria, 100000);
        Assert.Equal(Player.CharacteristicsController.MaxHP, Player.CharacteristicsController.CurrHP);

        // a damage cut on the goblin (70%): its master counts it, the damage is cut; gone when the master dies
        damage.DoPassiveEffect(bria, goblin, Models.SkillModel.SkillEffects.DamageCut_Percent, 10f, 1f, 0.7f);
        Assert.True(Enemy.PassiveEffectWatcher.HasPassiveEffect(Models.SkillModel.SkillEffects.DamageCut_Percent));
        Assert.Equal(140 - def, hit(bria, 100));
        Enemy.DeathController.SetDead();
        Assert.False(Enemy.PassiveEffectWatcher.HasPassiveEffect(Models.SkillModel.SkillEffects.DamageCut_Percent));

        // the formation leader's attack bonus (110%), handed on with the formation on a tap of another leader's button
        var aldo = Unit(Player, "C00100");
        var dain = Unit(Player, "C00400");
        Assert.DoesNotContain(Find<FormationUIController>().FormationButtons, b => b.FormationData.FormationLeader == Unit(Player, "C00300"));
        Assert.Same(aldo, Player.FormationController.CurrentFormation.FormationLeader);
        Assert.Equal(Mathf.RoundToInt(aldo.CharacteristicsController.natural_ATK * 1.1f), aldo.CharacteristicsController.ATK);
        Assert.Equal(dain.CharacteristicsController.natural_ATK, dain.CharacteristicsController.ATK);
        Find<FormationUIController>().FormationButtons.First(b => b.FormationData.FormationLeader == dain).OnTap_Button();
        Assert.Same(dain, Player.FormationController.CurrentFormation.FormationLeader);
        Assert.Equal(Mathf.RoundToInt(dain.CharacteristicsController.natural_ATK * 1.1f), dain.CharacteristicsController.ATK);
        Assert.Equal(aldo.CharacteristicsController.natural_ATK, aldo.CharacteristicsController.ATK);
    }
}
