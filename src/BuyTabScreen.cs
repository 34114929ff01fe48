using UnityEngine;
using UnityEngine.UI;
using LANRIDOR;

/// <summary>
/// Offers a tab that is not bought yet. Bought here, the tab stays bought; closed without buying,
/// the shop goes back to the tab that was open before.
/// </summary>
public class BuyTabScreen : MonoBehaviour {
  public Text priceText;

  PaidTab tab;
  int previousTab;

  public void Show(PaidTab tab, int previousTab) {
    this.tab = tab;
    this.previousTab = previousTab;
    priceText.text = tab.price.ToString();
    gameObject.SetActive(true);
  }

  /// <summary>
  /// Wired to the buy button. Too few coins: nothing changes and the screen stays.
  /// </summary>
  public void Buy() {
    if (GameManager.Instance.Buy(tab.price)) {
      tab.bought = true;
      tab.Save();
      gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// Wired to the close button.
  /// </summary>
  public void Close() {
    gameObject.SetActive(false);
    ShopController.Instance.SelectTab(previousTab);
  }
}
