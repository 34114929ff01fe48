/*
 * Base shop panel: empty virtual hooks for subclasses, plus a buyItemEvent callback taking a
 * panel.
 */
using UnityEngine;
using UnityEngine.Events;

public class ShopPanel : MonoBehaviour {
  public UnityAction<ShopPanel> buyItemEvent;

  protected bool initialized;

  public virtual void Initialize() {}

  public virtual void OnOpen() {}

  public virtual void OnClose() {}

  public virtual void OnChange() {}

}
