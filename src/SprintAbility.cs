using UnityEngine;

/// <summary>
/// Pressed, the animal sprints: its MoveAbility runs speedMultiplier times faster while endurance
/// drains. Pressed again, or at low endurance, the sprint ends; at low endurance the button also
/// turns non-interactable until Endurance gives it back above 10.
/// </summary>
public class SprintAbility : ActiveAbility
{
    public float speedMultiplier = 2f;
    // Above Endurance's regeneration (10 a second), so a sprint uses endurance up even standing.
    public float enduranceDecrease = 20f;
    public float minEndurance = 1f;

    private MoveAbility moveAbility;
    private Endurance endurance;
    private bool sprinting;

    public override void AbilityAwake()
    {
        base.AbilityAwake();
        moveAbility = GetAbility<MoveAbility>();
        endurance = GetAbility<Endurance>();
    }

    public override void AbilityStart()
    {
        base.AbilityStart();
        // Sprint activates itself at start, so only deactivators can turn it off.
        AddActivator(this);
    }

    public override void Act()
    {
        if (sprinting)
        {
            StopSprint();
            return;
        }
        if (endurance.Value <= minEndurance)
        {
            return;
        }
        base.Act();
        // Multiplied here and divided in StopSprint, so other changes to the multiplier (low
        // endurance, water) stay paired.
        sprinting = true;
        moveAbility.speedMultiplyer *= speedMultiplier;
    }

    protected override void Update()
    {
        base.Update();
        if (sprinting)
        {
            endurance.Value -= enduranceDecrease * Time.deltaTime;
            if (endurance.Value <= minEndurance)
            {
                StopSprint();
                if (button != null)
                {
                    button.interactable = false;
                }
            }
        }
    }

    void StopSprint()
    {
        if (sprinting)
        {
            sprinting = false;
            moveAbility.speedMultiplyer /= speedMultiplier;
        }
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        StopSprint();
    }
}
