using UnityEngine;

/// <summary>
/// A peaceful bot wanders: without a target, or once it is reached, a random BotManager way point
/// becomes the next target. Abilities that lead the bot hold this one off with deactivators.
/// </summary>
public class PeacefulAbility : PassiveAbility
{
    private PathFindAbility pathFindAbility;

    public override void AbilityAwake()
    {
        base.AbilityAwake();
        pathFindAbility = GetAbility<PathFindAbility>();
    }

    public override void Act()
    {
        base.Act();
        if (pathFindAbility.target == null || pathFindAbility.TargetReached)
        {
            BotManager botManager = BotManager.Instance;
            if (botManager != null)
            {
                pathFindAbility.target = botManager.wayPoints.RandomItem();
            }
        }
    }
}
