/*
 * Health stat that takes damage, kills its animal and brings it back. ApplyDamage ignores hits
 * once the value is 0, zeroes damage for a player whose age name contains "Ghost", fades a screen
 * overlay for the player, and calls Die when the value reaches 0. Die deactivates all of the
 * animal's abilities with this Health as the key, and either ends the game for the player or
 * schedules destruction and updates the saved ally and child counts; Resurrect removes those
 * deactivators and restores the full value.
 */
using System.Collections;
using LANRIDOR;
using UnityEngine;
using UnityEngine.UI;

public class Health : StatAbility {
	private Coroutine damageFadeCoroutine;

	private GetAllysAbility getAllysAbility;
	private AgeAbility age;

	public AudioClip attackedSound;
	public AudioClip deathSound;

	public float lastDamage;
	[HideInInspector]
	public bool wasAttacked;

	public bool isUneatable;	// Неведима ли способность для еды

    public override void AbilityStart()
    {
        base.AbilityStart();
        getAllysAbility = GetAbility<GetAllysAbility>();
        age = GetAbility<AgeAbility>();
    }

    /// <summary>
    /// Undoes Die: it clears "dead", fires "alive" only for the player, and unfreezes position
    /// while keeping rotation frozen.
    /// </summary>
    public void Resurrect()
    {
        animal.animator.SetBool("dead", false);
        animal.animator.SetTrigger("die");
        if (Player.Instance == animal)
            animal.animator.SetTrigger("alive");

        foreach (var a in animal.abilities) {
			a.RemoveDeactivator(this);
		}
		var rb = animal.GetComponent<Rigidbody>();
		rb.constraints = RigidbodyConstraints.FreezeRotation;

		UIController.Instance.damageFader.color = new Color(1f, 1f, 1f, 0f);

		Value = maxValue;
    }

    /// <summary>
    /// Returns true only when this call killed the animal; SuperAttackAbility pays kill rewards on
    /// that result.
    /// </summary>
    public bool ApplyDamage(float damage, bool isAttack, bool playSound = true) {
		if(Value == 0) return false;

		wasAttacked = isAttack;

		if(playerAbility && age && (age.currentAge.name.IndexOf("Ghost") != -1))
			damage = 0;
	    
        Value -= damage;

		if (playerAbility) {
			if (getAllysAbility != null) {
				// Случайно умирает союзник!
				if (isAttack && Random.value < .1f) {
					var buffAlly = getAllysAbility.allies.RandomItem();
					if (buffAlly != null) {
						buffAlly.GetAbility<Health>().ApplyDamage(9999, true);
					}
				}
			}

			lastDamage = Time.realtimeSinceStartup;
			if (damageFadeCoroutine != null)
				StopCoroutine(damageFadeCoroutine);

			// Restarting the coroutine makes every hit start the fade again from full opacity.
			damageFadeCoroutine = StartCoroutine(DamageFadeCoroutine());
		}

		if (Value <= 0) {
			Die();
			return true;
		} else if (playSound && isAttack && animal.audioSource != null && attackedSound != null) {
			animal.audioSource.PlayOneShot(attackedSound);
		}
	    return false;
    }

	public void Regen(float regen) {
		Value += regen;
	}

	private void Die() {
		if(animal.audioSource != null && deathSound != null) {
			animal.audioSource.PlayOneShot(deathSound);
		}

		animal.animator.SetBool("dead", true);
		animal.animator.SetTrigger("die");
		animal.rb.constraints = RigidbodyConstraints.FreezeAll;

		foreach (var a in animal.abilities) {
			a.AddDeactivator(this);
		}

		if (playerAbility) {
			GameManager.Instance.Lose();
		} else {
			Destroy(animal.gameObject, 120f);
			var allyAbility = GetAbility<AllyAbility>();
			if (allyAbility != null) {
				// Очищаем
				var childAbility = GetAbility<ChildAbility>();
				if (childAbility != null) {
					childAbility.parent.childsCount--;
                    // In mission mode the counts go to "mission_"-prefixed keys, so mission and
                    // normal play keep separate totals.
                    if (MissionManager.Instance != null && MissionManager.Instance.missionMode)
                        PlayerPrefs.SetInt("mission_childsCount", childAbility.parent.childsCount);
                    else PlayerPrefs.SetInt("childsCount", childAbility.parent.childsCount);
                }

				if (allyAbility.isAlly) {
					var getAllys = Player.Instance.GetAbility<GetAllysAbility>();
					getAllys.allies.Remove(allyAbility);
					getAllys.alliesCount--;
                    if (MissionManager.Instance != null && MissionManager.Instance.missionMode)
                        PlayerPrefs.SetInt("mission_alliesCount", getAllys.alliesCount);
                    else
                        PlayerPrefs.SetInt("alliesCount", getAllys.alliesCount);
                }
            }
		}
	}

	/// <summary>
	/// Fades alpha linearly from 1 to 0 over 0.3 s, so 0.15 s in gives 0.5; it then forces alpha to
	/// 0 in case the last frame stopped above it.
	/// </summary>
	private IEnumerator DamageFadeCoroutine() {
		var time = Time.time + 0.3f;
		var fadeColor = Color.white;
		fadeColor.a = 1;
		while (time > Time.time && fadeColor.a > 0) {
			var progress = (Time.time - (time - 0.3f)) / 0.3f;
			fadeColor.a = 1 - progress;
			UIController.Instance.damageFader.color = fadeColor;
			yield return 0;
		}
		fadeColor.a = 0;
		UIController.Instance.damageFader.color = fadeColor;
	}
}
