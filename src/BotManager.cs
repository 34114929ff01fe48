/*
 * Keeps bots and food populated on a ring around the player, between minBotSpawnDistance and
 * maxBotSpawnDistance, using child transforms of the point containers as spawn points. Awake
 * gathers the points, Start does an initial fill and then runs two endless coroutines that top
 * bots and food back up to their limits. Occupied points are tracked in spawnedTransforms and
 * spawnedFoods; a point returns to the pool only when RemoveBot or RemoveFood is called. Update
 * culls a slice of bots each frame, and a culled bot's OnDestroy calls RemoveBot, closing the
 * respawn loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BotManager : MonoBehaviour {
	private static BotManager instance;
	public static BotManager Instance {
		get {
			// Lazily finds the scene's manager and caches it; returns null when none exists.
			if (instance == null) {
				instance = FindObjectOfType<BotManager>();
			}
			return instance;
		}
	}
	public float minBotSpawnDistance = 100;
	public float maxBotSpawnDistance = 150;
	public int maxActiveBots = 30;
	public int maxFood = 50;
	public int allysCount = 5;
	public int respawnSpeed = 10;
	/// <summary>
	/// Number of bots distance-checked per frame; currentStep selects which slice of the bot list
	/// is checked next.
	/// </summary>
	public int botCheckStep = 10;
	public int currentStep = 0;
	public Transform wayPointsContainer;
	public Transform foodPointsContainer;
	[HideInInspector]
	public Transform[] wayPoints;
	[HideInInspector]
	public Transform[] foodPoints;
	/// <summary>
	/// Way points currently occupied by a bot; its count is what the respawn coroutine treats as
	/// the number of active bots.
	/// </summary>
	public List<Transform> spawnedTransforms;
	public List<Transform> spawnedFoods;
	public Transform allysPointsContainer;
	[HideInInspector]
	public Transform[] allysPoints;
	[HideInInspector]
	public List<Bot> bots;
	[HideInInspector]
	public List<Food> food;
	/// <summary>
	/// Squared limits let distance checks compare against sqrMagnitude without a square root.
	/// </summary>
	private float sqrMaxBotDistance;
	private float sqrMinBotDistance;
	private Transform player;
	private Transform botContainer;
	/// <summary>
	/// Wait objects are created once and reused by every coroutine pass.
	/// </summary>
	YieldInstruction yi = new WaitForSeconds(0.5f);
	YieldInstruction yiFood = new WaitForSeconds(1f);

	private void Awake() {
		// Points are gathered in Awake because Start's initial fill and the coroutines read these
		// arrays.
		wayPoints = wayPointsContainer.Childs();
		foodPoints = foodPointsContainer.Childs();
		allysPoints = allysPointsContainer.Childs();
	}

	private void Start() {
		botContainer = new GameObject("BotsContainer").transform;
		player = Player.Instance.transform;
		// Squared limits must be ready before Initialize, which uses them for every distance test.
		sqrMaxBotDistance = maxBotSpawnDistance * maxBotSpawnDistance;
		sqrMinBotDistance = minBotSpawnDistance * minBotSpawnDistance;
		Initialize();
		StartCoroutine(InstantiateBotsCoroutine());
		StartCoroutine(InstantiateFoodCoroutine());
	}

	private void Update() {
		// With botCheckStep 10 and 25 bots, frames check indices 0-9, 10-19, then 20-24;
		// currentStep becomes 3, 30 > 25, so it wraps to 0.
		int start = currentStep * botCheckStep;
		for (int i = start; i < start + botCheckStep && i < bots.Count; i++) {
			// Destroy is deferred to the end of the frame, so culled bots leave the list via
			// RemoveBot only after this loop.
			CheckBot(bots[i]);
		}
		currentStep++;
		if (currentStep * botCheckStep > bots.Count)
			currentStep = 0;
	}

	private void Initialize() {
		// Each point is tried at most once, since it is removed whether or not it spawned; points
		// outside the ring are simply discarded for this fill.
		var botPoints = new List<Transform>(wayPoints);
		int spawnedCount = 0;

		if (GamePrefabs.Instance.bots.Length > 0) {
			while (spawnedCount < maxActiveBots && botPoints.Count > 0) {
				int randomIndex = Random.Range(0, botPoints.Count);
				Transform randomPoint = botPoints[randomIndex];

				Vector3 diff = player.position - randomPoint.position;
				float sqrDistance = diff.sqrMagnitude;
				// With the defaults the squared limits are 10000 and 22500: a point 120 away
				// (14400) is used, one 80 away (6400) or 160 away (25600) is skipped.
				if (sqrDistance > sqrMinBotDistance && sqrDistance < sqrMaxBotDistance) {
					var newBot = Instantiate(GamePrefabs.Instance.bots.RandomItem(), randomPoint.position, randomPoint.rotation, botContainer);
					bots.Add(newBot);
					newBot.spawnPoint = randomPoint;
					spawnedTransforms.Add(randomPoint);
					spawnedCount++;
				}
				botPoints.RemoveAt(randomIndex);
			}
		}

		// This local list shadows the foodPoints field; food uses the same ring limits as bots.
		var foodPoints = new List<Transform>(this.foodPoints);
		spawnedCount = 0;

		if (GamePrefabs.Instance.fruits.Length > 0) {
			while (spawnedCount < maxFood && foodPoints.Count > 0) {
				int randomIndex = Random.Range(0, foodPoints.Count);
				Transform randomPoint = foodPoints[randomIndex];

				float sqrDistance = (player.position - randomPoint.position).sqrMagnitude;
				if (sqrDistance > sqrMinBotDistance && sqrDistance < sqrMaxBotDistance) {
					var newFood = Instantiate(GamePrefabs.Instance.fruits.RandomItem(), randomPoint.position, randomPoint.rotation, botContainer);
					newFood.spawnedPoint = randomPoint;
					food.Add(newFood);
					spawnedFoods.Add(randomPoint);
					spawnedCount++;
				}
				foodPoints.RemoveAt(randomIndex);
			}
		}

		// Allies are not added to bots or spawnedTransforms, so they are never culled by distance
		// and never respawned.
		for (int i = 0; i < allysCount; i++) {
			var randomPoint = allysPoints.RandomItem();
			var newAlly = Instantiate(
				GamePrefabs.Instance.allys.RandomItem(),
				randomPoint.position.RandomizeXZ(2f),
				randomPoint.rotation,
				botContainer);
		}
	}

	/// <summary>
	/// Each pass builds the list of free way points, waits half a second, then spawns until the
	/// occupied count reaches maxActiveBots or the free list runs out; points freed during the wait
	/// are first offered on the next pass.
	/// </summary>
	private IEnumerator InstantiateBotsCoroutine() {
		while (true) {
			var botPoints = new List<Transform>(wayPoints);
			botPoints.RemoveAll(o => spawnedTransforms.Contains(o));

			yield return yi;

			int spawnedCount = spawnedTransforms.Count;
			int i = 0;
			while (spawnedCount < maxActiveBots && botPoints.Count > 0) {
				int randomIndex = Random.Range(0, botPoints.Count);
				Transform randomPoint = botPoints[randomIndex];

				float sqrDistance = (player.position - randomPoint.position).sqrMagnitude;
				if (sqrDistance > sqrMinBotDistance && sqrDistance < sqrMaxBotDistance) {
					var newBot = Instantiate(GamePrefabs.Instance.bots.RandomItem(), randomPoint.position, randomPoint.rotation, botContainer);
					bots.Add(newBot);
					newBot.spawnPoint = randomPoint;
					spawnedTransforms.Add(randomPoint);
					spawnedCount++;
				}
				botPoints.RemoveAt(randomIndex);
				i++;
				// After respawnSpeed + 1 tried points (11 with the default 10) the coroutine waits
				// one frame, spreading the spawning cost over frames.
				if (i > respawnSpeed) {
					i = 0;
					yield return 0;
				}
			}
		}
	}

	/// <summary>
	/// Same refill cycle as the bot coroutine, but for food, with a one-second wait and maxFood as
	/// the limit.
	/// </summary>
	private IEnumerator InstantiateFoodCoroutine() {
		while (true) {
			var foodPointsList = new List<Transform>(foodPoints);
			foodPointsList.RemoveAll(o => spawnedFoods.Contains(o));

			yield return yiFood;

			int spawnedCount = spawnedFoods.Count;
			int i = 0;
			while (spawnedCount < maxFood && foodPointsList.Count > 0) {
				int randomIndex = Random.Range(0, foodPointsList.Count);
				Transform randomPoint = foodPointsList[randomIndex];

				float sqrDistance = (player.position - randomPoint.position).sqrMagnitude;
				if (sqrDistance > sqrMinBotDistance && sqrDistance < sqrMaxBotDistance) {
					var newFood = Instantiate(GamePrefabs.Instance.fruits.RandomItem(), randomPoint.position, randomPoint.rotation, botContainer);
					newFood.spawnedPoint = randomPoint;
					food.Add(newFood);
					spawnedFoods.Add(randomPoint);
					spawnedCount++;
				}
				foodPointsList.RemoveAt(randomIndex);
				i++;
				if (i > respawnSpeed) {
					i = 0;
					yield return 0;
				}
			}
		}
	}

	private void CheckBot(Bot bot) {
		CheckBot(bot.gameObject);
	}
	/// <summary>
	/// Only the far limit is checked, so a bot that comes within the minimum distance is kept; the
	/// whole game object is destroyed, and list cleanup happens in RemoveBot.
	/// </summary>
	private void CheckBot(GameObject bot) {
		var sqrDistance = (player.position - bot.transform.position).sqrMagnitude;

		if (sqrDistance > sqrMaxBotDistance) {
			Destroy(bot);
		}
	}

	/// <summary>
	/// Freeing the spawn point lets the bot coroutine reuse it; bots without a spawn point are only
	/// removed from the list.
	/// </summary>
	public void RemoveBot(Bot bot) {
		if (bot != null) {
			if (bot.spawnPoint != null) {
				spawnedTransforms.Remove(bot.spawnPoint);
			}
			bots.Remove(bot);
		}
	}
	
	/// <summary>
	/// The parameter shadows the food list field, hence this.food; the freed point becomes
	/// available to the food coroutine.
	/// </summary>
	public void RemoveFood(Food food) {
		if (food != null) {
			if (food.spawnedPoint != null) {
				spawnedFoods.Remove(food.spawnedPoint);
			}
			this.food.Remove(food);
		}
	}
}
