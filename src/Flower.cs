/*
 * Runs AbilityAwake on every Ability under the flower. Only if at least one is found, it places a
 * map marker 100 units above the flower and tints the marker blue.
 */
using UnityEngine;
using System.Collections.Generic;

public class Flower : MonoBehaviour
{
    [HideInInspector]
    public List<Ability> flowerAbilities;

    public GameObject mapMark;

    private void Awake()
    {
        flowerAbilities = new List<Ability>(GetComponentsInChildren<Ability>());
        if (flowerAbilities.Count > 0)
        {
            foreach (Ability ability in flowerAbilities)
            {
                if (ability != null)
                {
                    ability.AbilityAwake();
                }
            }

            if (mapMark != null)
            {
                GameObject g = Instantiate(mapMark, transform.position + new Vector3(0, 100, 0), Quaternion.identity);
                // The parent is found by object name; without an object named Food, the marker
                // stays at the scene root.
                GameObject parent = GameObject.Find("Food");
                if (parent != null)
                {
                    g.transform.SetParent(parent.transform);
                }
                MeshRenderer r = g.GetComponentInChildren<MeshRenderer>();
                if (r != null)
                {
                    // Setting the color on sharedMaterial changes it for every renderer that
                    // shares that material.
                    r.sharedMaterial.color = Color.blue;
                }
            }
        }
    }
}
