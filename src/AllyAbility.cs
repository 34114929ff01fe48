/*
 * Makes this creature follow and defend another animal. SetAlly registers it with the trigger
 * collider, so CheckItem and UncheckItem keep a list of activated aggressors near it. While that
 * list is not empty and the ally is within maxPlayerDistance, Act runs the attack ability.
 * Otherwise Act sphere-casts for aggressors to chase, or falls back to pathing toward the ally.
 * MakeThisAllyEnemy, MakeThisAllyNeutral and DeleteAlly undo the alliance, and all of them rely on
 * AbilityStart having cached the sibling abilities.
 */
using System.Collections.Generic;
using UnityEngine;

public class AllyAbility : PassiveAbility
{
	public PlayerTriggerCollider triggerCollider;
	public float maxPlayerDistance = 30;
	
	public bool isAlly;
	public bool iFuckedWithYou;
	public float allyDefenseRadius;
	public LayerMask allyDefenseMask;
	
	protected AgressiveAbility agressiveAbility;
	private PathFindAbility pathFindAbility;
	private PeacefulAbility peacefulAbility;
	private AttackAbility attackAbility;

	private Animal ally;

	private List<AgressiveAbility> enemies;

	public override void AbilityAwake()
	{
		base.AbilityAwake ();

		enemies = new List<AgressiveAbility>();
	}

	public override void AbilityStart ()
	{
		base.AbilityStart ();

		agressiveAbility = GetAbility<AgressiveAbility>();

		// Aggression stays suppressed from the start, and only MakeThisAllyEnemy lifts it.
		if (agressiveAbility != null)
		{
			agressiveAbility.AddDeactivator (this);
		}

		pathFindAbility = GetAbility<PathFindAbility>();
		peacefulAbility = GetAbility<PeacefulAbility>();
		attackAbility = GetAbility<AttackAbility>();
	}

	public void ForceStart()
	{
		AbilityStart();
	}

	public void MakeThisAllyEnemy()
	{
		peacefulAbility.AddDeactivator (this);
		isAlly = false;
		if (ally != null)
			ally.GetAbility<GetAllysAbility>().allies.Remove(this);
		ally = null;
		animal.side = Animal.Side.Enemie;
		pathFindAbility.target = Player.Instance.transform;
		// The aggressive ability now receives trigger items and targets the player.
		triggerCollider.itemCheckers.Add(agressiveAbility);
		animal.tag = "Animal";

		GetAbility<AgressiveAbility>().RemoveDeactivator (this);
		// The ally logic switches itself off once the creature has turned hostile.
		AddDeactivator (this);
	}

	public void MakeThisAllyNeutral()
	{
		peacefulAbility.RemoveDeactivator(this);
		triggerCollider.itemCheckers.Remove(this);
		isAlly = false;

		// Expects an ally to be set, because it is dereferenced here without a check.
		ally.GetAbility<GetAllysAbility>().allies.Remove(this);
		ally = null;

		pathFindAbility.target = null;

		AddDeactivator(this);
	}

	public override void Act ()
	{
		base.Act ();

		if (!isAlly) return;

		if (enemies.Count > 0)
		{
			float dist = Vector3.Distance(ally.transform.position, transform.position);

			// A far ally drops every enemy, so the next tick searches or follows instead. For
			// example, with a limit of 30 and a distance of 35, the list is cleared.
			if (dist > maxPlayerDistance)
			{
				enemies.Clear();
			}
			else
			{ 
				for (int i = 0; i < enemies.Count; i++)
					if (enemies [i].GetAbility<Health>().Value == 0)
					{
						// The index steps back so the element shifted into the freed slot is
						// checked too. For example, in [dead A, B], A is removed, i goes to -1 and
						// then to 0, and B is checked.
						enemies.RemoveAt(i);
						i--;
					}

				// This runs even when this pass removed every enemy.
				attackAbility.Act();
			}
		}
		else
		{
			bool followPlayer = false;

			// Sweeps a sphere of radius allyDefenseRadius upward over the same distance, keeping
			// only layers in allyDefenseMask.
			RaycastHit[] hits = Physics.SphereCastAll(animal.transform.position, allyDefenseRadius, Vector3.up, allyDefenseRadius, allyDefenseMask);

			foreach (RaycastHit hit in hits)
			{
				Animal animalCollider = hit.collider.GetComponent<Animal>();

				if (animalCollider != null)
				{
					AgressiveAbility enemieAbility = animalCollider.GetAbility<AgressiveAbility>();

					if ((enemieAbility != null) && enemieAbility.activated)
					{
						// When several active aggressors are hit, the last one in hit order
						// becomes the target.
						pathFindAbility.target = animalCollider.transform;
					}
					else if (animalCollider == ally)
					{
						followPlayer = true;
					}
				}
			}

			// The target stays on an aggressor only while the ally is also inside the cast. If the
			// ally is outside, the target is reset to the ally.
			if (!followPlayer)
				if (ally)
				{ 
					pathFindAbility.target = ally.transform;
				}
		}
	}

	public override bool CheckItem (GameObject item)
	{
		Animal checkerCollider = item.GetComponent <Animal>();

		if (checkerCollider != null)
		{
			AgressiveAbility agressiveAbility = checkerCollider.GetAbility<AgressiveAbility>();

			if ((agressiveAbility != null) && agressiveAbility.activated)
			{
				// Only aggressors that are active on entry are recorded, and re-entry can add
				// duplicates.
				enemies.Add (agressiveAbility);
			}
		}

		return base.CheckItem (item);
	}

	public override void UncheckItem (GameObject item)
	{
		Animal checkerCollider = item.GetComponent <Animal>();

		if (checkerCollider != null)
		{
			AgressiveAbility agressiveAbility = checkerCollider.GetAbility<AgressiveAbility>();
			
			if (agressiveAbility != null)
			{
				// Removal does not check activation, so any recorded entry can leave. List.Remove
				// drops one occurrence.
				enemies.Remove (agressiveAbility);
			}
		}

		base.UncheckItem (item);
	}

	public void SetAlly (Animal animal)
	{
		// The parameter is the animal followed; this creature is this.animal. The cast gives null
		// for a non-Bot.
		BotManager.Instance.bots.Remove(this.animal as Bot);


		// Peaceful behaviour is held off for as long as the creature is allied.
		peacefulAbility.AddDeactivator (this);
		isAlly = true;
		ally = animal;
		this.animal.side = Animal.Side.Ally;
		pathFindAbility.target = ally.transform;
		// Registering here is what routes trigger items into CheckItem and UncheckItem.
		triggerCollider.itemCheckers.Add(this);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy ();

		if (ally != null)
			ally.GetAbility<GetAllysAbility>().allies.Remove(this);
	}

	/// <summary>
	/// Unlike MakeThisAllyNeutral, this applies the given side and leaves this ability active.
	/// </summary>
	public void DeleteAlly (Animal.Side newSide)
	{
		peacefulAbility.RemoveDeactivator (this);
		triggerCollider.itemCheckers.Remove (this);

		ally.GetAbility<GetAllysAbility>().allies.Remove (this);

		isAlly = false;
		ally = null;
		animal.side = newSide;
	}
}
