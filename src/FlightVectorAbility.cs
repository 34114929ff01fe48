using UnityEngine;

/// <summary>
/// The tilt angle in degrees FlyAbility banks and pitches the body by in flight; the shop upgrades
/// it per level.
/// </summary>
public class FlightVectorAbility : Ability
{
    public float currentVector = 30f;
    public float[] perLevelVector;

    public override void AbilityStart()
    {
        base.AbilityStart();
        UpdateLevel();
    }

    public override void UpdateLevel()
    {
        base.UpdateLevel();

        // Bots and empty tables keep the inspector value.
        if (playerAbility && perLevelVector != null && perLevelVector.Length > 0)
        {
            currentVector = perLevelVector[level];
        }
    }
}
