/*
 * A single tip's title and body text within a tip category.
 */
namespace Models
{
    [System.Serializable]
    public class MasterTipModel : WebModelBase
    {
        #region API properties
        public string title { get; set; }
        public string text { get; set; }
        #endregion
    }
}
