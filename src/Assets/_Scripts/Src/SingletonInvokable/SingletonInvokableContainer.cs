/*
 * Spawns the base container from "Base/BaseContainer" and keeps it across scene loads unless
 * IsMarkedForDestroy is set.
 */
using UnityEngine;

public class InvokableBaseContainer : MonoSingletonInvokable<InvokableBaseContainer>
{

	public InvokableBaseContainer () {}

	public static void Invoke ()
	{
		InvokableBaseContainer.Invoke("Base/BaseContainer");
	}
	
	protected override void Awake ()
	{
		base.Awake ();
		if ( IsMarkedForDestroy ) return;
		DontDestroyOnLoad(gameObject);
	}
}
