/*
 * Moves the player master along x only, driven by the move panel's joystick or by a constant
 * rightward push. The input is scaled by screen size and rotated by the camera through the input
 * controller. It is then turned into a clamped speed and applied as an offset. That offset is
 * clamped to a horizontal range and blocked by the trigger controller's left and right limits.
 * Forward updates do nothing here.
 */
using UnityEngine;

[RequireComponent(typeof(MasterPlayerController), typeof(MasterPlayerInputController))]
public class MasterPlayerMoveController : EntityMoveController
{
	public Transform MoveTarget;

	private MasterPlayerInputController inputController;

	public AudioClip MoveSE = null;

	public float RotateSpeed = 1.0f;
	public float SpeedFactor = 1.0f;
	public float MagnitudeFactor = 1.0f;
	public float MinMagnitude = 5.0f;
	public float MaxMagnitude = 5.0f;
	public float StickDeadZone = 0.1f;

	public bool IsAutoMoving { get; private set; }

	protected override void Awake()
	{
		base.Awake();

		if(MoveTarget == null)
			MoveTarget = this.transform;

		inputController = GetComponent<MasterPlayerInputController>();
	}

	public override void WarpToPosition(Vector3 targetPos)
	{
		MoveTarget.position = targetPos;
	}

	protected Vector3 ClampPosition(Vector3 position)
	{
		// Keeps x between -3 and the map's MaxAllowedX; y and z are left unchanged.
		position.x = Mathf.Clamp(position.x, -3.0f, SimpleSingleton<MapManager>.GetInstance.MaxAllowedX);

		return position;
	}

	public override void MoveByOffset(Vector3 moveOffset)
	{
		Vector3 newPosition = MoveTarget.position + moveOffset;

		// force clamp other positions
		newPosition = ClampPosition(newPosition);

		MoveTarget.position = newPosition;
	}

	protected override Vector3 Get2DForward(Vector3 forward)
	{
		forward.y = 0.0f;
		forward.z = 0.0f;


		// Near-zero vectors are snapped to zero so that later checks treat them as no movement.
		if(forward.sqrMagnitude <= 0.0000000001f)
			forward = Vector3.zero;

		return forward;
	}
	private void MoveWithInputDir(Vector3 inputDir)
	{
		if(inputDir.sqrMagnitude > 0)
		{
			inputDir.x /= Screen.width;
			inputDir.y /= Screen.height;
			inputDir.z = 0;

			inputDir = inputController.ScreenSpaceToWorldPos(inputDir);

			// scale up:
			inputDir *= 1000.0f;

			// The speed is the squared length times MagnitudeFactor, clamped to [MinMagnitude,
			// MaxMagnitude], so with both at their default of 5 any input gives 5. The dead-zone
			// check comes after the clamp.
			float newMagnitude = inputDir.sqrMagnitude * MagnitudeFactor;
			newMagnitude = Mathf.Clamp(newMagnitude, MinMagnitude, MaxMagnitude);
			if(newMagnitude < StickDeadZone)
				return;

			// Get2DForward keeps only the x part. With camera yaw 0, speed 5, SpeedFactor 1 and a
			// 0.02 s frame, the unit moves 0.1 units.
			Vector3 direction = Get2DForward(inputDir.normalized) * newMagnitude * Time.deltaTime * SpeedFactor;

			if(direction.sqrMagnitude > 0.0000000001f)
			{
				if(triggerController != null)
				{
					// Movement toward a side that the trigger controller has closed is dropped for
					// this frame.
					if(!triggerController.CanMoveRight && direction.x > 0.00001f)
						return;

					if(!triggerController.CanMoveLeft && direction.x < -0.00001f)
						return;
				}

				MoveByOffset(direction);	
			}


		}
	}

	public void SetAutoMove(bool active)
	{
		IsAutoMoving = active;

		if(active)
			SoundManager.PlaySE(MoveSE, true);
		else
			SoundManager.StopSE(MoveSE);
	}

	public void Move()
	{
		var joystick = SimpleSingleton<InputManager>.GetInstance.MovePanel;

		Vector3 inputDir = joystick.InputDirection;

		MoveWithInputDir(inputDir);
	}

	void Update()
	{
		if(IsAutoMoving)
		{
			// A fixed rightward input, so auto move pushes the unit toward larger x every frame.
			MoveWithInputDir(Vector3.right * 1000);
		}
	}

	public override void SetForward(Vector3 newForward) { }
	protected override void UpdateForward() { }

}
