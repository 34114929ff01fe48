using UnityEngine;

/// <summary>
/// Enumeration for state of eggs
/// </summary>
public enum EggsState
{
    /// <summary>
    /// NotSpawned is 0, so a default value means no eggs yet.
    /// </summary>
    NotSpawned,
    Spawned,
    Grown
}
