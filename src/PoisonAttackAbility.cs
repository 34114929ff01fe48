/*
 * A super attack that poisons enemies inside the player's trigger. Act hits each animal on another
 * side once right away and lists it. A coroutine then repeats the damage once a second, five
 * times, before clearing the list. DamageEnemy skips dead targets. For the player's ability it
 * also pays money, advances missions according to the kind of kill, and updates the enemy health
 * display.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class PoisonAttackAbility : SuperAttackAbility
{
    public ParticleSystem PoisonParticle;

    private readonly List<Health> enemyHealths = new List<Health>();
    private YieldInstruction yi = new WaitForSeconds(1);

    public override void Act()
    {
        base.Act();
        foreach (GameObject obj in triggerCollider.collidedObjects)
        {
            if (obj == null)
                continue;
            Animal animal = obj.GetComponent<Animal>();
            if (animal != null && animal.side != this.animal.side)
            {
                Health health = animal.GetAbility<Health>();
                // An enemy already in the list is neither hit again now nor added twice.
                if (health != null && enemyHealths.IndexOf(health) == -1)
                {
                    DamageEnemy(health);
                    enemyHealths.Add(health);
                }
            }
        }
        if (PoisonParticle != null)
        {
            PoisonParticle.Play(true);
        }
        StartCoroutine(CheckAttack());
    }

    private IEnumerator CheckAttack()
    {
        // Five ticks one second apart; with the first hit in Act, each enemy takes up to six hits
        // per Act.
        int ticks = 0;
        while (ticks < 5)
        {
            yield return yi;
            foreach (Health health in enemyHealths)
            {
                if (health != null)
                {
                    DamageEnemy(health);
                }
            }
            ticks++;
        }
        enemyHealths.Clear();
    }

    private void DamageEnemy(Health enemyHealth)
    {
        // Returning early for dead targets means a kill is rewarded only on the hit that brought
        // health to 0.
        if (enemyHealth.Value <= 0f)
        {
            return;
        }
        // Damage per hit is baseAttackValue + level × addAttackValue; for example, base 10, level
        // 2 and add 5 give 20.
        enemyHealth.ApplyDamage(baseAttackValue + level * addAttackValue, true, true);
        if (playerAbility)
        {
            if (enemyHealth.Value <= 0f)
            {
                // No AgressiveAbility counts as a peaceful kill worth 25. A boss pays 100 and
                // counts as both a predator and a boss. Any other aggressive animal pays 50.
                if (!enemyHealth.GetAbility<AgressiveAbility>())
                {
                    LANRIDOR.GameManager.Instance.AddMoney(25);
                    Mission.Progress(TaskType.KillPeacefulAnimal, 1);
                }
                else if (enemyHealth.GetAbility<BossAbility>() != null)
                {
                    LANRIDOR.GameManager.Instance.AddMoney(100);
                    Mission.Progress(TaskType.KillPredator, 1);
                    Mission.Progress(TaskType.KillBoss, 1);
                }
                else
                {
                    LANRIDOR.GameManager.Instance.AddMoney(50);
                    Mission.Progress(TaskType.KillPredator, 1);
                }
            }
            // Passes the remaining health fraction, e.g. 30 of 120 gives 0.25.
            attackAbility.ShowEnemyHealth(enemyHealth.Value / enemyHealth.maxValue);
        }
    }
}
