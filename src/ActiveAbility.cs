/*
 * Narrows the base rule so that an ability is active only with no deactivators and at least one
 * activator, and mirrors that state on a canvas button and its cooldown child for the player's
 * animal. Activators are added and removed much like deactivators. Each Update drops activators
 * whose objects were destroyed and rechecks the state. Act plays the action sound through the
 * animal's audio source when both the source and the clip are set.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ActiveAbility : Ability
{
    [Header("Active")]
    [SerializeField]
    [ColorBackground(ColorBackground.ColorType.DebugOnly)]
    protected List<Object> activators;
    [ColorBackground(ColorBackground.ColorType.GUI)]
    [Tooltip("Кнопка на канвасе. Только для игрока.")]
    public Button button;

    [ColorBackground(ColorBackground.ColorType.GUI)]
    public Sprite buttonSprite;

    [ColorBackground(ColorBackground.ColorType.GUI)]
    protected btnCd buttonCoolDown;

    public AudioClip actionSound;


    [ColorBackground(ColorBackground.ColorType.GUI)]
    public bool disableButtonOnDeactivate = true;
    [ColorBackground(ColorBackground.ColorType.GUI)]
    public bool changeInteractableValue = true;

    public override void AbilityAwake()
    {
        base.AbilityAwake();
		// Created after the base list, so Update and CheckState depend on AbilityAwake having run.
		activators = new List<Object>();
	}

    public override void AbilityStart()
    {
        base.AbilityStart();
		if (playerAbility && !inMenu) {
			// Only the player's abilities outside the menu look up the cooldown object; passing
			// true also finds it while it is hidden. The button must be assigned for player
			// abilities, or this line throws.
			buttonCoolDown = button.GetComponentInChildren<btnCd> (true);
		}
	}

    protected virtual void Update()
    {
        for (int i = 0; i < activators.Count; i++)
        {
            // Unity's overloaded equality makes destroyed objects equal null; the i-- keeps the
            // index on the element that shifted into the freed slot.
            if (activators[i] == null)
            {
                activators.RemoveAt(i);
                UpdateState();
                i--;
            }
        }
    }

    public override void Act()
    {
		base.Act();
		if (animal.audioSource != null && actionSound != null) {
			animal.audioSource.PlayOneShot (actionSound);
		}
    }

    protected override void OnActivate()
    {
        base.OnActivate();
        if (button != null && animal == Player.Instance && !inMenu)
        {
            if (changeInteractableValue)
            {
                button.interactable = true;
            }
            if (disableButtonOnDeactivate)
            {
                button.gameObject.SetActive(true);
            }
        }
    }
    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        if (button != null && animal == Player.Instance && !inMenu)
        {
            if (changeInteractableValue)
            {
                button.interactable = false;
            }
            if (disableButtonOnDeactivate)
            {
                button.gameObject.SetActive(false);
            }
        }
    }
    protected override void CheckState()
    {
        // For example, one activator and no deactivators gives active; with zero activators the
        // ability stays inactive whatever else happens.
        active = deactivators.Count == 0 && activators.Count > 0;
    }

    protected override void ChangeState()
    {
        // The self-disable is applied here and again inside base.ChangeState, before the hooks
        // run.
        if (disableAbilityItself)
        {
            gameObject.SetActive(active);
        }
        base.ChangeState();
        // The cooldown overlay is shown only while the ability is active, and only when
        // changeInteractableValue allows button changes.
        if (buttonCoolDown != null && changeInteractableValue)
        {
            buttonCoolDown.gameObject.SetActive(active);
        }
    }

    public void AddActivator(Object activator)
    {
        if (!activators.Contains(activator))
        {
            activators.Add(activator);
            UpdateState();
        }
    }

    public bool RemoveActivator(Object activator)
    {
        bool result = false;
        // Repeats until Remove fails, so every copy goes; result is true if at least one was
        // removed.
        while (activators.Remove(activator))
        {
            result = true;
        }
        UpdateState();
        return result;
    }

    public virtual void ClearActivators()
    {
        activators.Clear();
        UpdateState();
    }
}
