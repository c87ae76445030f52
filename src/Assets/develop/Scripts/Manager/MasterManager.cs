/*
 * Singleton holding the player and enemy masters. FastForwardToNextAttack finds, across every unit
 * on both sides, the smallest value of RestTargetTimer minus attackRecastTimer, then passes that
 * amount to AddAttackRecastTimer on every unit.
 */
using UnityEngine;

public class MasterManager : SimpleSingleton<MasterManager>
{
    public MasterPlayerController MasterPlayer;
    public MasterEnemyController MasterEnemy;

    public void FastForwardToNextAttack()
    {
        // Stays at float.MaxValue only when neither side has units, and in that case no timer is
        // touched.
        float minAttackTargetTimer = float.MaxValue;
        for (int i = 0; i < MasterPlayer.Units.Count; i++)
        {
            float unitTimer = MasterPlayer.Units[i].ActorController.AttackController.RestTargetTimer - SimpleSingleton<MasterManager>.GetInstance.MasterPlayer.Units[i].ActorController.AttackController.attackRecastTimer;
            if(unitTimer < minAttackTargetTimer)
            {
                minAttackTargetTimer = unitTimer;
            }
        }

        for(int j = 0; j < MasterEnemy.Units.Count; j++)
        {
            float unitTimer = MasterEnemy.Units[j].ActorController.AttackController.RestTargetTimer - SimpleSingleton<MasterManager>.GetInstance.MasterEnemy.Units[j].ActorController.AttackController.attackRecastTimer;
            if (unitTimer < minAttackTargetTimer)
            {
                minAttackTargetTimer = unitTimer;
            }
        }

        // Example: differences of 1.5 and 2.0 on the player side and 1.0 on the enemy side give
        // 1.0, and every unit on both sides receives 1.0.
        for (int i = 0; i < MasterPlayer.Units.Count; i++)
        {
            MasterPlayer.Units[i].ActorController.AttackController.AddAttackRecastTimer(minAttackTargetTimer);
        }
        
        for (int j = 0; j < MasterEnemy.Units.Count; j++)
        {
            MasterEnemy.Units[j].ActorController.AttackController.AddAttackRecastTimer(minAttackTargetTimer);
        }
    }
}
