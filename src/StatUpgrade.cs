/*
 * Serializable pairing of a StatAbility with a Bar, editable in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class StatUpgrade
{
    public StatAbility ability;
    public Bar bar;
}
