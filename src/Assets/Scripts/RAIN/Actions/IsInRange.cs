/*
 * Condition action that succeeds when the target transform from working memory is within a
 * configurable distance of this entity.
 */
using RAIN.Action;
using RAIN.Core;
using RAIN.Representation;
using System;
using UnityEngine;

[RAINAction("Is in range")]
public class IsInRange : ACustomRainAction
{
    private Transform targetTransform;
    private float MaxRange;

    public Expression TargetTransformVariable = new Expression();
    public Expression RangeVariable = new Expression();

    /// <summary>
    /// The inclusive squared comparison avoids a square root: with range 3, a target exactly 3 away
    /// passes because 9 &lt;= 9.
    /// </summary>
    public static bool IsTransformInRange(Transform entityTransform, Transform targetTransform, float maxRange)
    {
        // Distancia al target menor a la del rango
        if((entityTransform.position-targetTransform.position).sqrMagnitude<=(maxRange*maxRange))
        {
            return true;
        }

        return false;
    }

    public override void OnInitialize(AI ai)
    {
        base.OnInitialize(ai);

        if(!TargetTransformVariable.IsVariable)
        {
            throw new Exception("TargetTransformVariable is not a valid variable.");
        }
    }

    public override void OnStartAction(AI ai)
    {
        // Re-read on every start, so a new target written to memory is picked up.
        targetTransform = ai.WorkingMemory.GetItem<Transform>(TargetTransformVariable.VariableName);

        if(RangeVariable.IsValid)
        {
            // Without a range expression, MaxRange keeps its previous value, which starts at 0. At
            // 0 only a target at the same position succeeds.
            MaxRange = RangeVariable.Evaluate<float>(ai.DeltaTime, ai.WorkingMemory);
        }
    }

    public override ActionResult OnExecuteAction(AI ai)
    {
        if((targetTransform!=null) && IsTransformInRange(EntityController.LocalTransform, targetTransform, MaxRange))
        {
            return ActionResult.SUCCESS;
        }

        return ActionResult.FAILURE;
    }
}
