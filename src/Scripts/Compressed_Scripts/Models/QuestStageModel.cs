/*
 * Holds one quest stage as sent by the server, with raw integer state and type fields and typed
 * views over them. The stage counts as open only when state equals Open (1). IsNew and IsCleared
 * both read clear_cnt, so exactly one of them is true.
 */
namespace Models{
public class QuestStageModel : WebModelBase
{
    public enum StageStates
    {
        Open=1,
        Locked=2,
        Locked_Other=3
    }

    /// <summary>
    /// Normal through Expert are consecutive numbers, which the difficulty grouping relies on when
    /// it decrements a value to reach the next lower difficulty.
    /// </summary>
    public enum DifficultyTypes
    {
        None=0,
        Normal=1,
        Hard=2,
        Expert=3
    }
    /// <summary>
    /// "id": 1, 
    /// "name": "EASY",
    /// "sort": 1, 
    /// "action_cost": 6, 
    /// "state": 1, 
    /// "week_day": 0, 
    /// "clear_cnt": 0 
    /// </summary>

    public QuestStageModel()
    {

    }

    public int id { 
        get; 
        set; 
    }

    public string name { 
        get; 
        set; 
    }

    public int sort { 
        get; 
        set; 
    }

    public int action_cost {
        get; 
        set;
    }

    public int state {
        get; 
        set;
    }

    public int week_day { 
        get; 
        set;
    }
    
    public int clear_cnt {
        get; 
        set;
    }

    public int wave_cnt {
        get; 
        set;
    }

    public int type { 
        get; 
        set;
    }
    
    public int set_cnt {
        get; 
        set;
    }

    public int ex_cnt {
        get; 
        set;
    }

    public QuestCampaignModel campaign {
        get; 
        set;
    }

    public bool IsOpen{
        get{
            return (state == (int)StageStates.Open);
        }
    }

    public bool IsNew{
        get{
            return clear_cnt <= 0;
        }
    }

    public bool IsCleared{
        get{
            return (clear_cnt>0);
        }
    }

    /// <summary>
    /// The raw type is cast without checking, so a number outside the enum comes back as an unnamed
    /// DifficultyTypes value.
    /// </summary>
    public DifficultyTypes DifficultyType{
        get{
            return (DifficultyTypes)type;
        }
    }

    public StageStates StageState{
        get{
            return (StageStates)state;
        }
    }
}

}
