/*
 * Abstract base for a side's master entity. Subclasses supply the unit list, Awake caches the
 * characteristics controller and passive-effect watcher from the same GameObject, and
 * FireUnitGeneratedEvent lets the code that creates units notify listeners such as the drop
 * controller and the passive-effect watcher.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public abstract class MasterController : EntityController
{
    public MasterCharacteristicsController MasterCharacteristicsController { get; protected set; }

    public MasterPassiveEffectWatcher PassiveEffectWatcher { get; protected set; }

    public MasterFormationController FormationController;
    public abstract List<UnitContainer> Units { get; }

    public event Action OnUnitsGenerated;

    public void FireUnitGeneratedEvent()
    {
        if(OnUnitsGenerated != null)
        {
            OnUnitsGenerated.Invoke();
        }
    }

    protected override void Awake()
    {
        base.Awake();
        MasterCharacteristicsController = GetComponent<MasterCharacteristicsController>();
        PassiveEffectWatcher = GetComponent<MasterPassiveEffectWatcher>();
    }
}
