/*
 * Sleepiness stat that drains by decreaseSpeed per second each tick. At 3 or below it forces sleep
 * when the animal is grounded, not flying and not making a child; while flying it halves flight
 * speed once instead, and restores that speed when the value rises above 3.
 */
using UnityEngine;

// Сонливость - животное иногда вынуждено спать
public class Sleepinness : StatAbility {
	private SleepAbility sleepAbility;
	private MakeChildAbility makeChildAbility;
	private FlyAbility flyAbility;
	private MoveAbility moveAbility;
    private float flyMoveSpeed;
    private bool decreaseFlySpeed;

	public float decreaseSpeed = 0.3f;

    public override void AbilityStart()
    {
        base.AbilityStart();
        sleepAbility = GetAbility<SleepAbility>();
        makeChildAbility = GetAbility<MakeChildAbility>();
        flyAbility = GetAbility<FlyAbility>();
        moveAbility = GetAbility<MoveAbility>();
        if (flyAbility)
            flyMoveSpeed = flyAbility.moveSpeed;
    }

    public override void Act() {
		base.Act();

		Value -= decreaseSpeed * refreshTime;

		if (Value <= 3) {
			if ((makeChildAbility == null || !makeChildAbility.inProcess)
                && (flyAbility == null || !flyAbility.active)
                && moveAbility.onGround) {
				sleepAbility.ForcedSleep();
			} else if (!decreaseFlySpeed && flyAbility && flyAbility.active) {
				// The current flySpeed is saved before halving so that it can be restored exactly
				// later.
				flyMoveSpeed = flyAbility.flySpeed;
				flyAbility.flySpeed *= 0.5f;
				decreaseFlySpeed = true;
			}
		} else if (decreaseFlySpeed) {
			flyAbility.flySpeed = flyMoveSpeed;
			decreaseFlySpeed = false;
		}
	}

	public void Regen(float regen) {
		// The argument is a percentage of maxValue: 10 with maxValue 50 adds 5.
		Value += regen * 0.01f * maxValue;
	}
}
