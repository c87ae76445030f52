// Stand-in for Soomla store's item model (IStoreAssets, MarketItem, virtual items, PurchaseType, PurchaseWithMarket, VirtualCategory): what the game registers.
using System.Collections.Generic;
using System.Globalization;

namespace Soomla.Store
{
	public interface IStoreAssets
	{
		int GetVersion();

		VirtualCurrency[] GetCurrencies();

		VirtualGood[] GetGoods();

		VirtualCurrencyPack[] GetCurrencyPacks();

		VirtualCategory[] GetCategories();
	}

	/// <summary>
	/// Holds only the product id, price and title; Soomla's MarketItem also carries the market's
	/// price string, currency code and description.
	/// </summary>
	public class MarketItem
	{
		public string ProductId;

		public double Price;

		// what the market answers on refresh
		public string MarketTitle;

		public MarketItem(string productId, double price)
		{
			ProductId = productId;
			Price = price;
		}
	}

	public abstract class VirtualItem
	{
		public string Name;

		public string Description;

		public string ItemId;

		protected VirtualItem(string name, string description, string itemId)
		{
			Name = name;
			Description = description;
			ItemId = itemId;
		}
	}

	public abstract class PurchaseType
	{
		public PurchasableVirtualItem AssociatedItem;

		public abstract string GetPrice();
	}

	public class PurchaseWithMarket : PurchaseType
	{
		public MarketItem MarketItem;

		public PurchaseWithMarket(MarketItem marketItem)
		{
			MarketItem = marketItem;
		}

		public override string GetPrice()
		{
			return MarketItem.Price.ToString(CultureInfo.InvariantCulture);
		}
	}

	public abstract class PurchasableVirtualItem : VirtualItem
	{
		public PurchaseType PurchaseType;

		protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId)
		{
			PurchaseType = purchaseType;
			if (purchaseType != null) purchaseType.AssociatedItem = this;
		}
	}

	public class VirtualCurrency : VirtualItem
	{
		public VirtualCurrency(string name, string description, string itemId)
			: base(name, description, itemId)
		{
		}
	}

	public class VirtualCurrencyPack : PurchasableVirtualItem
	{
		public int CurrencyAmount;

		public string CurrencyItemId;

		public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType)
		{
			CurrencyAmount = currencyAmount;
			CurrencyItemId = currencyItemId;
		}
	}

	public abstract class VirtualGood : PurchasableVirtualItem
	{
		protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType)
		{
		}
	}

	public class VirtualCategory
	{
		public string Name;

		public List<string> GoodItemIds;

		public VirtualCategory(string name, List<string> goodItemIds)
		{
			Name = name;
			GoodItemIds = goodItemIds;
		}
	}
}
