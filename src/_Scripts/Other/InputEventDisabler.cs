/*
 * Activates CacheObj to disable input and deactivates it to enable input; Awake starts with it
 * inactive.
 */
using UnityEngine;

public class InputEventDisabler : SimpleSingleton<InputEventDisabler> {
	
	public GameObject CacheObj;
	
	protected override void Awake()
	{
		base.Awake();
		
		SetInputEnabled(true);
	}
	
	public void EnableInput()
	{
		SetInputEnabled(true);
	}
	
	public void DisableInput()
	{
		SetInputEnabled(false);
	}
	
	public void SetInputEnabled(bool enable)
	{
		CacheObj.SetActive(!enable);
	}
}
