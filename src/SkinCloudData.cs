using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

[System.Serializable]
public class SkinCloudData {
  public string name;
  public int bonusStats;
  public int maxStats;
  public int price;
}
