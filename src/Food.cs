using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Something that can be eaten: a fruit, a flower or a body. It is eaten bit by bit and destroyed
/// at the last bite.
/// </summary>
public class Food : MonoBehaviour
{
	[Tooltip("Food fits an animal whose size or age scale is no smaller.")]
	public float size = 1;
	public bool isSpecial;
	[Tooltip("Health restored by the whole food.")]
	public float healthRestore = 10;
	[Tooltip("Satiety restored by the whole food, in percent of the maximum.")]
	public float satietyRestore = 20;

	/// <summary>
	/// The part eaten, from 0 to 1.
	/// </summary>
	[Range(0f, 1f)]
	public float progress;

	[HideInInspector]
	public Transform spawnedPoint;

	// Colliders made triggers by SetTrigger(true), given back by SetTrigger(false).
	List<Collider> triggeredColliders;

	/// <summary>
	/// The item's Food, or null.
	/// </summary>
	public static Food Check(GameObject item)
	{
		if (item == null)
		{
			return null;
		}
		return item.GetComponentInChildren<Food>();
	}

	/// <summary>
	/// Eats amount percent of the food, no more than is left, and returns the part eaten (0 to 1).
	/// The last bite tells the eater, leaves its checks and destroys the food.
	/// </summary>
	public float Eat(EatAbility eater, float amount)
	{
		if (progress >= 1f)
		{
			return 0;
		}
		float part = Mathf.Min(amount * 0.01f, 1f - progress);
		progress += part;
		if (progress >= 1f)
		{
			progress = 1f;
			eater.Ate(size);
			// Untagged so that the eater does not pick it again from its trigger before it is gone.
			gameObject.tag = "Untagged";
			eater.UncheckItem(gameObject);
			Destroy(gameObject);
		}
		return part;
	}

	/// <summary>
	/// Carried food has trigger colliders, so it does not push the carrier.
	/// </summary>
	public void SetTrigger(bool isTrigger)
	{
		if (isTrigger)
		{
			if (triggeredColliders == null)
			{
				triggeredColliders = new List<Collider>();
			}
			foreach (Collider c in GetComponentsInChildren<Collider>(true))
			{
				if (!c.isTrigger)
				{
					c.isTrigger = true;
					triggeredColliders.Add(c);
				}
			}
		}
		else if (triggeredColliders != null)
		{
			foreach (Collider c in triggeredColliders)
			{
				if (c != null)
				{
					c.isTrigger = false;
				}
			}
			triggeredColliders.Clear();
		}
	}

	void OnDestroy()
	{
		if (BotManager.Instance != null && BotManager.Instance.food != null)
		{
			BotManager.Instance.RemoveFood(this);
		}
	}
}
