/*
 * Tracks two touch panels, each bound to a single finger ID. The left half of the screen drives
 * movement and the right half drives actions. Each frame, Update runs press detection, position
 * update and release detection on each panel, in that order. A newly began touch claims a panel
 * when it is on that panel's half and not over UI. Its drag from the origin point is stored in
 * pixels, with a helper that converts it to centimetres through the screen DPI.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class InputManager : SimpleSingleton<InputManager> {

	public const int DefaultButton = 0;
	public const int InvalidFingerID = -1;
	public const float BaseDPI = 160;
	public const float INCHES_TO_CENTIMETERS = 2.54f;

	public class InputPanel{
		public int FingerID = InvalidFingerID;
		public bool IsPressed;
		public float TimeAtPress;

		public Vector3 OriginPoint = Vector3.zero;
		public Vector3 CurrentPoint = Vector3.zero;
		public Vector3 InputDirection = Vector3.zero;
		public Action OnPress;
		public Action OnRelease;

		public Vector3 InputDirectionInCentimeters{
			get{ 
				// A DPI under 10 is treated as unusable and replaced by 160. For example, a
				// 320-pixel drag at 160 dpi is 2 inches, which is 5.08 cm.
				var dpi = Screen.dpi < 10 ? BaseDPI: Screen.dpi;

				var inputDirectionInCm = InputDirection;
				inputDirectionInCm.x = (inputDirectionInCm.x)/dpi*INCHES_TO_CENTIMETERS;
				inputDirectionInCm.y = (inputDirectionInCm.y)/dpi*INCHES_TO_CENTIMETERS;
				return inputDirectionInCm;
			}
		}

		public float PressedDuration{
			// TimeAtPress is not reset on release, so this value keeps growing after the finger
			// lifts.
			get{ return Time.time - TimeAtPress;}
		}
	}

	public InputPanel MovePanel = new InputPanel();
	public InputPanel ActionPanel = new InputPanel();

	public bool IgnoreInput {get; private set; }
	private static List<RaycastResult> tempRaycastResults = new List<RaycastResult>();
	private Touch localTouch = new Touch();

	public void SetIgnoreInput(bool ignoreInput){
		IgnoreInput = ignoreInput;
	}

	public static bool IsPositionInMovePanel(Vector2 inputPos){
		// Strictly left of the middle counts as the move panel. On a 1080-wide screen, x = 540
		// belongs to the action panel.
		return inputPos.x < Screen.width/2f;
	}

	private static bool GetTouchForFingerID(int fingerID, out Touch result){
		result = new Touch ();

		for (int i = 0; i < Input.touchCount; i++) {
			var currTouch = Input.GetTouch(i);
			if(currTouch.fingerId == fingerID){
				// The touch is re-read from Input.touches at the same index that matched the
				// finger ID.
				result = Input.touches[i];
				return true;
			}
		}
		return false;
	}

	private void setPanelPressed(InputPanel panel, Vector2 inputPosition){
		panel.IsPressed = true;
		panel.OriginPoint = inputPosition;
		panel.CurrentPoint = panel.OriginPoint;
		panel.TimeAtPress = Time.time;

		if (panel.OnPress != null) {
			panel.OnPress ();
		}
	}

	private void setPanelReleased(InputPanel panel){
		panel.IsPressed = false;
		
		// OnRelease runs before the points are cleared, so handlers can still read the last
		// origin, position and direction.
		if (panel.OnRelease != null) {
			panel.OnRelease();
		}
		
		panel.OriginPoint = Vector3.zero;
		panel.CurrentPoint = Vector3.zero;
		panel.InputDirection = Vector3.zero;
		panel.FingerID = InvalidFingerID;
	}

	private void updatePanel(InputPanel panel, Vector2 inputPosition){
		panel.CurrentPoint = inputPosition;
		panel.InputDirection = panel.CurrentPoint - panel.OriginPoint;
		// The drag is flattened to the screen plane by forcing z to 0.
		panel.InputDirection = new Vector3 (panel.InputDirection.x, panel.InputDirection.y, 0);
	}

	private void checkRelease(InputPanel panel){
		if (panel.IsPressed) {
			var resultTouch = GetTouchForFingerID (panel.FingerID, out localTouch);
			// The panel is released when its finger is no longer reported, or when its touch has
			// ended or been canceled.
			if (!resultTouch || localTouch.phase == TouchPhase.Canceled || localTouch.phase == TouchPhase.Ended) {
				onReleaseMovePanel (panel);
			} 
		}
	}

	private void updateInput(InputPanel panel){
		if (panel.IsPressed) {
			var touchFound = GetTouchForFingerID(panel.FingerID, out localTouch);
			if(touchFound){
				updatePanel(panel,localTouch.position);
			}
		}
	}

	private void onPress(InputPanel panel){
		if (!panel.IsPressed) {
			// This relies on checkPress having just stored the claiming finger's ID in the panel.
			var touchFound = GetTouchForFingerID(panel.FingerID, out localTouch);
			if(touchFound){
				setPanelPressed(panel,localTouch.position);
			}
		}
	}

	private void onReleaseMovePanel(InputPanel panel){
		if (panel.IsPressed) {
			setPanelReleased(panel);
		}
	}

	public static bool IsPointerOverUI(float x, float y){
		return IsPointerOverUI (Mathf.RoundToInt (x), Mathf.RoundToInt (y));
	}

	public static bool IsPointerOverUI(int x, int y)
	{
		PointerEventData eventData = new PointerEventData(EventSystem.current);
		eventData.position = new Vector2 (x, y);
		// The static list is shared across calls, so it is emptied before the raycast and again
		// after counting.
		tempRaycastResults.Clear ();
		// Without a current EventSystem, nothing is raycast and the point counts as not over UI.
		if (EventSystem.current != null) {
			EventSystem.current.RaycastAll (eventData, tempRaycastResults);
		}
		var result = tempRaycastResults.Count > 0;
		tempRaycastResults.Clear ();
		return result;
	}

	private void checkPress(InputPanel panel, bool shouldBeInMovePanel){
		if (!panel.IsPressed) {
			//Let's check for each finger
			bool found = false;

			for (int i = 0; i < Input.touchCount; i++) {
				var currTouch = Input.GetTouch (i);
				if (currTouch.phase == TouchPhase.Began) {
					//If the pos is over UI, we DON't want to consider this as an input
					if (IsPointerOverUI (currTouch.position.x, currTouch.position.y)) {
						return;
					} else {
						if (IsPositionInMovePanel (currTouch.position) == shouldBeInMovePanel) {
							panel.FingerID = currTouch.fingerId;
							onPress (panel);
							found = true;
							break;
						}
					}
				}
			}
		}
	}

	private void UpdatePanel(InputPanel panel, bool shouldBeInMovePanel){
		checkPress (panel, shouldBeInMovePanel);
		// Running press before update lets a panel claimed this frame get its position at once.
		// Release runs last, so a touch that ended this frame frees the panel before the next
		// Update.
		updateInput (panel);
		checkRelease (panel);
	}

	void Update () {
		// The move panel is processed before the action panel each frame.
		UpdatePanel (MovePanel, true);
		UpdatePanel (ActionPanel, false);
	}
}
