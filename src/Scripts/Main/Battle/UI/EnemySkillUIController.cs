/*
 * Keeps a reference to the skill last passed to SetSkill.
 */
using UnityEngine;

public class EnemySkillUIController : MonoBehaviour
{
	private ASkill Skill;

	public void SetSkill(ASkill skill)
	{
		Skill = skill;
	}

	void Update ()
	{
		
	}
}
