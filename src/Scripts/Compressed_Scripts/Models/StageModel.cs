/*
 * Holds one stage's raw server fields, such as its area id, action cost, background and music ids,
 * continue count and adv id, which WebModelBase.LoadData fills by key.
 */
namespace Models{
public class StageModel : WebModelBase
{
    public StageModel()
    {
    }

    public int area_id {
        get; 
        set; 
    }

    public string name {
        get; 
        set; 
    }

    public int action_cost {
        get; 
        set; 
    }

    public string background_id {
        get; 
        set; 
    }

    public string bgm_id {
        get; 
        set; 
    }

    public string bgm_boss_id {
        get; 
        set; 
    }

    public int continue_cnt {
        get; 
        set; 
    }

    public int adv_id {
        get; 
        set; 
    }

}

}
