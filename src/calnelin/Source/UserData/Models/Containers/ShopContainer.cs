using Models;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Groups shop items by their integer kind and answers price and count queries for three known
/// kinds. Each getter uses the first item of its kind. A price getter returns that item's
/// consume_num, or 1 when the kind has no items.
/// </summary>
public class ShopContainer
{
	public enum ShopKind
	{
		ShopKindStamina				= 2,				// スタミナ回復
		ShopKindCharacter			= 3,				// キャラクター拡張
		ShopKindContinue			= 4,				// コンティニュー
	}

	public const int LimitCharacters = 300;
	public Dictionary<int, List<ShopItemModel>> Items = new Dictionary<int, List<ShopItemModel>>();
	public ShopContainer() {}

	public void LoadAPIData(ArrayList data)
	{
		Items.Clear();

		foreach (var item in data)
		{
			ShopItemModel shop = new ShopItemModel();
			shop.LoadData((Hashtable)item);

			// Items keep the order of the API data within each kind, so "first" means the first
			// one received.
			if ( !Items.ContainsKey(shop.kind) ) Items.Add(shop.kind, new List<ShopItemModel>());
			Items[shop.kind].Add(shop);
		}
	}

	/// <summary>
	/// Returns null when the kind is missing or its list is empty.
	/// </summary>
	public ShopItemModel GetShopForShopKind(ShopKind shopKind)
	{
		List<ShopItemModel> tempList = null;
		bool contains = Items.TryGetValue((int)shopKind, out tempList);
		if ( contains && tempList.Count > 0 )
		{
			return tempList[0];
		}

		return null;
	}

	public int GetStaminaPrice()
	{
		ShopItemModel shop = GetShopForShopKind(ShopKind.ShopKindStamina);
		if ( shop != null )
		{
			return shop.consume_num;
		}

		return 1; 
	}

	public int GetCharacterExpandPrice()
	{
		ShopItemModel shop = GetShopForShopKind(ShopKind.ShopKindCharacter);
		if ( shop != null )
		{
			return shop.consume_num;
		}

		return 1; 
	}

	public int GetContinuePrice()
	{
		ShopItemModel shop = GetShopForShopKind(ShopKind.ShopKindContinue);
		if ( shop != null )
		{
			return shop.consume_num;
		}

		return 1; 
	}

	/// <summary>
	/// Reads the first shop good's num. A character shop with an empty shop_goods list throws here
	/// instead of falling back to 1.
	/// </summary>
	public int GetCharacterExpandCount()
	{
		ShopItemModel shop = GetShopForShopKind(ShopKind.ShopKindCharacter);
		if ( shop != null )
		{
			return shop.shop_goods[0].num;
		}

		return 1; 
	}
}
