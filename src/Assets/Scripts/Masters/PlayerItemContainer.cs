/*
 * Stores the player's items in two levels, first by item_type and then by item_id, and changes
 * their counts from API data. LoadAPIData rebuilds everything, and ReplaceData overwrites the
 * counts of known items and adds new ones. MergeData adds to counts, and ConsumeData subtracts
 * from them with a floor of 0. The Hashtable and ArrayList overloads parse data into models and
 * pass them to the list overloads. The currency, coin, gacha point and character limit helpers
 * read or write fixed item ids inside type 0 and return 0 when the type or id is absent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Models;

using PlayerItemIds = System.Collections.Generic.Dictionary<string, Models.PlayerItemModel>; // item_id , item_data

public class PlayerItemContainer
{
  public Dictionary<int, PlayerItemIds> Items =
    new Dictionary<int, PlayerItemIds>(); // item_type, item_ids

  #region LOAD

  /// <summary>
  /// Scratch list shared by the ConsumeData overloads. Both clear it after use, so it is empty when
  /// a call starts.
  /// </summary>
  private List<PlayerItemModel> dummyItemList = new List<PlayerItemModel> ();

  public void LoadAPIData(ArrayList data)
  {
    Items.Clear();

    foreach (var item in data)
    {
      var gm = new PlayerItemModel();
      gm.LoadData((Hashtable)item);

      if (!Items.ContainsKey(gm.item_type))
      {
        Items.Add(gm.item_type, new PlayerItemIds());
      }

      // Dictionary.Add throws if the same item_id appears twice under one type in a single load.
      Items[gm.item_type].Add(gm.item_id, gm);
    }
  }
  #endregion // LOAD

  #region REPLACE
  public void ReplaceData(ArrayList data)
  {
    foreach (var item in data)
    {
      var gm = new PlayerItemModel();
      gm.LoadData((Hashtable)item);

      if (!Items.ContainsKey(gm.item_type))
      {
        Items.Add(gm.item_type, new PlayerItemIds());
      }
      
      if (Items[gm.item_type].ContainsKey(gm.item_id))
      {
        // Only num is copied onto the stored model. An unseen item is stored as the parsed model
        // itself.
        Items[gm.item_type][gm.item_id].num = gm.num;
      }
      else
      {
        Items[gm.item_type].Add(gm.item_id, gm);
      }
    }
  }
  #endregion

  #region CONSUME
  public void ConsumeData(Hashtable data)
  {
    if (data == null) { return; }

    var _itemData = new PlayerItemModel();
    _itemData.LoadData(data);

    dummyItemList.Clear();
    dummyItemList.Add(_itemData);

    ConsumeData(dummyItemList);
    dummyItemList.Clear();
  }

  public void ConsumeData(ArrayList data)
  {
    if (data == null) { return; }
    foreach (var item in data)
    {
      var _itemData = new PlayerItemModel();
      _itemData.LoadData((Hashtable)item);
      dummyItemList.Add(_itemData);
    }

    ConsumeData(dummyItemList);
    dummyItemList.Clear();
  }

  public void ConsumeData(List<PlayerItemModel> data)
  {
    if (data == null) { return; }

    foreach (var item in data)
    {
      // The type is indexed directly, so each consumed item's item_type must already exist in
      // Items. Unknown ids under that type are ignored.
      if (Items[item.item_type].ContainsKey(item.item_id))
      {
        // Subtraction is floored at 0: holding 3 and consuming 5 leaves 0.
        Items[item.item_type][item.item_id].num =
          Mathf.Max(0, Items[item.item_type][item.item_id].num - item.num);
      }
    }
  }
  #endregion

  #region MERGE
  public void MergeData(Hashtable itemData)
  {
    if (itemData == null) { return; }
    var _itemData = new PlayerItemModel();
    _itemData.LoadData(itemData);

    MergeData(_itemData);
  }

  public void MergeData(ArrayList data)
  {
    if (data == null) { return; }

    var itemList = new List<PlayerItemModel> ();

    foreach (var item in data)
    {
      var gm = new PlayerItemModel();
      gm.LoadData((Hashtable)item);
      itemList.Add(gm);
    }

    MergeData(itemList);
  }

  public void MergeData(PlayerItemModel gm)
  {
    if (gm == null) { return; }

    if (!Items.ContainsKey(gm.item_type))
    {
      Items.Add(gm.item_type, new PlayerItemIds());
    }

    if (Items[gm.item_type].ContainsKey(gm.item_id))
    {
      // Counts are added rather than replaced. An unseen item stores the passed model itself, so
      // later merges change that object.
      Items[gm.item_type][gm.item_id].num += gm.num;
    }
    else
    {
      Items[gm.item_type].Add(gm.item_id, gm);
    }
  }

  public void MergeData(List<PlayerItemModel> data)
  {
    if (data == null) { return; }

    foreach (var item in data)
    {
      MergeData(item);
    }
  }
  #endregion // MERGE

  #region COIN
  public void ConsumeCoins(int coins)
  {
    // Does nothing unless type 0 and the I9000003 entry both exist. The result is floored at 0.
    if (Items.ContainsKey(0))
    {
      if (Items[0].ContainsKey("I9000003"))
      {
        var remainder = Items[0]["I9000003"].num - coins;
        Items[0]["I9000003"].num = Mathf.Max(remainder, 0);
      }
    }
  }

  public int GetCoins()
  {
    if (Items.ContainsKey(0))
    {
      if (Items[0].ContainsKey("I9000003"))
      {
        return Items[0]["I9000003"].num;
      }
    }

    return 0;
  }

  public void SetCoins(int coins)
  {
    // If type 0 is missing, nothing is set. If only the entry is missing, a new type-0 model with
    // the clamped count is added.
    if (Items.ContainsKey(0))
    {
      if (Items[0].ContainsKey("I9000003"))
      {
        var remainder = coins;
        Items[0]["I9000003"].num = Mathf.Max(remainder, 0);
      }
      else
      {
        var gem = new PlayerItemModel();
        gem.item_id = "I9000003";
        gem.num = Mathf.Max(coins, 0);
        gem.item_type = 0;
        Items[0].Add(gem.item_id, gem);
      }
    }
  }

  public void AddCoins(int coins)
  {
    if (Items.ContainsKey(0))
    {
      if (Items[0].ContainsKey("I9000003"))
      {
        var remainder = Items[0]["I9000003"].num + coins;
        Items[0]["I9000003"].num = Mathf.Max(remainder, 0);
      }
    }
  }

  #endregion
  #region FREE CURRENCY
  public void SetFreeCurrency(int currency)
  {
    // Follows the same pattern as SetCoins for the I9000002 entry, so negative values are stored
    // as 0.
    if (Items.ContainsKey(0))
    {
      if (Items[0].ContainsKey("I9000002"))
      {
        Items[0]["I9000002"].num = Mathf.Max(currency, 0);
      }
      else
      {
        var newCurrency = new PlayerItemModel();
        newCurrency.item_id = "I9000002";
        newCurrency.num = Mathf.Max(currency, 0);
        newCurrency.item_type = 0;
        Items[0].Add(newCurrency.item_id, newCurrency);
      }
    }
  }

  public int GetFreeCurrency()
  {
    if (Items.ContainsKey(0))
    {
      if (Items[0].ContainsKey("I9000002"))
      {
        return Items[0]["I9000002"].num;
      }
    }

    return 0;
  }
  #endregion // FREE CURRENCY

  #region CHARGE CURRENCY

  public int GetChargeCurrency()
  {
    if (Items.ContainsKey(0))
    {
      if (Items[0].ContainsKey("I9000001"))
      {
        return Items[0]["I9000001"].num;
      }
    }

    return 0;
  }

  #endregion

  #region CURRENCY

  /// <summary>
  /// Sums the I9000002 and I9000001 counts, with each one read as 0 when absent.
  /// </summary>
  public int GetCurrency()
  {
    return GetFreeCurrency() + GetChargeCurrency();
  }

  #endregion // CURRENCY

  #region GACHA POINT
  public int GetGachaPoint()
  {
    if (Items.ContainsKey(0))
    {
      if (Items[0].ContainsKey("I9000004"))
      {
        return Items[0]["I9000004"].num;
      }
    }

    return 0;
  }
  #endregion // GACHA POINT

  #region MAX COUNT OF CHARACTER
  public int GetMaxCharacterCount()
  {
    if (Items.ContainsKey(0))
    {
      if (Items[0].ContainsKey("I9000005"))
      {
        return Items[0]["I9000005"].num;
      }
    }

    return 0;
  }

  /// <summary>
  /// Looks only under item type 0, so items of any other type read as 0.
  /// </summary>
  public int GetItemCount(string itemID)
  {
    if (Items.ContainsKey(0))
    {
      if (Items[0].ContainsKey(itemID))
      {
        return Items[0][itemID].num;
      }
    }

    return 0;
  }

  /// <summary>
  /// Unlike the coin setters, this neither clamps the value nor creates a missing entry.
  /// </summary>
  public void SetMaxCharacterCount(int newCharacterCount) {
    if (Items.ContainsKey(0)) {
      if (Items[0].ContainsKey("I9000005")) {
        Items[0]["I9000005"].num = newCharacterCount;
      }
    }
  }
  #endregion // MAX COUNT OF CHARACTER
} // end class
