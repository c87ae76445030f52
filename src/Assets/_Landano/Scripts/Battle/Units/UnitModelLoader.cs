/*
 * Extends model loading so that, once a model is loaded, the unit's element badge shows the sprite
 * for its natural attribute and follows the body_01 bone.
 */
using UnityEngine;

[RequireComponent (typeof (UnitController))]
public class UnitModelLoader : ActorModelLoader
{
	protected UnitController unitController;
	public SpriteRenderer ElementRenderer;
	public FollowTransform ElementFollower;

	/// <summary>
	/// Raises the awake event.
	/// </summary>
	protected override void Awake ()
	{
		base.Awake ();
		
		unitController = GetComponent<UnitController>();
	}

	protected override void PostLoad ()
	{
		base.PostLoad ();
		ElementRenderer.sprite = SimpleSingleton<BattleResourceHolder>.GetInstance.GetElementDisplaySpriteForAttribut( unitController.NaturalAttribut );
		ElementFollower.SetTarget( this.BoneManager.GetTransform("body_01"));
	}
}
