using System;
using System.Collections.Generic;
using UnityEngine;

namespace BraroLia.LANRIDORShop
{
  /// <summary>
  /// One shop item. melee 1 marks an item that is only bought, never selected. varItemCost is the
  /// text key of its cost label and varHasItem the PlayerPrefs key that marks it owned.
  /// </summary>
  [Serializable]
  public class ItemBalance
  {
    public string name;
    public int cost;
    public int melee;
    public string varItemCost;
    public string varHasItem;
  }

  /// <summary>
  /// The shop's items, read from Resources/shop.json on first access to Instance. The file holds no
  /// more items than the shop has slots.
  /// </summary>
  public class LANRIDORShopBalance
  {
    public List<ItemBalance> items = new List<ItemBalance>();
    public static LANRIDORShopBalance instance = null;

    public static LANRIDORShopBalance Instance
    {
      get
      {
        return instance ?? (instance = JsonUtility.FromJson<LANRIDORShopBalance>(Resources.Load<TextAsset>("shop").text));
      }
    }
  }
}
