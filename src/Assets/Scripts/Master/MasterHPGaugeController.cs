/*
 * Hands the gauge assigned in the inspector to the base class in Start.
 */
using UnityEngine;

public class MasterHPGaugeController : EntityHPGaugeController
{
    public HPGauge MasterHPGauge;

    protected override void Start()
    {
        base.Start();
        SetHPGauge(MasterHPGauge);
    }
}
