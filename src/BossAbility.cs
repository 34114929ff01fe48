using UnityEngine;

/// <summary>
/// Marks a boss: a red map mark and the boss reward and mission progress when it is killed. It
/// carries no state of its own.
/// </summary>
public class BossAbility : Ability
{

}
