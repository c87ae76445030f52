/*
 * Keeps a unit's facing on the x axis. Each LateUpdate, after base movement, it sets the model
 * renderer's sorting order from its depth so nearer units draw in front.
 */
using UnityEngine;

/// <summary>
/// UnitMoveController Class.
/// </summary>
public class UnitMoveController : EntityMoveController
{
	private UnitController unitController;
	private Renderer targetRenderer;

	public Vector3 DefaultForward { get; protected set; }
	
	protected override void Awake ()
	{
		base.Awake ();
		
		DefaultForward = Vector3.right;
		
		unitController = GetComponent<UnitController>();
	}

	/// <summary>
	/// Gets a 2D forward of the entity.
	/// </summary>
	protected override Vector3 Get2DForward (Vector3 forward)
	{
		forward.y = 0f;
		forward.z = 0f;
		// A near-zero input keeps the last facing. While time is running and the move panel isn't
		// pressed, it falls back to DefaultForward instead.
		if (forward.sqrMagnitude <= 0.01f) {
			forward = lastForward;
			if (Time.deltaTime > float.Epsilon && !SimpleSingleton<InputManager>.GetInstance.MovePanel.IsPressed)
				forward = DefaultForward;
		}

		forward.y = 0f;
		forward.z = 0f;

		return forward.normalized;
	}
	
	/// <summary>
	/// Updates the draw order.
	/// </summary>
	void UpdateDrawOrder ()
	{
		if (unitController.ModelLoader.IsModelLoaded) {
			if (targetRenderer == null && unitController.ModelLoader.ModelInfos != null && unitController.ModelLoader.ModelInfos.skeletonRenderer != null)
				targetRenderer = unitController.ModelLoader.ModelInfos.skeletonRenderer.GetComponent<Renderer>();
			
			if (targetRenderer != null)
				targetRenderer.sortingOrder = Mathf.RoundToInt (unitController.LocalTransform.localPosition.z * 10f) * -1;
		}
	}

	/// <summary>
	/// The LateUpdate event monobehaviour.
	/// </summary>
	protected override void LateUpdate ()
	{
		base.LateUpdate ();
		
		UpdateDrawOrder();
	}
}
