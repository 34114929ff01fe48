/*
 * Three counter kinds, Scores, Crystals and Xp, in the LANRIDOR namespace.
 */
using UnityEngine;

namespace LANRIDOR
{
    public enum CounterType
    {
        Scores,
        Crystals,
        Xp
    }
}
