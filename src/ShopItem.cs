/*
 * Base shop entry that shows a mannequin's texture in a RawImage. Initialize runs its body once,
 * creating the mannequin when none is assigned, and OnStart then applies the configured animator
 * bool and/or trigger.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItem : MonoBehaviour {
  public RawImage skinImage;
  public Camera camera;
  public Transform mannequinTarget;
  public bool setAnimationBool;
  public string animationBoolToSet;
  public bool setAnimationTrigger;
  public string animationTriggerToSet;
  [ColorBackground(ColorBackground.ColorType.DebugOnly)]
  public Mannequin mannequin;

  protected bool initialized;

  public virtual void Initialize() {
    if (initialized) {
      return;
    }
    // The flag is set before the work, so repeat calls return at once.
    initialized = true;
    
    if (mannequin == null) {
      Mannequin.CreateMannequin(this);
    }

    skinImage.texture = mannequin.texture;
  }

  public void SetAnimation() {
    if (setAnimationBool) {
      // The bool is only ever set to true here.
      mannequin.animator.SetBool(animationBoolToSet, true);
    }
    if (setAnimationTrigger) {
      mannequin.animator.SetTrigger(animationTriggerToSet);
    }
  }

  public void OnStart() {
    Initialize();
    SetAnimation();
  }
}
