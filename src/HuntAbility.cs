/*
 * Lets an animal leap at the nearest small, living, neutral bot within huntRadius. A scan
 * coroutine runs once a second, picks the closest valid target and shows the button only while one
 * exists. Act spends endurance, removes the self-deactivator and starts HuntProcess, which pulls
 * the animal toward the target each physics step until contact, timeout or empty endurance. It
 * then re-blocks itself and restarts the scan. AbilityStart caches the endurance, grab and move
 * abilities and the animal's transform, which both coroutines use.
 */
using UnityEngine;
using System.Collections;

public class HuntAbility : ActiveAbility
{

    private Vector3 jumpVector;
    public float maxJumpTime = 1.0f;
    public float refreshTime = 10f;
    public float huntRadius = 2.0f;
    public float damage = 5.0f;
    public float damageMultiplier = 10.0f;
    public float animationDuration = 2.0f;
    public bool singeAnimalPerAttack = true;

    WaitForSeconds yi = new WaitForSeconds(1);
    WaitForFixedUpdate yiFrame = new WaitForFixedUpdate();
    WaitForSeconds yiPause = new WaitForSeconds(0.2f);

    public float enduranceCost = 25;
    Endurance endurance;
    MoveAbility moveAbility;

    public LayerMask enemyMask;
    GrabAbility grabAbility;

    public float[] perLevelMultiplier;

    public StatBar enemyHealthBar;

    [HideInInspector]
    public Coroutine showEnemiesHealthCoroutine;

    Coroutine
        checkingHuntCoroutine,
        jumpCoroutine;

    public override void AbilityAwake()
    {
        // Cleared before the base awake so state changes never deactivate this GameObject, which
        // runs the scan and hunt coroutines; deactivating it would stop them.
        disableAbilityItself = false;
        base.AbilityAwake();
    }

    public PlayerTriggerCollider trigger;

    public override void AbilityStart()
    {
        base.AbilityStart();
        // The ability starts blocked by itself; through the UpdateState override, this also hides
        // the button and launches the scan coroutine.
        AddDeactivator(this);
        endurance = GetAbility<Endurance>();
        grabAbility = GetAbility<GrabAbility>();
        moveAbility = GetAbility<MoveAbility>();

        animalTransform = animal.transform;
    }

    protected override void OnActivate()
    {
        base.OnActivate();
        if (moveAbility)
        {
            // While the hook is active, movement is blocked by this ability; OnDeactivate removes
            // the same deactivator.
            moveAbility.AddDeactivator(this);
        }
        animal.collisionCheckers.Add(this);
        jumpedTime = Time.time;
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        if (moveAbility)
        {
            moveAbility.RemoveDeactivator(this);
        }
        animal.collisionCheckers.Remove(this);
        // Returns the animator's transform to its rest local rotation.
        animal.animator.transform.localRotation = Quaternion.identity;
    }

    protected override void UpdateState()
    {
        // Unlike the base, this always hides the button and makes sure a scan is running, even
        // without a state change; the scan shows the button again within a second if a target
        // remains.
        base.UpdateState();

        SetButtonActive(false);
        if (checkingHuntCoroutine == null)
        {
            checkingHuntCoroutine = StartCoroutine(CheckRadiusCoroutine());
        }
    }

    float jumpedTime;
    float flyToTargetTime;
    Transform animalTransform;

    public override void Act()
    {
        if (active)
        {
            HuntAct();
        }
        else
        {
            flyToTargetTime = 0;

            // For example, with enduranceCost 25 and endurance 30, the leap leaves 5, and the
            // flight then drains a further 25 per second.
            if (endurance.Value >= enduranceCost && nearBotTarget != null)
            {
                endurance.Value -= enduranceCost;

                animal.transform.LookAt(nearBotTarget.transform);
                animal.animator.SetTrigger("jump");
                animal.animator.SetFloat("moveForward", 0);
                RemoveDeactivator(this);

                // CheckState, as overridden in ActiveAbility, also needs an activator, so active
                // is forced here so that HuntProcess and the collision handler treat the leap as
                // in progress.
                active = true;

                HuntAct();
            }
        }
    }

    Bot nearBotTarget;

    public override void AnimalOnCollisionEnter(Collision col)
    {
        if (active)
        {
            // On impact during a leap, turns the animal to face forward and upward with the
            // contact normal as its up axis, then blocks the ability again.
            animalTransform.LookAt(animalTransform.forward + animalTransform.up + animalTransform.position, col.contacts[0].normal);
            AddDeactivator(this);
        }
    }

    void HuntAct()
    {
        // Stops scanning and any earlier leap so that only one HuntProcess runs at a time.
        if (checkingHuntCoroutine != null)
        {
            StopCoroutine(checkingHuntCoroutine);
        }
        if (jumpCoroutine != null)
        {
            StopCoroutine(jumpCoroutine);
        }
        jumpCoroutine = StartCoroutine(HuntProcess());
    }

    IEnumerator HuntProcess()
    {
        bool isFirstFrame = true;
        while (true)
        {
            // dt is read before the yield. The first step waits 0.2 seconds, presumably so the
            // jump trigger set in Act can take hold before movement begins.
            float dt = Time.deltaTime;
            if (isFirstFrame)
            {
                yield return yiPause;
                isFirstFrame = false;
            }
            else
            {
                yield return yiFrame;
            }

            // The Lerp factor is 10 times dt. With dt 0.02, each step covers 20% of the remaining
            // gap, so the approach slows as it nears.
            animalTransform.position = Vector3.Lerp(animalTransform.position, nearBotTarget.transform.position, 10.0f * dt);
            endurance.Value -= enduranceCost * dt;
            flyToTargetTime += dt;

            // Gives up after maxJumpTime of flight or when endurance runs out.
            if (flyToTargetTime >= maxJumpTime || endurance.Value <= 0)
            {
                AddDeactivator(this);
                StartChecking();
                yield break;
            }

            
            // Contact means closer than 0.5 units, since 0.5 squared is 0.25.
            if ((animalTransform.position - nearBotTarget.transform.position).sqrMagnitude < 0.25f)
            {
                active = false;

                Health health = nearBotTarget.GetAbility<Health>();
                // Rewards are paid only when ApplyDamage returns true: 25 money for a bot without
                // AgressiveAbility, 100 for a boss, and 50 for another aggressive bot. With the
                // defaults, the hit deals 5 × 10 = 50.
                if (health && health.ApplyDamage(damage * damageMultiplier, true, true))
                {
                    if (nearBotTarget.GetAbility<AgressiveAbility>() == null)
                    {
                        LANRIDOR.GameManager.Instance.AddMoney(25);
                        Mission.Progress(TaskType.KillPeacefulAnimal, 1);
                    }
                    else
                    {
                        if (nearBotTarget.GetAbility<BossAbility>() != null)
                        {
                            LANRIDOR.GameManager.Instance.AddMoney(100);
                            Mission.Progress(TaskType.KillPredator, 1);
                            Mission.Progress(TaskType.KillBoss, 1);
                        }
                        else
                        {
                            LANRIDOR.GameManager.Instance.AddMoney(50);
                            Mission.Progress(TaskType.KillPredator, 1);
                        }
                    }

                    // The body becomes food, tagged as AttackAbility tags its kills; if the grab
                    // ability accepts it, it is picked up, and the hunt ends at once.
                    Food itemFood = nearBotTarget.GetComponentInChildren<Food>();
                    nearBotTarget.gameObject.tag = itemFood && itemFood.isSpecial ? "specialFood" : "food";
                    if (grabAbility.CheckItem(nearBotTarget.gameObject))
                    {
                        // A new Food component is added for the grab, separate from the child Food
                        // read above.
                        grabAbility.food = nearBotTarget.gameObject.AddComponent<Food>();
                        grabAbility.Act();
                        AddDeactivator(this);
                        StartChecking();
                        yield break;
                    }
                }


                // On contact without a grab the hunt ends too and the scan restarts.
                AddDeactivator(this);
                // StartChecking stops jumpCoroutine, which is this coroutine, so it ends at the
                // loop's next yield.
                StartChecking();
            }
        }
    }

    

    void StartChecking()
    {
        // Starts the new scan before stopping the leap coroutine, so the scan still starts when
        // HuntProcess calls this on itself.
        active = false;

        if (checkingHuntCoroutine != null)
        {
            StopCoroutine(checkingHuntCoroutine);
        }
        checkingHuntCoroutine = StartCoroutine(CheckRadiusCoroutine());
        if (jumpCoroutine != null)
        {
            StopCoroutine(jumpCoroutine);
        }
    }

    IEnumerator CheckRadiusCoroutine()
    {
        // distance -1 marks that no candidate has been found yet in this pass.
        float
            distance = -1,
            d;

        while (true)
        {
            yield return yi;
            nearBotTarget = null;
            Bot tempTarget = null;
            distance = -1;
            // Scans only with an empty mouth, no leap in progress and enough endurance for a leap;
            // otherwise the target stays null and the button is hidden.
            if (grabAbility.foodInMouth == null && !active && endurance.Value >= enduranceCost)
            {
                RaycastHit[]
                    sphereCasts = Physics.SphereCastAll(animalTransform.position, huntRadius, Vector3.up, huntRadius, enemyMask);

                foreach (RaycastHit hit in sphereCasts)
                {
                    tempTarget = hit.collider.GetComponent<Bot>();
                    if (tempTarget && tempTarget.size <= 2 && tempTarget.GetAbility<Health>().Value > 0 && tempTarget.side == Animal.Side.Neutral)
                    {
                        d = (animalTransform.position - tempTarget.transform.position).sqrMagnitude;
                        // Keeps the smallest squared distance. For example, bots at 1 and 1.5
                        // units give 1 and 2.25, so the first is chosen.
                        if (distance == -1 || distance > d)
                        {
                            distance = d;
                            nearBotTarget = tempTarget;
                        }
                    }
                }
            }

            SetButtonActive(nearBotTarget != null);
        }
    }

    void SetButtonActive(bool isActive)
    {
        if (button != null)
        {
            button.gameObject.SetActive(isActive);
            button.interactable = isActive;
        }
    }

    public void ShowEnemyHealth(float value)
    {
        // Sets the fill and restarts the 3-second timer, so repeated hits keep the bar visible
        // until 3 seconds after the last one.
        if (enemyHealthBar)
        {
            enemyHealthBar.fillAmount = value;
        }

        if (showEnemiesHealthCoroutine != null)
        {
            StopCoroutine(showEnemiesHealthCoroutine);
        }
        showEnemiesHealthCoroutine = StartCoroutine(ShowEnemiesHealthCoroutine());
    }

    IEnumerator ShowEnemiesHealthCoroutine()
    {
        // Needs enemyHealthBar assigned; ShowEnemyHealth guards only the fill write.
        enemyHealthBar.gameObject.SetActive(true);
        float t = Time.time + 3;
        while (t > Time.time)
        {
            yield return 0;
        }
        enemyHealthBar.gameObject.SetActive(false);
    }

    public override void UpdateLevel()
    {
        base.UpdateLevel();

        if (playerAbility)
        {
            // level indexes the array directly, so a level past its end throws. For example,
            // multiplier 0.2 gives damage 50, which becomes 500 after damageMultiplier 10 at the
            // hit.
            damage = perLevelMultiplier[level] * 250;
        }
    }
}
