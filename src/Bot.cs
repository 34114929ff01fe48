/*
 * Computer-controlled creature whose movement comes from its path-finding ability: each frame the
 * world-space direction from path finding is turned into a local direction for the move ability.
 * On start it caches its abilities and, for allies or bosses, places a colored marker 50 units
 * above itself under the game manager's map marks container. When destroyed it asks the bot
 * manager to drop it, which frees its spawn point so the manager can respawn there.
 */
using UnityEngine;

public class Bot : Animal {
	private MoveAbility moveAbility;
	private PathFindAbility pathFindAbility;
	public bool mustLookOnTarget = false;
	[HideInInspector]
	public Transform spawnPoint;
	private Health health;

	private void Start() {
		moveAbility = GetAbility<MoveAbility>();
		pathFindAbility = GetAbility<PathFindAbility>();
		CreateMark();
		health = GetAbility<Health>();
	}

	private void CreateMark() {
		// Allies get a green, yellow or cyan mark depending on child or female ability, bosses get
		// red, and any other bot gets no mark at all.
		if (GetAbility<AllyAbility>()) {
			var markPrefab = GamePrefabs.Instance.mapMark;
			mapMark = Instantiate(
				markPrefab, 
				transform.position + 50 * Vector3.up, 
				markPrefab.transform.rotation);
			mapMark.transform.SetParent(LANRIDOR.GameManager.Instance.mapMarksContainer);
			var renderer = mapMark.GetComponentInChildren<Renderer>();
			// Reading renderer.material gives this mark its own material instance, so the color
			// change does not affect other marks.
			var material = renderer.material;
			if (GetAbility<ChildAbility>())
			{
				material.color = Color.green;
			}
			else if (GetAbility<FemaleAbility>())
			{
				material.color = Color.yellow;
			}
			else
			{
				material.color = Color.cyan;
			}
		}
		else if (GetAbility<BossAbility>()) {
			var markPrefab = GamePrefabs.Instance.mapMark;
			mapMark = Instantiate(
				markPrefab,
				transform.position + Vector3.up * 50,
				markPrefab.transform.rotation);
			mapMark.transform.parent = LANRIDOR.GameManager.Instance.mapMarksContainer;
			var renderer = mapMark.GetComponentInChildren<Renderer>();
			var material = renderer.material;
			material.color = Color.red;
		}
	}

	protected override void Update() {
		base.Update();
		if (pathFindAbility.active) {
			// Path finding gives a world direction while the move ability takes one in the bot's
			// own frame; for a bot turned 90 degrees to the right, world forward becomes a local
			// leftward vector.
			Vector3 localDirection = transform.InverseTransformDirection(pathFindAbility.moveDirection);

			moveAbility.moveDirection = localDirection;
		}
		if (mustLookOnTarget) {
			// A bot without a Health ability never turns to face the target here.
			if (pathFindAbility.TargetReached && health != null && health.Value > 0) {
				transform.LookAt(pathFindAbility.target.position.XZ(transform.position));
			}
		}
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		// The check lets the bot be destroyed without error when no manager exists or its list is
		// null.
		if (BotManager.Instance != null && BotManager.Instance.bots != null) {
			BotManager.Instance.RemoveBot(this);
		}
	}
}
