/*
 * Finds the nearest object that a named sensor reports for a named aspect and stores its mount
 * point's GameObject in a working-memory variable. The sensor and aspect names are evaluated once,
 * during the first start, so later changes to those expressions are not picked up.
 */
using RAIN.Action;
using RAIN.Core;
using RAIN.Entities.Aspects;
using RAIN.Motion;
using RAIN.Perception.Sensors;
using RAIN.Representation;
using UnityEngine;

[RAINAction("Detect closest target")]
public class DetectClosestTarget : ACustomRainAction
{
    // Sensor con el que se detectan los objetivos
    public Expression Sensor = new Expression();
    // Aspect a buscar
    public Expression Aspect = new Expression();
    // Variable en la que se guardara el objetivo
    public Expression TargetVariable = new Expression();

    // Nombre del sensor
    private string SensorName = string.Empty;
    // Nombre del Aspect
    private string AspectName = string.Empty;

    public override void OnInitialize(AI ai)
    {
        base.OnInitialize(ai);

        if(Sensor.IsValid)
        {
            SensorName = Sensor.Evaluate<string>(ai.DeltaTime, ai.WorkingMemory);
        }
        if(Aspect.IsValid)
        {
            AspectName = Aspect.Evaluate<string>(ai.DeltaTime, ai.WorkingMemory);
        }

        if(!string.IsNullOrEmpty(SensorName) && string.IsNullOrEmpty(AspectName))
        {
        }
    }

    public override void OnStartAction(AI ai)
    {
    }

    public override ActionResult OnExecuteAction(AI ai)
    {
        // Fails when either name was missing or empty at initialization.
        if(string.IsNullOrEmpty(SensorName) || string.IsNullOrEmpty(AspectName))
        {
            return ActionResult.FAILURE;
        }

        // A negative value marks that no candidate has been seen yet. Squared distances are never
        // negative, so the first match always replaces it.
        float targetMinSqrMagnitude = -1.0f;
        RAINAspect target = null;

        RAINSensor sensor = ai.Senses.GetSensor(SensorName);
        sensor.Sense(AspectName, RAINSensor.MatchType.ALL);

        for(int i=0; i<sensor.Matches.Count; i++)
        {
            float distance = Vector3.SqrMagnitude(EntityController.LocalTransform.position - sensor.Matches[i].MountPoint.position);
            // The strict comparison keeps the earlier match when two distances are equal.
            if(targetMinSqrMagnitude<0.0f || distance<targetMinSqrMagnitude)
            {
                targetMinSqrMagnitude = distance;
                target = sensor.Matches[i];
            }
        }

        // When there are no matches, target stays null and the action fails without writing the
        // variable.
        if(target!=null)
        {
            ai.WorkingMemory.SetItem<GameObject>(TargetVariable.VariableName, target.MountPoint.gameObject);
            return ActionResult.SUCCESS;
        }

        return ActionResult.FAILURE;
    }
}
