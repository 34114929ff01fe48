using UnityEngine;
using UnityEngine.UI;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class SkinShopItem : ShopItem {
  public Text priceText;
  public Text stateText;
  public Text skinName;
  public Text descriptionText;
  public int price;
  public int index;
  public SkinsShop.Skin skin;
  public SkinsShop shop;

  public bool Bought {
    set {
      priceText.gameObject.SetActive(!value);
      stateText.gameObject.SetActive(value);
    }
  }
  void Start() {
    Initialize();
  }


  public override void Initialize() {
    if (initialized) {
      return;
    }
    
    base.Initialize();
    priceText.text = skin.price.ToString();
    Bought = index == 0 || skin.bought;
    skinName.text = skin.name;
    descriptionText.text = skin.description; 
  }

  public void Select() {
    shop.SelectSkin(index);
  }
}
