/*
 * A passive ability that only carries an isFemale flag, true by default.
 */
using UnityEngine;

public class FemaleAbility : PassiveAbility
{
    public bool isFemale = true;
}
