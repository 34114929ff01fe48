/*
 * Flight movement for an animal. While flight is active, gravity is off, the regular move ability
 * and a configured list of abilities are blocked, and the rigidbody velocity and body tilt follow
 * the move input. Endurance drains while the player flies with a direction, and flight ends once
 * endurance is 0.5 or below. Ground and obstacle objects reported by the trigger decide whether
 * the land button is shown, and CheckLandButtons keeps the fly, land and sprint buttons in step
 * with the state. Flight is switched on and off by the ability adding or removing itself as its
 * own deactivator.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlyAbility : MoveAbility
{
    [Header("Fly")]
    public bool activeAtStart;
    public PlayerTriggerCollider trigger;
    public GameObject flyButton;
    public GameObject landButton;
    public GameObject controls;
    public GameObject sprintButton;
    public float flySpeed = 3;
    /// <summary>
    /// When FlightVectorAbility exists, Move overwrites this value every time it runs.
    /// </summary>
    public float rotateAngles = 30f;//Dynamic
    public float enduranceDecrease = 0.5f;
    public List<Ability> abilitiesToDeactivate;
    private Endurance endurance;
    private MoveAbility move;
    private WallMoveAbility wallMove;
    private FlightSpeedAbility flightSpeed;
    private FlightVectorAbility flightVector;

    private int groundLayer;
    private int obstacleLayer;
    [SerializeField]
    private List<GameObject> grounds;

    private float currentFlySpeed = 0;

    private Vector3 vecUp = Vector3.up;
    private Vector3 vecRight = Vector3.right;
    private Vector3 vecForward = Vector3.forward;

    private bool flyForward;
    private bool flyBackward;
    private Transform animalTransform;

    public override void AbilityAwake()
    {
        base.AbilityAwake();
        
        grounds = new List<GameObject>();
        animalTransform = animal.transform;
    }
    
    public override void AbilityStart()
    {
        endurance = GetAbility<Endurance>();
        move = GetAbility<MoveAbility>();
        wallMove = GetAbility<WallMoveAbility>();
        flightSpeed = GetAbility<FlightSpeedAbility>();
        flightVector = GetAbility<FlightVectorAbility>();

        // Being its own deactivator keeps flight off until Activate removes that entry; this is
        // set before base.AbilityStart runs.
        if (!activeAtStart)
        {
            AddDeactivator(this);
        }
        base.AbilityStart();
        groundLayer = LayerMask.NameToLayer("Ground");
        obstacleLayer = LayerMask.NameToLayer("Obstacles");
    }

    protected override void OnActivate()
    {
        base.OnActivate();
        if (trigger != null)
        {
            trigger.itemCheckers.Add(this);
        }

        // Only the player's animal is launched upward at 15 units per second on takeoff.
        if(animal == Player.Instance)
            animal.rb.velocity = vecUp*15;
        animal.rb.useGravity = false;
        if (move != this && animal == Player.Instance)
        {
            move.AddDeactivator(this);
        }
        AttackAbility attackAbility = animal.GetAbility<AttackAbility>();
        // Every listed ability is blocked during flight except the animal's attack ability, which
        // stays usable while flying.
        foreach (Ability ab in abilitiesToDeactivate)
        {
            if (ab != attackAbility)
            {
                ab.AddDeactivator(this);
            }
        }
        CheckLandButtons();
        animal.animator.SetInteger("moveType", 1);
        animal.animator.SetFloat("moveForward", 0.1f);
    }

    protected override void Move()
    {

        if (playerAbility)
        {
            float calcSpeed = flySpeed * flightSpeed.currentSpeed;
            // A sprint multiplier above 1 counts as a direction even without forward or backward
            // input, so it also drains endurance.
            bool hasDirection = flyForward || flyBackward || speedMultiplyer > 1;
            if (hasDirection)
            {
                endurance.Value -= enduranceDecrease * refreshTime;
            }
            // Axes are remapped: move's x stays the turn input, move's z becomes the climb input,
            // and z becomes forward speed plus move's y. Example with flySpeed 3 and currentSpeed
            // 1: forward gives 3 (or 2.4 once endurance is 0), backward gives -1.5, and no
            // direction gives 0.
            moveDirection = new Vector3(
                move.moveDirection.x,
                move.moveDirection.z,
                (hasDirection ? (flyBackward ? -0.5f : 1f * (endurance.Value > 0 ? 1f : 0.8f)) * calcSpeed : 0) + move.moveDirection.y);
            if(endurance.Value <= 0.5f)
            {
                Deactivate();
            }
        }
        else
        {
            moveDirection = move.moveDirection;
        }
        // Forward speed eases toward the target instead of jumping to it; refreshTime*4 sets how
        // fast it gets there.
        currentFlySpeed = Mathf.Lerp(currentFlySpeed, moveDirection.z, refreshTime*4);
        Vector3 v1 = animalTransform.forward.XZ();
        Vector3 v1p = v1.normalized * currentFlySpeed * moveSpeed;
        Vector3 v = vecUp * moveDirection.y * flySpeed;
        // The horizontal part follows the body's facing and is scaled by moveSpeed, the vertical
        // part is climb times flySpeed, and speedMultiplyer scales the sum.
        Vector3 vTotal = (v1p + v) * speedMultiplyer;

        animalTransform.eulerAngles += vecUp * moveDirection.x * rotateSpeed * refreshTime;
        // Euler angles come back in the range 0 to 360, so pitch and roll above 180 are shifted
        // negative (350 becomes -10) so that the lerp takes the short way toward the target tilt.
        Vector3 fromAngles = animalTransform.eulerAngles;
        if (fromAngles.x > 180)
            fromAngles.x -= 360;
        if (fromAngles.z > 180)
            fromAngles.z -= 360;

        if (flightVector)
            rotateAngles = flightVector.currentVector;
        // The target keeps the heading given by Y() and tilts pitch against climb input and roll
        // against turn input by rotateAngles degrees; with rotateAngles 30 and full climb, the
        // pitch target is -30.
        Vector3 rot = Vector3.Lerp(fromAngles, animalTransform.eulerAngles.Y() - vecRight * moveDirection.y * rotateAngles - vecForward * moveDirection.x * rotateAngles, refreshTime * 4);
        animalTransform.eulerAngles = rot;

        animal.rb.velocity = vTotal;
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        if (trigger != null)
        {
            trigger.itemCheckers.Remove(this);
        }

        animal.rb.useGravity = true;
        flyForward = false;
        currentFlySpeed = 0;
        if (move != this)
        {
            move.RemoveDeactivator(this);
        }
        foreach (Ability ab in abilitiesToDeactivate)
        {
            if (ab)
            {
                ab.RemoveDeactivator(this);
            }
        }
        CheckLandButtons();
        animal.animator.SetInteger("moveType", 0);
    }

    protected override void UpdateState()
    {
        base.UpdateState();
        // Unlike the check in Move, this one runs whether or not playerAbility is set.
        if (endurance.Value <= 0.5f)
        {
            Deactivate();
        }

        CheckLandButtons();
    }

    private void CheckLandButtons()
    {
        if (inMenu)
            return;

        if (playerAbility)
        {
            
            if (controls)
            {
                controls.SetActive(active);
            }
            // While flying, the land button shows only if a ground or obstacle object is in the
            // trigger; the fly and sprint buttons are hidden in both cases.
            if (active)
            {
                if (grounds.Count > 0)
                {
                    if (landButton)
                    {
                        landButton.SetActive(true);
                    }
                    if (flyButton)
                    {
                        flyButton.SetActive(false);
                    }
                    if (sprintButton)
                    {
                        sprintButton.SetActive(false);
                    }
                }
                else
                {
                    
                    if (landButton)
                    {
                        landButton.SetActive(false);
                        
                    }
                    if (flyButton)
                    {
                        flyButton.SetActive(false);
                    }
                    if (sprintButton)
                    {
                        sprintButton.SetActive(false);
                    }
                }
            }
            else if (deactivators.Find(o=>o != this) != null)
            {

                // On the ground and blocked by some other deactivator, flight can't start, so only
                // sprint is shown.
                if (flyButton)
                {
                    flyButton.SetActive(false);
                }
                if (landButton)
                {
                    landButton.SetActive(false);
                }
                if (sprintButton)
                {
                    sprintButton.SetActive(true);
                }
            }
            else
            {
                // On the ground and blocked only by itself, flight can be started, so fly and
                // sprint are shown.
                if (flyButton)
                {
                    flyButton.SetActive(true);
                }
                if (landButton)
                {
                    landButton.SetActive(false);
                }
                if (sprintButton)
                {
                    sprintButton.SetActive(true);
                }
            }
        }
    }

    public override bool CheckItem(GameObject item)
    {
        // Any object on the Ground or Obstacles layer counts as a landing surface; an object
        // reported twice is added twice.
        if (item.layer == groundLayer || item.layer == obstacleLayer)
        {
            grounds.Add(item);
            CheckLandButtons();
            return true;
        }
        return false;
    }
    public override void UncheckItem(GameObject item)
    {
        base.UncheckItem(item);
        if (item.layer == groundLayer || item.layer == obstacleLayer)
        {
            grounds.Remove(item);
            CheckLandButtons();
        }
    }

    protected override void UpdateAnimator()
    {
        base.UpdateAnimator();
    }


    public void Up(bool up)
    {
        flyForward = up;
    }

    public void Back(bool back)
    {
        flyBackward = back;
    }

    /// <summary>
    /// Flight is turned on or off through the self-deactivator entry, not through direct calls to
    /// OnActivate or OnDeactivate.
    /// </summary>
    public void Activate()
    {
        RemoveDeactivator(this);
    }
    public void Deactivate()
    {
        // If the animal has wall movement, it is told that the flight has ended.
        AddDeactivator(this);
        if (wallMove)
            wallMove.DownAfterFlight();
    }
}
