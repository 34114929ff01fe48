/*
 * Base component for an animal's abilities. An ability is active only while its deactivator list
 * is empty, and every successful add, and every remove call, rechecks that rule; when the state
 * changes, it runs the activate or deactivate hook. AbilityAwake must run first because it creates
 * the list. AbilityStart then marks the ability initialized and applies the first state. After
 * that, enabling the object reapplies the state and disabling it forces the deactivate hook.
 * Subclasses fill in the empty Act, item, level and collision methods.
 */
using UnityEngine;
using System.Collections.Generic;
using LANRIDOR.Extensions;

public class Ability : MonoBehaviour {

    [HideInInspector]
    public Animal animal;
    [HideInInspector]
    public bool playerAbility;
    [HideInInspector]
    public bool inMenu;
    [Header("Ability")]
    public bool disableAbilityItself = true;
    [ColorBackground(ColorBackground.ColorType.DebugOnly)]
    public bool active;
    [ColorBackground(ColorBackground.ColorType.DebugOnly)]
    public List<Object> deactivators;
    [ColorBackground(ColorBackground.ColorType.DebugOnly)]
    public int level;

    /// <summary>
    /// Set only by AbilityStart, so OnEnable and OnDisable stay silent during setup and no hook
    /// runs before the first state is applied.
    /// </summary>
    bool initialized;
	
	public virtual void AbilityAwake()
    {
        // Scene index 0 counts as the menu; inMenu makes the base hooks return early and lets
        // derived classes skip player UI and stat writes.
        if (Application.loadedLevel == 0)
        {
            inMenu = true;
        }

        if (animal == Player.Instance)
        {
            playerAbility = true;
        }

        // Created here, so AddDeactivator or CheckState called before AbilityAwake would hit a
        // null list.
        deactivators = new List<Object>();
	}

    public virtual void AbilityStart()
    {
        initialized = true;
        CheckState();
        ChangeState();
    }

    protected virtual void OnEnable()
    {
        if (initialized)
        {
            CheckState();
            ChangeState();
        }
    }

    protected virtual void OnDisable() {
        if (initialized)
        {
            // Clears active without consulting the deactivators and runs OnDeactivate even if the
            // ability was already inactive.
            active = false;
            OnDeactivate();
        }
    }

    protected virtual void OnActivate()
    {
        if (Application.loadedLevel == 0)
        {
            inMenu = true;
        }

        if (inMenu)
        {
            return;
        }
    }
    protected virtual void OnDeactivate()
    {
        if (inMenu)
        {
            return;
        }
    }
    protected virtual void CheckState()
    {
        active = deactivators.Count == 0;
    }
    protected virtual void UpdateState()
    {
        // ChangeState runs only on a real transition; adding a second deactivator to an already
        // inactive ability changes nothing visible.
        bool prevState = active;
        CheckState();
        if (active != prevState)
        {
            ChangeState();
        }
    }
    protected virtual void ChangeState()
    {
        if (disableAbilityItself)
        {
            gameObject.SetActive(active);
        }
        if (active)
        {
            OnActivate();
        }
        else
        {
            OnDeactivate();
        }
    }


    /// <summary>
    /// Duplicates are ignored, so each object counts once. For example, two different blockers need
    /// two removals before the ability becomes active again.
    /// </summary>
    public void AddDeactivator(Object deactivator)
    {
        if (!deactivators.Contains(deactivator))
        {
            deactivators.Add(deactivator);
            UpdateState();
        }
    }

    public bool RemoveDeactivator(Object deactivator)
    {
        // List.Remove drops only the first match, which is enough because AddDeactivator keeps
        // entries unique. It returns false when the object was absent, but the state is still
        // rechecked.
        bool result = deactivators.Remove(deactivator);
        UpdateState();
        return result;
    }

    public virtual void Act()
    {
        
    }

    public T GetAbility<T>() where T : Ability
    {
       // Delegates the lookup to the owning animal, so animal must be assigned before any call.
       return animal.GetAbility<T>();
    }

    public List<T> GetAbilities<T>() where T : Ability
    {
        return animal.GetAbilities<T>();
    }

    public virtual bool CheckItem(GameObject item)
    {
        return true;
    }
    public virtual void UncheckItem(GameObject item)
    {

    }
    public virtual void UpdateLevel()
    {

    }
    public virtual void ApplyCloudData(Animal.CloudAbilitiesData data)
    {
        // The base only logs an error; abilities that take cloud data override this method.
        Debug.LogError("Подгрузка данных для этой абилки еще не готова! Может напишешь? ;)");
    }

    protected virtual void OnDestroy()
    {
        
    }

    public virtual void AnimalOnCollisionEnter(Collision col)
    {

    }

    public virtual void AnimalOnCollisionStay(Collision col)
    {

    }

    public virtual void AnimalOnCollisionExit(Collision col)
    {

    }

    public virtual void AnimalOnTriggerEnter(Collider col)
    {

    }

    public virtual void AnimalOnTriggerStay(Collider col)
    {

    }

    public virtual void AnimalOnTriggerExit(Collider col)
    {

    }
}
