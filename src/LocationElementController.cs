/*
 * Thins out a location's direct children on devices with little memory. Awake records the
 * children, and each enable hides a share of them.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocationElementController : MonoBehaviour
{
    private Transform selfTransform;
    private int childCount = 0;

    public List<Transform> childElements = new List<Transform>();

    private void Awake()
    {
        selfTransform = transform;
        childCount = selfTransform.childCount;
        if (childCount > 0)
        {
            for (int i = 0; i < childCount; i++)
            {
                childElements.Add(selfTransform.GetChild(i));
            }
        }
    }

    private void OnEnable()
    {
        if (childCount > 0)
        {
            // systemMemorySize is in megabytes. Up to 512 gives 3, above 512 up to 2048 gives 2,
            // and anything more keeps 1, which leaves all children shown.
            int memory = SystemInfo.systemMemorySize;
            int switchCount = 1;
            if (memory <= 512) switchCount = 3;
            else if (memory > 512 && memory <= 2048) switchCount = 2;

            if (switchCount != 1)
            {
                for (int i = 0; i < childCount; i++)
                {
                    // With 3, indexes 0, 3, 6 and so on are hidden; with 2, every even index is
                    // hidden. Nothing here shows them again.
                    if (i % switchCount == 0)
                    {
                        childElements[i].gameObject.SetActive(false);
                    }
                }
            }
        }
    }
}
