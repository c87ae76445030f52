/*
 * Picks the player's target from a short tap on the action panel. Releases of at most 0.2 s cast a
 * ray from the main camera. A hit on a rigidbody whose EntityController is active and alive
 * becomes the current target, which is shown by the feedback controller and announced through
 * OnSetTarget.
 */
using UnityEngine;

public class MasterPlayerTargetController : MonoBehaviour
{
	public EntityController CurrentTarget {get; private set;}
	public event System.Action<EntityController> OnSetTarget;

	public TargetFeedbackController TargetFeedbackController;

	private void Awake()
	{
		SimpleSingleton<InputManager>.GetInstance.ActionPanel.OnRelease += OnRelease_ActionPanel;
	}

	public static bool IsEntityValidTarget(EntityController entityController)
	{
		if(entityController == null)
			return false;

		if(!entityController.gameObject.activeInHierarchy)
			return false;

		if(entityController.DeathController.IsDead)
			return false;

		return true;
	}

	private void OnRelease_ActionPanel()
	{
		if(SimpleSingleton<InputManager>.GetInstance.ActionPanel.PressedDuration <= MasterPlayerInputController.MaxTimeForClick)
		{
			var tapPos = SimpleSingleton<InputManager>.GetInstance.ActionPanel.CurrentPoint;
			TryRefreshTarget(tapPos);
		}
	}

	private void TryRefreshTarget(Vector3 inputPos)
	{
		var ray = Camera.main.ScreenPointToRay(inputPos);

		RaycastHit hit;
		// The mask 1 << 13 limits the ray to layer 13; a miss or an invalid entity leaves the
		// current target unchanged.
		bool hasHit = Physics.Raycast(ray, out hit, float.MaxValue, 1 << 13);

		if(hasHit && hit.collider.attachedRigidbody != null)
		{
			var newTarget = hit.collider.attachedRigidbody.GetComponent<EntityController>();

			if(IsEntityValidTarget(newTarget))
			{
				CurrentTarget = newTarget;


				if(TargetFeedbackController != null)
					TargetFeedbackController.SetCurrentTarget(CurrentTarget);

				if(OnSetTarget != null)
					OnSetTarget(CurrentTarget);
			}
		}
	}
}
