/*
 * Stamina stat that refills every tick at regenRate, at half rate while the absolute forward input
 * is above 0.5. It re-enables the sprint button once the value is above 10, and halves move speed
 * while low.
 */
using UnityEngine;
using UnityEngine.UI;

// Выносливость - время действия ускорения, а также для некоторых животных и способностей
public class Endurance : StatAbility {
	private MoveAbility moveAbility;
	private AttackAbility attackAbility;
	private SprintAbility sprintAbility;

	public float regenRate = 10f;	// Скорость восстановления, в зависимости от характера животного

    public override void AbilityStart() {
		moveAbility = GetAbility<MoveAbility>();
        attackAbility = GetAbility<AttackAbility>();
        sprintAbility = GetAbility<SprintAbility>();
        base.AbilityStart();
    }

    public override void Act() {
		base.Act();

		float newRegen = regenRate;
		var vert = Mathf.Abs(moveAbility.moveDirection.z);
		if (vert > 0f && vert > 0.5f)
		    newRegen *= 0.5f;

		// Gain per tick is rate times refreshTime: 10 and 0.1 give +1, or +0.5 while moving
		// forward.
		Value += newRegen * refreshTime;

		if (Value > 10f && sprintAbility && !sprintAbility.button.interactable)
			sprintAbility.button.interactable = true;
	}

	public void Change(float change) {
		Value += change;
	}

    /// <summary>
    /// The 0.5 here and the 2 in OnNormalValue cancel out only when the two calls alternate.
    /// </summary>
    protected override void OnLowValue() {
		base.OnLowValue();
		moveAbility.speedMultiplyer *= 0.5f;
    }

    protected override void OnNormalValue() {
		base.OnNormalValue();
		if (moveAbility != null) {
		    moveAbility.speedMultiplyer *= 2f;
		}
    }
}
