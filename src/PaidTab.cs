using UnityEngine;

/// <summary>
/// Sits under a tab's button: the tab must be bought before it is used. ShopController opens the
/// BuyTabScreen for it while it is not bought.
/// </summary>
public class PaidTab : MonoBehaviour {
  public int price;
  public bool bought;

  public void Initialize() {
    bought = PlayerPrefs.GetInt("PaidTab_" + name + "_bought", 0) != 0;
  }

  public void Save() {
    PlayerPrefs.SetInt("PaidTab_" + name + "_bought", bought ? 1 : 0);
    PlayerPrefs.Save();
  }
}
