using UnityEngine;
using Models;

[RequireComponent (typeof (UnitController))]
public abstract class UnitCharacteristicsController : ActorCharacteristicsController
{
	/// <summary>
	/// Type bits in formation_condition start right after the attribute bits, so this count is
	/// their offset.
	/// </summary>
	private static readonly int AttributMaxCount = System.Enum.GetNames (typeof (PlayerCharacterModel.Attributs)).Length;
	
	private UnitController unitController;
	
	/// <summary>
	/// The master holds this side's HP pool. Each subclass picks the player or enemy master.
	/// </summary>
	protected abstract MasterController Master { get; }
	
	/// <summary>
	/// Raises the awake event.
	/// </summary>
	protected override void Awake ()
	{
		base.Awake ();
		
		unitController = GetComponent<UnitController>();
	}
	
	/// <summary>
	/// Checks whether or not a formation bonus can be applied
	/// </summary>
	public static bool CanApplyFormationBonus (PlayerCharacterModel unit, PlayerCharacterModel formationLeader)
	{
		// Without a formation leader no bonus ever applies.
		if (formationLeader != null)
		{
			// The leader always gets its own bonus, whatever its condition mask holds.
			if (unit == formationLeader)
				return true;
			
			// Both bits must be set. Example, if there were 5 attributes: Attribut 2 and type_id 1
			// need bits 2 and 6, mask 0x44. C# masks int shift counts to five bits, so a shift of
			// 32 or more wraps around.
			bool attributCheck = (formationLeader.formation_condition & (1<<(int)unit.Attribut)) > 0;
			bool typeCheck = (formationLeader.formation_condition & (1<<(AttributMaxCount + unit.type_id))) > 0;
			
			if(attributCheck && typeCheck)
				return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Checks whether or not a formation bonus can be applied
	/// </summary>
	public bool CanApplyFormationBonus ()
	{
		if (unitController.CurrentFormation != null && unitController.CurrentFormation.FormationLeader != null)
			return CanApplyFormationBonus (unitController.UnitData, unitController.CurrentFormation.FormationLeader.UnitData);
		else
			return false;
	}
	
	/// <summary>
	/// Gets the current hp of the unit related to the HP of the deck
	/// </summary>
	/// <value>The unit current hp.</value>
	public override int CurrHP { get { return Master.CharacteristicsController.CurrHP; } }
	
	/// <summary>
	/// Gets the damage display ratio of the enemy.
	/// </summary>
	/// <value>The damage display ratio.</value>
	public override float DMG_Ratio
	{
		get
		{
			// Clamped at zero, so a negative product never turns damage into healing.
			if (CanApplyFormationBonus())
				return Mathf.Max (unitController.CurrentFormation.DamageRatio * base.DMG_Ratio, 0f);
			else
				return base.DMG_Ratio;
		}
		// The setter stores the raw value. The formation ratio is applied only on read.
		set { base.DMG_Ratio = value; }
	}

	Transform _damageTextTransform;
	public Transform DamageTextTransform { 
		get 
		{
			if (_damageTextTransform == null)  {
				// The lookup is retried on every access while it returns null, for example before
				// the model loads. Until then the unit's own transform is used.
				_damageTextTransform = actorController.ModelLoader.BoneManager.GetTransform ("body_01");
			}

			if(_damageTextTransform != null)  
				return _damageTextTransform;
			else 
				return entityController.LocalTransform;
		}
	}	

	/// <summary>
	/// Gets the modified BaseHP after formation bonus or other boosts are applied
	/// </summary>
	/// <value>The base hp.</value>
	public override float MaxHP_Factor { get { return CanApplyFormationBonus() ? unitController.CurrentFormation.MaxHPFactorRatio * base.MaxHP_Factor : base.MaxHP_Factor; } }
	
	/// <summary>
	/// Gets the modified ATK after formation bonus or other boosts are applied
	/// </summary>
	/// <value>The ATK.</value>
	public override float ATK_Factor { get { return CanApplyFormationBonus() ? unitController.CurrentFormation.AttackFactorRatio * base.ATK_Factor : base.ATK_Factor; } }
	
	/// <summary>
	/// Gets the modified DEF after formation bonus or other boosts are applied
	/// </summary>
	/// <value>The DEF.</value>
	public override float DEF_Factor { get { return CanApplyFormationBonus() ? unitController.CurrentFormation.DefenseFactorRatio * base.DEF_Factor : base.DEF_Factor; } }
	
	/// <summary>
	/// Gets the modified SPD after formation bonus or other boosts are applied
	/// </summary>
	/// <value>The SPD.</value>
	public override float SPD_Factor { get { return CanApplyFormationBonus() ? unitController.CurrentFormation.SpeedFactorRatio * base.SPD_Factor : base.SPD_Factor; } }
	
	/// <summary>
	/// Adds a given quantity of HP to the current HP of the unit
	/// </summary>
	public override void AddHP (int hp)
	{
		// HP is read from and written to the master, not kept on the unit.
		Master.CharacteristicsController.AddHP (hp);
		
		SimpleSingleton<BattleTextUIController>.GetInstance.SpawnText (BattleTextUIController.TextTypes.PlayerHeal, hp.ToString(), entityController.LocalTransform);
		
		if (actorController.ColorController != null)
			actorController.ColorController.DoHealColor();
	}
	
	public override void SubHP (int hp, EntityCharacteristicsController.DamageOrigins origin)
	{
		// Invincibility only skips the HP loss. The hit animation and damage color still play.
		if (!IsInvincible)
			Master.CharacteristicsController.SubHP (hp, origin, unitController);
		
		// Actor FX
		if (actorController.AnimationController != null)
			actorController.AnimationController.SetDamage();
		if (actorController.ColorController != null)
			actorController.ColorController.DoDamageColor();
	}
}
