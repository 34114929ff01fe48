/*
 * Player-controlled creature, available through a lazily found singleton; extra Player instances
 * disable themselves in Awake. In the scene with build index 0 every ability gets this player as a
 * deactivator. Each frame the CrossPlatformInput horizontal and vertical axes become the move
 * ability's X and Z direction.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.CrossPlatformInput;

public class Player : Animal {
	private static Player instance;
	public static Player Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType<Player>();
			}
			return instance;
		}
	}
	private MoveAbility moveAbility;
	[HideInInspector]
	public Vector3 joystick;

	private void Awake() {
		// A duplicate returns before base.Awake, so it skips Animal setup.
		if (instance != null && instance != this) {
			Debug.Log("There is more than one player in scene! This 'Player' will be disabled.");
			enabled = false;
			return;
		}
		else instance = this;
		base.Awake();
	}

	private void Start() {
		if (SceneManager.GetActiveScene().buildIndex == 0) // обучение
			foreach (Ability a in abilities)
				a.AddDeactivator(this);
		moveAbility = GetAbility<MoveAbility>();
	}
	protected override void Update() {
		base.Update();
		joystick = new Vector3(CrossPlatformInputManager.GetAxis("Horizontal"), CrossPlatformInputManager.GetAxis("Vertical"));
		// Joystick horizontal drives X and vertical drives Z, while the existing Y component of
		// the move direction is kept.
		moveAbility.moveDirection = new Vector3(joystick.x, moveAbility.moveDirection.y, joystick.y);
	}
}
