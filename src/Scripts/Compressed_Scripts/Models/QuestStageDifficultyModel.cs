/*
 * Groups up to three difficulty variants of one stage slot (normal, hard and expert) in a nested
 * container that WebModelBase.LoadData fills from a nested table. The flags combine whichever
 * variants are present. The lookups map a stage id to its variant's difficulty. The selection
 * methods walk DifficultyTypes downward from Expert and fetch each variant through
 * GetStageForDifficulty.
 */
namespace Models{
public class QuestStageDifficultyModel : WebModelBase
{
    public QuestStageDifficultyModel()
    {

    }

    public QuestStageModelContainer stage {
        get;
        set;
    }

    public int sort {
        get;
        set;
    }

    /// <summary>
    /// True when any present variant has no clears yet.
    /// </summary>
    public bool IsNew {
        get{
            bool ret = false;

            if (stage != null)
            {
                ret = ret || (stage.normal!=null && stage.normal.IsNew);
                ret = ret || (stage.hard!=null && stage.hard.IsNew);
                ret = ret || (stage.expert!=null && stage.expert.IsNew);
            }

            return ret;
        }
    }

    public bool IsOpen{
        get{
            bool ret = false;

            if (stage != null)
            {
                ret = ret || (stage.normal!=null && stage.normal.IsOpen);
                ret = ret || (stage.hard!=null && stage.hard.IsOpen);
                ret = ret || (stage.expert!=null && stage.expert.IsOpen);
            }

            return ret;
        }
    }

    /// <summary>
    /// ひとつでもクリアされていなければ false
    /// </summary>
    public bool IsCleared{
        get{
            // Starts true and needs every present variant to be cleared; missing variants and a
            // null container count as cleared. Example: normal cleared, hard missing and expert
            // with clear_cnt 0 gives false.
            bool ret = true;

            if (stage != null)
            {
                ret = ret && (stage.normal==null || stage.normal.IsCleared);
                ret = ret && (stage.hard==null || stage.hard.IsCleared);
                ret = ret && (stage.expert==null || stage.expert.IsCleared);
            }

            return ret;
        }
    }

    /// <summary>
    /// Only hard and expert are checked, so a slot with just a normal variant has no difficulty
    /// levels.
    /// </summary>
    public bool HasDifficultyLevels
    {
        get
        {
            bool ret = false;
            if (stage != null) {
                ret |= (stage.hard != null);
                ret |= (stage.expert != null);
            }
            return ret;
        }
    }

    public bool ContainsStageID(int stageID)
    {
        if (this.stage != null)
        {
            if (stage.normal != null && stage.normal.id == stageID)
            {
                return true;
            }
            if (stage.hard != null && stage.hard.id == stageID)
            {
                return true;
            }
            if (stage.expert != null && stage.expert.id == stageID)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// An id that matches no variant also yields Normal, so the result alone cannot tell a normal
    /// match from a miss.
    /// </summary>
    public QuestStageModel.DifficultyTypes GetDifficultyForStageID(int stageID)
    {
        if (stage != null)
        {
            if (stage.normal != null && stage.normal.id == stageID)
            {
                return QuestStageModel.DifficultyTypes.Normal;
            }
            if (stage.hard != null && stage.hard.id == stageID)
            {
                return QuestStageModel.DifficultyTypes.Hard;
            }
            if (stage.expert != null && stage.expert.id == stageID)
            {
                return QuestStageModel.DifficultyTypes.Expert;
            }
        }
        return QuestStageModel.DifficultyTypes.Normal;
    }

    /// <summary>
    /// Checks Expert, then Hard, and stops before testing Normal. When neither is present and open,
    /// the result is Normal whatever the normal variant's state. Example: expert closed and hard
    /// open gives Hard.
    /// </summary>
    public QuestStageModel.DifficultyTypes GetHighestOpenDifficulty()
    {
        var diff = QuestStageModel.DifficultyTypes.Expert;
        while (diff > QuestStageModel.DifficultyTypes.Normal)
        {
            var stageModel = this.GetStageForDifficulty(diff);
            if (stageModel == null || stageModel.IsOpen == false)
            {
                diff--;
                continue;
            }
            else
            {
                break;
            }
        }

        return diff;
    }

    /// <summary>
    /// 引数で指定された最大価値の難易度のステージ取得で状態が OPEN でない場合
    /// 次の難易度のステージを取得する
    /// </summary>
    public QuestStageModel GetFilteredStageForDifficulty(QuestStageModel.DifficultyTypes type)
    {
        // Steps down one difficulty at a time from type until a present, open variant is found.
        // When none is open, the last fetch was the normal variant, so that closed variant or null
        // comes back. Passing None skips the loop and returns null. Example: Expert requested,
        // expert missing and hard open returns hard.
        QuestStageModel ret = null;

        while (type >= QuestStageModel.DifficultyTypes.Normal)
        {
            ret = this.GetStageForDifficulty(type);
            if (ret == null || ret.IsOpen == false)
            {
                type--;
                continue;
            }
            else
            {
                break;
            }
        }

        return ret;
    }


    /// <summary>
    /// None and any value outside the enum fall to the default branch and return the normal
    /// variant.
    /// </summary>
    public QuestStageModel GetStageForDifficulty(QuestStageModel.DifficultyTypes type)
    {
        if (stage!=null)
        {
            switch (type)
            {
            case QuestStageModel.DifficultyTypes.Expert:
                return stage.expert;
            case QuestStageModel.DifficultyTypes.Hard:
                return stage.hard;
            case QuestStageModel.DifficultyTypes.Normal:
            default:
                return stage.normal;
            }
        }
        return null;
    }

    public bool IsDifficultyLevelOpen(QuestStageModel.DifficultyTypes type)
    {
        QuestStageModel model = GetStageForDifficulty(type);
        if (model != null) {
            return model.IsOpen;
        }
        return false;
    }

    /// <summary>
    /// LoadData creates an instance of this type for the nested table under the stage key, which
    /// works because it derives from WebModelBase.
    /// </summary>
    public class QuestStageModelContainer : WebModelBase
    {
        public QuestStageModelContainer()
        {

        }

        public QuestStageModel normal {
            get;
            set;
        }

        public QuestStageModel hard {
            get;
            set;
        }

        public QuestStageModel expert {
            get;
            set;
        }
    }
}

}
