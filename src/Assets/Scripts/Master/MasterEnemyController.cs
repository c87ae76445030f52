/*
 * Enemy master whose unit list is the wave controller's current enemies, so the list follows the
 * active wave.
 */
using UnityEngine;
using System.Collections.Generic;

public class MasterEnemyController : MasterController
{
    public MasterEnemyWaveController EnemyWaveController;

    public override List<UnitContainer> Units
    {
        get
        {
            return EnemyWaveController.CurrentEnemies;
        }
    }
}
