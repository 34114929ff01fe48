using UnityEngine;

/// <summary>
/// Steers a bot straight at target on the ground plane. moveDirection is the world direction to
/// walk, which Bot turns into its MoveAbility's local input; it is zero without a target or once
/// the target is within stopDistance.
/// </summary>
public class PathFindAbility : PassiveAbility
{
    public Transform target;
    public float stopDistance = 1.5f;
    [HideInInspector]
    public Vector3 moveDirection;

    /// <summary>
    /// True while the target is within stopDistance on the ground plane; height is ignored.
    /// </summary>
    public bool TargetReached
    {
        get
        {
            if (target == null)
            {
                return false;
            }
            Vector3 diff = (target.position - animal.transform.position).XZ();
            return diff.sqrMagnitude <= stopDistance * stopDistance;
        }
    }

    public override void Act()
    {
        base.Act();
        if (target == null || TargetReached)
        {
            moveDirection = Vector3.zero;
        }
        else
        {
            moveDirection = (target.position - animal.transform.position).XZ().normalized;
        }
    }
}
