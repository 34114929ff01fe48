using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The touch panel that turns the camera. active is true while a finger is on it; currentVector
/// holds the drag since the last frame.
/// </summary>
public class ControlsPanel : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler {
  private static ControlsPanel instance;
  public static ControlsPanel Instance {
    get {
      if (instance == null) {
        instance = FindObjectOfType<ControlsPanel>();
      }
      return instance;
    }
  }

  [HideInInspector]
  public bool active;
  [HideInInspector]
  public Vector2 currentVector;

  public void OnPointerDown(PointerEventData eventData) {
    active = true;
  }

  public void OnDrag(PointerEventData eventData) {
    currentVector += eventData.delta;
  }

  public void OnPointerUp(PointerEventData eventData) {
    active = false;
  }

  /// <summary>
  /// The abilities have read this frame's drag by now.
  /// </summary>
  void LateUpdate() {
    currentVector = Vector2.zero;
  }
}
