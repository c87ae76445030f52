/*
 * Floating battle text. Init places it at a world position or makes it follow a Transform, sets
 * its text and restarts its tweens. Each LateUpdate converts the world point to canvas coordinates
 * through BattleTextUIController. OnTweenOver hides the label and drops the followed target.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleTextUIElementController : MonoBehaviour
{
    public UITweener[] Tweeners;
    public Text TextLabel;

    private Transform Target;
    private Vector3 WorldPosition = Vector3.zero;

    protected Transform localTransform;

    private void Awake()
    {
        localTransform = transform;
        for(int i = 0; i < Tweeners.Length; i++)
        {
            if(Tweeners[i] != null)
            {
                Tweeners[i].ResetToBeginning();
            }
        }
    }

    /// <summary>
    /// Stores the target's current position as a fallback, then keeps the target so later frames
    /// follow it.
    /// </summary>
    public virtual void Init(Transform target, string text)
    {
        Init(target.position, text);
        Target = target;
    }

    public virtual void Init(Vector3 pos3D, string text)
    {
        WorldPosition = pos3D;
        if(TextLabel != null)
        {
            TextLabel.text = text;
        }
        gameObject.SetActive(true);
        for (int i = 0; i < Tweeners.Length; i++)
        {
            if (Tweeners[i] != null)
            {
                Tweeners[i].ResetToBeginning();
                Tweeners[i].PlayForward();
            }
        }
    }

    public void OnTweenOver()
    {
        gameObject.SetActive(false);
        Target = null;
    }

    /// <summary>
    /// A followed Target takes precedence. Once OnTweenOver clears it, the position stored by the
    /// last Init is used.
    /// </summary>
    protected virtual Vector3 GetTargetWorldPos()
    {
        Vector3 worldPosition = WorldPosition;
        if(Target != null)
        {
            worldPosition = Target.position;
        }

        return worldPosition;
    }

    protected virtual void LateUpdate()
    {
        Vector3 worldPosition = GetTargetWorldPos();
        localTransform.localPosition = SimpleSingleton<BattleTextUIController>.GetInstance.WorldToCanvasPosition(worldPosition);
    }
}
