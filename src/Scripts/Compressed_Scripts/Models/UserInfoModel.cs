/*
 * Holds the player's profile, level, experience and action point values from the server. The level
 * setter sends an AchieveLevel8 LTV event when a change lands on 8 or more. Clone copies every
 * field into an object marked is_clone, so copies never send it. The action point helpers keep the
 * count from going below zero.
 */
using System;
namespace Models{
public class UserInfoModel : WebModelBase
{
    /// <summary>
    /// Starts at -1, so the first level assignment, such as one from LoadData or Clone, never
    /// counts as a level change from a real level.
    /// </summary>
    int _level = -1;
    public UserInfoModel()
    {
    }

    public int user_id {
        get; 
        set; 
    }

    public string nickname {
        get; 
        set; 
    }

    public string avatar_id {
        get; 
        set; 
    }

    public int level {
        get {
            return _level;
        }
        set {
            if (_level != value)
            {
                // Fires on every change to 8 or more from an already positive level, not only on
                // the step to 8. Example: 7 to 8 and 8 to 9 both fire, while -1 to 10 does not.
                if (!this.is_clone && 0 < _level && 8 <= value)
                {
                    Ad.Fox.SendLTV(Ad.Fox.LTV.AchieveLevel8);
                }
                _level = value;
            }
        }
    }

    public int exp {
        get; 
        set; 
    }

    public int min_exp {
        get; 
        set; 
    }

    public int max_exp {
        get; 
        set; 
    }

    public int action_point {
        get; 
        set; 
    }

    public int max_action_point {
        get; 
        set; 
    }

    public long last_recover_date {
        get;
        set; 
    }

    public int max_friend_count {
        get; 
        set; 
    }

    public int max_deck_cost {
        get; 
        set; 
    }

    public int tutorial {
        get; 
        set; 
    }

	public int helper {
		get;
		set;
	}

    public bool is_clone { get;private set; }

    /// <summary>
    /// level is assigned while the new object's _level is still -1, so the copy sends no event even
    /// before is_clone takes effect.
    /// </summary>
    public UserInfoModel Clone()
    {
        return new UserInfoModel
        {
            user_id = this.user_id,
            nickname = this.nickname,
            avatar_id = this.avatar_id,
            level = this.level,
            exp = this.exp,
            min_exp = this.min_exp,
            max_exp = this.max_exp,
            action_point = this.action_point,
            max_action_point = this.max_action_point,
            last_recover_date = this.last_recover_date,
            max_friend_count = this.max_friend_count,
            max_deck_cost = this.max_deck_cost,
            tutorial = this.tutorial,
			helper = this.helper,
            is_clone = true,
        };
    }

    public bool IsActionPointMax()
    {
        return (this.action_point >= this.max_action_point);
    }

    /// <summary>
    /// Clamps only at zero; there is no upper clamp against max_action_point. Example: 3 points
    /// minus 5 gives 0.
    /// </summary>
    public void SubActionPoint(int sub)
    {
        this.action_point -= sub;
        if (this.action_point < 0 )
        {
            this.action_point = 0;
        }
    }

    public void AddActionPoint(int add)
    {
        this.action_point += add;
        if (this.action_point < 0 )
        {
            this.action_point = 0;
        }
    }

    /// <summary>
    /// Negative input becomes 0. Returns false when the value would not change.
    /// </summary>
    public bool SetActionPoint(int point)
    {
        if( point < 0) point = 0;
        if (this.action_point==point)
        {
            return false;
        }
        this.action_point = point;
        return true;
    }

    /// <summary>
    /// Only the exact value 999 counts as finished.
    /// </summary>
    public bool IsTutorialFinished() {
        return (tutorial == 999);
    }

    /// <summary>
    /// Integer Random.Range excludes the upper bound, so level is 1 to 9 and action points are 1 to
    /// 50. Example: level 3 gives exp 250, min_exp 200 and max_exp 250.
    /// </summary>
    public void LoadDummyData()
    {
        this.user_id = 99999;
        this.nickname = "Dummy User";
        this.avatar_id = "0";
        this.level = UnityEngine.Random.Range(1,10);
        this.exp = this.level*100 - 50;
        this.min_exp = (this.level-1)*100;
        this.max_exp = this.exp;
        this.action_point = UnityEngine.Random.Range(1,51);
        this.max_action_point = 50;
        this.last_recover_date = 0;
        this.max_friend_count = 50;
        this.max_deck_cost = 10;
    }
}

}
