/*
 * Refreshes the dead-animal shop image each time the lose panel is enabled, if one is assigned.
 */
using LANRIDOR;
using UnityEngine;

public class OpenLosePanel : MonoBehaviour
{
    public ShopItem DeadAnimalImage;

    private void OnEnable()
    {
        if (DeadAnimalImage != null)
        {
            DeadAnimalImage.OnStart();
        }
    }
}
