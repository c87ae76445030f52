using UnityEngine;
using Models;
using Assets._Landano.Scripts.Data.Structure;

[RequireComponent (typeof (UnitModelLoader))]
[RequireComponent (typeof (UnitDeathController))]
public class UnitController : ActorController
{
	/// <summary>
	/// Key under which the placement target is stored in the AI working memory.
	/// </summary>
	private const string PlacementTargetName = "PlacementTarget";
	
	/// <summary>
	/// Event called when the placement was switched
	/// </summary>
	public event System.Action OnPlacementSwitch;
	
	/// <summary>
	/// Master controller
	/// </summary>
	public MasterController MasterController { get; private set; }
	
	/// <summary>
	/// The unit data
	/// </summary>
	public PlayerCharacterModel UnitData { get; private set; }
	
	/// <summary>
	/// The current formation data
	/// </summary>
	public FormationData CurrentFormation { get { return MasterController.FormationController.CurrentFormation; } }
	
	/// <summary>
	/// The skill controller reference
	/// </summary>
	public UnitSkillController SkillController;
	
	/// <summary>
	/// The unit AI controller reference
	/// </summary>
	public UnitAIController UnitAIController;
	
	/// <summary>
	/// The current placement
	/// </summary>
	public FormationPlacementData.Positions CurrentPlacement { get; private set; }
	
	/// <summary>
	/// The current column
	/// </summary>
	public FormationPlacementData.Columns CurrentColumn  { get; private set; }
	
	/// <summary>
	/// Gets the current placement data
	/// </summary>
	public FormationPlacementData CurrentPlacementData  { get; private set; }
	
	/// <summary>
	/// The natural attribut.
	/// </summary>
	public override PlayerCharacterModel.Attributs NaturalAttribut { get { return UnitData.Attribut; } }
	
	/// <summary>
	/// The attack attribut.
	/// </summary>
	public override PlayerCharacterModel.Attributs AttackAttribut { get { return NaturalAttribut; } }
	
	/// <summary>
	/// Gets the type of the attack.
	/// </summary>
	/// <value>The type of the attack.</value>
	public override PlayerCharacterModel.AttackSizes AttackSize { get { return UnitData.AttackSize; } }
	
	/// <summary>
	/// Gets the type of the unit.
	/// </summary>
	/// <value>The type of the unit.</value>
	public virtual PlayerCharacterModel.UnitTypes Type { get { return UnitData.Type; } }
	
	/// <summary>
	/// The Number of attacks in an animation
	/// </summary>
	public override int AttackCount { get { return UnitData.attack_num; } }
	
	/// <summary>
	/// The value of the unit ai type
	/// </summary>
	public virtual int AI { get { return CurrentFormation != null && CurrentFormation.AIFlag ? CurrentFormation.AI : UnitData.ai; } }
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected override void Awake ()
	{
		base.Awake ();
		
		SkillController = GetComponent<UnitSkillController>();
		UnitAIController = GetComponent<UnitAIController>();
	}
	
	/// <summary>
	/// Sets the placement and notify the event
	/// </summary>
	/// <param name="placement">Placement.</param>
	public void SetPlacement (FormationPlacementData.Positions placement)
	{
		// Column and placement data are set before the event fires, so listeners read consistent
		// values.
		CurrentPlacement = placement;
		CurrentColumn = FormationPlacementData.GetColumnFromPlacement (CurrentPlacement);
		// Can yield null when no entry matches this placement. The bonus display checks for that.
		// This needs Initialize to have set MasterController first.
		CurrentPlacementData = MasterController.FormationController.CurrentFormation.FormationPlacements.Find (x => x.Placement == CurrentPlacement);
		
		if (OnPlacementSwitch != null)
			OnPlacementSwitch();
	}
	
	/// <summary>
	/// Sets the placement target for extenal use
	/// </summary>
	public void SetPlacementTarget (Transform target)
	{
		// Without an AI controller the target is not recorded anywhere.
		if (AIController != null)
			AIController.Rig.AI.WorkingMemory.SetItem<Transform> (PlacementTargetName, target);
	}
	
	/// <summary>
	/// Must run before SetPlacement, CurrentFormation, AI or the attribute getters, since they all
	/// go through MasterController or UnitData.
	/// </summary>
	public void Initialize (MasterController masterController, PlayerCharacterModel unitData)
	{
		MasterController = masterController;
		UnitData = unitData;
		
		// The fields are assigned first, so any override reached from base.Initialize can already
		// read them.
		base.Initialize (unitData);
	}
}
