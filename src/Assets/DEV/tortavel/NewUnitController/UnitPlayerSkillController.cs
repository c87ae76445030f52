/*
 * When a skill is set, loads the unit's cut-in, subscribes to its UI tap so that a tap launches
 * the skill, and passes the skill to that UI.
 */
using UnityEngine;

public class UnitPlayerSkillController : UnitSkillController {
	protected override void OnSetSkill(ASkill skill)
	{
		base.OnSetSkill(skill);
		
		// Load skill cut-in texture
		CutInManager.GetInstance.LoadSkillCutIn(this.unitController);

		// UI interactions
		UnitUIController ui = UnitUIManager.GetInstance.GetUnitUIController(this.unitController);
		ui.OnTap += this.OnTapButton;
		ui.SetSkill(this.Skill);
	}
	
	private void OnTapButton()
	{
		this.LaunchSkill();
	}
	
	private void OnLongPress()
	{
	}
}
