/*
 * Lets a predator eat neutral animals once they are dead. CheckItem hands an already dead, eatable
 * neutral animal straight to EatAbility; otherwise it puts the animal's Health in itemsToCheck.
 * Act checks that list, and when a tracked health reaches zero it tags the body, sets the food and
 * passes it on for eating, and for grabbing when playerCanMoveAnimals is set. UncheckItem undoes
 * both when the animal leaves the trigger.
 */
using UnityEngine;
using System.Collections.Generic;
using LANRIDOR;

public class PredatorAbility : PassiveAbility
{
	public PlayerTriggerCollider triggerCollider;
	public bool playerCanMoveAnimals;

	EatAbility eatAbility;
	GrabAbility grabAbility;

	List<Health> itemsToCheck;

	public override void AbilityStart()
	{
		base.AbilityStart();
		eatAbility = animal.GetAbility<EatAbility>();
		grabAbility = GetAbility<GrabAbility>();
		triggerCollider.itemCheckers.Add(this);
		itemsToCheck = new List<Health>();
	}

	public override void Act()
	{
		base.Act();
		foreach (Health health in itemsToCheck)
		{
			if (health != null)
			{
				if (health.Value == 0f)
				{
					Animal otherAnimal = health.animal;
					Health healthAbility = otherAnimal.GetAbility<Health>();
					if (otherAnimal.side == Animal.Side.Neutral)
					{
						if (healthAbility != null && !healthAbility.isUneatable)
						{
							CheckAnimalTag(ref otherAnimal);
							eatAbility.food = Food.Check(otherAnimal.gameObject);
							eatAbility.CheckItem(otherAnimal.gameObject);
							if (playerCanMoveAnimals)
							{
								grabAbility.CheckItem(otherAnimal.gameObject);
							}
							// Tracked no more; the break keeps the enumerator valid.
							itemsToCheck.Remove(health);
							break;
						}
					}
				}
			}
			else
			{
				itemsToCheck.Remove(health);
				// Because of the break, one destroyed entry is dropped per Act call.
				break;
			}
		}
	}

	void CheckAnimalTag(ref Animal otherAnimal)
	{
		Food food = otherAnimal.GetComponentInChildren<Food>();
		// Special food gets the specialFood tag; all other food gets the food tag.
		otherAnimal.gameObject.tag = food != null && food.isSpecial ? "specialFood" : "food";
	}

	public override bool CheckItem(GameObject item)
	{
		Animal otherAnimal = item.GetComponentInChildren<Animal>(true);
		if (otherAnimal != null && otherAnimal.side != animal.side)
		{
			Health healthAbility = otherAnimal.GetAbility<Health>();
			if (otherAnimal.side == Animal.Side.Neutral)
			{
				if (healthAbility != null)
				{
					if (healthAbility.Value <= 0f && !healthAbility.isUneatable)
					{
						CheckAnimalTag(ref otherAnimal);
						eatAbility.food = Food.Check(item);
						eatAbility.CheckItem(item);
						return true;
					}
					itemsToCheck.Add(healthAbility);
				}
			}
		}
		return false;
	}

	public override void UncheckItem(GameObject item)
	{
		base.UncheckItem(item);
		// Food is cleared only when this item was the one being eaten.
		if (eatAbility.RemoveActivator(item))
		{
			eatAbility.food = null;
		}
		Animal otherAnimal = item.GetComponentInChildren<Animal>(true);
		if (otherAnimal != null && otherAnimal.side != animal.side)
		{
			Health healthAbility = otherAnimal.GetAbility<Health>();
			if (healthAbility != null)
			{
				// Stops tracking the animal, so a death after it leaves the trigger is ignored.
				itemsToCheck.Remove(healthAbility);
			}
		}
	}
}
