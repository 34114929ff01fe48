using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The animal's age: one of ages is the current one, the animal is scaled to it, and the listeners
/// are told on every change.
/// </summary>
public class AgeAbility : CustomizeAbillity
{
    public List<Age> ages;
    [ColorBackground(ColorBackground.ColorType.DebugOnly)]
    public Age currentAge;

    /// <summary>
    /// Raised with the new age's scale.
    /// </summary>
    public event UnityAction<float> SetAgeAction;
    public event UnityAction<AgeAbility> AgeChanged;

    public override void AbilityAwake()
    {
        base.AbilityAwake();
        totalObjects = ages.Count;
        // The age is known before any AbilityStart, so abilities that read currentAge at their
        // start find it.
        SelectAge();
    }

    public override void AbilityStart()
    {
        base.AbilityStart();
        Set();
    }

    /// <summary>
    /// An out-of-range selection (IndexOf gives -1 for an unknown age) falls back to the first age.
    /// </summary>
    void SelectAge()
    {
        if (selected < 0 || selected >= ages.Count)
        {
            selected = 0;
        }
        currentAge = ages[selected];
    }

    protected override void Set()
    {
        SelectAge();
        animal.transform.localScale = Vector3.one * currentAge.scale;

        if (SetAgeAction != null)
        {
            SetAgeAction(currentAge.scale);
        }
        if (AgeChanged != null)
        {
            AgeChanged(this);
        }
    }
}
