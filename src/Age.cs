using UnityEngine;

/// <summary>
/// An age stage of an animal. Food fits when its size is no larger than scale; a name containing
/// "Ghost" makes the player take no damage.
/// </summary>
public class Age : ScriptableObject
{
    public float scale = 1f;
    [Tooltip("Replaces the chosen material while the animal is at this age.")]
    public Material uniqueOverrideSkin;
}
