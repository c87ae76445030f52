/*
 * Singleton base that, on each scene load, soft-activates itself only in allowed scenes and
 * destroys itself unless WorldLoader.NextScene is allowed.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public abstract class MonoSingletonInvokableLevelCheck<T>:MonoSingletonInvokable <T> where T: MonoSingleton<T> {
	
	protected abstract List<string> AllowedLevelNames { get; }
	
	protected abstract void SetSoftActive(bool active);

	protected MonoSingletonInvokableLevelCheck () {}

	protected virtual void OnLevelWasLoaded (int level)
	{
		if ( !AllowedLevelNames.Contains(SceneManager.GetActiveScene().name) )
		{
			SetSoftActive(false);	
		}
		else 
		{
			SetSoftActive(true);	
		}
		
		// The object survives only while the scene queued in WorldLoader.NextScene is in the
		// allowed list.
		if ( AllowedLevelNames.Contains(WorldLoader.NextScene) )
		{
			// dont destroy next scene object.
		}
		else
		{
			Destroy (gameObject);
		}
	}
}
