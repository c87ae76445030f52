/*
 * Keeps the animator's PlacementColumn integer in step with the unit's placement column, setting
 * it on Awake, on every placement switch and again after a model loads.
 */
using UnityEngine;

[RequireComponent(typeof(UnitController))]
public class UnitAnimationController : ActorAnimationController 
{   
    /// <summary>
    /// Parameters name
    /// </summary>
    private const string Param_PlacementColumn = "PlacementColumn";

    private UnitController unitController;

    protected override void Awake()
    {
        base.Awake();
        unitController =  GetComponent<UnitController>();
        unitController.OnPlacementSwitch+= OnPlacementSwitch;
        OnPlacementSwitch();
    }

    protected override void OnModelLoaded(EntityModelInfos modelInfos)
    {
        base.OnModelLoaded(modelInfos);
        OnPlacementSwitch();
    }

    void OnPlacementSwitch()
    {
        // Skipped while the animator or the placement data is missing; the model-loaded call
        // applies it again later.
        if (Animator != null && unitController.CurrentPlacementData != null)
        {
            int placementColumn = (int)(unitController.CurrentPlacementData.Column);
            Animator.SetInteger(Param_PlacementColumn, placementColumn);
        }
    }
}
