using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

/// <summary>J24 the battle: from quest/start to a win or a loss.</summary>
public class BattleTests : GameTest
{
    readonly ITestOutputHelper output;
    public BattleTests(ITestOutputHelper output) { this.output = output; }

    /// <summary>From the portal, quest/start on the stage (as QuestStartProcess sends it) fills the battle data and loads BattleScene.</summary>
    static void StartBattle(int stageId)
    {
        ReachPortal();
        var data = UserDataModel.GetInstance;
        var stage = data.questContainer.NormalQuests.area.Concat(data.questContainer.CustomAreas).SelectMany(a => a.stage).Select(s => s.GetFilteredStageForDifficulty(Models.QuestStageModel.DifficultyTypes.Normal)).First(s => s != null && s.id == stageId);
        new GameObject("QuestStartProcess").AddComponent<QuestStartProcess>().LaunchProcess(stage, null, data.userDecks.Decks[0]);
        RunUntil(() => ActiveScene == "BattleScene");
    }

    [Fact]
    public void Scratch()
    {
        StartBattle(3001);
        for (int i = 0; i < 50; i++)
        {
            EngineLoop.Run(60);
            var phase = BattlePhaseManager.GetInstance;
            var mm = MasterManager.GetInstance;
            output.WriteLine(Time.time + " ts=" + Time.timeScale + " skill=" + CutInManager.GetInstance.SkillAnimController.IsInAnim + " " + phase.CurrentState + " wave " + phase.CurrentWaveIndex + " P " + mm.MasterPlayer.CharacteristicsController.CurrHP + "/" + mm.MasterPlayer.CharacteristicsController.MaxHP + " E " + mm.MasterEnemy.CharacteristicsController.CurrHP + "/" + mm.MasterEnemy.CharacteristicsController.MaxHP);
            foreach (var u in mm.MasterPlayer.Units.Concat(mm.MasterEnemy.Units ?? new System.Collections.Generic.List<UnitContainer>()))
            {
                var a = u.UnitController.AnimationController.Animator;
                output.WriteLine("   " + u.UnitController.UnitData.character_id + " @" + u.UnitController.transform.position + " atk=" + u.UnitController.AttackController.IsAttacking + " listen=" + u.UnitController.AttackController.IsListeningToAttack + " anim=" + (a == null ? "-" : a.GetCurrentAnimatorStateInfo(0).shortNameHash.ToString()) + " ai=" + u.UnitController.AIController.IsAIActive + " dead=" + u.UnitController.DeathController.IsDead + " skill=" + (u.UnitController.SkillController.Skill == null ? "-" : u.UnitController.SkillController.Skill.CurrentState + "/" + u.UnitController.SkillController.Skill.IsInExecution));
            }
        }
    }
}
