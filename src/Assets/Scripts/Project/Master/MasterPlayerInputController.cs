/*
 * Turns touch-panel input into player actions for the master unit. OnEnable subscribes to press
 * and release on the InputManager's move and action panels, and OnDisable unsubscribes if the
 * manager still exists. Each Update first tries the pending action-panel action. Only when that
 * does not run does the buffer timer advance and the pending move-panel action get tried. A
 * counted UI lock, also raised by LockAll, tells listeners when it first engages and when it fully
 * releases.
 */
using UnityEngine;

public class MasterPlayerInputController : EntityInputController
{
	/**
	 *	Public
	 * */
	public enum PlayerActions
	{
		None = 0,
		Move,
		PressSkill,
		ReleaseOnSkill,
		ReleaseOffSkill
	}

	/**
	 *	Constants private
	 * */
		
	private const float ActionBufferTimer = 0.5f;


	/**
	 * Constants Public
	 * */
	public const float MaxTimeForClick = 0.2f;
	public const float MaxMagnitudeForAttack = 0.5f;
	public const float MaxMagnitudeForCharge = 0.5f;

	/**
	 * Public
	 * */

	public bool IgnoreInput = false;

	/**
	 *	Private
	 * */
	
	private MasterPlayerDeathController deathController;
	private MasterPlayerMoveController moveController;

	/**
	 *	Runtime
	 * */

	public Transform PlayerCameraTransform {get; private set;}

	/// <summary>
	/// The action pending on each panel; None means nothing is queued, and an action that runs is
	/// cleared back to None.
	/// </summary>
	public PlayerActions LastPlayerActionActionPanel {get; private set;}
	public PlayerActions LastPlayerActionMovePanel {get; private set;}

	// action buffer:
	private float		actionTimer					= 0.0f;
	private bool		isMovePanelPressed			= false;
	private bool		isActionPanelPressed		= false;

	/// <summary>
	/// Number of outstanding UI locks; nested LockUIAction calls need the same number of
	/// UnlockUIAction calls.
	/// </summary>
	int UIActionLockCount;
	public bool IsUIActionLocked
	{
		get { return UIActionLockCount > 0; }
	}

	public event System.Action<bool> OnChangeUIActionLock;

	public void LockUIAction()
	{
		UIActionLockCount++;
		// The event fires only when the count goes from 0 to 1, not on nested locks.
		if(UIActionLockCount == 1 && OnChangeUIActionLock != null)
			OnChangeUIActionLock(true);
	}
	public void UnlockUIAction()
	{
		var oldLockCount = UIActionLockCount;

		// The count never drops below zero. An unlock at 0 changes nothing and fires no event,
		// while going from 1 to 0 reports the release.
		UIActionLockCount = Mathf.Max(UIActionLockCount - 1, 0);
		if(oldLockCount == 1 && OnChangeUIActionLock != null)
			OnChangeUIActionLock(false);
	}

	public override void LockAll()
	{
		base.LockAll();
		LockUIAction();
	}
	public override void UnlockAll()
	{
		base.UnlockAll();
		UnlockUIAction();
	}

	protected override void Awake()
	{
		base.Awake();

		deathController = GetComponent<MasterPlayerDeathController>();
		moveController = GetComponent<MasterPlayerMoveController>();
	}

	protected override void Start()
	{
		base.Start();

		//find camera to lookup
		SetCameraPlayer(Camera.main != null ? Camera.main.transform : null);
	}

	private void OnEnable()
	{
		SimpleSingleton<InputManager>.GetInstance.MovePanel.OnPress += OnPress_MovePanel;
		SimpleSingleton<InputManager>.GetInstance.MovePanel.OnRelease += OnRelease_MovePanel;

		SimpleSingleton<InputManager>.GetInstance.ActionPanel.OnPress += OnPress_ActionPanel;
		SimpleSingleton<InputManager>.GetInstance.ActionPanel.OnRelease += OnRelease_ActionPanel;
	}

	private void OnDisable() 
	{
		// The manager may no longer exist when this component is disabled, so it is checked before
		// unsubscribing.
		if(ASingleton<InputManager>.HasInstance())
		{
			SimpleSingleton<InputManager>.GetInstance.MovePanel.OnPress -= OnPress_MovePanel;
			SimpleSingleton<InputManager>.GetInstance.MovePanel.OnRelease -= OnRelease_MovePanel;

			SimpleSingleton<InputManager>.GetInstance.ActionPanel.OnPress -= OnPress_ActionPanel;
			SimpleSingleton<InputManager>.GetInstance.ActionPanel.OnRelease -= OnRelease_ActionPanel;
		}
	}

	public void SetIgnoreInput(bool ignoreInput)
	{
		IgnoreInput = ignoreInput;
	}

	private void SetAction(PlayerActions newAction, bool actionPanel)
	{
		if(actionPanel)
		{
			LastPlayerActionActionPanel = newAction;
			// Setting an action-panel action restarts its 0.5 s buffer window; move-panel actions
			// have no timeout.
			actionTimer = 0.0f;
		}
		else
		{
			LastPlayerActionMovePanel = newAction;
		}
	}

	public void SetCameraPlayer(Transform cameraTransform)
	{
		if(cameraTransform == null)
		{
			// Without a camera the whole component is disabled, so Update stops handling input.
			enabled = false;
			return;
		}

		PlayerCameraTransform = cameraTransform;
	}

	private void OnPress_MovePanel()
	{
		isMovePanelPressed = true;
	}
	private void OnRelease_MovePanel()
	{
		if(isMovePanelPressed)
			isMovePanelPressed = false;
	}

	private void OnPress_ActionPanel()
	{
		isActionPanelPressed = true;
	}
	private void OnRelease_ActionPanel()
	{
		if(isActionPanelPressed)
		{
			isActionPanelPressed = false;
		}
	}

	public Vector3 ScreenSpaceToWorldPos(Vector3 screenSpacePos)
	{
		// revert z and height
		Vector3 localOffset = screenSpacePos;
		// Screen y becomes world z and height is dropped, so (0.1, 0.3, 0) becomes (0.1, 0, 0.3)
		// before it is rotated by the camera's yaw.
		localOffset.z = screenSpacePos.y;
		localOffset.y = 0.0f;

		if(PlayerCameraTransform != null)
		{
			// convert to local axis of the camera
			localOffset = MathHelper.VecRotateAroundWorldYAxis(localOffset, PlayerCameraTransform.rotation.eulerAngles.y);	
		}

		return localOffset;
	}

	private bool TryMove()
	{
		// Locked movement counts as not executed, so a pending Move stays queued and is retried
		// next frame.
		if(IsMovementLocked)
			return false;

		moveController.Move();
		return true;
	}
	private bool TryPressSkill()
	{
		return true;
	}
	private bool TryReleaseOnSkill()
	{
		return false;
	}
	private bool TryReleaseOffSkill()
	{
		return true;
	}
	private bool TryExecuteAction(PlayerActions action, bool isActionPanel)
	{
		// find out action to execute:
			bool execute = false;

			switch(action)
			{
				case PlayerActions.Move:
					execute = TryMove();
					break;

				case PlayerActions.PressSkill:
					execute = TryPressSkill();
					break;
				
				case PlayerActions.ReleaseOnSkill:
					execute = TryReleaseOnSkill();
					break;

				case PlayerActions.ReleaseOffSkill:
					execute = TryReleaseOffSkill();
					break;
			}

			// An executed action is cleared for its panel so it does not run again next frame.
			if(execute)
			{
				// discard it if it was already executed
				SetAction(PlayerActions.None, isActionPanel);
				return true;
			}
			
		return false;
	}

	private void UpdateInputActionBuffer()
	{
		if(LastPlayerActionActionPanel != PlayerActions.None)
		{
			// update action timer:
			actionTimer += Time.deltaTime;
			// An action-panel action that has not run within 0.5 s of accumulated frame time is
			// dropped.
			if(actionTimer >= ActionBufferTimer)
			{
				SetAction( PlayerActions.None, true);
			}
		}
	}

	private void Update()
	{
		// Ignoring input, or being dead, clears both pending actions before the execute step, so
		// nothing runs this frame.
		if(IgnoreInput || (deathController != null && deathController.IsDead))
		{
			SetAction( PlayerActions.None, true);
			SetAction( PlayerActions.None, false);
		}

		var lastActionForAction = TryExecuteAction(LastPlayerActionActionPanel, true);
		if(!lastActionForAction)
		{
			UpdateInputActionBuffer();
			TryExecuteAction(LastPlayerActionMovePanel, false);
		}
	}
}
