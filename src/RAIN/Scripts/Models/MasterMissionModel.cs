/*
 * One mission definition from master data: an id with display name and description.
 */
namespace Models
{
    [System.Serializable]
    public class MasterMissionModel : WebModelBase
    {
        #region API properties

        public int id { get; set; }
        public string name { get; set; }
        public string description { get; set; }

        #endregion
    }
}
