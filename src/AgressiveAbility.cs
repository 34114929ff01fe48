using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Goes after animals of another side that enter the trigger: walks at the nearest one and hits
/// it with the animal's AttackAbility once it is reached. activated is true while it is after one.
/// </summary>
public class AgressiveAbility : PassiveAbility
{
    public PlayerTriggerCollider trigger;
    public float attackInterval = 1f;
    [ColorBackground(ColorBackground.ColorType.DebugOnly)]
    public bool activated;

    private List<Animal> preys;
    private Animal prey;
    private Transform previousTarget;
    private float nextAttackTime;

    private PathFindAbility pathFindAbility;
    private PeacefulAbility peacefulAbility;
    private AttackAbility attackAbility;

    /// <summary>
    /// References are taken here, because other abilities may deactivate this one before its
    /// AbilityStart runs.
    /// </summary>
    public override void AbilityAwake()
    {
        base.AbilityAwake();
        preys = new List<Animal>();
        pathFindAbility = GetAbility<PathFindAbility>();
        peacefulAbility = GetAbility<PeacefulAbility>();
        attackAbility = GetAbility<AttackAbility>();
    }

    public override void AbilityStart()
    {
        base.AbilityStart();
        if (trigger != null)
        {
            trigger.itemCheckers.Add(this);
        }
    }

    public override void Act()
    {
        base.Act();
        // Dead, destroyed and same-side animals are no prey any more.
        preys.RemoveAll(o => !IsPrey(o));
        if (!IsPrey(prey))
        {
            prey = null;
            float distance = -1;
            foreach (Animal p in preys)
            {
                float d = (p.transform.position - animal.transform.position).sqrMagnitude;
                if (distance == -1 || d < distance)
                {
                    distance = d;
                    prey = p;
                }
            }
        }

        if (prey == null)
        {
            StopChase();
            return;
        }

        if (!activated)
        {
            // The chase leads the bot, so wandering is held off and the old target is kept for
            // later.
            activated = true;
            previousTarget = pathFindAbility.target;
            if (peacefulAbility != null)
            {
                peacefulAbility.AddDeactivator(this);
            }
        }
        pathFindAbility.target = prey.transform;

        if (pathFindAbility.TargetReached && attackAbility != null && Time.time >= nextAttackTime)
        {
            nextAttackTime = Time.time + attackInterval;
            attackAbility.Act();
        }
    }

    bool IsPrey(Animal other)
    {
        if (other == null || other == animal || other.side == animal.side)
        {
            return false;
        }
        Health health = other.GetAbility<Health>();
        return health == null || health.Value > 0;
    }

    /// <summary>
    /// Gives the bot back its previous target and lets it wander again.
    /// </summary>
    void StopChase()
    {
        prey = null;
        if (activated)
        {
            activated = false;
            pathFindAbility.target = previousTarget;
            previousTarget = null;
            if (peacefulAbility != null)
            {
                peacefulAbility.RemoveDeactivator(this);
            }
        }
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        StopChase();
    }

    public override bool CheckItem(GameObject item)
    {
        Animal other = item.GetComponent<Animal>();
        if (IsPrey(other))
        {
            if (!preys.Contains(other))
            {
                preys.Add(other);
            }
            return true;
        }
        return false;
    }

    public override void UncheckItem(GameObject item)
    {
        base.UncheckItem(item);
        Animal other = item.GetComponent<Animal>();
        if (other != null)
        {
            preys.Remove(other);
            // The next Act goes after another prey still inside, if there is one.
            if (other == prey)
            {
                StopChase();
            }
        }
    }
}
