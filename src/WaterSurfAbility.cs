/*
 * Passive ability that lets the active MoveAbility float on water. A ray cast down from 5 units
 * above finds the water surface. Near that surface, the first contact turns off rotateToGround and
 * scales speed, and each step levels pitch and eases vertical velocity toward the surface.
 * Deactivate restores the saved values.
 */
using UnityEngine;

public class WaterSurfAbility : PassiveAbility {
  public float speedMultiplier = 0.3f;
  public float amplitude = 0.15f;
  public LayerMask layerMask;
  public float yGap = 0.1f;
  int waterLayer;
  float time;

  MoveAbility move;
  bool rotateToGround;
  bool activated = false;
  public float maxSpeed = 10f;

  public override void AbilityStart() {
    base.AbilityStart();
    waterLayer = LayerMask.NameToLayer("Water");
    move = GetAbility<MoveAbility>();
    if (move != null) {
      rotateToGround = move.rotateToGround;
    } else {
      // Without a MoveAbility there is nothing to adjust, so the ability deactivates itself.
      AddDeactivator(this);
    }
    
  }

  public override void Act() {
    base.Act();
    RaycastHit raycastHit;
    if (move.active && Physics.Raycast(transform.position + Vector3.up * 5, Vector3.down, out raycastHit, 10, layerMask, QueryTriggerInteraction.Collide)) {
      if (raycastHit.collider.gameObject.layer == waterLayer) {
        // Example: amplitude 0.15, scale 1, yGap 0.1, animal at 0.05 over water at 0 gives -0.05,
        // so surfSpeed is min(10, 0.33) upward.
        float yGap = animal.transform.position.y - this.yGap - raycastHit.point.y;
        if (yGap < amplitude * animal.transform.localScale.x) {
          if (!activated) {
            move.rotateToGround = false;
            move.speedMultiplyer *= speedMultiplier;
            activated = true;
          }
          Vector3 euler = animal.transform.eulerAngles;
          // Maps pitch to a signed angle so the lerp takes the short way.
          if (euler.x > 180f) {
            euler.x -= 360f;
          }
          animal.transform.rotation = Quaternion.Euler(Vector3.Lerp(euler, animal.transform.eulerAngles.YZ(), refreshTime));
          float surfSpeed = Mathf.Min(maxSpeed, -yGap / (amplitude * animal.transform.localScale.x));
          // The lerp rate swings between 2.0 and 2.6 times refreshTime, so the float bobs.
          animal.rb.velocity = animal.rb.velocity.XZ(Mathf.Lerp(animal.rb.velocity.y, surfSpeed, refreshTime * (Mathf.Sin(Time.time) * 0.3f + 2.3f)));
        } else {
          Deactivate();
        }
      } else {
        Deactivate();
      }
    }
  }

  void Deactivate() {
    // The guard stops speedMultiplyer from being divided twice.
    if (activated) {
      move.rotateToGround = rotateToGround;
      move.speedMultiplyer /= speedMultiplier;
      activated = false;
    }
  }
}
