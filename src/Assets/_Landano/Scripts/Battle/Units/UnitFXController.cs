/*
 * Points unit effects at the model's body_01 and root bones, caching each bone. Until the bone
 * manager exists or the bone is found, it falls back to the base targets.
 */
using UnityEngine;

public class UnitFXController : EntityFXController
{
	UnitController unitcontroller;
	Transform _FXTarget ;
	protected override Transform FXTarget { get 
		{
			// While the cache is null the lookup is retried on every access.
			if (_FXTarget == null && unitcontroller.ModelLoader.BoneManager != null) {
				_FXTarget = unitcontroller.ModelLoader.BoneManager.GetTransform ("body_01");
			}
			return _FXTarget != null ? _FXTarget : base.FXTarget;
		} }

	Transform _RootTarget ;
	protected override Transform RootTarget { get 
		{
			if (_RootTarget == null && unitcontroller.ModelLoader.BoneManager != null) {
				_RootTarget = unitcontroller.ModelLoader.BoneManager.GetTransform ("root");
			}
			return _RootTarget != null ? _RootTarget : base.RootTarget;
		} }
	
	protected override void Awake ()
	{
		base.Awake ();
		
		unitcontroller = GetComponent<UnitController>();
	}
	
}
