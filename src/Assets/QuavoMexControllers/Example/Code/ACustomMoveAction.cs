using RAIN.Action;
using RAIN.Core;
using RAIN.Perception.Sensors;
using RAIN.Representation;
using UnityEngine;

/// <summary>
/// El objetivo de esta clase es aplicar los desplazamientos del AI. La idea es proporcionar metodos que faciliten la
/// aplicacion del movimiento en funcion de parametros como la ubicacion de los triggers de las plataformas.
/// Ejemplo: para evitar que un enemigo se caiga de una plataforma, se pueden establecer triggers en los laterales y
/// desactivar el movimiento si se detecta que un enemigo esta en los limites de la plataforma.
/// </summary>
public abstract class ACustomMoveAction : ACustomRainAction
{
    public EntityTriggerController TriggerController;

    public override void OnInitialize(AI ai)
    {
        TriggerController = ai.Body.GetComponent<EntityTriggerController>();

        base.OnInitialize(ai);
    }

    /// <summary>
    /// Only the horizontal side is checked. A target to the left needs CanMoveLeft and a target to
    /// the right needs CanMoveRight. Without a trigger controller every move is allowed.
    /// </summary>
    public bool CanApplyMove(AI ai)
    {
        if(TriggerController==null)
        {
            return true;
        }

        Vector3 targetDirection = ai.Motor.MoveTarget.TransformTarget.position - EntityController.LocalTransform.position;

        // A target at exactly the same x matches neither side, so no move is applied.
        if(targetDirection.x<0.0f && TriggerController.CanMoveLeft || targetDirection.x>0.0f && TriggerController.CanMoveRight)
        {
            return true;
        }

        return false;
    }
}
