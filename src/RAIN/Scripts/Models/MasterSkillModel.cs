/*
 * One skill master entry: a description for a given skill_id at a given level.
 */
namespace Models
{
    [System.Serializable]
    public class MasterSkillModel : WebModelBase
    {
        #region API properties

        public string description { get; set; }
        public int level { get; set; }
        public int skill_id { get; set; }

        #endregion
    }
}
