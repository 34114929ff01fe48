/*
 * Puts the animal to sleep, at home or on demand. CheckItem makes a Home contact an activator, and
 * Act and ForcedSleep both run SleepCoroutine. The coroutine deactivates every other active
 * ability, freezes the body, fades out and pauses game time for 6 real seconds. It then restores
 * sleepiness, full health, the constraints and the abilities.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class SleepAbility : ActiveAbility
{
	public Sprite sleepSprite;
	public float sleepTime = 5f;
	public float forcedSleepRegen = 30f;
	public PlayerTriggerCollider triggerCollider;

	Sleepinness sleepiness;
	Health health;
	GameObject home;

	List<Ability> disabledAbilities;

	public override void AbilityStart()
	{
		base.AbilityStart();
		health = GetAbility<Health>();
		sleepiness = GetAbility<Sleepinness>();
		triggerCollider.itemCheckers.Add(this);
	}

	public override void Act()
	{
		base.Act();
		// Sleeping by choice regenerates 10000 sleepiness; a forced sleep only gives
		// forcedSleepRegen.
		StartCoroutine(SleepCoroutine(10000f));
	}

	public override bool CheckItem(GameObject item)
	{
		if (item.CompareTag("Home"))
		{
			home = item;
			AddActivator(home);
			return true;
		}
		return false;
	}

	public override void UncheckItem(GameObject item)
	{
		if (item.CompareTag("Home"))
		{
			RemoveActivator(home);
		}
	}

	public void ForcedSleep()
	{
		AddActivator(this);
		StartCoroutine(SleepCoroutine(forcedSleepRegen));
	}

	IEnumerator SleepCoroutine(float sleepinnessRegen)
	{
		button.gameObject.SetActive(false);
		// Saved so that FreezeAll can be undone afterwards.
		RigidbodyConstraints constraints = animal.rb.constraints;
		disabledAbilities = new List<Ability>();
		foreach (Ability ability in animal.abilities)
		{
			if (ability != this && ability.gameObject.activeSelf)
			{
				disabledAbilities.Add(ability);
				ability.AddDeactivator(this);
			}
		}
		animal.rb.constraints = RigidbodyConstraints.FreezeAll;

		UIController.Instance.SetMainButtons(false);
		UIController.Instance.FadeTo(Color.black, 1f);

		yield return new WaitForSeconds(1.5f);

		// With timeScale at 0, WaitForSeconds would never finish, so this wait uses unscaled
		// realtimeSinceStartup.
		Time.timeScale = 0f;
		UIController.Instance.ShowProgressBar(sleepSprite, 0f, 1f, sleepTime, true);
		float startTime = Time.realtimeSinceStartup;
		while (startTime + 6f > Time.realtimeSinceStartup) yield return 0;
		Time.timeScale = 1f;

		UIController.Instance.FadeTo(new Color(0, 0, 0, 0), 1f);
		UIController.Instance.SetMainButtons(true);

		sleepiness.Regen(sleepinnessRegen);
		health.Value = health.maxValue;
		animal.rb.constraints = constraints;
		foreach (Ability ability in disabledAbilities)
		{
			ability.RemoveDeactivator(this);
		}
		// Ends a forced sleep's own activator; a Home activator stays until UncheckItem.
		RemoveActivator(this);
	}
}
