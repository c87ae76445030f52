/*
 * Movement action that steers the motor toward a transform from working memory and succeeds on
 * arrival. Each start reloads the target, the close-enough distance and the optional result that
 * replaces RUNNING. Each execution moves only when input does not lock movement and the platform
 * triggers allow motion toward the target.
 */
using RAIN.Action;
using RAIN.Core;
using RAIN.Motion;
using RAIN.Representation;
using System;
using UnityEngine;

[RAINAction("Move to target")]
public class MoveToTarget : ACustomMoveAction
{
    public Expression CloseEnoughDistance = new Expression();
    public Expression TargetTransformVariable = new Expression();
    public Expression ActionResultWhenRunning = new Expression();

    private Transform targetTransform;

    private ActionResult RunningReplacer = ActionResult.RUNNING;

    public bool CanMove()
    {
        // La unidad no hereda de un controlador de input que pueda controlar los movimientos
        if(EntityController.InputController != null)
        {
            // Los controles estan bloqueados
            if(EntityController.InputController.IsMovementLocked)
            {
                return false;
            }
        }

        return true;
    }

    public override void OnStartAction(AI ai)
    {
        // Checked at every start, so a misconfigured node throws instead of failing silently.
        if(!TargetTransformVariable.IsVariable)
        {
            throw new Exception("TargetTransformVariable is not a valid variable.");
        }

        targetTransform = ai.WorkingMemory.GetItem<Transform>(TargetTransformVariable.VariableName);

        if(CloseEnoughDistance.IsValid)
        {
            ai.Motor.CloseEnoughDistance = CloseEnoughDistance.Evaluate<float>(ai.DeltaTime, ai.WorkingMemory);
        }
        else
        {
            ai.Motor.CloseEnoughDistance = ai.Motor.DefaultCloseEnoughDistance;
        }

        if(ActionResultWhenRunning.IsValid)
        {
            // Once set, the replacement result stays for later starts even if the expression
            // becomes invalid.
            RunningReplacer = ActionResultWhenRunning.Evaluate<ActionResult>(ai.DeltaTime, ai.WorkingMemory);
        }

        // Comprobar si la entidad puede moverse antes de aplicar los cambios
        if(CanMove())
        {
            // Establece el target del motor
            ai.Motor.MoveTarget.TransformTarget = targetTransform;
            // Facing also follows the target. When movement is locked, neither motor target is
            // updated and the motor keeps its previous ones.
            ai.Motor.FaceTarget.TransformTarget = targetTransform;
        }
    }

    public override ActionResult OnExecuteAction(AI ai)
    {
        // No puede moverse
        if(!CanMove() || targetTransform==null)
        {
            return ActionResult.FAILURE;
        }

        // Arrival is checked before moving, so a unit that is already there succeeds without a
        // Move call.
        Boolean atTarget = ai.Motor.IsAtMoveTarget;

        // Aplicar el movimiento
        if(!atTarget && CanApplyMove(ai))
        {
            atTarget = ai.Motor.Move();
        }

        if(atTarget)
        {
            return ActionResult.SUCCESS;
        }

        // Returns RUNNING unless another result was configured to replace it.
        return RunningReplacer;
    }
}
