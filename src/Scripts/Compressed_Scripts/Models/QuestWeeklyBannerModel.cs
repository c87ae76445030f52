/*
 * Holds one weekly banner id, which WebModelBase.LoadData fills by key.
 */
namespace Models{
public class QuestWeeklyBannerModel : WebModelBase
{
    public QuestWeeklyBannerModel()
    {

    }

    public int weekly_banner_id {
        get; 
        set; 
    }
}

}
