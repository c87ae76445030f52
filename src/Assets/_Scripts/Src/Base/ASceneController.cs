/*
 * Base scene controller whose Awake spawns the debug menu in debug builds, and the base container
 * in every build.
 */
using UnityEngine;

public abstract class ASceneController : MonoBehaviour
{

	protected ASceneController () { }

	protected virtual void Awake ()
	{

		if ( Debug.isDebugBuild )
		{
			InvokableDebugMenu.Invoke();
		}
		InvokableBaseContainer.Invoke();
	}
}
