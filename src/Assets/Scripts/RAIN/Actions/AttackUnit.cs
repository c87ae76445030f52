/*
 * Attack action for units that picks its victim from the opposing side before the base attack
 * launches a combo. Player units first reuse the player master's current target if it is still
 * targetable. Otherwise, and always for enemy units, they pick from the other master's units. The
 * unit's AI value biases that pick toward favourite or least favourite attribute tiers or toward a
 * plain random unit. The masters are read from working memory only once, at initialization.
 */
using Models;
using RAIN.Action;
using RAIN.Core;
using RAIN.Representation;
using System;
using System.Collections.Generic;
using UnityEngine;

[RAINAction("Attack Unit")]
public class AttackUnit : Attack
{
    private UnitController unitController;
    private MasterPlayerController masterPlayer;
    private MasterEnemyController masterEnemy;

    public override bool NeedTarget { get { return true; } }

    /// <summary>
    /// Determina un listado de los ataques mas afines al AI de la unidad. Si la unidad pertenece a una formacion,
    /// toma como referencia el AI del lider.
    /// </summary>
    private List<List<PlayerCharacterModel.Attributs>> OrderedFavoriteTargetAttributs
    {
        get
        {
            // Tiers run from most to least favoured, and each tier holds several attributes. The
            // formation leader's list is used only when the formation has its AI flag set and a
            // leader exists.
            if(unitController.CurrentFormation!=null && unitController.CurrentFormation.AIFlag && unitController.CurrentFormation.FormationLeader!=null)
            {
                return unitController.CurrentFormation.FormationLeader.UnitAIController.OrderedFavoriteTargetAttributs;
            }
            else
            {
                return unitController.UnitAIController.OrderedFavoriteTargetAttributs;
            }
        }
    }

    public override void OnInitialize(AI ai)
    {
        base.OnInitialize(ai);

        unitController = ai.Body.GetComponent<UnitController>();
        // If either master is absent from working memory, CanAttack keeps returning false for the
        // life of the action.
        masterPlayer = ai.WorkingMemory.GetItem<MasterPlayerController>("MasterPlayer");
        masterEnemy = ai.WorkingMemory.GetItem<MasterEnemyController>("MasterEnemy");
    }

    protected override bool CanAttack()
    {
        // No hay referencia al controlador de unidad
        if(unitController==null)
        {
            return false;
        }

        // No hay referencia al controlador del jugador
        if(masterPlayer==null)
        {
            return false;
        }

        // No hay referencia al controlador de los enemigos
        if(masterEnemy==null)
        {
            return false;
        }

        // The references checked above are needed by the target search, so they are tested before
        // the base checks for death, locks and pause.
        return base.CanAttack();
    }

    /// <summary>
    /// Every selection path goes through this filter, so null objects, objects inactive in the
    /// hierarchy and dead entities are never returned.
    /// </summary>
    private bool CanTargetController(EntityController controller)
    {
        if(controller==null)
        {
            return false;
        }

        if(!controller.gameObject.activeInHierarchy)
        {
            return false;
        }

        if(controller.DeathController.IsDead)
        {
            return false;
        }

        return true;
    }

    private EntityController GetRandomUnitFromMaster(MasterController masterController)
    {
        // Scans every unit once from a random offset, wrapping around: with 4 units and start 2
        // the order is 2, 3, 0, 1, and the first targetable unit wins. An empty list skips the
        // loop and yields null.
        int startIndex = UnityEngine.Random.Range(0, masterController.Units.Count);
        for(int i=0; i<(masterController.Units.Count); i++)
        {
            int index = (i+startIndex)%(masterController.Units.Count);
            ActorController unit = masterController.Units[index].ActorController;
            if(CanTargetController(unit))
            {
                return unit;
            }
        }
        return null;
    }

    private EntityController GetRandomUnitWithAttributFromMaster(MasterController masterController, PlayerCharacterModel.Attributs attribut)
    {
        // Two passes pick uniformly among the matching targetable units. The first pass counts
        // them and the second walks to the drawn one. With 3 matches and a drawn index of 1, the
        // second match is returned when the counter drops below zero.
        int unitCount = 0;
        for(int i=0; i<masterController.Units.Count; i++)
        {
            ActorController unit = masterController.Units[i].ActorController;
            // Buscar siguiendo el orden del Master
            if(unit.AttackAttribut==attribut && CanTargetController(unit))
            {
                unitCount++;
            }
        }

        if(unitCount>0)
        {
            int index = UnityEngine.Random.Range(0, unitCount);
            for(int i=0; i<masterController.Units.Count; i++)
            {
                ActorController unit = masterController.Units[i].ActorController;
                if(unit.AttackAttribut==attribut && CanTargetController(unit))
                {
                    index--;
                    if(index<0)
                    {
                        return unit;
                    }
                }
            }
        }

        return null;
    }

    private EntityController GetRandomUnitWithRandomAttributFromMaster(MasterController masterController, List<PlayerCharacterModel.Attributs> attributs)
    {
        // Tries the tier's attributes in a randomly rotated order and returns a unit for the first
        // attribute that has one.
        int startIndex = UnityEngine.Random.Range(0, attributs.Count);
        for(int i=0; i<(attributs.Count); i++)
        {
            int index = (i+startIndex)%(attributs.Count);
            PlayerCharacterModel.Attributs attribut = attributs[index];
            EntityController unit = GetRandomUnitWithAttributFromMaster(masterController, attribut);
            if(unit!=null)
            {
                return unit;
            }
        }

        return null;
    }

    private EntityController GetBestTargetUnitFromMaster(MasterController masterController)
    {
        // Walks the tiers from most favoured down and falls back to any targetable unit when no
        // tier yields one.
        for(int i=0; i<OrderedFavoriteTargetAttributs.Count; i++)
        {
            EntityController unit = GetRandomUnitWithRandomAttributFromMaster(masterController, OrderedFavoriteTargetAttributs[i]);
            if(unit!=null)
            {
                return unit;
            }
        }
        return GetRandomUnitFromMaster(masterController);
    }

    private EntityController GetWorstTargetUnitFromMaster(MasterController masterController)
    {
        for(int i=(OrderedFavoriteTargetAttributs.Count-1); i>=0; i--)
        {
            EntityController unit = GetRandomUnitWithRandomAttributFromMaster(masterController, OrderedFavoriteTargetAttributs[i]);
            if(unit!=null)
            {
                return unit;
            }
        }
        return GetRandomUnitFromMaster(masterController);

    }

    private EntityController GetTargetFromMaster(MasterController masterController)
    {
        // Integer Random.Range excludes its upper bound. With AI 75, test covers 50 to 99, and 26
        // of those 50 values are at most 75, so the best target is chosen 52% of the time.
        if(unitController.AI>=50)
        {
            int test = UnityEngine.Random.Range(50, 100);
            if(test<=unitController.AI)
            {
                return GetBestTargetUnitFromMaster(masterController);
            }
            else
            {
                return GetRandomUnitFromMaster(masterController);
            }
        }
        else
        {
            // With AI 20, test covers 0 to 49, and 30 values are at least 20, so the worst target
            // is chosen 60% of the time. A lower AI means more worst picks.
            int test = UnityEngine.Random.Range(0, 50);
            if(test>=unitController.AI)
            {
                return GetWorstTargetUnitFromMaster(masterController);
            }
            else
            {
                return GetRandomUnitFromMaster(masterController);
            }
        }
    }

    private EntityController GetTargetForPlayerUnit()
    {
        // The player's explicit target takes priority, but only while it still passes the
        // targeting filter.
        if(masterPlayer.TargetController!=null && masterPlayer.TargetController.CurrentTarget!=null)
        {
            if(CanTargetController(masterPlayer.TargetController.CurrentTarget))
            {
                return masterPlayer.TargetController.CurrentTarget;
            }
        }
        return GetTargetFromMaster(masterEnemy);
    }

    private EntityController GetTargetForEnemyUnit()
    {
        return GetTargetFromMaster(masterPlayer);
    }

    protected override EntityController GetTarget()
    {
        EntityController target = null;
        if(unitController.IsPlayerEntity)
        {
            target = GetTargetForPlayerUnit();
        }
        else
        {
            target = GetTargetForEnemyUnit();
        }

        return target;
    }
}
