/*
 * A jump that is unblocked unless something else deactivates it, because it registers itself as
 * its own activator. Act spends 10 endurance, fires the jump animation trigger and replaces the
 * rigidbody's velocity with a scaled up-and-forward vector.
 */
using UnityEngine;

public class JumpAbility : ActiveAbility
{
    public float jumpHeight = 5f;
    public float jumpLength = 3f;
    public float jumpMultiplier = 1;
    public float[] perLevelMultiplier;

    Rigidbody rb;
    MoveAbility moveAbility;
    Endurance endurance;


    public override void AbilityStart()
    {
        base.AbilityStart();
        endurance = GetAbility<Endurance>();
        moveAbility = GetAbility<MoveAbility>();
        rb = animal.GetComponent<Rigidbody>();
        AddActivator(this);

        UpdateLevel();
    }

    public override void Act()
    {
        base.Act();
        endurance.Value -= 10f;
        animal.animator.SetTrigger("jump");
        // With height 5, length 3 and multiplier 1, the body gets 5 up plus 3 along its facing,
        // overwriting the current velocity.
        rb.velocity = (Vector3.up * jumpHeight + animal.transform.forward * jumpLength) * jumpMultiplier;
    }

    public override void UpdateLevel()
    {
        base.UpdateLevel();

        // A missing or empty array leaves jumpMultiplier as it is; otherwise level must be a valid
        // index.
        if (playerAbility && perLevelMultiplier != null && perLevelMultiplier.Length > 0)
        {
            jumpMultiplier = perLevelMultiplier[level];
        }
    }
}
