/*
 * Spreads an enemy wave's item drops over its HP loss. When units are generated, it gathers the
 * drops of each unit and of the current wave. Each later HP change releases one drop, in list
 * order, for every step of HP percentage lost. A drop spawns at the last attacked unit if that
 * unit is active, otherwise at the master.
 */
using UnityEngine;
using System.Collections.Generic;
using Models;

[RequireComponent(typeof(MasterEnemyController))]
public class MasterEnemyDropController : MonoBehaviour
{
    private MasterEnemyController masterController;

    /// <summary>
    /// Pending drops, consumed from the front as HP falls.
    /// </summary>
    List<DropModel> Drops = new List<DropModel>();

    public DropUIController DropUIController;

    private int lastHPPercent;
    /// <summary>
    /// Percentage of HP that must be lost per drop; set only when the gathered list is non-empty.
    /// </summary>
    private int hpPercentStep;

    public void Awake()
    {
        masterController = GetComponent<MasterEnemyController>();
        masterController.OnUnitsGenerated += OnUnitsGenerated;
    }

    void Start()
    {
        masterController.CharacteristicsController.OnHPChanged += OnHPChanged;
    }

    void OnUnitsGenerated()
    {
        Drops.Clear();
        for (int i = 0; i < masterController.Units.Count; i++)
        {
            if (masterController.Units[i].UnitController.UnitData.drop_item != null)
            {
                Drops.AddRange(masterController.Units[i].UnitController.UnitData.drop_item);
            }
        }
        if (masterController.EnemyWaveController.CurrentWave.WaveData.drop_item != null)
        {
            Drops.AddRange(masterController.EnemyWaveController.CurrentWave.WaveData.drop_item);
        }

        if (Drops.Count > 0)
        {
            // Integer division picks the step. With 3 drops the step is 100 / 3 = 33, so drops
            // fall at 67%, 34% and 1%. With more than 100 drops the step is 0, and the first HP
            // change releases all of them.
            hpPercentStep = Mathf.RoundToInt(100/Drops.Count);
        }

        // Each generation restarts the count from full HP.
        lastHPPercent = 100;
    }

    void LaunchDrop(DropModel model)
    {
        // Drops that are invalid or of type None are consumed without being shown.
        if (model.IsValid && model.DropType != DropManager.DropTypes.None)
        {
            Transform dropTransform = masterController.LocalTransform;
            if(masterController.CharacteristicsController.LastAttackedUnit != null && masterController.CharacteristicsController.LastAttackedUnit.gameObject.activeInHierarchy)
            {
                dropTransform = masterController.CharacteristicsController.LastAttackedUnit.LocalTransform;
            }

            DropUIController.LaunchDrop(dropTransform, model);
        }
    }

    void OnHPChanged()
    {
        if (Drops.Count > 0)
        {
            // A rise in HP leaves lastHPPercent as it is, so healed HP has to be lost again before
            // the next step counts. A direct fall from 100% to 0% with 3 drops loops three times:
            // 100 to 67 to 34 to 1.
            int currHpPercent = Mathf.RoundToInt(masterController.CharacteristicsController.CurrHPRatio*100);
            //HPが減少しているかどうか
            if (currHpPercent <= lastHPPercent)
            {
                while (Drops.Count > 0 && lastHPPercent - currHpPercent >= hpPercentStep)
                {
                    if (Drops.Count > 0)
                    {
                        LaunchDrop(Drops[0]);
                        Drops.RemoveAt(0);
                        lastHPPercent -= hpPercentStep;
                    }
                }
            }
        }
    }
}
