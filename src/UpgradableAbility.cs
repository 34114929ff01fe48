using UnityEngine;
using UnityEngine.UI;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class UpgradableAbility : MonoBehaviour {
  public string abilityTypeName;

  public Ability ability;

  public GameObject buyButton;

  public int[] levelsPrices;

  public Bar bar;

  public Text priceText;
  public Text nameText;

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
      if (a == null) {
        continue;
      }
      string n = a.GetType().FullName;
      if (string.Equals(n, abilityTypeName)) {
        ability = a;
        break;
      }
    }
    bar.total = levelsPrices.Length;
    bar.Initialize();
  }

  public void Upgrade() {
    shop.Upgrade(index);
  }
}
