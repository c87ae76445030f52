/*
 * Special quest data built from a raw array. LoadData rebuilds stage from hashtables and empties
 * adv but never fills it.
 */
using System.Collections.Generic;

namespace Models
{
    public class QuestSpecialTypeModel : WebModelBase
    {
        #region API properties

        public List<QuestStageModel> stage { get; set; }

        public List<QuestStageADVModel> adv {get; set;}
        #endregion

        #region API functions

        public void LoadData(System.Collections.ArrayList array)
        {
    		// stage and adv are created together, so a non-null stage is taken to mean that adv
    		// exists as well.
    		if (stage != null)
    		{
    			stage.Clear();
    			adv.Clear();
    		}
    		else
    		{
    			stage = new List<QuestStageModel>();
    			adv = new List<QuestStageADVModel>();
    		}

    		// A null array leaves both lists empty rather than null.
    		if (array != null)
    		{
    	        for (int i = 0; i < array.Count; i++)
    	        {
    	            QuestStageModel model = new QuestStageModel();
    	            model.LoadData((System.Collections.Hashtable)array[i]);
    	            stage.Add(model);
    	        }
    		}
        }
        #endregion
    }
}
