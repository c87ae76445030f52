/*
 * Records a battle's outcome, which is None on a new instance, and whether the bonus and
 * experience were confirmed.
 */
using UnityEngine;
using Models;

namespace Models
{
	public class CurrentBattleResult
	{
		public enum BattleResultTypes
		{
			None   = 0,
			Win    = 1,
			Lose   = 2,
			Cancel = 3,
		}
	    
		public BattleResultTypes Result;
        //増幅ボーナス、経験値が確定だったらON
        public bool EXSuccess;
	    
		public CurrentBattleResult()
		{
		}
	}
}
