/*
 * Damages animals of another side that are inside the trigger, then plays the attack animation,
 * delays movement and spends endurance. For the player, a true result from ApplyDamage pays money
 * and mission progress. Edible bodies are tagged as food and offered to the eat and grab
 * abilities. A coroutine keeps the enemy health bar visible for 3 seconds, and Update hides the
 * bar only while no coroutine handle is stored.
 */
using UnityEngine;
using System.Collections;
using LANRIDOR;

public class AttackAbility : ActiveAbility
{
	public PlayerTriggerCollider trigger;
	public float[] perLevelDamage;
	public float damage = 10;
	public float damageMultiplier = 1;
	public float animationDuration = 0.3f;
	public bool singeAnimalPerAttack = true;

	public float enduranceCost = 5;
	public StatBar enemyHealthBar;

	private MoveAbility moveAbility;
	private Endurance endurance;
	private EatAbility eatAbility;
	private GrabAbility grabAbility;

	[HideInInspector]
	public Coroutine showEnemiesHealthCoroutine;
	
	public override void AbilityAwake ()
    {
		base.AbilityAwake ();

		// Counts itself as an activator from Awake onward.
		AddActivator (this);
	}

	public override void AbilityStart ()
    {
		base.AbilityStart ();

		moveAbility = GetAbility<MoveAbility>();
		endurance = GetAbility<Endurance>();
		eatAbility = GetAbility<EatAbility>();
		grabAbility = GetAbility<GrabAbility>();

		if (playerAbility && (!inMenu))
			enemyHealthBar.gameObject.SetActive(false);
	}
	
	protected override void Update()
    {
		base.Update();

		if (inMenu) return;

		if (playerAbility && (showEnemiesHealthCoroutine == null))
			enemyHealthBar.gameObject.SetActive(false);
	}

	private bool CheckEndurance()
	{
		if (endurance != null)
		{
			// For example, with a cost of 5 and an endurance of 4, the result is false. Without an
			// Endurance component, the result is always true.
			if (endurance.Value >= enduranceCost) return true;
			else return false;
		}

		return true;
	}

	public override void Act ()
    {
		base.Act ();

		foreach (GameObject item in trigger.collidedObjects)
        {
			if (item != null)
			{
				Animal animalCollider = item.GetComponent <Animal>();

				if (animalCollider != null)
				{
					if (animal.side != animalCollider.side)
					{
						Health hp = animalCollider.GetAbility<Health>();

						if (hp != null)
						{ 
							if (hp.Value > 0)
							{
								// The true branch is handled as a kill. Neutral animals pay 25,
								// enemies pay 50, and bosses pay 100 and advance both KillPredator
								// and KillBoss.
								if (hp.ApplyDamage(damage * damageMultiplier, true, true))
								{	
									if (playerAbility)
									{
										if (animalCollider.side == Animal.Side.Neutral)
										{
											GameManager.Instance.AddMoney(25);
											Mission.Progress(TaskType.KillPeacefulAnimal, 1);
										}
										else if (animalCollider.side == Animal.Side.Enemie)
										{ 
											if (animalCollider.GetAbility<BossAbility>() != null)
											{
												GameManager.Instance.AddMoney(100);
												Mission.Progress(TaskType.KillPredator, 1);
												Mission.Progress(TaskType.KillBoss, 1);
											}
											else
											{
												GameManager.Instance.AddMoney(50);
												Mission.Progress(TaskType.KillPredator, 1);
											}
										}

										Food itemFood = animalCollider.GetComponentInChildren<Food>();

										// A body counts as edible only when its food size does not
										// exceed the attacker's current age scale. For example,
										// size 2 against scale 1.5 is not edible.
										if (itemFood && (itemFood.size <= animal.GetAbility<AgeAbility>().currentAge.scale))
										{ 
											animalCollider.gameObject.tag = itemFood && itemFood.isSpecial ? "specialFood" : "food";

											if (eatAbility) eatAbility.CheckItem (animalCollider.gameObject);
											if (grabAbility) grabAbility.CheckItem(animalCollider.gameObject);
										}
									}
									else
									{
										Food itemFood = animalCollider.GetComponentInChildren<Food>();
										AgeAbility playerAge = Player.Instance.GetAbility<AgeAbility>();

										// For a non-player attacker, edibility is judged against
										// the player's age instead, so the player can eat it.
										if (itemFood && playerAge && (itemFood.size <= playerAge.currentAge.scale))
										{
											animalCollider.gameObject.tag = itemFood && itemFood.isSpecial ? "specialFood" : "food";
										}
									}
								}

								// Infinite max health would make the fill meaningless. For
								// example, 30 of 100 health fills 0.3.
								if ((playerAbility) && (hp.maxValue != Mathf.Infinity))
									ShowEnemyHealth(hp.Value / hp.maxValue);
							}
						}

						// When singeAnimalPerAttack is set, the loop stops at the first animal of
						// another side, even if it had no Health component or was already dead.
						if (singeAnimalPerAttack) break;
					}
				}
				
			}

		}

		// The animation, the movement delay and the endurance cost apply on every call, even when
		// nothing was hit.
		animal.animator.SetTrigger ("attack");

		if (moveAbility.active)
			moveAbility.delay += animationDuration;

		if (endurance != null) {
			endurance.Change(-enduranceCost);
		}
    }

	public void ShowEnemyHealth (float value)
	{
		enemyHealthBar.fillAmount = value;

		// Restarting the coroutine restarts the 3-second display window.
		if (showEnemiesHealthCoroutine != null) StopCoroutine (showEnemiesHealthCoroutine);
		showEnemiesHealthCoroutine = StartCoroutine (ShowEnemiesHealthCoroutine ());
	}

	IEnumerator ShowEnemiesHealthCoroutine ()
	{
		enemyHealthBar.gameObject.SetActive (true);
		float t = Time.time + 3f;
		while (t > Time.time) yield return 0;
		enemyHealthBar.gameObject.SetActive (false);
	}

    public override void UpdateLevel()
    {
        base.UpdateLevel();

		if (playerAbility)
			damage = perLevelDamage[level];
    }
}
