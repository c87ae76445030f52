/*
 * Runs an enemy unit's skill on its own. On each OnUpdate it reads how much recast time is left
 * and plays countdown warnings as that time drops below 3, 2 and 1 seconds. It then redraws the
 * gauge from the charge ratio and launches the skill as soon as it can be used. The gauge is
 * hidden in Awake and shown or hidden by OnSetSkill. Death hides it, and reset shows it again with
 * the charge cleared when a skill is set. Each warning is a coroutine that flashes the unit and
 * restarts the alpha and scale tweens of one warning element after another.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class UnitEnemySkillController : UnitSkillController
{
	private const float DelayBetweenAnim = 0.1f; // In seconds

    public GameObject SkillGaugeContainer;
    public SpriteRenderer SkillGaugeSprite;
	/// <summary>
	/// Target scale per threshold: index 0 is used for the 3-second warning, 1 for 2 seconds and 2
	/// for 1 second.
	/// </summary>
	public List<float> targetScales = new List<float>() { 2.5f, 3f, 4f };

	[Serializable]
	public class SkillGaugeWarningElements
	{
        public SpriteRenderer Sprite;
        public TweenAlpha TweenerAlpha;
        public TweenScale TweenerScale;
	}
	/// <summary>
	/// Played by index from 0 upward, so the 1-second warning needs at least three elements here.
	/// </summary>
	public List<SkillGaugeWarningElements> SkillGaugeWarnings = new List<SkillGaugeWarningElements>();

	/// <summary>
	/// Remaining recast time seen on the previous update. A warning plays only when this was at or
	/// above a threshold and the new value is below it, so the 0 set here and in OnReset blocks a
	/// warning on the next update.
	/// </summary>
	private float lastChargeTimer = 0;

	protected override void Awake()
	{
		base.Awake();
		this.SkillGaugeContainer.SetActive(false);
	}

	protected override void Start()
	{
		base.Start();

		for(int i = 0; i < SkillGaugeWarnings.Count; i++)
		{
			SkillGaugeWarnings[i].Sprite.sprite = BattleResourceHolder.GetInstance.GetElementDisplaySpriteForAttribut(this.unitController.NaturalAttribut);
			SkillGaugeWarnings[i].TweenerAlpha.ResetToBeginning();
			SkillGaugeWarnings[i].TweenerScale.ResetToBeginning();
		}

		this.unitController.DeathController.OnDeath += this.OnDeath;
		this.unitController.DeathController.OnReset += this.OnReset;
	}

	private void OnDeath()
	{
		SkillGaugeContainer.gameObject.SetActive(false);
	}
	
	private void OnReset()
	{
		if(Skill != null) {
			this.Skill.ResetCharge();
			SkillGaugeContainer.gameObject.SetActive(true);
			this.updateDisplay();
			this.lastChargeTimer = 0;
		}
	}

	protected override void OnSetSkill(ASkill skill)
	{
		base.OnSetSkill(skill);
		bool hasSkill = skill != null;
		SkillGaugeContainer.SetActive(hasSkill);
		this.enabled = hasSkill;

		this.updateDisplay();

	}

	private void setGaugeRatio(float ratio)
	{
		SkillGaugeSprite.material.SetFloat("_SliceAmount", 1 - ratio);
	}

	private void updateDisplay()
	{
		if(Skill != null)
		{
			this.setGaugeRatio(this.Skill.ChargeTimeRatio);
		}
	}

	private void updateWarnings()
	{
		float curSkillTimer = this.Skill.RecastTime - this.Skill.ChargeTimer;

		/* thresholds :
		 * 1 sec   -> 3
		 * 2 sec   -> 2
		 * 3 sec   -> 1
		 * 3< sec  -> none
		 * */
		if (( curSkillTimer < 1 ) && ( this.lastChargeTimer >= 1 ))
		{
			// This chain runs at most one branch per update, checked from the smallest threshold
			// up. Going from 2.1 to 0.9 seconds left therefore plays three flashes at
			// targetScales[2] and skips the 2-second warning.
			this.PlayWarning(3, targetScales[2]);
		}
		else if (( curSkillTimer < 2 ) && ( this.lastChargeTimer >= 2 ))
		{
			this.PlayWarning(2, targetScales[1]);
		}
		else if (( curSkillTimer < 3 ) && ( this.lastChargeTimer >= 3 ))
		{
			this.PlayWarning(1, targetScales[0]);
		}
		this.lastChargeTimer = curSkillTimer;
	}

	private void PlayWarning(int count, float scale)
	{
		this.StartCoroutine(PlayWarning_IE(count, scale));
	}

	IEnumerator PlayWarning_IE(int count, float scale)
	{
		for(int i = 0; i < count; ++i)
		{
			// The inner coroutine ends in the same frame, so the flashes are spaced only by the
			// 0.1-second wait.
			yield return StartCoroutine(PlayWarningIndex_IE(i, scale));
			if( i < count-1 )
			{
				yield return new WaitForSeconds(DelayBetweenAnim);
			}
		}
		yield break;
	}

	IEnumerator PlayWarningIndex_IE(int index, float scale)
	{
		this.unitController.ColorController.DoFlash(Color.white);

		this.SkillGaugeWarnings[index].TweenerScale.to = Vector3.one * scale;
		this.SkillGaugeWarnings[index].TweenerAlpha.ResetToBeginning();
        this.SkillGaugeWarnings[index].TweenerScale.ResetToBeginning();
        this.SkillGaugeWarnings[index].TweenerAlpha.PlayForward();
        this.SkillGaugeWarnings[index].TweenerScale.PlayForward();
		yield break;
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

		if(Skill != null)
		{
			this.updateWarnings();
			this.updateDisplay();
			if(Skill.CanBeUsed)
			{
				this.LaunchSkill();
			}
		}
	}
}
