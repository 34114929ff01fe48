/*
 * Each Act call raises Health by regenSpeed times refreshTime, but only while Satiety is above
 * 0.1.
 */
using UnityEngine;

public class RegenerationAbility : PassiveAbility
{
    public float[] perLevelRegenerationSpeed;
	
	public float regenSpeed = 0.5f;
	
	Health health;
	
	Satiety satiety;
	
	public override void AbilityStart ()
	{
		base.AbilityStart ();
		
		health = GetAbility<Health>();
		satiety = GetAbility<Satiety>();
	}
	
	public override void Act()
	{
		base.Act ();
		
		if( satiety.Value > .1f )
		{
		    health.Value += regenSpeed * refreshTime;
		}
	}

    public override void UpdateLevel()
    {
        base.UpdateLevel();
        // The current level indexes the array directly, so it needs an entry for every reachable
        // level.
        regenSpeed = perLevelRegenerationSpeed[level];
    }
}
