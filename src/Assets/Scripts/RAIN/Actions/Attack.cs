using RAIN.Action;
using RAIN.Core;
using RAIN.Perception.Sensors;
using RAIN.Representation;
using UnityEngine;

[RAINAction("Attack")]
public class Attack : ACustomRainAction
{
    // Ataque ejecutandose
    private ActorController actorController;
    private ActionResult result = ActionResult.NONE;

    /// <summary>
    /// While this is false the combo starts even when GetTarget returns null.
    /// </summary>
    public virtual bool NeedTarget { get { return false; } }

    /// <summary>
    /// Determina si una unidad es capaz de atacar.
    /// </summary>
    /// <returns>True si puede atacar, false en caso contrario.</returns>
    protected virtual bool CanAttack()
    {
        // La unidad no tiene controlador
        if(actorController==null)
        {
            return false;
        }

        // La unidad no tiene el controlador de ataque
        if(actorController.AttackController==null)
        {
            return false;
        }

        // La unidad no puede atacar
        if(!actorController.AttackController.CanAttack())
        {
            return false;
        }

        // La unidad esta muerto
        if(actorController.DeathController.IsDead)
        {
            return false;
        }

        // La unidad no puede realizar acciones
        if(actorController.InputController!=null && actorController.InputController.IsActionLocked)
        {
            return false;
        }

        // La unidad esta en pausa
        if(Time.timeScale<=float.Epsilon)
        {
            return false;
        }

        return true;
    }

    public override void OnInitialize(AI ai)
    {
        base.OnInitialize(ai);
        actorController = ai.Body.GetComponent<ActorController>();
        // The body must carry an ActorController with an AttackController here. The attack
        // controller can call GetTarget later to ask for a new target.
        actorController.AttackController.RequestNewTarget = GetTarget;
    }

    protected virtual EntityController GetTarget()
    {
        return null;
    }

    public override void OnStartAction(AI ai)
    {
        // The result is reset on every start so a failure from the previous run does not carry
        // over.
        result = ActionResult.NONE;

        if(actorController==null)
        {
            result = ActionResult.FAILURE;
        }

        if(CanAttack())
        {
            EntityController target = GetTarget();
            if(target==null && NeedTarget)
            {
                result = ActionResult.FAILURE;
            }
            else
            {
                actorController.AttackController.DoCombo(target);
            }
        }
        else
        {
            result = ActionResult.FAILURE;
        }
    }

    public override ActionResult OnExecuteAction(AI ai)
    {
        if(result==ActionResult.FAILURE)
        {
            return ActionResult.FAILURE;
        }

        // While attacking, the action keeps RUNNING. Once attacking stops, success depends on
        // whether the last attack completed.
        if(!actorController.AttackController.IsAttacking)
        {
            if(actorController.AttackController.LastAttackWasComplete)
            {
                return ActionResult.SUCCESS;
            }
            else
            {
                return ActionResult.FAILURE;
            }
        }

        return ActionResult.RUNNING;
    }
}
