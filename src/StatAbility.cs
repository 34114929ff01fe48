/*
 * A passive ability holding a stat clamped between 0 and maxValue, with hooks for crossing
 * lowValue, and regeneration and limits that level or cloud data recompute. The Value setter is
 * the main route that clamps, fires the hooks and fills the player's stat bar, and writes through
 * it in the menu scene are ignored. Changing the max multiplier rescales both the limit and the
 * current value.
 */
using UnityEngine;

public class StatAbility : PassiveAbility {
    public StatBar statBar;
    [SerializeField]
    private float value;
    public float lowValue = 0.25f;

    public float baseStats = 100f;
    public float perLevelBonus;

    public float maxValue = 100;
    public float maxValueMultiplier = 1.0f;

    public float regeneration = 0;
    public float baseRegeneration;
    public float perLevelRegenerationBonus;

    public float Value{
		get{return value;}
		set{
			if (!inMenu) {
				// Hooks fire on a crossing, comparing the unclamped new value with the old one:
				// 0.3 to 0.2 calls OnLowValue once, and staying below calls nothing.
				if (value < lowValue && this.value >= lowValue) {
					OnLowValue ();
				} else if (value > lowValue && this.value <= lowValue) {
					OnNormalValue ();
				}

				// Clamps the stored value: -5 stores 0, and 120 with a max of 100 stores 100.
				if (value <= maxValue) {
					if (value > 0)
						this.value = value;
					else
						this.value = 0;
				} else {
					this.value = maxValue;
				}
				if (playerAbility) {
					// statBar must be assigned for player abilities, since every accepted write
					// updates it.
					statBar.fillAmount = this.value / maxValue;
				}
			}
		}
	}

    public override void AbilityAwake()
    {
        // Writes the backing field directly, skipping the hooks and the stat bar before setup.
        value = maxValue;
        base.AbilityAwake();
    }

	public override void AbilityStart ()
	{
		base.AbilityStart ();
		Value = maxValue;
	}

    protected virtual void OnNormalValue()
    {

    }

    protected virtual void OnLowValue()
    {
        
    }

    public float MaxValueMultiplier
    {
        get
        {
            return maxValueMultiplier;
        }

        set
        {
            float prevMultiplier = maxValueMultiplier;
            maxValueMultiplier = value;
            // Rescales the max and the current value by the ratio of the multipliers: moving from
            // 1 to 1.5 with max 100 and value 40 gives 150 and 60.
            maxValue *= maxValueMultiplier / prevMultiplier;
            Value *= maxValueMultiplier / prevMultiplier;
        }
    }

    public override void UpdateLevel()
    {
        base.UpdateLevel();
        // Recomputed from the base figures: base 100, bonus 10, level 3 and multiplier 1.5 give
        // 195. The current value is not clamped again until the next write.
        maxValue = (baseStats + perLevelBonus * level) * maxValueMultiplier;
        regeneration = baseRegeneration + perLevelRegenerationBonus * level;
    }

	public virtual void UpdateToMaxValue(){
		Value = maxValue;
	}

    public override void ApplyCloudData(Animal.CloudAbilitiesData data)
    {
        // Only the base figures are stored here; they take effect at the next UpdateLevel.
        baseStats = data.baseLevel;
        perLevelBonus = data.perLevelBonus;
        baseRegeneration = data.regeneration;
        perLevelRegenerationBonus = data.perLevelRegenerationBonus;
    }
}
