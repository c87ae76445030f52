/*
 * Models one gacha entry: ids, text, what it consumes, and a list of prices, each pairing a draw
 * count with a consume amount. GachaType exposes the raw type integer as the GachaTypes enum.
 */
using UnityEngine;
using System.Collections.Generic;
using Models;

namespace Models
{
	public class GachaInfoModel : WebModelBase
	{
		public GachaInfoModel() {}
		public int gacha_id { get; set; }
		public int kind { get; set; }
		public int type { get; set; }
		public string name { get; set; }
		public string description { get; set; }
		public int consume_type { get; set; }
		public string consume_item_id { get; set; }
		public string consume_item_name { get; set; }
		public int max_auto_count { get; set; }
		public int banner_id { get; set; }
		public int sort { get; set; }
		public List<GachaPriceModel> price_list { get; set; }

		public enum GachaTypes
		{
			/// <summary>
			/// タイプ：１、無料
			/// </summary>
			Free = 1,
			/// <summary>
			/// タイプ：２、常設
			/// </summary>
			Rare = 2,
			/// <summary>
			/// タイプ：３、イベント
			/// </summary>
			Event = 3

		}

		public GachaTypes GachaType
		{
			get
			{
				// An unchecked cast, so a type outside 1 to 3 gives an enum value with no named
				// member rather than an error.
				return (GachaTypes)type;
			}
		}

	}
	
	public class GachaPriceModel : WebModelBase
	{
		public GachaPriceModel() {}
		public int draw_count { get; set; }
		public int consume_num { get; set; }
	}
}
