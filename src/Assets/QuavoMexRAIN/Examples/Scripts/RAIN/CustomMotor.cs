/*
 * Motor that keeps the base movement but decides arrival with an inclusive squared-distance test,
 * so a target 2 units away with CloseEnoughDistance 2 counts as reached (4 <= 4).
 */
using UnityEngine;
using RAIN.Motion;
using RAIN.Serialization;
using RAIN.Representation;

[RAINSerializableClass]
public class CustomMotor : BasicMotor
{
    public override bool Move()
    {
        return base.Move();
    }
    public override bool IsAt(MoveLookTarget aTarget)
    {
        if (Vector3.SqrMagnitude(AI.Kinematic.Position - aTarget.Position) <= (aTarget.CloseEnoughDistance * aTarget.CloseEnoughDistance))
        {
            return true;
        }
        return false;
    }
}
