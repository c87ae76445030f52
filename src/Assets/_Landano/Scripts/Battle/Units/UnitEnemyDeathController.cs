/*
 * Runs the enemy death sequence. Once the unit is set dead it waits, plays a particle effect at
 * the body bone, tints the model and shrinks it to zero. It then waits again and reports the unit
 * dead to the enemy wave controller. The effect instance is created once in Start under the unit's
 * parent, and Reset undoes the tint and scale so the unit can be reused.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// UnitEnemyDeathController Class.
/// </summary>
public class UnitEnemyDeathController : UnitDeathController
{
	public ParticleSystem DeathFXPrefab;
	
	private UnitController unitController;
	private ParticleSystem deathFX;
	
	public static readonly Color ModelColor = new Color(0.352f, 0, 0.275f);
	
	/// <summary>
	/// Stays -1 until Death_IE pushes the tint; Reset removes the color by this id.
	/// </summary>
	private int deathColorID = -1;
	
	private Vector3 DefaultScale = Vector3.one;
	
	private const float TimeBeforeHide = 1.5f;
	private const float TimeBeforeDeactivation = 0.5f;
	
	protected override void Awake ()
	{
		base.Awake ();
		
		unitController = GetComponent<UnitController>();
	}
	
	protected override void Start ()
	{
		base.Start ();
		
		if (DeathFXPrefab != null)
		{
			deathFX = Instantiate (DeathFXPrefab) as ParticleSystem;
			deathFX.transform.SetParent (transform.parent, false);
			deathFX.transform.localPosition = Vector3.zero;
		}
		
		// Captured in Start so Reset can restore the size after ScaleModel_IE has shrunk it to
		// zero.
		DefaultScale = unitController.LocalTransform.localScale;
	}
	
	protected override void OnSetDead ()
	{
		base.OnSetDead ();

		StartCoroutine (Death_IE());
	}
	
	/// <summary>
	/// Puts back the entity to default state
	/// </summary>
	public override void Reset ()
	{
		// The tint and shrink are undone only when the unit is dead.
		if (IsDead)
		{
			unitController.ColorController.RemoveColor(deathColorID);
			unitController.LocalTransform.localScale = DefaultScale;
		}
		
		base.Reset ();
	}
	
	/// <summary>
	/// Death sequence
	/// </summary>
	private IEnumerator ScaleModel_IE ()
	{
		float currTimer = 0;
		float time = 0.2f;
		Transform target = unitController.LocalTransform;
		Vector3 from = target.localScale;
		Vector3 newScale = Vector3.one;
		while (currTimer < time)
		{
			currTimer += Time.deltaTime;
			// Clamp01 holds the lerp at zero scale on the last frame even when the timer
			// overshoots 0.2.
			newScale = Vector3.Lerp (from, Vector3.zero, Mathf.Clamp01 (currTimer / time));
			target.localScale = newScale;
			yield return 0;
		}
		
		yield break;
	}
	
	/// <summary>
	/// Death sequence
	/// </summary>
	private IEnumerator Death_IE ()
	{
		// From OnSetDead to SetEnemyDead takes about 1.5 + 0.2 + 0.5 = 2.2 seconds plus frame
		// overshoot.
		yield return new WaitForSeconds (TimeBeforeHide);
		
		deathFX.transform.position = unitController.ModelLoader.BoneManager.GetTransform ("body_01").position;
		deathFX.Play (true);
		deathColorID = unitController.ColorController.PushColor (ModelColor, ActorColorController.ColorPriorities.Default);
		
		yield return StartCoroutine (ScaleModel_IE());
		
		yield return new WaitForSeconds (TimeBeforeDeactivation);
		
		SimpleSingleton<MasterManager>.GetInstance.MasterEnemy.EnemyWaveController.SetEnemyDead (unitController);
	}
}
