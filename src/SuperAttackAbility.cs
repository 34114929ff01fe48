/*
 * Area attack for the player or an AI. The ability activates itself while AttackAbility is active;
 * Act spends enduranceCost, sets a 10 s cooldown, raises SuperAttackEvent, plays an animation and
 * damages every animal of another side inside the trigger collider. Kills pay money and mission
 * progress by side and boss status, and small enough victims are tagged as food and offered to the
 * eat and grab abilities. For the player, a hit enemy's health fraction appears on a bar for 3
 * seconds.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;
using LANRIDOR;

// Способность животного произвести мощную атаку, на все живое, что рядом находится.
public class SuperAttackAbility : ActiveAbility {
	public PlayerTriggerCollider triggerCollider;

	protected AttackAbility attackAbility;
	protected Endurance endurance;

	public float enduranceCost = 25f;	// расход выносливости

	public float baseAttackValue = 25f;
	public float addAttackValue = 10f;	// урон суперудара = база + добавка за каждый уровень

	public UnityAction SuperAttackEvent;

	// Показывает, сильно ли побил врага
	public StatBar enemyHealthBar;
	[HideInInspector]
	public Coroutine showEnemiesHealthCoroutine;

    private EatAbility eatAbility;
    private GrabAbility grabAbility;

	public override void AbilityStart()
    {
		base.AbilityStart();
		attackAbility = GetAbility<AttackAbility>();
		endurance = GetAbility<Endurance>();
		eatAbility = GetAbility<EatAbility>();
        grabAbility = GetAbility<GrabAbility>();
    }

    /// <summary>
    /// Adds or removes itself as an activator on every frame, following AttackAbility.active.
    /// </summary>
    protected override void Update() {
		base.Update();

		// Добавляет кнопку, если способность активна
		if (attackAbility && attackAbility.active) {
			AddActivator(this);
		} else {
			RemoveActivator(this);
		}
	}

	public override void Act() {
		base.Act();

		// Если есть силы на суперудар
		if (endurance.Value >= enduranceCost) {
			endurance.Value -= enduranceCost;
			buttonCoolDown.SetTimer(10f);

			if (SuperAttackEvent != null)
				SuperAttackEvent();

			animal.animator.SetTrigger("specialAttack");
			Damage();
		}
	}

	private void Damage() {
		// Бьет всех врагов в зоне видимости
		foreach (var obj in triggerCollider.collidedObjects) {
			if (obj == null)
				continue;

			var otherAnimal = obj.GetComponent<Animal>();
			if (otherAnimal != null && otherAnimal.side != animal.side) {
				var otherHealth = otherAnimal.GetAbility<Health>();
				// Damage is base plus level times the bonus, so level 2 deals 25 + 20 = 45. Dead
				// targets are skipped, and ApplyDamage is true only on the killing hit, so rewards
				// are paid once.
				if (otherHealth != null && otherHealth.Value > 0 && otherHealth.ApplyDamage(baseAttackValue + level * addAttackValue, true)) {
					// Rewards: a neutral kill pays 25, a predator pays 50, and a boss pays 100 and
					// counts for both KillPredator and KillBoss.
					if (otherAnimal.side == Animal.Side.Neutral) {
						GameManager.Instance.AddMoney(25);
						Mission.Progress(TaskType.KillPeacefulAnimal, 1);
					} else if (otherAnimal.side == Animal.Side.Enemie) {
						if (otherAnimal.GetAbility<BossAbility>() != null) {
							GameManager.Instance.AddMoney(100);
							Mission.Progress(TaskType.KillPredator, 1);
              				Mission.Progress(TaskType.KillBoss, 1);
						} else {
							GameManager.Instance.AddMoney(50);
							Mission.Progress(TaskType.KillPredator, 1);
						}
					}

					var food = otherAnimal.GetComponentInChildren<Food>();
					// Only food whose size is no larger than the attacker's current age scale is
					// retagged and offered, with the tag chosen by isSpecial.
					if (food && food.size <= animal.GetAbility<AgeAbility>().currentAge.scale) {
						otherAnimal.gameObject.tag = food && food.isSpecial ? "specialFood" : "food";
                        if (eatAbility)
						    eatAbility.CheckItem(otherAnimal.gameObject);
                        if (grabAbility)
                            grabAbility.CheckItem(otherAnimal.gameObject);
                    }
				}

				// Показывает здоровье врага игроку
				if (playerAbility && otherHealth != null && otherHealth.maxValue != float.PositiveInfinity) {
					ShowEnemyHealth(otherHealth.Value / otherHealth.maxValue);
				}
			}
		}
	}

	/// <summary>
	/// Restarting the coroutine makes the bar stay visible for 3 s after the latest hit.
	/// </summary>
	public void ShowEnemyHealth(float value) {
		enemyHealthBar.fillAmount = value;

		if (showEnemiesHealthCoroutine != null)
			StopCoroutine(showEnemiesHealthCoroutine);

		showEnemiesHealthCoroutine = StartCoroutine(ShowEnemiesHealthCoroutine());
	}

	private IEnumerator ShowEnemiesHealthCoroutine() {
		enemyHealthBar.gameObject.SetActive(true);
		var time = Time.time + 3f;
		while (time > Time.time) {
			yield return 0;
		}
		enemyHealthBar.gameObject.SetActive(false);
	}
}
