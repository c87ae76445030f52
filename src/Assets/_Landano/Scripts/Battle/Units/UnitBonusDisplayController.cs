using UnityEngine;
using System.Collections;
using BattleTextUITypes=BattleTextUIController.FormationBonusTypes;

/// <summary>
/// UnitBonusDisplayController Class.
/// </summary>
[RequireComponent (typeof (UnitController))]
public class UnitBonusDisplayController : MonoBehaviour
{
	/// <summary>
	/// Constant time between the display of the bonus/malus types
	/// </summary>
	private const float timeBetweenBonusDisplay = 0.2f;
	
	private UnitController unitController;
	private UnitCharacteristicsController characteristicsController;
	
	/// <summary>
	/// Indicates that a bonus was applied
	/// </summary>
	private bool appliedBonus = false;
	/// <summary>
	/// Indicates that a malus was applied
	/// </summary>
	private bool appliedMalus = false;
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake ()
	{
		unitController = GetComponent<UnitController>();
		characteristicsController = GetComponent<UnitCharacteristicsController>();
		// The bonus display is re-run every time the unit's placement switches.
		unitController.OnPlacementSwitch += DisplayBonus;
	}
	
	/// <summary>
	/// Displays the bonus coroutine
	/// </summary>
	public void DisplayBonus ()
	{
		// Bonuses only show from wave start on, once the unit has placement data and the formation
		// leader's condition accepts it.
		if (SimpleSingleton<BattlePhaseManager>.GetInstance.CurrentState >= BattlePhaseManager.States.WaveStart
			&& unitController.CurrentPlacementData != null
			&& characteristicsController.CanApplyFormationBonus())
		{
			// Stops a sequence that is still running, so two quick placement switches never
			// interleave their texts and pauses.
			StopAllCoroutines();
			StartCoroutine(DisplayBonus_IE());
		}
	}
	
	/// <summary>
	/// Diplays all the bonus/malus
	/// </summary>
	private IEnumerator DisplayBonus_IE ()
	{
		// Initialize values
		appliedBonus = false;
		appliedMalus = false;
		bool success = false;
		
		// MaxHP
		success = DisplayBonusRatio (unitController.CurrentFormation.MaxHPFactorRatio, BattleTextUITypes.HealthUp, BattleTextUITypes.HealthDown);
		if (success)
			yield return new WaitForSeconds (timeBetweenBonusDisplay);
		
		// DamageRatio
		success = DisplayBonusRatio (unitController.CurrentFormation.DamageRatio, BattleTextUITypes.DefenseUp, BattleTextUITypes.DefenseDown, true);
		if (success)
			yield return new WaitForSeconds (timeBetweenBonusDisplay);
		
		// AttackFactor
		success = DisplayBonusRatio (unitController.CurrentFormation.AttackFactorRatio, BattleTextUITypes.AttackUp, BattleTextUITypes.AttackDown);
		if (success)
			yield return new WaitForSeconds (timeBetweenBonusDisplay);
		
		// DefenseFactor
		success = DisplayBonusRatio (unitController.CurrentFormation.DefenseFactorRatio, BattleTextUITypes.DefenseUp, BattleTextUITypes.DefenseDown);
		if (success)
			yield return new WaitForSeconds (timeBetweenBonusDisplay);
		
		// SpeedFactor
		success = DisplayBonusRatio (unitController.CurrentFormation.SpeedFactorRatio, BattleTextUITypes.SpeedUp, BattleTextUITypes.SpeedDown);
		
		// Actor FX
		if (appliedBonus)
			unitController.FXController.LaunchBuffFX();
		else if (appliedMalus)
			unitController.FXController.LaunchDebuffFX();
	}
	
	/// <summary>
	/// Shows the bonus ratio.
	/// </summary>
	/// <param name="ratio">Ratio.</param>
	/// <param name="formationBonusUp">Formation bonus up.</param>
	/// <param name="formationBonusDown">Formation bonus down.</param>
	public bool DisplayBonusRatio (float ratio, BattleTextUIController.FormationBonusTypes formationBonusUp, BattleTextUIController.FormationBonusTypes formationBonusDown, bool inverted = false)
	{
		// A ratio of 1 means no change: nothing spawns, the flags stay untouched and the caller
		// skips its pause.
		if (Mathf.Approximately (1f, ratio))
			return false;
		
		// Example: with inverted set, 0.8 gives formationBonusUp and 1.2 gives formationBonusDown.
		BattleTextUIController.FormationBonusTypes textType = inverted ? formationBonusDown : formationBonusUp;
		
		if (ratio < 1f)
			textType = inverted ? formationBonusUp : formationBonusDown;
		
		// Flags accumulate over the whole sequence. If both were set, only the buff FX plays at
		// the end.
		appliedBonus |= textType == formationBonusUp;
		appliedMalus |= textType == formationBonusDown;
		
		SimpleSingleton<BattleTextUIController>.GetInstance.SpawnFormationBonus(textType, unitController.LocalTransform);
		
		return true;
	}
}
