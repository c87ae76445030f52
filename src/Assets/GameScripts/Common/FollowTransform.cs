using UnityEngine;

/// <summary> Keeps its object on a target transform (HP gauges, markers, shadows, contact FX), Offset apart. </summary>
public class FollowTransform : MonoBehaviour
{
    public Transform Target;
    public Vector3 Offset = Vector3.zero;

    public void SetTarget(Transform target)
    {
        Target = target;
        Follow();
    }

    void LateUpdate()
    {
        Follow();
    }

    private void Follow()
    {
        if (Target != null)
        {
            transform.position = Target.position + Offset;
        }
    }
}
