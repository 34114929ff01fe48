/*
 * Holds a young creature near a home point at quarter speed, keeping its own peaceful and ally
 * behaviour off. It also turns those off on its mother and points her pathfinding at it. Update
 * drains the parent's timer bar over 90 seconds and then calls AllDie. GrowUp restores normal
 * behaviour, scales the creature by 1.5 and removes the mother. OnDestroy lowers the saved child
 * count when the child died.
 */
using UnityEngine;

public class ChildAbility : PassiveAbility
{
	public Transform home;
	public Animal parentFemale;
	public MakeChildAbility parent;

	public LayerMask foodLayerMask;

	public float eatFoodRadius = 0.5f;

	private EatAbility eatAbility;
	private PathFindAbility pathFindAbility;
	private PeacefulAbility peacefulAbility;
	private AllyAbility allyAbility;
	private MoveAbility moveAbility;

	private Transform runTargetTransform;

	private PeacefulAbility parentPeacefulAbility;
	private AllyAbility parentAllyAbility;
	private PathFindAbility parentPathFindAbility;

	private Health healthAbility;

	public float childsBirthTime;


	public override void AbilityStart ()
	{
		base.AbilityStart ();

		pathFindAbility = GetAbility<PathFindAbility>();
		peacefulAbility = GetAbility<PeacefulAbility>();
		allyAbility = GetAbility<AllyAbility>();
		moveAbility = GetAbility<MoveAbility>();
		healthAbility = GetAbility<Health>();

		if (parentFemale != null)
		{
			parentAllyAbility = parentFemale.GetAbility<AllyAbility>();
			parentAllyAbility.AddDeactivator (this);

			parentPeacefulAbility = parentFemale.GetAbility<PeacefulAbility>();
			parentPeacefulAbility.AddDeactivator (this);

			parentPathFindAbility = parentFemale.GetAbility<PathFindAbility>();
			parentPathFindAbility.target = transform;
		}

		peacefulAbility.AddDeactivator (this);
		allyAbility.AddDeactivator (this);

		if (home != null)
		{
			// Act also creates this target lazily, which covers a home that was assigned after
			// start.
			runTargetTransform = new GameObject ("childRunTarget").transform;
			runTargetTransform.position = home.position;
		}

		moveAbility.speedMultiplyer = 0.25f;

		childsBirthTime = Time.time;
	}

	public void ForceStart()
	{
		AbilityStart();
	}

	public override void Act ()
	{
		base.Act ();

		if (runTargetTransform == null && home != null)
		{
			runTargetTransform = new GameObject ("childRunTarget").transform;
			runTargetTransform.position = home.position;
		}

		if (runTargetTransform != null)
		{
			// Each call picks a fresh point in a square of ±eatFoodRadius around home. For
			// example, with 0.5 the point lands up to 0.5 away on each axis.
			float randX = Random.Range(-1f, 1f) *eatFoodRadius;
			float randZ = Random.Range(-1f, 1f) *eatFoodRadius;

			runTargetTransform.position = home.position + new Vector3(randX, 0, randZ);
			pathFindAbility.target = runTargetTransform;
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy ();

		// It counts as a death only when the object is inactive and health is zero, and the new
		// count is persisted.
		if (!gameObject.activeInHierarchy && healthAbility.Value == 0)
		{
			parent.childsCount--;
			PlayerPrefs.SetInt("childsCount", parent.childsCount);
		}
	}

	public void GrowUp()
	{
		peacefulAbility.RemoveDeactivator (this);
		allyAbility.RemoveDeactivator (this);

		AddDeactivator (this);

		moveAbility.speedMultiplyer = 1;
		// Scaling multiplies the current size, so repeated calls compound.
		animal.transform.localScale *= 1.5f;

		if (parentFemale != null )
		{
			Instantiate(GamePrefabs.Instance.childGrowUpParticles, animal.transform.position, Quaternion.identity);
			// The mother is removed 0.1 seconds later, after the particles have spawned.
			Destroy(parentFemale.gameObject, 0.1f);
		}
	}

	private void Update()
	{
		if (parent != null)
		{
			if (parent.childsTimerBar)
			parent.childsTimerBar.fillAmount = 1 - (Time.time - childsBirthTime) / 90f;


			if (childsBirthTime + 90 < Time.time)
			{
				// Once 90 seconds have passed, this fires on every frame while the parent is set.
				parent.AllDie();
			}
		}
	}
}
