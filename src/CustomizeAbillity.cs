using UnityEngine;

/// <summary>
/// Base of the look abilities: one of totalObjects variants is selected and Set applies it. These
/// are the only abilities a Mannequin keeps.
/// </summary>
public class CustomizeAbillity : Ability
{
    [Header("Customize")]
    public int totalObjects;
    public int selected;

    /// <summary>
    /// Selects the variant at index and applies it.
    /// </summary>
    public void SetCustom(int index)
    {
        selected = index;
        Set();
    }

    protected virtual void Set()
    {

    }
}
