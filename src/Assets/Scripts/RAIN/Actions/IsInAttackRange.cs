/*
 * Condition action that succeeds while the target stored in working memory is within range of one
 * of the actor's attacks. The target GameObject and the attack index are read at each start, and
 * the attack controller performs the range test on every execution.
 */
using RAIN.Action;
using RAIN.Core;
using RAIN.Representation;
using System;
using UnityEngine;

[RAINAction("Is target in attack range")]
public class IsInAttackRange : ACustomRainAction
{
    private ActorController actorController;
    private CapsuleCollider targetCapsuleCollider;
    private Transform targetTransform;
    private int attackIndex;

    public Expression TargetTransformVariable = new Expression();
    public Expression AttackIndexVariable = new Expression();

    /// <summary>
    /// Tests whether the target's position lies inside the collider's world-space axis-aligned
    /// bounding box. That box can be larger than the collider's own shape.
    /// </summary>
    public static bool IsColliderInRange(Transform entityTransform, Collider colliderB, Transform targetTransform)
    {
        bool isInRange = colliderB.bounds.Contains(targetTransform.position);
        return isInRange;
    }

    public override void OnInitialize(AI ai)
    {
        base.OnInitialize(ai);

        actorController = ai.Body.GetComponent<ActorController>();
        // A missing ActorController stops initialization with an exception instead of failing
        // later on every tick.
        if(actorController==null)
        {
            throw new Exception("No actor controller defined.");
        }
    }

    public override void OnStartAction(AI ai)
    {
        if(!TargetTransformVariable.IsVariable)
        {
            throw new Exception("TargetTransformVariable is not a valid variable.");
        }

        GameObject targetObject = ai.WorkingMemory.GetItem<GameObject>(TargetTransformVariable.VariableName);
        // A missing or destroyed object leaves both references null, which makes execution fail.
        targetTransform = targetObject != null ? targetObject.transform : null;
        targetCapsuleCollider = targetTransform != null ? targetTransform.GetComponent<CapsuleCollider>() : null;

        // Defaults to the first attack when no index expression is set.
        attackIndex = 0;
        if(AttackIndexVariable.IsValid)
        {
            attackIndex = AttackIndexVariable.Evaluate<int>(ai.DeltaTime, ai.WorkingMemory);
        }
    }

    public override ActionResult OnExecuteAction(AI ai)
    {
        // Controlador de ataque nulo
        if(actorController.AttackController==null || targetTransform==null)
        {
            return ActionResult.FAILURE;
        }

        bool isInRange = false;

        // The capsule collider is passed when the target has one. Otherwise the controller is
        // given only the target's position.
        if(targetCapsuleCollider!=null)
        {
            isInRange = actorController.AttackController.IsInRange(attackIndex, targetCapsuleCollider);
        }
        else
        {
            isInRange = actorController.AttackController.IsInRange(attackIndex, targetTransform.position);
        }

        // Estan en rango
        if(isInRange)
        {
            return ActionResult.SUCCESS;
        }

        return ActionResult.FAILURE;
    }
}
