/*
 * Runs a unit's behaviour-tree AI. The tree loads when the model is ready. Activation waits until
 * the battle phase reaches WaveInit, then fills working memory with both masters, ranks attack
 * attributes and turns the AI on. OrderedFavoriteTargetAttributs groups attributes by the damage
 * multiplier the unit's natural attribute has against them, best first. Phase changes also retune
 * the motor speed.
 */
using System.Collections;
using System.Collections.Generic;
using RAIN.BehaviorTrees;
using RAIN.Core;
using RAIN.Representation;
using UnityEngine;
using Models;

[RequireComponent(typeof(UnitController))]
public class UnitAIController : ActorAIController
{
    public const string MasterPlayerVarName = "MasterPlayer";
    public const string MasterEnemyVarName = "MasterEnemy";

    public BTAsset UnitBehaviourTree;

    private UnitController unitController;
    /// <summary>
    /// Motor speed captured in Start, used as the base for the phase-dependent speed changes.
    /// </summary>
    private float defaultSpeed;

    /// <summary>
    /// Attribute groups ranked from the highest to the lowest damage multiplier; attributes that
    /// share a multiplier sit in the same group.
    /// </summary>
    public List<List<PlayerCharacterModel.Attributs>> OrderedFavoriteTargetAttributs = new List<List<PlayerCharacterModel.Attributs>>();
    
    protected override void Awake()
    {
        base.Awake();
        unitController = GetComponent<UnitController>();
    }

    protected override void Start()
    {
        base.Start();

        if (Rig != null)
        {
            defaultSpeed = Rig.AI.Motor.DefaultSpeed;
        }

        SimpleSingleton<BattlePhaseManager>.GetInstance.OnChangePhase += OnBattlePhaseChanged;
    }

    private void BuildOrderedTargetAttributs()
    {
        List<PlayerCharacterModel.Attributs> orderedAttributs = new List<PlayerCharacterModel.Attributs>();
        System.Array enumValues = System.Enum.GetValues(typeof(PlayerCharacterModel.Attributs));
        for(int i=0; i<enumValues.Length; i++)
        {
            orderedAttributs.Add((PlayerCharacterModel.Attributs)enumValues.GetValue(i));
        }

        PlayerCharacterModel.Attributs naturalAttribut = unitController.NaturalAttribut;
        // Comparing y against x sorts in descending order, so the attribute that the natural
        // attribute damages most comes first.
        orderedAttributs.Sort((PlayerCharacterModel.Attributs x, PlayerCharacterModel.Attributs y) => 
        {
            return DamageManager.AttributDamageMatrix[(int)naturalAttribut, (int)y].CompareTo(
                DamageManager.AttributDamageMatrix[(int)naturalAttribut, (int)x]);
        });

        // make groups of same value
        OrderedFavoriteTargetAttributs.Clear();
        for(int i=0; i<orderedAttributs.Count; i++)
        {
            List<PlayerCharacterModel.Attributs> attributGroup = new List<PlayerCharacterModel.Attributs>();
            int attributValue = (int)orderedAttributs[i];
            float affinity = DamageManager.AttributDamageMatrix[(int)naturalAttribut, attributValue ];

            int j = 0;
            for(j=i; j<orderedAttributs.Count; j++)
            {
                PlayerCharacterModel.Attributs curAttribut = orderedAttributs[j];
                // The float.Epsilon tolerance makes this, in effect, an exact equality test on the
                // multipliers.
                if(Mathf.Abs(DamageManager.AttributDamageMatrix[(int)naturalAttribut, (int)curAttribut] - affinity) <= float.Epsilon)
                {
                    attributGroup.Add( curAttribut );
                }
                else
                {
                    break;
                }
            }
            // Jumps to the group's last member so that the loop increment starts the next group at
            // j; for example, sorted multipliers 1.5, 1.5, 1.0, 0.5 give groups of two, one and
            // one.
            i = j-1;
            OrderedFavoriteTargetAttributs.Add(attributGroup);
        }
    }

    protected override IEnumerator WaitAIActivation_IE()
    {
        // wait for battle to start
        while (SimpleSingleton<BattlePhaseManager>.GetInstance.CurrentState < BattlePhaseManager.States.WaveInit)
        {
            yield return 0;
        }

        // Memory is filled and attributes are ranked before SetAIActive, so both are ready when
        // the tree starts.
        SetNecessaryMemoryData();
        BuildOrderedTargetAttributs();
        SetAIActive(true);
    }

    protected virtual void SetNecessaryMemoryData()
    {
        if (this.Rig != null)
        {
            this.Rig.AI.WorkingMemory.SetItem<MasterPlayerController>(MasterPlayerVarName, SimpleSingleton<MasterManager>.GetInstance.MasterPlayer);
            this.Rig.AI.WorkingMemory.SetItem<MasterEnemyController>(MasterEnemyVarName, SimpleSingleton<MasterManager>.GetInstance.MasterEnemy);
        }
    }

    private void OnBattlePhaseChanged(BattlePhaseManager.States newState)
    {
        if (Rig != null)
        {
            if (newState == BattlePhaseManager.States.WaveInit)
            {
                // WaveInit runs the motor at five times the default speed (2 becomes 10); every
                // other phase restores the default.
                Rig.AI.Motor.DefaultSpeed = defaultSpeed * 5;
            }
            else
            {
                Rig.AI.Motor.DefaultSpeed = defaultSpeed;
            }
        }
    }

    protected override void OnModelLoaded(EntityModelInfos modelInfos)
    {
        if (UnitBehaviourTree != null)
        {
            LoadBTAsset(UnitBehaviourTree);
        }
    }
}
