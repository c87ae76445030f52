/*
 * A quest set's heal factor and its ex_set flag.
 */
namespace Models
{
    public class QuestSetModel : WebModelBase
    {
        #region API properties

        public int heal_factor { get; set; }
        public bool ex_set { get; set; }
        #endregion
    }
}
