/*
 * Surface-walking movement that lets the animal cling to walls. While active, gravity is off, and
 * each Move casts rays ahead and below, turns the animal toward the surface normal, and presses it
 * onto the surface. CheckItem and UncheckItem keep grounds, the contacts reported by
 * checkLandTrigger. When that list is empty, or FallOff is called, FallCoroutine turns gravity on
 * until AnimalOnCollisionStay ends the fall.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WallMoveAbility : MoveAbility {
  [HideInInspector]
	public bool falling;
  /// <summary>
  /// Kept so a collision can stop a running fall.
  /// </summary>
  private Coroutine fallCoroutine;
  public LayerMask raycastMask;
  private Endurance endurance;
  public float enduranceDecrease = 1f;
  public float raycastLength = 1f;
  public float animalRadius = 0.01f;
  private Transform selfTransform;
  private Transform animalTransform;
  public GameObject buttonFall;
  public float fallOffButtonShowAngle = 45f;
  public PlayerTriggerCollider checkLandTrigger;
  private int groundLayer;
  private int obstacleLayer;
  private int defaultLayer;

  [SerializeField]
  private List<GameObject> grounds;

  Vector3 vecUp = Vector3.up;
  Vector3 vecRight = Vector3.right;
  Vector3 vecForward = Vector3.forward;
  Vector3 zero = Vector3.zero;

  public override void AbilityStart() {
    base.AbilityStart();
    endurance = GetAbility<Endurance>();
    animal.collisionCheckers.Add(this);
    animalTransform = animal.transform;
    selfTransform = transform;
    // Layer ids are resolved once here for CheckItem and UncheckItem, and grounds is recreated,
    // dropping serialized entries.
    groundLayer = LayerMask.NameToLayer("Ground");
    obstacleLayer = LayerMask.NameToLayer("Obstacles");
    defaultLayer = LayerMask.NameToLayer("Default");
    grounds = new List<GameObject>();
    checkLandTrigger.itemCheckers.Add(this);
  }

  /// <summary>
  /// An empty override, so the base FixedUpdate body does not run for this ability.
  /// </summary>
  protected override void FixedUpdate() {

  }

  protected override void UpdateState() {
    base.UpdateState();
    // While active, the velocity set in Move holds the animal to the surface instead of gravity.
    animal.rb.useGravity = !active;
  }

  protected override void Update() {}

  protected override void Move() {
    // No steering during a fall.
    if (falling) {
      return;
    }
    if (grounds.Count == 0) {
      // Losing all contacts falls without the upward jump.
      DownAfterFlight();
    }
    totalVelocity = animalTransform.forward * moveDirection.z * moveSpeed * speedMultiplyer;
    if (endurance != null) {
      // Drains enduranceDecrease per second of refreshTime.
      endurance.Value -= enduranceDecrease * refreshTime;
    }
    Ray raycast = new Ray(selfTransform.position, transform.up * -1f);
    RaycastHit hitInfo;
    bool bottomCast = Physics.Raycast(raycast, out hitInfo, raycastLength, raycastMask, QueryTriggerInteraction.Ignore);
    // A backward stick points the probe behind the animal.
    Vector3 direction = !(moveDirection.z >= 0f) ? -selfTransform.forward : selfTransform.forward;

    Ray sideRaycast = new Ray(selfTransform.position, direction);
    RaycastHit sideHitInfo;
    bool sideCast = Physics.Raycast(sideRaycast, out sideHitInfo, raycastLength, raycastMask, QueryTriggerInteraction.Ignore);
    // A surface ahead wins over the one below, so walking into a wall climbs it. With neither, a
    // sweeping search runs.
    if (sideCast) {
      LerpRotate(sideHitInfo);
    } else if (bottomCast) {
      LerpRotate(hitInfo);
    } else {
      SideRaycasts(!(moveDirection.z >= 0f) ? -1f : 1f);
    }

    // Rotate uses local space by default, so this yaws about the animal's own up axis.
    animalTransform.Rotate(Vector3.up * moveDirection.x * rotateSpeed * refreshTime);

    // A constant push of 2 into the surface keeps the animal pressed to it.
    totalVelocity -= animalTransform.up * 2f;
    animal.rb.velocity = totalVelocity;
  }

  /// <summary>
  /// Searches for a surface past an edge. It lengthens the ray by animalRadius*4 per pass until it
  /// reaches 2, and in each pass tilts the ray from straight down toward the opposite of the travel
  /// direction in 0.2 steps. Example: raycastLength 1 and animalRadius 0.01 give passes of length
  /// 1, 1.04, 1.08 and so on. A wide sphere cast along the last tilted ray is the fallback.
  /// </summary>
  private void SideRaycasts(float direction) {
    RaycastHit raycast = new RaycastHit();
    Ray sideRaycast = new Ray(selfTransform.position, selfTransform.up * -1f);
    float i = raycastLength;

    while (i < 2f && raycast.collider == null) {
      for(float progress = 1; !Physics.Raycast(sideRaycast, out raycast, i, raycastMask, QueryTriggerInteraction.Ignore) && progress >= 0f; progress -= 0.2f) {
        sideRaycast.direction = selfTransform.up * -progress + selfTransform.forward * (-direction * (1f - progress));
      }
      i += animalRadius * 4;
    }
    if (raycast.collider != null) {
      LerpRotate(raycast);
    } else if (Physics.SphereCast(sideRaycast, 20f, out raycast, 20f, raycastMask)) {
      LerpRotate(raycast);
    }
  }

  private void LerpRotate(RaycastHit raycastHit) {
    // Up blends toward the normal, and forward toward right×normal, a tangent to the surface; on
    // flat ground right×up equals forward, so the heading is kept.
    Vector3 resultUp = Vector3.Lerp(animalTransform.up, raycastHit.normal, Time.deltaTime * 8f);
    Vector3 resultForward = Vector3.Lerp(selfTransform.forward, Vector3.Cross(selfTransform.right, raycastHit.normal), Time.deltaTime * 12f);
    animalTransform.LookAt(animalTransform.position + resultForward, resultUp);
    if (buttonFall != null) {
      // Example: with the default 45, a vertical wall at 90° shows the fall button and a floor at
      // 0° hides it.
      float angle = Vector3.Angle(raycastHit.normal, Vector3.up);
      buttonFall.SetActive(angle > fallOffButtonShowAngle);
    }
  }

  public void FallOff() {
    // Ignored while a fall is already running.
    if (!falling) {
      fallCoroutine = StartCoroutine(FallCoroutine());
    }
  }

  public void DownAfterFlight() {
     if (!falling) {
      fallCoroutine = StartCoroutine(FallCoroutine(false));
    }
  }

  public override void AnimalOnCollisionStay(Collision col) {
    // Any contact ends the fall. Gravity is turned off here because a stopped coroutine never
    // reaches its own last line.
    falling = false;
    if (fallCoroutine != null) {
      StopCoroutine(fallCoroutine);
    }
    animal.rb.useGravity = false;
  }

  IEnumerator FallCoroutine(bool withTranslate = true) {
    // Input and joystick are zeroed so the player cannot steer during the fall.
    moveDirection = zero;
    Player.Instance.joystick = zero;
    if (buttonFall != null) {
      buttonFall.SetActive(false);
    }
    falling = true;
    if (withTranslate) {
      // Translate uses local space, so this moves 5 units along the animal's up, away from the
      // surface it clung to.
      animalTransform.Translate(Vector3.up * 5f);
      animalTransform.eulerAngles = animalTransform.eulerAngles.Y();
    }
    animal.rb.useGravity = true;

    while (falling) {
      // Reapplied every frame until a collision clears falling.
      animalTransform.eulerAngles = animalTransform.eulerAngles.YZ();
      yield return 0;
    }
    animal.rb.useGravity = false;
  }

  public override bool CheckItem(GameObject item) {
    // Returns true, and records the object, only for the three walkable layers; a duplicate entry
    // is added again.
    if (item.layer == groundLayer || item.layer == obstacleLayer || item.layer == defaultLayer) {
      grounds.Add(item);
      return true;
    }
    return false;
  }

  public override void UncheckItem(GameObject item) {
    base.UncheckItem(item);
    if (item.layer == groundLayer || item.layer == obstacleLayer || item.layer == defaultLayer) {
      // Remove drops one occurrence, matching one Add.
      grounds.Remove(item);
    }
  }
}
