using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The ages tab: each item below it shows the animal's mannequin at one age.
/// </summary>
public class AgesShop : ShopPanel {
  [System.Serializable]
  public class AgeItem {
    public Age age;
  }

  public List<AgeItem> ages;

  /// <summary>
  /// The items get the ages in child order. An item needs its mannequin before SetAge, so it is
  /// initialized here first.
  /// </summary>
  public override void Initialize() {
    if (initialized) {
      return;
    }
    initialized = true;

    AgesShopItem[] items = GetComponentsInChildren<AgesShopItem>(true);
    for (int i = 0; i < items.Length; i++) {
      items[i].shop = this;
      items[i].Initialize();
      items[i].SetAge(ages[i]);
    }
  }
}
