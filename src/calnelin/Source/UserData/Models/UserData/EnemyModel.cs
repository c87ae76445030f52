using Models;

namespace Models
{
	/// <summary>
	/// A PlayerCharacterModel with an added integer reward field.
	/// </summary>
	public class EnemyModel : PlayerCharacterModel
	{
		public EnemyModel() {}

		public int reward {get; set;}

	}
}
