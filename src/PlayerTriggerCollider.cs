/*
 * Keeps a list of the objects inside this trigger and forwards every enter and exit to each
 * registered ability's CheckItem and UncheckItem.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerTriggerCollider : MonoBehaviour
{
    public List<GameObject> collidedObjects;
    public List<Ability> itemCheckers;

    private void OnTriggerEnter(Collider col)
    {
        // The Contains check keeps duplicates out of the list, but the abilities are still told
        // about every enter.
        if (!collidedObjects.Contains(col.gameObject))
        {
            collidedObjects.Add(col.gameObject);   
        }
        for (int i = 0; i < itemCheckers.Count; i++)
        {
            itemCheckers[i].CheckItem(col.gameObject);
        }
    }

    private void OnTriggerExit(Collider col)
    {
        collidedObjects.Remove(col.gameObject);
        for (int i = 0; i < itemCheckers.Count; i++)
        {
            itemCheckers[i].UncheckItem(col.gameObject);
        }
    }
}
