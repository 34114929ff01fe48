/*
 * Shop entry that previews one age: it sets its mannequin to that age and shows the age's name.
 */
using UnityEngine;
using UnityEngine.UI;

public class AgesShopItem : ShopItem {
  public Text ageName;
  public Text descriptionText;
  public AgeAbility ageAbility;
  public AgesShop shop;

  public void SetAge(AgesShop.AgeItem ageItem) {
    if (ageAbility == null) {
      // Looked up once and cached; mannequin must already be set here.
      ageAbility = mannequin.GetAbility<AgeAbility>();
    }
    ageAbility.SetCustom(ageAbility.ages.IndexOf(ageItem.age));
    ageName.text = ageItem.age.name;
  }
}
