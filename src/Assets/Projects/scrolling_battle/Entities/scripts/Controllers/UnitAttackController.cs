/*
 * Unit attack controller that cancels any ongoing attack whenever the unit switches placement,
 * leaving attack eligibility to the base class.
 */
using UnityEngine;

[RequireComponent(typeof(UnitController))]
public class UnitAttackController : ActorAttackController 
{
    private UnitController unitController;

    protected override void Awake()
    {
        base.Awake();
        unitController = GetComponent<UnitController>();
        unitController.OnPlacementSwitch += this.CancelAttack;
    }

    public override bool CanAttack()
    {
        return base.CanAttack();
    }
}
