/*
 * Shows a marker over the current target. SetCurrentTarget either moves the visual onto a target
 * or hides it. While the marker is visible the component stays enabled, so Update re-checks the
 * target every frame: it hides the marker once MasterPlayerTargetController rejects the target,
 * and otherwise keeps it on the target's position.
 */
using UnityEngine;

public class TargetFeedbackController : MonoBehaviour
{
    public GameObject Visual;
    private Transform VisualTransform;

    public bool IsVisible { get; private set; }

    private EntityController currentTarget;

    private void Awake()
    {
        VisualTransform = Visual.transform;
        // Starts hidden, which also disables the component, so Update does not run until a target
        // is set.
        Hide();
    }

    public void SetCurrentTarget(EntityController target)
    {
        if(target != null)
        {
            SetToTarget(target);
        }
        else
        {
            Hide();
        }
    }

    private void SetToTarget(EntityController target)
    {
        if (!IsVisible)
        {
            Visual.gameObject.SetActive(true);
            IsVisible = true;
            this.enabled = true;
        }

        currentTarget = target;
        refreshPosition();
    }

    private void Hide()
    {
        Visual.gameObject.SetActive(false);
        IsVisible = false;
        this.enabled = false;
    }

    private void checkAutoHide()
    {
        var isValidTarget = MasterPlayerTargetController.IsEntityValidTarget(currentTarget);
        if(!isValidTarget)
        {
            Hide();
        }
    }

    private void refreshPosition()
    {
        VisualTransform.position = currentTarget.LocalTransform.position;
    }

    private void Update()
    {
        checkAutoHide();
        if (IsVisible && currentTarget != null)
            refreshPosition();
    }
}
