/*
 * Keeps a ghost ally with the player only while the player's age equals childPlayerAge. Outside
 * menus, AbilityStart subscribes ChangePlayerAge to age changes and runs it once for the current
 * age. A matching age spawns the ghost if needed and shows it; any other age removes it from the
 * allies and destroys it after one second.
 */
using UnityEngine;

public class SummonGhostAbility : Ability
{
	private AllyAbility ghost;
	private AgeAbility playerAge;
	public Age childPlayerAge;

	public override void AbilityStart ()
	{
		base.AbilityStart ();
		playerAge = GetAbility<AgeAbility>();
		if(playerAge && !inMenu)
		{
			playerAge.AgeChanged += ChangePlayerAge;
            ChangePlayerAge(playerAge);
		}
	}

	private void ChangePlayerAge(AgeAbility age)
	{
		if(playerAge.currentAge == childPlayerAge)
		{
			if(ghost == null)
			{
				SpawnGhost();
			}
			if(ghost != null)
				ghost.gameObject.SetActive(true);
		}
		else
		{
			if(ghost != null)
			{
				// ghost is cleared right away, so a later return to the child age spawns a new
				// ghost while the old one is still being destroyed.
				ghost.DeleteAlly(Animal.Side.Ally);
				Destroy (ghost.animal.gameObject, 1);
				ghost = null;
			}
		}
	}

	private void SpawnGhost()
	{
		GameObject ghostPrefab = GamePrefabs.Instance.ghostAlly;
		if(ghostPrefab != null)
		{
			Bot ghostBot = Instantiate(ghostPrefab, animal.transform.position.RandomizeXZ(2), Quaternion.identity).GetComponent<Bot>();
			ghost = ghostBot.GetAbility<AllyAbility>();
			ghost.SetAlly(animal);
		}
		else
		{
			Debug.LogError("Не найден союзник с поддержкой возраста!");
		}
	}
}
