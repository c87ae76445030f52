/*
 * Sets a 30 fps frame-rate target and turns off screen sleep on Awake, then on every Update
 * compares Input.deviceOrientation with the last value it saw and raises OnScreenOrientationChange
 * whenever the two differ.
 */
using System;
using UnityEngine;

public class ApplicationController : MonoSingleton<ApplicationController>
{
	public bool SuccessfullyLoadedBundles;

	public event Action OnScreenOrientationChange;

	private DeviceOrientation _currentOrientation;

	protected override void Awake ()
	{
		base.Awake ();
		
		// for performance
		Application.targetFrameRate = 30;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	private void OnApplicationFocus(bool focusStatus)
	{
	}
	
	private void checkOrientationChange()
	{
		// _currentOrientation starts at the enum's default value, so the first reading that
		// differs from that default also raises the event.
		if (_currentOrientation != Input.deviceOrientation)
		{
			_currentOrientation = Input.deviceOrientation;

			if (OnScreenOrientationChange != null)
			{
				OnScreenOrientationChange();
			}
		}
	}

	void Update()
	{
		checkOrientationChange();
	}
}
