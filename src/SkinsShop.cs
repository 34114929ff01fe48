using UnityEngine;
using LANRIDOR;

/// <summary>
/// The skins tab. A press on a skin buys it if it is not bought yet and selects it; the bought
/// skins and the selection are kept in PlayerPrefs. Skin 0 is always owned.
/// </summary>
public class SkinsShop : ShopPanel {
  private static SkinsShop instance;

  /// <summary>
  /// The tab is inactive while another tab is open, so it is looked up under the shop with the
  /// inactive children, and initialized at once: the abilities tab reads the saved selection even
  /// when it initializes first.
  /// </summary>
  public static SkinsShop Instance {
    get {
      if (instance == null && ShopController.Instance != null) {
        instance = ShopController.Instance.GetComponentInChildren<SkinsShop>(true);
        if (instance != null) {
          instance.Initialize();
        }
      }
      return instance;
    }
  }

  [System.Serializable]
  public class Skin {
    public string name;
    public string description;
    public int price;
    public bool bought;
    // With AbilitiesShop.baseUpgrade the skin's abilities run from minValue up to maxValue.
    public int minValue;
    public int maxValue;
  }

  public Skin[] skins;

  [HideInInspector]
  public int selectedSkin;

  SkinShopItem[] items;

  public override void Initialize() {
    if (initialized) {
      return;
    }
    initialized = true;
    instance = this;

    for (int i = 0; i < skins.Length; i++) {
      skins[i].bought = i == 0 || PlayerPrefs.GetInt("Skin_" + i + "_bought", 0) != 0;
    }
    selectedSkin = PlayerPrefs.GetInt("selectedSkin", 0);

    // The items below the tab get the skins in child order, before ShopController initializes them.
    items = GetComponentsInChildren<SkinShopItem>(true);
    for (int i = 0; i < items.Length; i++) {
      items[i].shop = this;
      items[i].index = i;
      items[i].skin = skins[i];
    }
  }

  public void SelectSkin(int index) {
    Skin skin = skins[index];
    if (!skin.bought) {
      // Too few coins: nothing changes.
      if (!GameManager.Instance.Buy(skin.price)) {
        return;
      }
      skin.bought = true;
      items[index].Bought = true;
      PlayerPrefs.SetInt("Skin_" + index + "_bought", 1);
    }
    selectedSkin = index;
    PlayerPrefs.SetInt("selectedSkin", index);
    PlayerPrefs.Save();

    // The other tabs refresh; the abilities tab shows the selected skin's levels when opened.
    if (buyItemEvent != null) {
      buyItemEvent(this);
    }
  }
}
