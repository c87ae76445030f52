/*
 * Draws an on-screen joystick for the move panel. Pressing places the holder at the touch point
 * and fades it in, and Update then offsets the stick by the drag from the origin, capped at 50
 * units. Releasing fades it out and stops the updates.
 */
using UnityEngine;

public class InputFeedbackController : MonoBehaviour 
{
	const float MaxStickMagnitude = 50f;

	private InputManager inputManager;
	public UITweener VisibilityTweener;
	public RectTransform Holder;
	public RectTransform Stick;
	private void Awake()
	{
		if (inputManager == null)
		{
			inputManager = SimpleSingleton<InputManager>.GetInstance;
		}

		VisibilityTweener.ResetToBeginning();
		enabled = false;
		inputManager.MovePanel.OnPress += OnPressed;
		inputManager.MovePanel.OnRelease += OnReleased;
	}

	private void OnDestroy()
	{
		if (inputManager != null)
		{
			inputManager.MovePanel.OnPress -= OnPressed;
			inputManager.MovePanel.OnRelease -= OnReleased;
		}
	}

	private void OnPressed()
	{
		Stick.localPosition = Vector3.zero;
		Holder.localPosition = MouseToNGUICoordinate(inputManager.MovePanel.CurrentPoint);
		VisibilityTweener.PlayForward();
		enabled = true;
	}

	private void OnReleased()
	{
		VisibilityTweener.PlayReverse();
		enabled = false;
	}

	/// <summary>
	/// Converts screen pixels to a 1280x720 layout centered on the screen, scaling each axis
	/// separately: on a 1920x1080 screen, (1440, 540) becomes (320, 0).
	/// </summary>
	public static Vector3 MouseToNGUICoordinate(Vector3 mousePosition)
	{
		Vector3 result = mousePosition - new Vector3(Screen.width/2f, Screen.height/2f, 0);
		result.x = result.x / Screen.width * 1280;
		result.y = result.y / Screen.height * 720;
		return result;
	}

	private void RefreshStick()
	{
		Vector3 dir = MouseToNGUICoordinate(inputManager.MovePanel.CurrentPoint) - MouseToNGUICoordinate(inputManager.MovePanel.OriginPoint);
		// Longer drags keep their direction but are cut to length 50, e.g. (60, 80) becomes (30,
		// 40).
		if (dir.sqrMagnitude >= MaxStickMagnitude * MaxStickMagnitude)
		{
			dir = dir.normalized * MaxStickMagnitude;
		}
		Stick.localPosition = dir;
	}

	void Update()
	{
		RefreshStick();
	}
}
