using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J26 the motion test scene: the master characters' models at the spawn points, their animator driven by the chosen motion.</summary>
public class MotionTestTests : GameTest
{
    [Fact]
    public void J26_MotionTest_SpawnsPlayerAndEnemyModels_PlaysTheChosenMotionOnEach()
    {
        ReachPortal();
        Load("CharacterMotionTestScene");   // nothing in the game loads it: the host does, as Unity's editor plays it
        var motionTest = Find<CharacterMotionTestSceneController>();
        var master = UserDataModel.GetInstance.MasterCharacterListModel.character;
        Assert.Equal(master[0].character_id, motionTest.CurrCharIDText.text);
        // Prev at the first character stays there, so the Next lands on the second.
        motionTest.OnTap_PrevModel();
        motionTest.OnTap_NextModel();
        Assert.Equal(master[1].character_id, motionTest.CurrCharIDText.text);

        motionTest.OnTap_Refresh();
        EngineLoop.Run(2);
        var player = motionTest.PlayerSpawnPoints[0].GetComponentInChildren<EntityModelInfos>();
        var enemy = motionTest.EnemySpawnPoints[0].GetComponentInChildren<EntityModelInfos>();
        Assert.Equal(master[1].character_id + "(Clone)", player.name);
        // The enemy model's name is the character id with 'C' replaced by 'E'.
        Assert.Equal(master[1].character_id.Replace('C', 'E') + "(Clone)", enemy.name);

        // Damage (back from Idle), then round to Run and Attack: each model's animator follows, the enemies' too
        motionTest.OnTap_PrevAnim();
        Assert.Equal("Damage", motionTest.CurrAnimDisplay.text);
        motionTest.OnTap_NextAnim();
        motionTest.OnTap_NextAnim();
        motionTest.OnTap_NextAnim();
        Assert.Equal("Run", motionTest.CurrAnimDisplay.text);
        // Run drives the enemy's MoveSpeed to 4.
        Assert.Equal(4f, enemy.Animator.GetFloat("MoveSpeed"));
        motionTest.OnTap_NextAnim();
        // Two frames for the animators to enter Attack1.
        EngineLoop.Run(2);
        foreach (var model in new[] { player, enemy })
        {
            Assert.Equal(0, model.Animator.GetInteger("AttackCombo"));
            Assert.True(model.Animator.GetCurrentAnimatorStateInfo(0).IsName("Attack1"));
        }

        // Refresh again: the models before it go, players and enemies alike
        motionTest.OnTap_Refresh();
        EngineLoop.Run(1);
        // One refresh's worth of models. Any left from the earlier refresh would raise the count.
        Assert.Equal(8, Object.FindObjectsOfType<EntityModelInfos>().Length);
    }
}
