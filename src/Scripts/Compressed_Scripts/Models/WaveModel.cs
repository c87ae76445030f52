/*
 * Holds one wave's boss flag, two switch-time bounds, and lists of enemies and drops that
 * WebModelBase.LoadData builds element by element from arrays of tables.
 */
using System.Collections.Generic;
namespace Models{
public class WaveModel : WebModelBase
{
    public WaveModel()
    {
    }

    public int boss_flg 
    {
        get; 
        set; 
    }

    public int min_fmt_switch_time {
        get; 
        set; 
    }

    public int max_fmt_switch_time 
    {
        get; 
        set; 
    }

    public List<EnemyModel> enemy { 
        get; 
        set; 
    }

    public List<DropModel> drop_item { 
        get; 
        set; 
    }
}

}
