using RAIN.Action;
using RAIN.Core;
using RAIN.Motion;
using RAIN.Representation;
using System;
using UnityEngine;

[RAINAction("Follow target")]
public class FollowTarget : ACustomMoveAction
{
    private Transform targetTransform;
    private EntityMoveController targetMoveController;
    private float speed;

    public Expression TargetTransformVariable = new Expression();
    public Expression CloseEnoughDistance = new Expression();
    public Expression SpeedVariable = new Expression();
    public Expression ActionResultWhenRunning = new Expression();

    /// <summary>
    /// The default is RUNNING. ActionResultWhenRunning can change what is reported while the unit
    /// is still moving.
    /// </summary>
    private ActionResult RunningReplacer = ActionResult.RUNNING;

    public bool CanMove()
    {
        // La unidad no hereda de un controlador de input que pueda controlar los movimientos
        if(EntityController.InputController!=null)
        {
            // Los controles estan bloqueados
            if(EntityController.InputController.IsMovementLocked)
            {
                return false;
            }
        }

        return true;
    }

    public override void OnInitialize(AI ai)
    {
        base.OnInitialize(ai);

        if(!TargetTransformVariable.IsVariable)
        {
            throw new Exception("TargetTransformVariable is not a valid variable.");
        }

        // The target is read once, at first initialization. If it is null then, every Execute
        // fails.
        targetTransform = ai.WorkingMemory.GetItem<Transform>(TargetTransformVariable.VariableName);
        
        if(targetTransform==null)
        {
        }
        else
        {
            targetMoveController = targetTransform.GetComponent<EntityMoveController>();
        }
    }

    public override void OnStartAction(AI ai)
    {
        if(CloseEnoughDistance.IsValid)
        {
            ai.Motor.CloseEnoughDistance = CloseEnoughDistance.Evaluate<float>(ai.DeltaTime, ai.WorkingMemory);
        }
        else
        {
            ai.Motor.CloseEnoughDistance = ai.Motor.DefaultCloseEnoughDistance;
        }

        if(SpeedVariable.IsValid)
        {
            speed = SpeedVariable.Evaluate<float>(ai.DeltaTime, ai.WorkingMemory);
        }
        else
        {
            speed = ai.Motor.DefaultSpeed;
        }

        if(ActionResultWhenRunning.IsValid)
        {
            RunningReplacer = ActionResultWhenRunning.Evaluate<ActionResult>(ai.DeltaTime, ai.WorkingMemory);
        }

        // Comprobar si la entidad puede moverse antes de aplicar los cambios
        if(CanMove())
        {
            // Establece el target del motor
            if(targetTransform!=null)
            {
                ai.Motor.MoveTarget.TransformTarget = targetTransform;
                ai.Motor.MoveTarget.CloseEnoughDistance = ai.Motor.CloseEnoughDistance;
            }
        }
    }

    public override ActionResult OnExecuteAction(AI ai)
    {
        // No puede moverse
        if(!CanMove() || targetTransform==null)
        {
            return ActionResult.FAILURE;
        }

        Boolean atTarget = ai.Motor.IsAtMoveTarget;

        // Esta cerca del target
        if(atTarget)
        {
            return ActionResult.SUCCESS;
        }

        Vector3 direction = EntityController.LocalTransform.position - targetTransform.position;

        // La distancia a la que se encuentra el target es menor a la distancia a la que se igualarian,
        // por tanto actualizar la velocidad con la del target (en caso de estar disponible).
        if(direction.sqrMagnitude<=speed*Time.deltaTime*speed*Time.deltaTime)
        {
            if(targetMoveController!=null)
            {
                ai.Motor.Speed = targetMoveController.Velocity.magnitude;
            }
            else
            {
                ai.Motor.Speed = Mathf.Min(direction.magnitude/Time.deltaTime, speed);
            }
        }
        else
        {
            ai.Motor.Speed = speed;
        }

        // Aplicar el movimiento
        if(CanApplyMove(ai))
        {
            if(!atTarget)
            {
                atTarget = ai.Motor.Move();
            }
        }

        if(atTarget)
        {
            return ActionResult.SUCCESS;
        }

        return RunningReplacer;
    }
}
