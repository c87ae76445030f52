/*
 * Counts, per passive effect type, how many launches of that effect are currently running across
 * the master's units, by subscribing to each unit's passive controller. Counts are cleared when
 * units are generated and when the master dies. Every change raises OnUpdatePassiveEffectCounts,
 * and individual launches and stops are also forwarded with the effect itself. HasPassiveEffect
 * answers from these counts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MasterController))]
public class MasterPassiveEffectWatcher : MonoBehaviour
{
    private MasterController masterController;

    /// <summary>
    /// Keyed by the effect type cast to int; the value is the number of launches not yet matched by
    /// a stop.
    /// </summary>
    [HideInInspector]
    public Dictionary<int, int> PassiveEffectCounts = new Dictionary<int, int>();

    /// <summary>
    /// パッシブスキル効果が変更された
    /// </summary>
    public event Action OnUpdatePassiveEffectCounts;

    /// <summary>
    /// パッシブ効果発動
    /// </summary>
    public event Action<APassiveEffect> OnLaunchedPassiveEffect;

    /// <summary>
    /// パッシブ効果消去
    /// </summary>
    public event Action<APassiveEffect> OnRemovedPassiveEffect;

    #region MonoBehaviour Status Event methods
    void Awake()
    {
        masterController = GetComponent<MasterController>();
    }

    void Start()
    {
        // Subscribes for later generations and also runs once now, to pick up units that already
        // exist.
        masterController.OnUnitsGenerated += OnUnitsGenerated;
        OnUnitsGenerated();
        OnStart();
    }

    private void OnStart()
    {
        masterController.DeathController.OnDeath += OnDeath;
    }
    #endregion

    private void OnUnitsGenerated()
    {
        PassiveEffectCounts.Clear();
        if (masterController.Units != null)
        {
            for (int i = 0; i < masterController.Units.Count; i++)
            {
                // Handlers are added on each generation, for every unit in the current list.
                masterController.Units[i].ActorController.PassiveController.OnLaunchPassiveEffect += OnLaunchPassiveEffect;
                masterController.Units[i].ActorController.PassiveController.OnStopPassiveEffect += OnStopPassiveEffect;
            }
        }
        fireUpdateEffectCountsEvent();
    }

    private void OnDeath()
    {
        // After this, stop events for effects launched earlier find no key and leave the counts
        // empty.
        PassiveEffectCounts.Clear();
        fireUpdateEffectCountsEvent();
    }
    #region private methods
    private void OnLaunchPassiveEffect(APassiveEffect effect)
    {
        // The first launch of a type creates its entry with a count of 1; later launches add 1.
        if (!PassiveEffectCounts.ContainsKey((int)effect.EffectType))
        {
            PassiveEffectCounts.Add((int)effect.EffectType, 1);
        }
        else
        {
            PassiveEffectCounts[(int)effect.EffectType] += 1;
        }
        fireUpdateEffectCountsEvent();

        if(OnLaunchedPassiveEffect != null)
        {
            OnLaunchedPassiveEffect.Invoke(effect);
        }
    }

    private void OnStopPassiveEffect(APassiveEffect effect)
    {
        if (PassiveEffectCounts.ContainsKey((int)effect.EffectType))
        {
            // Floored at 0, so extra stops cannot go negative; a stop for an unknown type changes
            // nothing but still raises both events.
            PassiveEffectCounts[(int)effect.EffectType] = Mathf.Max(PassiveEffectCounts[(int)effect.EffectType] - 1, 0);
        }
        fireUpdateEffectCountsEvent();

        if (OnRemovedPassiveEffect != null)
        {
            OnRemovedPassiveEffect.Invoke(effect);
        }
    }
    #endregion

    public bool HasPassiveEffect(Models.SkillModel.SkillEffects skillEffect)
    {
        int effectCount = 0;
        // A missing key and a count of 0 both mean the effect is not active.
        bool has = PassiveEffectCounts.TryGetValue((int)skillEffect, out effectCount);
        if (has)
        {
            return effectCount > 0;
        }

        return false;
    }

    void fireUpdateEffectCountsEvent()
    {
        if(OnUpdatePassiveEffectCounts != null)
        {
            OnUpdatePassiveEffectCounts.Invoke();
        }
    }
}
