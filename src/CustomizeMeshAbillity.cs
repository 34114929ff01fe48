/*
 * Shows only the selected mesh object and hides the others, resetting an out-of-range selection to
 * 0; AbilityAwake sets the option count to the mesh count.
 */
using UnityEngine;

public class CustomizeMeshAbillity : CustomizeAbillity
{
    public GameObject[] meshes;
    public Transform root;

    public override void AbilityAwake()
    {
        base.AbilityAwake();
        totalObjects = meshes.Length;
    }

    protected override void Set()
    {
        if (selected < 0 || selected >= totalObjects)
        {
            selected = 0;
        }
        for (int i = 0; i < totalObjects; i++)
        {
            meshes[i].SetActive(i == selected);
        }
    }

    public void SetPubl()
    {
        Set();
    }
}
