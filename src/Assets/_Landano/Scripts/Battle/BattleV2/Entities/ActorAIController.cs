/*
 * Turns an actor's RAIN AI on and off over its life. Awake starts it off, and OnEnable waits in a
 * coroutine until BattlePhaseManager reports a battle, then turns it on. Death and respawn events
 * from the actor's DeathController switch the AI and every entity aspect off and back on. The
 * behaviour tree comes from AIModelInfos on the loaded model; Start handles both a model that is
 * already loaded and later loads.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using RAIN.BehaviorTrees;
using RAIN.Core;
using RAIN.Entities;
using RAIN.Minds;
using UnityEngine;

/// <summary>
/// Guarantees that GetComponent in Awake finds an ActorController.
/// </summary>
[RequireComponent(typeof(ActorController))]
public class ActorAIController : MonoBehaviour
{
    /// <summary>
    /// Mirrors Rig.AI.IsActive; it stays false when no Rig is assigned, because SetAIActive changes
    /// nothing then.
    /// </summary>
    public bool IsAIActive { get; private set; }
    public AIRig Rig;

    protected EntityRig EntityRig;
    
    private ActorController entityController;

    protected virtual void Awake()
    {
        entityController = GetComponent<ActorController>();

        if (Rig != null)
        {
            EntityRig = Rig.GetComponent<EntityRig>();
        }

	    // Starts inactive; the coroutine started by OnEnable, which runs after Awake, switches the
	    // AI on once a battle begins.
	    SetAIActive(false);
    }

    void OnEnable()
    {
		// Skips the wait when the AI is already active, for example when the object is re-enabled
		// after activation, since nothing here resets the flag on disable.
		if (!IsAIActive)
		    StartCoroutine(WaitAIActivation_IE());     
    }

    /// <summary>
    /// Polls every frame; subclasses can override the condition.
    /// </summary>
    protected virtual IEnumerator WaitAIActivation_IE()
    {
        while (!SimpleSingleton<BattlePhaseManager>.GetInstance.IsInBattle)
        {
            yield return 0;
        }

        SetAIActive(true);
        yield break;
    }

    // Use this for initialization
    protected virtual void Start()
    {
        if (entityController.ModelLoader != null)
        {
            entityController.ModelLoader.OnModelLoaded += OnModelLoaded;
            // The model may have finished loading before Start runs; this direct call covers that
            // case, and the event covers later loads.
            if (entityController.ModelLoader.IsModelLoaded)
            {
                OnModelLoaded(entityController.ModelLoader.ModelInfos);
            }
        }

        entityController.DeathController.OnDeath += OnDeath;
        entityController.DeathController.OnReset += OnRespawn;
    }

    /// <summary>
    /// Switches every aspect of the entity together with the AI, but only when an EntityRig was
    /// found in Awake.
    /// </summary>
    private void SetEntityAIActive(bool active)
    {
        if (EntityRig != null)
        {
            for (int i = 0; i < EntityRig.Entity.Aspects.Count; i++)
            {
                EntityRig.Entity.Aspects[i].IsActive = active;
            }
        }

        SetAIActive(active);
    }

    private void OnDeath()
    {
        SetEntityAIActive(false);
    }

    void OnRespawn()
    {
        SetEntityAIActive(true);
    }

    public void SetAIActive(bool active)
    {
        if (Rig != null)
        {
            Rig.AI.IsActive = active;
            IsAIActive = active;
        }
    }

    /// <summary>
    /// After the mind's tree is replaced, re-applying IsAIActive brings the rig's active state back
    /// in line with the flag.
    /// </summary>
    protected void LoadBTAsset(BTAsset behaviourTree)
    {
        if (behaviourTree != null && Rig != null)
        {
            (Rig.AI.Mind as BasicMind).SetBehavior(behaviourTree, new List<BTAssetBinding>());
            SetAIActive(IsAIActive);
        }
    }

    /// <summary>
    /// Models without AIModelInfos or without a tree keep whatever tree the rig already has.
    /// </summary>
    protected virtual void OnModelLoaded(EntityModelInfos modelInfos)
    {
        AIModelInfos aiModelInfos = modelInfos.GetComponent<AIModelInfos>();
        if (aiModelInfos != null && aiModelInfos.BehaviourTree != null)
        {
            LoadBTAsset(aiModelInfos.BehaviourTree);
        }
    }
}
