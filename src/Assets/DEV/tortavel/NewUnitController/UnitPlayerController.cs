/*
 * Marks this unit controller as a player entity through IsPlayerEntity.
 */
using UnityEngine;

public class UnitPlayerController : UnitController {
    public override bool IsPlayerEntity
    {
        get
        {
            return true;
        }
    }
}
