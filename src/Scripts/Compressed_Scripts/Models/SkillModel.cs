/*
 * Holds one skill's raw server fields and exposes effect_id and target_id as enum values through
 * unchecked casts. Unknown numbers come back as unnamed enum values rather than failing.
 */
namespace Models{
public class SkillModel : WebModelBase
{
    /// <summary>
    /// The values 101 to 153 lie numerically between PASSIVE_BEGIN (100) and PASSIVE_END (200). A
    /// range check against those two markers therefore separates them from the effects numbered 1
    /// to 5.
    /// </summary>
    public enum SkillEffects
    {
        None=0,
        Damage_Percent=1,
        Damage_EnemyHPPercent=2,
        Damage_Value=3,
        Heal_Percent=4,
        Heal_Value=5,
        
        PASSIVE_BEGIN=100,
        DamageCut_Percent=101,
        AttackUp_Percent=102,

        Poison =150,
        Regen =151,
        SpeedUp=152,
        Stun=153,

        PASSIVE_END=200
    }

    public enum Targets
    {
        Self=1,
        Enemies=2,
    }

    public SkillModel()
    {
    }

    public int effect_id {
        get; 
        set;
    }

    public int value {
        get; 
        set;
    }

    public int target_id {
        get; 
        set;
    }

    public int passive_flag {
        get; 
        set;
    }

    public int passive_time {
        get; 
        set;
    }

    public int passive_tick {
        get; 
        set;
    }

    public SkillEffects SkillEffect {
        get{
            return (SkillEffects)this.effect_id;
        }
    }

    public Targets Target {
        get {
            return (Targets)this.target_id;
        }
    }

}

}
