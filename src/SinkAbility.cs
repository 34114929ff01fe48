/*
 * Damages an animal that stays in water. AbilityStart finds the Health ability and the Water layer
 * and registers with the trigger, which calls CheckItem when a collider is entered and UncheckItem
 * when it is left. Entering a water-layer collider starts SinkProcess, and leaving one stops it.
 * Act deactivates the ability once health reaches 0.
 */
using System.Collections;
using UnityEngine;
/// <summary>
/// Ability for sinking in water.
/// </summary>
public class SinkAbility : PassiveAbility
{
    /// <summary>
    /// Damage from sinking.
    /// </summary>
    public float SinkDamage = 5;
    private Health health;
    /// <summary>
    /// NameToLayer gives -1 when no Water layer exists, and then no object's layer matches.
    /// </summary>
    private int waterLayer;
    private Coroutine sinkCoroutine;
    private bool isSinked;
    private float timeInWater;
    public PlayerTriggerCollider trigger;
    private YieldInstruction yi = new WaitForEndOfFrame();

    public override void AbilityStart()
    {
        base.AbilityStart();
        health = GetAbility<Health>();
        waterLayer = LayerMask.NameToLayer("Water");
        if (trigger)
        {
            trigger.itemCheckers.Add(this);
        }
    }

    public override void Act()
    {
        base.Act();
        // Если животное мертво, останавливаем способность и флаг.
        if (health.Value <= 0)
        {
            AddDeactivator(this);
        }
    }

    public override bool CheckItem(GameObject item)
    {
        if (item.layer == waterLayer && health != null)
        {
            // Only the first water contact starts the coroutine; later water contacts while
            // sinking just return true.
            if (!isSinked)
            {
                if (sinkCoroutine != null)
                {
                    StopCoroutine(sinkCoroutine);
                }
                isSinked = true;
                sinkCoroutine = StartCoroutine(SinkProcess());
            }
            return true;
        }
        // Other items leave the sinking as it is: only leaving the water ends it.
        return false;
    }

    public override void UncheckItem(GameObject item)
    {
        if (item.layer == waterLayer)
        {
            // Clearing the flag lets the next water entry start a fresh coroutine.
            isSinked = false;
            if (sinkCoroutine != null)
            {
                StopCoroutine(sinkCoroutine);
            }
        }
    }

    /// <summary>
    /// Coroutine with sinking process.
    /// </summary>
    private IEnumerator SinkProcess()
    {
        // timeDelta grows by 1% of the time spent in water, so damage per frame rises over time.
        // Damage starts only after 3 seconds. At 60 fps after 4 s, one frame deals 5 × (0.0167 +
        // 0.04) ≈ 0.28.
        float timeDelta = 0;
        timeInWater = 0;
        while (isSinked == true)
        {
            // WaitForEndOfFrame resumes once per frame, so Time.deltaTime there is that frame's
            // length.
            yield return yi;
            float dt = Time.deltaTime;
            timeInWater += dt;
            timeDelta += dt * 0.01f;
            if (timeInWater > 3)
            {
                health.ApplyDamage(SinkDamage * (dt + timeDelta), false, true);
            }
        }
    }
}
