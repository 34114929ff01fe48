/*
 * Destroys its object once it has fallen below y = -20, checking every five seconds from Awake.
 */
using UnityEngine;
using System.Collections;

public class PositionControl : MonoBehaviour
{
    private Transform selfTransform;
    private YieldInstruction yi = new WaitForSeconds(5);

    private void Awake()
    {
        selfTransform = transform;
        StartCoroutine(CheckPosition());
    }

    private IEnumerator CheckPosition()
    {
        Vector3 p;
        do
        {
            // The first check comes after five seconds, so an object placed below -20 still lives
            // that long.
            yield return yi;
            p = selfTransform.position;
        } while (p.y > -20);

        Destroy(gameObject);
    }
}
