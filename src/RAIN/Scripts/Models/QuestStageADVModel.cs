/*
 * A story entry in quest data, with title, condition text, open state and a read flag.
 */
using UnityEngine;

namespace Models
{
    public class QuestStageADVModel : WebModelBase
    {
        #region API properties

        public int id { get; set; }
        public string title { get; set; }
        public string condition { get; set; }
        public int state { get; set; }
        public bool already_read { get; set; }
        #endregion

        #region Accessors

        public bool IsOpen
        {
            get
            {
                // Only state 1 means open.
                return state == 1;
            }
        }

        public bool IsNew
        {
            get
            {
                // New means only not yet read; IsOpen is not checked.
                return already_read == false;
            }
        }
        #endregion
    }
}
