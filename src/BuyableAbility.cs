using UnityEngine;
using UnityEngine.UI;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class BuyableAbility : MonoBehaviour {
  public string abilityTypeName;

  public Ability ability;

  public GameObject buyButton;

  public Text priceText;

  public int price;

  public bool bought;

  [HideInInspector]
  public int index;

  [HideInInspector]
  public AbilitiesShop shop;

  void OnValidate() {
    if (ability != null) {
      abilityTypeName = ability.GetType().FullName;
    }
  }

  public void Awake() {
    foreach (Ability a in Player.Instance.abilities) {
      string n = a.GetType().FullName;
      if (string.Equals(n, abilityTypeName)) {
        ability = a;
        break;
      }
    }
  }

  public void Buy() {
    shop.Buy(index);
  }
}
