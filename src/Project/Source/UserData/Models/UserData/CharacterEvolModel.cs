using UnityEngine;
using System.Collections.Generic;


namespace Models
{
	/// <summary>
	/// A character evolution path gives its result and materials as full character models and the
	/// coin cost.
	/// </summary>
	public class CharacterEvolPathModel : WebModelBase
	{
		public CharacterEvolPathModel() {}

		public int evol_id { get; set; }
		public PlayerCharacterModel result { get; set; }
		public List<PlayerCharacterModel> material { get; set; }
		public int use_coin { get; set; }
	}

	/// <summary>
	/// Unlike the path model, this lists materials as integer ids and adds the cost_over flag.
	/// </summary>
	public class CharacterEvolResultModel : WebModelBase
	{
		public CharacterEvolResultModel() {}
		
		public int evol_id { get; set; }
		public PlayerCharacterModel result { get; set; }
		public List<int> material { get; set; }
		public int use_coin { get; set; }
		
		public bool cost_over { get; set; }
	}
}
