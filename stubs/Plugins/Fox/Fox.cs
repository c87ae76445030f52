// Stand-in for the F.O.X ad-measurement SDK as the game calls it (Ad.Fox.SendLTV, Ad.Fox.SendPaymentLTV): the calls are only recorded.
using System.Collections.Generic;

namespace Ad
{
	public static class Fox
	{
		public enum LTV
		{
			Tutorial,
			AchieveLevel8,
		}

		public static readonly List<string> Sent = new List<string>();

		public static void SendLTV(LTV ltv)
		{
			Sent.Add("LTV " + ltv);
		}

		public static void SendPaymentLTV(string itemName, string payload, string price)
		{
			Sent.Add("Payment " + itemName + " " + payload + " " + price);
		}
	}
}
