/*
 * Owns the unit's single skill. It is built once the model has loaded, and only when the unit data
 * has a positive skill id, with an optional pre-skill particle effect cloned from the model's
 * attack data. LaunchSkill starts the cut-in skill animation, while ExecuteSkill and
 * ExecuteSkillEffects run the skill and apply its effects to a target. Update advances the skill
 * only during battle, and subclasses hook in through OnSetSkill and OnUpdate.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof (UnitController))]
[RequireComponent (typeof (UnitModelLoader))]
public class UnitSkillController : MonoBehaviour
{
	protected UnitController unitController;
	
	public ASkill Skill { get; private set; }
	public ParticleSystem PreSkillFX { get; private set; }
	
	public Transform SkillHolder;
	
	protected virtual void Awake ()
	{
		unitController = GetComponent<UnitController>();
	}
	
	// Use this for initialization
	protected virtual void Start ()
	{
		// The holder sits under the unit's parent rather than the unit, so the pre-skill effect is
		// not moved or scaled along with the unit's own transform.
		GameObject holder = new GameObject("skill_holder");
		SkillHolder = holder.transform;
		SkillHolder.parent = transform.parent;
		// Subscribing and also checking IsModelLoaded covers a model that finished loading before
		// Start.
		unitController.ModelLoader.OnModelLoaded += OnModelLoaded;
		if(unitController.ModelLoader.IsModelLoaded)
			OnModelLoaded( unitController.ModelLoader.ModelInfos );
	}
	
	protected virtual void OnSetSkill (ASkill skill)
	{}
	
	protected virtual void OnModelLoaded (EntityModelInfos modelInfos)
	{
		// With no skill id, Skill stays null and every skill call below does nothing.
		if (unitController.UnitData.skill_id > 0)
		{
			Skill = new Skill_Generic();
			Skill.InitSkill (unitController, unitController.UnitData);
			
			ModelAttackData modelAttackData = modelInfos.GetComponent<ModelAttackData>();
			if(modelAttackData != null && modelAttackData.SkillFXData != null && modelAttackData.SkillFXData.PreSkillFX != null )
			{
				GameObject go = GameObject.Instantiate(modelAttackData.SkillFXData.PreSkillFX.gameObject  ) as GameObject;
				go.transform.SetParent(SkillHolder,false);
				PreSkillFX = go.GetComponent<ParticleSystem>();
				PreSkillFX.gameObject.SetActive( true );
			}
			OnSetSkill( Skill );
		}
	}
	
	public void DoPreSkillFX()
	{
		if(PreSkillFX != null )
		{
			Vector3 worldTransform = unitController.LocalTransform.position;
			if( unitController.ModelLoader.LoadedModel.GetComponent<SpineFollowBoneManager>() != null )
			{
				Transform bodyBone = unitController.ModelLoader.LoadedModel.GetComponent<SpineFollowBoneManager>().GetTransform("body_01");
				worldTransform = bodyBone.position;
			}
			PreSkillFX.transform.position = worldTransform;
			
			// Restarting the simulation at time zero makes each call replay the effect from its
			// beginning.
			PreSkillFX.Simulate(0,true,true);
			PreSkillFX.gameObject.SetActive(true);
			PreSkillFX.Play(true);
		}
	}
	
	/// <summary>
	/// Starts the skill process
	/// </summary>
	public void LaunchSkill ()
	{
		// A launch is ignored while a skill animation or a cut-in is already playing.
		if(SimpleSingleton<CutInManager>.GetInstance.SkillAnimController.IsInAnim == false && SimpleSingleton<CutInManager>.GetInstance.IsPlayingCutIn == false )
			StartCoroutine(LaunchSkill_IE());
	}

	public void DecreaseChargeTimer(float timeToDecrease)
	{
		if(Skill != null)
			Skill.DecreaseChargeTimer(timeToDecrease);
	}
	
	/// <summary>
	/// Launches the skill from the cut-in or whatever is needed
	/// </summary>
	private IEnumerator LaunchSkill_IE ()
	{
		if (Skill != null && Skill.CanBeUsed)
		{
			// The tutorial is notified before the skill animation starts, and only when the skill
			// can be used.
			SimpleSingleton<BattleTutorialManager>.GetInstance.TappedSkill();
			
			yield return SimpleSingleton<CutInManager>.GetInstance.SkillAnimController.LaunchSkillAnim (unitController);
		}
	}
	
	/// <summary>
	/// Executes the skill
	/// </summary>
	public void ExecuteSkill ()
	{
		if (Skill != null)
		{
			// Any stun on the unit is cleared before the skill runs.
			unitController.CharacteristicsController.CancelStun();
		
			Skill.ExecuteSkill();
		}
	}
	
	/// <summary>
	/// Sets the buff skill used
	/// </summary>
	public void ExecuteSkillEffects (EntityController target)
	{
		if (Skill != null)
			Skill.TriggerSkillEffects (target);
	}
	
	/// <summary>
	/// Raises the update event message
	/// </summary>
	protected virtual void OnUpdate ()
	{}
	
	/// <summary>
	/// Update this instance
	/// </summary>
	private void Update ()
	{
		// Charge and other skill state advance only while the battle phase manager reports a
		// battle; OnUpdate then runs for subclasses.
		if (Skill != null && SimpleSingleton<BattlePhaseManager>.GetInstance.IsInBattle)
		{
			Skill.Update();
			
			OnUpdate();
		}
	}
}
