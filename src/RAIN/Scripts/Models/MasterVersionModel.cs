/*
 * Pairs a master table name with its version number.
 */
namespace Models
{
    public class MasterVersionModel : WebModelBase
    {
        #region API properties

        public string table_name { get; set; }
        public int version { get; set; }

        #endregion
    }
}
