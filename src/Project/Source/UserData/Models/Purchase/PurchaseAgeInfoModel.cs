using UnityEngine;

namespace Models
{
	/// <summary>
	/// Stores the purchase age bracket chosen by the user; it starts as PurchaseAgeTypeNon.
	/// </summary>
	public class PurchageAgeInfoModel
	{
		public enum PurchaseAgeType
		{
			PurchaseAgeTypeNon = 0,                     // 無し
			/// <summary>
			/// The members after PurchaseAgeTypeNon take the implicit values 1, 2 and 3, in
			/// declaration order.
			/// </summary>
			PurchaseAgeTypeLessThan16,					// 未成年（16歳未満）
			PurchaseAgeTypeLessThan19, 					// 未成年（高校生）
			PurchaseAgeTypeMoreThan20,                  // 成人
		}
		public PurchageAgeInfoModel()
		{
			age_type = PurchaseAgeType.PurchaseAgeTypeNon;
		}

		public PurchaseAgeType age_type { get; set; }
	}
}
