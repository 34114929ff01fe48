/*
 * Lets an adult animal that is at a home with a free ally produce children, then tracks those
 * children until they grow up or die. CheckItem turns a Home contact into an activator, and Act
 * picks a random eligible ally and starts MakeChildCoroutine, which fades the screen, spawns the
 * litter through MakeChild and turns the mother neutral. Fed counts feedings and, at the
 * threshold, AllGrowUp keeps one child. AllDie destroys the whole litter. Counts and grown-child
 * positions go to PlayerPrefs so they last between runs.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LANRIDOR;

public class MakeChildAbility : ActiveAbility
{
	private EggsState eggsState;

	/// <summary>
	/// Upper bound of the litter size drawn in MakeChildCoroutine; the default of 1 gives exactly
	/// one child.
	/// </summary>
	public int childsPerBirth = 1;
	/// <summary>
	/// AbilityStart registers this ability with the trigger, so contacts reach CheckItem and
	/// UncheckItem.
	/// </summary>
	public PlayerTriggerCollider triggerCollider;
	public GameObject effectCamera;
	/// <summary>
	/// Shown when a birth ends and hidden again when the litter grows up or dies.
	/// </summary>
	public StatBar childsTimerBar;

	GetAllysAbility getAllysAbility;
	MoveAbility moveAbility;
	Transform home;
	AgeAbility ageAbility;
	SleepAbility sleepAbility;
	/// <summary>
	/// Current litter. While it is non-empty, OnActivate hides the button and CheckItem refuses new
	/// births.
	/// </summary>
	List<ChildAbility> childs;
	List<GrownChild> grownChilds;
	/// <summary>
	/// Feedings since the last growth; it returns to zero when it reaches TimesFeedNeedForGrow.
	/// </summary>
	int feedTimes;
	/// <summary>
	/// Read from PlayerPrefs in AbilityStart and lowered by one in AddGrownChild.
	/// </summary>
	public int childsCount;

	AllyAbility rememberedFemale;

	public ParticleSystem particle;
	public Age adultAge;
	/// <summary>
	/// True only while MakeChildCoroutine runs.
	/// </summary>
	[HideInInspector]
	public bool inProcess;

	public override void AbilityStart()
	{
		base.AbilityStart();
		// In scene index 0 nothing is set up: the lists stay null and the trigger never reports to
		// this ability.
		if (Application.loadedLevel == 0)
			return;
		childs = new List<ChildAbility>();
		grownChilds = new List<GrownChild>();
		triggerCollider.itemCheckers.Add(this);
		getAllysAbility = GetAbility<GetAllysAbility>();
		moveAbility = GetAbility<MoveAbility>();
		ageAbility = GetAbility<AgeAbility>();
		sleepAbility = GetAbility<SleepAbility>();
		// A missing key reads as 0.
		childsCount = PlayerPrefs.GetInt("childsCount");
		if (particle != null)
		{
			particle.Stop(true);
		}
	}

	protected override void OnActivate()
	{
		base.OnActivate();
		if (childs.Count > 0)
		{
			button.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Number of Fed calls needed before AllGrowUp runs; with 5, the fifth call grows the litter.
	/// </summary>
	[SerializeField]
	int TimesFeedNeedForGrow = 5;

	public override void Act()
	{
		base.Act();
		if (ageAbility.currentAge != adultAge)
			return;
		// Looks for the Home among the activators that CheckItem added; if none is there, home
		// keeps its last value.
		foreach (Object activator in activators)
			if (activator != null)
			{
				GameObject activatorObject = activator as GameObject;
				if (activatorObject != null && activatorObject.CompareTag("Home"))
				{
					home = activatorObject.transform;
					break;
				}
			}

		// A copy of the ally list, so already-mated allies and children stay in the group.
		List<AllyAbility> allFemales = new List<AllyAbility>(getAllysAbility.allies);
		allFemales.RemoveAll(delegate (AllyAbility o) {return o.iFuckedWithYou || o.GetAbility<ChildAbility>() != null;});
		AllyAbility female = allFemales.RandomItem();
		if (female == null || home == null)
		{
			// Without a partner or a home, the activators are dropped, so only a new Home contact
			// can start another attempt.
			ClearActivators();
			return;
		}

		female.animal.transform.position = home.position;
		// Adds its own activator for the birth; AllGrowUp or AllDie clear it later.
		AddActivator(this);
		StartCoroutine(MakeChildCoroutine(female));
	}

	/// <summary>
	/// Always returns false. A Home contact only becomes an activator, with particles and mission
	/// progress, when this animal is adult, has no litter and has at least one active, unmated ally
	/// that is not a child.
	/// </summary>
	public override bool CheckItem(GameObject item)
	{
		if (item.CompareTag("Home") && getAllysAbility.allies.Count > 0
			&& ageAbility.currentAge == adultAge && childs.Count == 0)
		{
			bool isMature = false;
			foreach (AllyAbility allyAbility in getAllysAbility.allies)
			{
				AllyAbility femaleAbility = allyAbility.GetAbility<AllyAbility>();
				ChildAbility childAbility = allyAbility.GetAbility<ChildAbility>();

				if (femaleAbility == null || femaleAbility.iFuckedWithYou ||
					!femaleAbility.gameObject.activeSelf || childAbility != null ||
					ageAbility.currentAge != adultAge)
					continue;
				isMature = true;
				break;
			}
			if (isMature)
			{
				if (particle != null)
				{
					particle.Play(true);
				}
				// Counted for each qualifying Home contact, so leaving and entering again counts
				// again.
				Mission.Progress(TaskType.MoveFemaleToHome, 1);
				AddActivator(item);
			}
		}
		return false;
	}

	public void Restart()
	{
		// Zeroes all four saved counters; the grownChild_ strings stay stored but are no longer
		// counted.
		PlayerPrefs.SetInt("mission_alliesCount", 0);
		PlayerPrefs.SetInt("alliesCount", 0);
		PlayerPrefs.SetInt("childsCount", 0);
		PlayerPrefs.SetInt("grownChildsCount", 0);
		PlayerPrefs.Save();
	}


	public override void UncheckItem(GameObject item)
	{
		base.UncheckItem(item);
		if (item != null && item.CompareTag("Home"))
		{
			if (particle != null)
			{
				particle.Stop(true);
			}
			RemoveActivator(item);
		}
	}

	/// <summary>
	/// Runs one birth. It holds both animals still, waits 2 seconds, fades to black for 4 seconds
	/// and spawns the litter. It then removes the mother from the allies and saves the lower count
	/// under the key for the current mode.
	/// </summary>
	IEnumerator MakeChildCoroutine(AllyAbility female)
	{
		inProcess = true;

		// The sleep button is disabled for the whole sequence so sleep cannot start in the middle
		// of a birth.
		if (sleepAbility && sleepAbility.button)
			sleepAbility.button.enabled = false;

		animal.transform.LookAt(female.transform.position.XZ(animal.transform.position));
		moveAbility.AddDeactivator(this);
		button.gameObject.SetActive(false);
		female.GetAbility<PathFindAbility>().target = animal.transform;
		female.AddDeactivator(this);

		effectCamera.SetActive(true);
		Instantiate(GamePrefabs.Instance.makeChildParticles, female.animal.transform.position, Quaternion.identity);

		// The body stays kinematic during the scene; its velocity is zeroed before physics
		// resumes.
		animal.rb.isKinematic = true;

		float time = Time.time + 2f;
		while (time > Time.time) yield return 0;

		UIController.Instance.SetMainButtons(false);
		UIController.Instance.FadeTo(Color.black, 1f);

		yield return new WaitForSeconds(4f);

		UIController.Instance.FadeTo(new Color(0, 0, 0, 0), 1f);
		UIController.Instance.SetMainButtons(true);

		animal.rb.velocity = Vector3.zero;
		animal.rb.isKinematic = false;

		rememberedFemale = female;

		// The int Range excludes its max, so 1 to childsPerBirth children spawn.
		int childCount = Random.Range(1, childsPerBirth + 1);
		for (int i = 0; i < childCount; ++i)
		{
			MakeChild(female);
		}

		if (female != null)
		{
			getAllysAbility.allies.Remove(female);
			getAllysAbility.alliesCount -= 1;

			// Mission mode saves under its own key, so the free-play ally count is left alone.
			if (MissionManager.Instance != null && MissionManager.Instance.missionMode)
			{
				PlayerPrefs.SetInt("mission_alliesCount", getAllysAbility.alliesCount);
			}
			else
			{
				PlayerPrefs.SetInt("alliesCount", getAllysAbility.alliesCount);
			}
			PlayerPrefs.Save();

			female.MakeThisAllyNeutral();
			// Marks the mother so that Act and CheckItem never pick her again.
			female.iFuckedWithYou = true;
		}

		moveAbility.RemoveDeactivator(this);
		if (particle)
		{
			particle.Stop(true);
		}
		childsTimerBar.gameObject.SetActive(true);

		Mission.Progress(TaskType.MakeAChild, 1);

		if (sleepAbility && sleepAbility.button)
			sleepAbility.button.enabled = true;

		inProcess = false;
	}
	
	
	
	
	
	/// <summary>
	/// Pairs a grown child with its position at the time it grew up; only the position is saved.
	/// </summary>
	public class GrownChild
	{
		public ChildAbility child;
		public Vector3 position;
		
		// constructor
		public GrownChild(ChildAbility _child, Vector3 _position)
		{
			child = _child;
			position = _position;
		}
	}

	/// <summary>
	/// Adds one to the stored grown count, saves the positions of this run's grown children after the
	/// earlier saved ones and moves one unit out of childsCount.
	/// </summary>
	public void AddGrownChild(ChildAbility grownChild)
	{
		int savedGrownChildsCount = PlayerPrefs.GetInt("grownChildsCount");
		
		GrownChild newGrownChild = new GrownChild(grownChild, grownChild.animal.transform.position);
		
		grownChilds.Add(newGrownChild);
		
		PlayerPrefs.SetInt("grownChildsCount", savedGrownChildsCount + 1);
		for (int i = 0; i < grownChilds.Count; ++i)
		{
			// Writes this session's entries into the last slots. With 3 saved and 2 in
			// grownChilds, the new total is 4 and the indices come out as 2 and 3.
			PlayerPrefs.SetString("grownChild_" + (savedGrownChildsCount + 1 - grownChilds.Count + i), grownChilds[i].position.ToString());
		}
		
		childsCount -= 1;
		PlayerPrefs.SetInt("childsCount", childsCount);
		PlayerPrefs.Save();
		
	}
	
	/// <summary>
	/// Drops the first entry for the child, then rewrites the saved list from index 0 with only
	/// this session's entries.
	/// </summary>
	public void RemoveGrownChild(ChildAbility grownChild)
	{
		for (int i = 0; i < grownChilds.Count; i++)
		{
			if (grownChilds[i].child == grownChild)
			{
				grownChilds.RemoveAt(i);
				break;
			}
		}
		
		PlayerPrefs.SetInt("grownChildsCount", grownChilds.Count);
		for (int i = 0; i < grownChilds.Count; ++i)
		{
			PlayerPrefs.SetString("grownChild_" + i, grownChilds[i].position.ToString());
		}
		
		PlayerPrefs.Save();
	}

	ChildAbility MakeChild(AllyAbility female)
	{
		// Spawns the child 0.1 above this animal. If the prefab has no ChildAbility, the method
		// returns null and nothing is tracked.
		GameObject childBot = Instantiate(GamePrefabs.Instance.childBot,
			animal.transform.position + Vector3.up * .1f, Quaternion.identity);
		Animal childAnimal = childBot.GetComponent<Animal>();
		ChildAbility childAbility = childAnimal.GetAbility<ChildAbility>();
		if (childAbility != null)
		{
			childs.Add(childAbility);
			childAbility.home = home;
			if (female != null)
			{
				childAbility.parentFemale = female.animal;
			}
			childAbility.parent = this;
		}

		return childAbility;
	}

	/// <summary>
	/// Each feeding sets every child's childsBirthTime to now. On reaching TimesFeedNeedForGrow,
	/// the litter grows.
	/// </summary>
	public void Fed()
	{
		++feedTimes;
		foreach (ChildAbility child in childs)
		{
			child.childsBirthTime = Time.time;
		}

		if (feedTimes >= TimesFeedNeedForGrow)
		{
			feedTimes = 0;
			AllGrowUp();
		}
	}

	public void AllGrowUp()
	{
		// Only the first child in list order grows up and is saved; every other child is damaged
		// and destroyed along with its map mark.
		bool isFirst = false;
		foreach (ChildAbility child in childs)
		{
			if (!isFirst)
			{
				child.GrowUp();
				AddGrownChild(child);
				isFirst = true;
			}
			else
			{
				child.animal.GetAbility<Health>().ApplyDamage(100000, true, true);
				Destroy(child.animal.mapMark);
				Destroy(child.gameObject);
			}
		}
		
		childs.Clear();

		Mission.Progress(TaskType.GrowAChild, 1);
		childsTimerBar.gameObject.SetActive(false);
		ClearActivators();
	}

	/// <summary>
	/// Grows every child at once. Each child with AllyAbility is started and, unless grownChilds
	/// already holds it, becomes an ally of this animal.
	/// </summary>
	public void StartGrowUp()
	{
		foreach (ChildAbility child in childs)
		{
			child.GrowUp();
			AllyAbility newAlly = child.GetAbility<AllyAbility>();
			if (newAlly != null)
			{
				newAlly.ForceStart();
				
				if (!grownChilds.Exists(delegate (GrownChild o) {return o.child == child;}))
				{
					newAlly.SetAlly(animal);
					getAllysAbility.allies.Add(newAlly);
				}
			}
		}
		childs.Clear();
		childsTimerBar.gameObject.SetActive(false);
	}

	public void AllDie()
	{
		// Before the litter is killed, the first child's mother is removed from the allies and
		// destroyed.
		if (childs.Count > 0 && childs[0] != null &&
			childs[0].parentFemale != null)
		{
			getAllysAbility.allies.Remove(childs[0].parentFemale.GetAbility<AllyAbility>());
			Destroy(childs[0].parentFemale.gameObject);
		}
		
		foreach (ChildAbility child in childs)
		{
			if (child != null)
			{
				child.animal.GetAbility<Health>().ApplyDamage(100000, true, true);
				Destroy(child.animal.mapMark);
				Destroy(child.gameObject);
			}
		}
		
		PlayerPrefs.SetInt("childsCount", 0);
		
		childs.Clear();
		
		GameManager.Instance.ShowInfo("All your childs starved to death", 3f);
		
		MissionManager.Instance.Reset();

		childsTimerBar.gameObject.SetActive(false);
		ClearActivators();
		PlayerPrefs.Save();
	}
}
