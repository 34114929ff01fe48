using UnityEngine;

/// <summary>
/// The flight speed factor FlyAbility multiplies its fly speed by; the shop upgrades it per level.
/// </summary>
public class FlightSpeedAbility : Ability
{
    public float currentSpeed = 1f;
    public float[] perLevelSpeed;

    public override void AbilityStart()
    {
        base.AbilityStart();
        UpdateLevel();
    }

    public override void UpdateLevel()
    {
        base.UpdateLevel();

        // Bots and empty tables keep the inspector value.
        if (playerAbility && perLevelSpeed != null && perLevelSpeed.Length > 0)
        {
            currentSpeed = perLevelSpeed[level];
        }
    }
}
