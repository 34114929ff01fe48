using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An upgrade's level bar: the image is filled Fill out of MaxValue.
/// </summary>
public class Bar : MonoBehaviour {
  public Image fillImage;

  [HideInInspector]
  public int total;

  int fill;
  int maxValue;

  public int Fill {
    set {
      fill = value;
      UpdateImage();
    }
  }

  public int MaxValue {
    set {
      maxValue = value;
      UpdateImage();
    }
  }

  /// <summary>
  /// total, the number of levels, becomes the maximum.
  /// </summary>
  public void Initialize() {
    MaxValue = total;
  }

  void UpdateImage() {
    fillImage.fillAmount = maxValue > 0 ? (float)fill / maxValue : 0;
  }
}
