/*
 * Creates the player's units from the current battle data and wires them into the formation
 * system. Start must run generateUnits before the formation controller is initialized and the
 * units are linked to placements. Linking walks the Units list by index, and the initial formation
 * is set last.
 */
using UnityEngine;
using System.Collections.Generic;
using Models;

[RequireComponent(typeof(MasterPlayerCharacteristicsController))]
public class MasterPlayerController : MasterController 
{
	private const float ZSpawnPosRange = 2.0f;

	public UnitContainer UnitContainerPrefab;
	public Transform UnitSpawnPoint;
	public Transform UnitHolder;

	[HideInInspector]
	private List<UnitContainer> _units = new List<UnitContainer>();
	public override List<UnitContainer> Units	{	get { return _units;	}	}

	public MasterPlayerTargetController TargetController { get; private set; }

	protected override void Awake()
	{
		base.Awake();

		TargetController = GetComponent<MasterPlayerTargetController>();
	}

	private void Start()
	{
		generateUnits();

		FormationController.InitializeFormationController();
		LinkUnitsToPlacements();

		FormationController.SetInitialFormation();
	}

	private void generateUnits()
	{
		for(int e = 0; e < MonoSingleton<UserDataModel>.GetInstance.CurrentBattleData.character.Count; e++)
		{
			var characterModel = MonoSingleton<UserDataModel>.GetInstance.CurrentBattleData.character[e];
			// Null characters are logged and skipped, so they produce no unit and the later units
			// shift down in the list.
			if(characterModel == null)
			{
				Debug.LogError("Couldn't find character");
				continue;
			}

			generateUnit(characterModel);
		}

		// helper character
		if(MonoSingleton<UserDataModel>.GetInstance.CurrentBattleData.helper_char != null)
			generateUnit(MonoSingleton<UserDataModel>.GetInstance.CurrentBattleData.helper_char);

		// With no units the battle cannot go on, so the reset scene is loaded; the remaining steps
		// of this method still run.
		if(Units.Count == 0)
		{
			Debug.LogError("NO player units. reset game");
			WorldLoader.LoadLevel("ResetScene");
		}
		
		// Max HP is refreshed only after all units, including the helper, exist, and the generated
		// event fires last.
		CharacteristicsController.RefreshMaxHP(true);

		FireUnitGeneratedEvent();
	}

	private void generateUnit(PlayerCharacterModel characterModel)
	{
		if(characterModel != null)
		{
			// generate player container
			var newPlayerActorContainerObj = Instantiate(UnitContainerPrefab.gameObject) as GameObject;
			newPlayerActorContainerObj.transform.SetParent(UnitHolder, false);

			var newPlayerActorContainer = newPlayerActorContainerObj.GetComponent<UnitContainer>();

			// init data
			if(UnitSpawnPoint != null)
			{
				// The unit is placed before Initialize, at the spawn point shifted by a random z
				// between -2 and 2.
				newPlayerActorContainer.UnitController.MoveController.WarpToPosition(UnitSpawnPoint.position + Vector3.forward * UnityEngine.Random.Range(-ZSpawnPosRange, ZSpawnPosRange));
			}

			newPlayerActorContainer.UnitController.Initialize(this, characterModel);

			// add to array and list
			Units.Add(newPlayerActorContainer);
		}
	}

	private void LinkUnitsToPlacements()
	{
		// Unit e goes to placement slot e, so the helper, which is added last, takes the final
		// slot.
		for(int e = 0; e < Units.Count; e++)
			FormationController.LinkUnitToPlacement(e, Units[e]);
	}
}
