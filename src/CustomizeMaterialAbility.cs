/*
 * Applies one chosen material to every material slot of every renderer under a root, or under the
 * animal when no root is set. AbilityAwake caches the renderers and sets the option count to the
 * number of materials. Set uses the selected material unless the current age stage has a unique
 * override skin.
 */
using UnityEngine;

public class CustomizeMaterialAbility : CustomizeAbillity
{
    public Material[] materials;
    public Transform root;
    private Renderer[] renderers;

    public override void AbilityAwake()
    {
        base.AbilityAwake();
        if (root != null)
        {
            renderers = root.GetComponentsInChildren<Renderer>(true);
        }
        else
        {
            renderers = animal.GetComponentsInChildren<Renderer>(true);
        }
        totalObjects = materials.Length;
    }



    protected override void Set()
    {
        if (renderers == null)
        {
            // Set can run before AbilityAwake has cached the renderers, so it caches them here
            // first.
            AbilityAwake();
        }
        Material mat = materials[selected];

        AgeAbility age = GetAbility<AgeAbility>();
        if (age && age.currentAge && age.currentAge.uniqueOverrideSkin)
        {
            mat = age.currentAge.uniqueOverrideSkin;
        }

        foreach (var renderer in renderers)
        {
            Material[] mats = renderer.sharedMaterials;
            for (int i = 0; i < mats.Length; i++)
            {
                mats[i] = mat;
            }
            renderer.sharedMaterials = mats;
        }
    }

    public void SetPubl()
    {
        Set();
    }
}
