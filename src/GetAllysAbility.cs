/*
 * Builds and grows a group of allied animals around this animal. Outside level 0, AbilityStart
 * restores the group: grown children with an ally ability that are found in the scene join it, and
 * a saved number of random ally prefabs is spawned nearby. Act recruits a random same-side
 * candidate up to a level-based cap. AddAlly saves the new count under mission or free-play keys
 * and reports mission progress.
 */
using UnityEngine;
using System.Collections.Generic;
using LANRIDOR;

public class GetAllysAbility : ActiveAbility
{
    public PlayerTriggerCollider triggerCollider;
    public List<AllyAbility> allies;
    public int alliesCount;
    [SerializeField]
    [ColorBackground(ColorBackground.ColorType.DebugOnly)]
    private List<AllyAbility> inTriggerAllies;

    private MakeChildAbility makeChildAbility;

	public int alliesPerLevel = 1;

    public override void AbilityAwake()
    {
        base.AbilityAwake();
        
        if (Application.loadedLevel != 0 && MissionManager.Instance)
        {
            MissionManager.Instance.CurrentMissionTaskEvent += CheckTask;
        }
    }



    public override void AbilityStart()
    {

        base.AbilityStart();
        // Level 0 returns early, so there is no trigger registration and no allies are spawned.
        if(Application.loadedLevel == 0)
        {
            return;
        }

        inTriggerAllies = new List<AllyAbility>();
        allies = new List<AllyAbility>();
        triggerCollider.itemCheckers.Add(this);

        makeChildAbility = GetAbility<MakeChildAbility>();

        SpawnAllies();
    }

    private void SpawnAllies()
    {
        int missionAlliesCount = PlayerPrefs.GetInt("mission_alliesCount");
        alliesCount = PlayerPrefs.GetInt("alliesCount");
        // The free-play count wins; the mission count is used only when no free-play count is
        // saved, and it is then copied into the free-play key.
        if(alliesCount == 0 && missionAlliesCount > 0)
        {
            alliesCount = missionAlliesCount;
            PlayerPrefs.SetInt("alliesCount", alliesCount);
        }

        if (makeChildAbility != null)
        {
            // Only animals with a child-making ability take in the scene's existing children as
            // allies, and these are not added to alliesCount.
            ChildAbility[] childs = FindObjectsOfType<ChildAbility>();
            foreach (var child in childs)
            {
                AllyAbility ally = child.GetAbility<AllyAbility>();
                if (ally != null)
                {
                    ally.SetAlly(animal);
                    allies.Add(ally);
                }
            }
        }

        for (int i = 0; i < alliesCount; i++)
        {
            // Each spawned ally is placed with RandomizeXZ(2) around the animal and force-started
            // before SetAlly links it.
            GameObject go = Instantiate(GamePrefabs.Instance.allys.RandomItem(), animal.transform.position.RandomizeXZ(2), animal.transform.rotation);
            Animal anim = go.GetComponent<Animal>();
            AllyAbility ally = anim.GetAbility<AllyAbility>();
            ally.ForceStart();
            ally.SetAlly(animal);
            allies.Add(ally);
        }
    }

    public override void Act()
    {
        base.Act();
		// The group cap is level * alliesPerLevel + 1; with level 2 and 1 per level, recruiting
		// stops at 3 allies, including those loaded at start.
		if(allies.Count >= level*alliesPerLevel +1) 
        {
            GameManager.Instance.ShowInfo("Upgrade your group ability in shop to get more animals!");
			return;
		}
        // Only activators that are AllyAbility instances are candidates, and one of them is picked
        // at random.
        var ally = activators.FindAll(o => o as AllyAbility != null).RandomItem();
        if (ally != null)
        {
            AddAlly(ally as AllyAbility);
        }
    }

    public void AddAlly(AllyAbility ally)
    {
        // Animals that are already allies are ignored, so repeated calls don't raise the count
        // twice.
        if (!ally.isAlly)
        {
            ally.SetAlly(animal);
            alliesCount++;
            if (MissionManager.Instance != null && MissionManager.Instance.missionMode)
            {
                PlayerPrefs.SetInt("mission_alliesCount", alliesCount);
            }
            else
            {
                PlayerPrefs.SetInt("alliesCount", alliesCount);
            }
            RemoveActivator(ally);
            allies.Add(ally);

            GameManager.Instance.ShowInfo("You've got a new animal in your group!", 3f);

            // An ally without a child ability counts as a found female. A grown child instead
            // raises the child count, which is saved under the mission or free-play key, and is
            // removed from the child-making ability's list.
            if (ally.GetAbility<ChildAbility>() == null)
            {
                Mission.Progress(TaskType.FindFemale);
            }
            else
            {
                makeChildAbility.childsCount++;
                if (MissionManager.Instance != null && MissionManager.Instance.missionMode)
                {
                    PlayerPrefs.SetInt("mission_childsCount", makeChildAbility.childsCount);
                }
                else
                {
                    PlayerPrefs.SetInt("childsCount", makeChildAbility.childsCount);
                }
                makeChildAbility.RemoveGrownChild(ally.GetAbility<ChildAbility>());
                Mission.Progress(TaskType.GetChildToAGroup);
            }


            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// When a mission asks about FindFemale, progress is reported again if the group already holds
    /// an ally without a child ability.
    /// </summary>
    private void CheckTask(TaskType type)
    {
        if(type == TaskType.FindFemale)
        {
            foreach (var ally in allies)
            {
                if(ally.GetAbility<ChildAbility>() == null)
                {
                    Mission.Progress(TaskType.FindFemale);
                    break;
                }
            }
        }
    }

    public override bool CheckItem(GameObject item)
    {
        Animal anim = item.GetComponent<Animal>();
        // A candidate must be on the same side, have an active ally ability that is not yet
        // allied, and have either no health ability or health above 0.
        if (anim != null && anim.side == animal.side)
        {
            AllyAbility ally = anim.GetAbility<AllyAbility>();

            bool hasAlly = ally != null && ally.active && !ally.isAlly;

            Health health = anim.GetAbility<Health>();

            bool healthOk = health == null || health.Value > 0;


            if (hasAlly && healthOk)
            {
                AddActivator(ally);
                return true;
            }
        }
        return false;
    }

    public override void UncheckItem(GameObject item)
    {
        // Both the object and its ally ability are removed as activators, because CheckItem
        // registers the ally ability rather than the object.
        RemoveActivator(item);
        Animal anim = item.GetComponent<Animal>();
        if (anim != null)
        {
            AllyAbility ally = anim.GetAbility<AllyAbility>();
            RemoveActivator(ally);
        }
    }

}
