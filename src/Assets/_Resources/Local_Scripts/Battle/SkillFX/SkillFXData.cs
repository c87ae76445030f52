/*
 * Holds Inspector-set particle effects for a skill's start and for its enemy and ally targets,
 * plus flags for playing them per target.
 */
using UnityEngine;

public class SkillFXData : MonoBehaviour {
    public ParticleSystem PreSkillFX;
    public ParticleSystem EnemySkillFX;
    public ParticleSystem AllySkillFX;

    public bool UseEnemyFXPerTarget = true;
    public bool UseAllyFXPerTarget = true;
}
