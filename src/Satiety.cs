using UnityEngine;

// Hunger: the value falls over time and eating fills it again.
public class Satiety : StatAbility {
	public float decreaseSpeed = 0.3f;

	public override void Act() {
		base.Act();

		Value -= decreaseSpeed * refreshTime;
	}
}
