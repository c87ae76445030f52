using Models;

namespace Models
{
	/// <summary>
	/// One master item entry: its type, id, name and description.
	/// </summary>
	public class MasterItemModel : WebModelBase
	{
		public MasterItemModel() {}
		
		public int item_type { get; set; }
		public string item_id { get; set; }
		public string name { get; set; }
		public string description { get; set; }
	}
}
