/*
 * Drives the player in the world scene by setting the cross-platform input axes, pressing HUD
 * buttons by name and stepping or running the engine host, then checks rigidbody velocity,
 * rotation, stats, camera placement and UI. Each test first stores the Player that LoadWorld
 * returns in the field p. Axis values set through Axes persist across frames until they are set
 * again, so a single call keeps the player moving through every later Run. Worked numbers use a
 * walk speed of 4 and stats that start at 100.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

public class MovementTests : GameTest
{
	Player p;

	/// <summary>
	/// Sets both virtual axes in one call; the values stay in force until the next call.
	/// </summary>
	static void Axes(float horizontal, float vertical)
	{
		CrossPlatformInputManager.SetAxis("Horizontal", horizontal);
		CrossPlatformInputManager.SetAxis("Vertical", vertical);
	}

	static void Press(string button) => Scenes.Hud.Button(button).onClick.Invoke();

	/// <summary>
	/// Passes when the straight-line distance between the two vectors is under the tolerance, and
	/// the failure message shows both vectors.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.05f)
	{
		Assert.True(Vector3.Distance(expected, actual) < tolerance, actual + " is not " + expected);
	}

	[Fact]
	public void G1_JoystickMovesAndTurns()
	{
		p = LoadWorld();
		A<Endurance>().Value = 50;
		Axes(0, 1);
		EngineHost.Run(1);
		// A full forward axis gives the walk speed of 4 along +z.
		Near(new Vector3(0, 0, 4), p.rb.velocity);
		Assert.True(p.animator.GetFloat("moveForward") > 0.99f);
		// While moving, endurance rises by 5 a second: 50 to 55.
		Assert.Equal(55, A<Endurance>().Value, 1);
		Axes(1, 0);
		// Sideways input alone turns the player to 90 degrees without moving it, so the idle rate
		// of 10 a second applies: 55 to 65.
		EngineHost.Run(1);
		Assert.Equal(90, p.transform.eulerAngles.y, 1);
		Near(Vector3.zero, p.rb.velocity);
		Assert.Equal(65, A<Endurance>().Value, 1);
		A<MoveAbility>().moveSound = AudioClip.Create("move", 1, 1, 44100, false);
		// Moving the transform by hand is enough to start the move sound on the next frame.
		p.transform.position += Vector3.forward;
		EngineHost.Step();
		Assert.True(p.audioSource.isPlaying);
	}

	[Fact]
	public void G2_CameraFollowsTheRigThatADragTurns()
	{
		p = LoadWorld();
		var cam = GameObject.Find("Main Camera").transform;
		p.transform.position = new Vector3(30, 0, 30);
		EngineHost.Step(2);
		// Two frames after the player jumps to (30, 0, 30), the camera has only partly eased
		// toward it.
		Assert.InRange(cam.position.x, 1, 29);
		EngineHost.Run(3);
		Near(cam.GetComponent<SmoothFollow>().target.position, cam.position);
		Assert.Equal(30, cam.position.x, 1);
		ControlsPanel.Instance.OnPointerDown(null);
		// A 30-pixel drag to the right turns the rig to 330 degrees, which is -30, and moves the
		// camera out past x = 30.
		ControlsPanel.Instance.OnDrag(new PointerEventData(null) { delta = new Vector2(30, 0) });
		EngineHost.Step();
		Assert.Equal(330, A<RotateCamAbility>().camRigX.localEulerAngles.y, 1);
		EngineHost.Run(3);
		Assert.InRange(cam.position.x, 32, 33);
		// Turning the player around swings the camera to its other side, at z 33 to 35.
		p.transform.eulerAngles = new Vector3(0, 180, 0);
		EngineHost.Run(3);
		Assert.InRange(cam.position.z, 33, 35);
		var follow = cam.GetComponent<SmoothFollow>();
		// With wall clipping off and its start position cleared, the camera settles onto the
		// target.
		follow.useWallClip = false;
		follow.wallClipStartPos = null;
		EngineHost.Run(3);
		Near(follow.target.position, cam.position);
	}

	[Fact]
	public void G9_JumpCostsEnduranceAndLeapsByLevel()
	{
		p = LoadWorld();
		A<JumpAbility>().level = 2;
		A<JumpAbility>().UpdateLevel();
		Press("JumpAbility");
		// At jump level 2 the leap is 7 up and 4.2 forward, and it costs 10 endurance.
		Near(new Vector3(0, 7, 4.2f), p.rb.velocity);
		Assert.Equal(90, A<Endurance>().Value);
		Assert.Contains("jump", p.animator.triggersSet);
	}

	[Fact]
	public void G10_SprintRunsFasterUntilEnduranceRunsOut()
	{
		p = LoadWorld();
		var button = Scenes.Hud.Button("SprintAbility");
		Axes(0, 1);
		Press("SprintAbility");
		EngineHost.Run(1);
		// Sprinting doubles the speed to 8 and takes 15 endurance in the first second.
		Near(new Vector3(0, 0, 8), p.rb.velocity);
		Assert.Equal(85, A<Endurance>().Value, 1);
		EngineHost.Run(6);
		// Once endurance runs out the speed drops back to 4 and the button locks; it unlocks about
		// two seconds later.
		Near(new Vector3(0, 0, 4), p.rb.velocity);
		Assert.False(button.interactable);
		EngineHost.Run(2);
		Assert.True(button.interactable);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void G11_FlyTakesOffSteersAndLands(bool landButton)
	{
		p = LoadWorld();
		Buy<FlyAbility>();
		var fly = A<FlyAbility>();
		Press("Fly");
		// Taking off launches the player straight up at 15, turns gravity and walking off and
		// shows the flight controls.
		Near(new Vector3(0, 15, 0), p.rb.velocity);
		Assert.False(p.rb.useGravity);
		Assert.False(A<MoveAbility>().active);
		Assert.True(fly.controls.activeSelf);
		fly.Up(true);
		EngineHost.Run(1);
		// Holding Up for a second builds a forward speed of 17 to 18.
		Assert.InRange(p.rb.velocity.z, 17, 18);
		fly.Up(false);
		fly.Back(true);
		Axes(1, 1);
		// With Back held and both axes at 1, the player turns to 90 degrees, moves backward
		// against its facing and climbs at 3.
		EngineHost.Run(1);
		Assert.Equal(90, p.transform.eulerAngles.y, 0);
		Assert.True(Vector3.Dot(p.rb.velocity, p.transform.forward) < -1);
		Assert.Equal(3, p.rb.velocity.y, 1);
		// Flight ends either through the Land button or once endurance falls to 0.4; both paths
		// restore gravity and walking.
		if (landButton)
			Press("Land");
		else
			A<Endurance>().Value = 0.4f;
		EngineHost.Step();
		Assert.False(fly.active);
		Assert.True(p.rb.useGravity);
		Assert.True(A<MoveAbility>().active);
	}

	[Fact]
	public void G12_ClimbsTheRockAndFallsOff()
	{
		// The climber kit is set before LoadWorld so that the player is built with
		// WallMoveAbility.
		Scenes.PlayerKit = Factory.ClimberKit;
		p = LoadWorld();
		var wall = A<WallMoveAbility>();
		p.transform.position = new Vector3(6.2f, 0, 0);
		p.transform.eulerAngles = new Vector3(0, 90, 0); // facing the rock
		A<Endurance>().Value = 50;
		Axes(0, 1);
		EngineHost.Run(1);
		// On the wall the player's up vector tilts toward -x, away from the rock, and it rises
		// faster than 1.
		Assert.True(p.transform.up.x < -0.5f);
		Assert.True(p.rb.velocity.y > 1);
		Assert.Equal(54, A<Endurance>().Value, 1); // +5 regeneration while moving, -1 climbing
		Assert.True(wall.buttonFall.activeSelf);
		// Falling off turns gravity on, and touching the ground at the origin ends the fall and
		// turns gravity off again.
		Press("FallOff");
		Assert.True(wall.falling);
		Assert.True(p.rb.useGravity);
		p.transform.position = Vector3.zero; // lands on the ground
		EngineHost.Step();
		Assert.False(wall.falling);
		Assert.False(p.rb.useGravity);
	}

	[Fact]
	public void G14_SleepsAtTheDen()
	{
		p = LoadWorld();
		var sleep = A<SleepAbility>();
		// Standing at (0, 0, -5) puts the player by the den, which offers the sleep button.
		p.transform.position = new Vector3(0, 0, -5);
		EngineHost.Step();
		Assert.True(sleep.button.gameObject.activeSelf);
		A<Health>().Value = 40;
		A<Sleepinness>().Value = 50;
		Press("SleepAbility");
		// After 1.6 seconds the game is paused with the player frozen and the screen faded out; it
		// is still paused at 7.4 seconds and awake again by 7.8, with health and sleepiness full.
		EngineHost.Run(1.6f);
		Assert.Equal(0, Time.timeScale);
		Assert.False(A<MoveAbility>().active);
		Assert.Equal(RigidbodyConstraints.FreezeAll, p.rb.constraints);
		Assert.Equal(1, UIController.Instance.fadeScreen.color.a);
		EngineHost.Run(5.8f);
		Assert.Equal(0, Time.timeScale);
		EngineHost.Run(0.4f);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(100, A<Health>().Value);
		Assert.True(A<Sleepinness>().Value > 99);
		Assert.True(A<MoveAbility>().active);
		Assert.Equal(RigidbodyConstraints.FreezeRotation, p.rb.constraints);
	}

	[Fact]
	public void G15_StatsChangeOverTime()
	{
		p = LoadWorld();
		A<Health>().Value = 50;
		A<Endurance>().Value = 50;
		EngineHost.Run(2);
		// Idle rates: health gains 0.5 a second (50 to 51 in two seconds), endurance gains 10 a
		// second, and satiety and sleepiness each lose under half a point a second.
		Assert.Equal(51, A<Health>().Value, 1);
		Assert.Equal(70, A<Endurance>().Value, 1);
		Assert.InRange(A<Satiety>().Value, 99, 99.5f);
		Assert.InRange(A<Sleepinness>().Value, 99, 99.5f);
		// With satiety at 0, health stops regenerating and stays at 51.
		A<Satiety>().Value = 0;
		EngineHost.Run(2);
		Assert.Equal(51, A<Health>().Value, 1);
	}

	[Fact]
	public void G20_WaterSlowsFloatsAndSinksAfterThreeSeconds()
	{
		p = LoadWorld();
		// z = 20 is in the water, where speed is cut to 0.3 and the body floats up.
		p.transform.position = new Vector3(0, 0, 20);
		EngineHost.Run(1);
		Object.Instantiate(GamePrefabs.Instance.fruits[0], p.transform.position + Vector3.right, Quaternion.identity);
		EngineHost.Run(1.9f);
		Assert.Equal(100, A<Health>().Value);
		Assert.Equal(0.3f, A<MoveAbility>().speedMultiplyer);
		Assert.True(p.rb.velocity.y > 0.5f);
		EngineHost.Run(1);
		// Health is untouched at 2.9 seconds, and a second later drowning has taken between 1 and
		// 20.
		Assert.InRange(A<Health>().Value, 80, 99);
	}

	[Fact]
	public void G30_WhatFallsOutOfTheWorldIsDestroyed()
	{
		p = LoadWorld();
		// The destroy depth lies between -19 and -30: the lower fruit is gone between 4.9 and 5.1
		// seconds, and the upper one stays.
		var fallen = Object.Instantiate(GamePrefabs.Instance.fruits[0], new Vector3(0, -30, 0), Quaternion.identity);
		var kept = Object.Instantiate(GamePrefabs.Instance.fruits[0], new Vector3(0, -19, 0), Quaternion.identity);
		EngineHost.Run(4.9f);
		Assert.True(fallen != null);
		EngineHost.Run(0.2f);
		Assert.True(fallen == null);
		Assert.True(kept != null);
	}

	[Theory]
	[InlineData(512, "Tree0,Tree3")]
	[InlineData(2048, "Tree0,Tree2,Tree4")]
	[InlineData(4096, "")]
	public void G30_LowMemoryHidesTrees(int memory, string hidden)
	{
		// The memory size is set before LoadWorld so that the scene's tree pass sees it; 512 hides
		// Tree0 and Tree3, 2048 hides three trees and 4096 hides none.
		EngineHost.SystemMemorySize = memory;
		p = LoadWorld();
		var trees = GameObject.Find("Trees").GetComponentsInChildren<Transform>(true);
		Assert.Equal(hidden, string.Join(",", trees.Where(t => !t.gameObject.activeSelf).Select(t => t.name)));
	}

	[Fact]
	public void SmoothFollowStopsAtARockAndFadesTheAnimal()
	{
		p = LoadWorld();
		var cam = GameObject.Find("Main Camera").transform;
		var skin = p.GetComponentInChildren<Renderer>().material;
		EngineHost.Run(3);
		Assert.True(skin.color.a > 0.95f);
		// With a rock between them at (8, 0, 5), the camera stops on the near side of it and fades
		// the animal's skin below half alpha.
		p.transform.position = new Vector3(8, 0, 5);
		EngineHost.Run(3);
		Assert.True(cam.position.z > 1.5f, "camera behind the rock");
		Assert.True(skin.color.a < 0.5f);
	}

	[Fact]
	public void MapCameraOpensOverThePlayerWithinItsLimits()
	{
		p = LoadWorld();
		var map = GameObject.Find("MapCamera");
		p.transform.position = new Vector3(300, 0, -5);
		// Turning the map camera off and on runs its enable logic again, which centres it on the
		// player's z and clamps x from 300 to 170 at a height of 150.
		map.SetActive(false);
		map.SetActive(true);
		EngineHost.Step();
		Near(new Vector3(170, 150, -5), map.transform.position);
	}

	[Fact]
	public void FlightLevelsShapeSpeedAndTilt()
	{
		p = LoadWorld();
		Buy<FlyAbility>();
		A<FlightSpeedAbility>().level = A<FlightVectorAbility>().level = 5;
		A<FlightSpeedAbility>().UpdateLevel();
		A<FlightVectorAbility>().UpdateLevel();
		Press("Fly");
		A<FlyAbility>().Up(true);
		Axes(0, 1);
		EngineHost.Run(2);
		// At level 5 for both abilities, forward flight reaches 36, and the pitch settles at 305
		// degrees, which is -55.
		Assert.Equal(36, p.rb.velocity.z, 0);
		Assert.Equal(360 - 55, p.transform.eulerAngles.x, 0);
	}

	[Fact]
	public void LowSleepinessForcesSleepOnTheGroundNotInFlight()
	{
		p = LoadWorld();
		Buy<FlyAbility>();
		Press("Fly");
		// A low sleepiness in flight does not force sleep: rotation only stays frozen, and fly
		// speed halves from 3 to 1.5.
		A<Sleepinness>().Value = 3;
		EngineHost.Step(2);
		Assert.Equal(RigidbodyConstraints.FreezeRotation, p.rb.constraints);
		Assert.Equal(1.5f, A<FlyAbility>().flySpeed);
		Press("Land");
		// The flight's way up and back down, which the stand-in's physics does not move.
		p.transform.position = Vector3.up * 20;
		EngineHost.Step();
		p.transform.position = Vector3.zero;
		EngineHost.Step(2);
		Assert.Equal(RigidbodyConstraints.FreezeAll, p.rb.constraints);
		EngineHost.Run(8);
		// Eight seconds of sleep bring sleepiness up to 30 to 33, and fly speed returns to 3.
		Assert.InRange(A<Sleepinness>().Value, 30, 33);
		Assert.Equal(3, A<FlyAbility>().flySpeed);
		// Awake on the same ground: the next low sleepiness forces sleep again.
		A<Sleepinness>().Value = 3;
		EngineHost.Step(2);
		Assert.Equal(RigidbodyConstraints.FreezeAll, p.rb.constraints);
	}

	[Fact]
	public void StatBarEasesItsWidthAndPulsesBelowAQuarter()
	{
		p = LoadWorld();
		var bar = A<Health>().statBar;
		// Satiety at 0 stops health from regenerating, so health holds at 10.
		A<Satiety>().Value = 0;
		A<Health>().Value = 10;
		EngineHost.Step();
		// One frame after the change the bar is still between 100 and 199 wide; after two seconds
		// it has eased to 10% of 200, which is 20.
		Assert.InRange(bar.bar.rectTransform.sizeDelta.x, 100, 199);
		EngineHost.Run(2);
		Assert.Equal(20, bar.bar.rectTransform.sizeDelta.x, 0);
		float alpha = bar.fader.color.a;
		EngineHost.Run(0.5f);
		Assert.InRange(alpha, 0.5f, 1);
		// Below a quarter of the maximum the fader's alpha keeps changing; at 30 it is solid white
		// again.
		Assert.NotEqual(alpha, bar.fader.color.a);
		A<Health>().Value = 30;
		EngineHost.Step();
		Assert.Equal(Color.white, bar.fader.color);
	}

	[Theory]
	[InlineData(150, 100)]
	[InlineData(-5, 0)]
	[InlineData(40, 40)]
	public void StatValueIsClampedToItsRange(float set, float expected)
	{
		p = LoadWorld();
		// Values are clamped to 0 to 100, and the bar's fill is the value divided by 100.
		A<Health>().Value = set;
		Assert.Equal(expected, A<Health>().Value);
		Assert.Equal(expected / 100, A<Health>().statBar.fillAmount);
	}

	[Fact]
	public void StatMaximumFollowsMultiplierAndLevel()
	{
		p = LoadWorld();
		var health = A<Health>();
		health.Value = 80;
		health.MaxValueMultiplier = 1.5f;
		Assert.Equal(150, health.maxValue);
		// Raising the maximum to 150 keeps the same fraction: 80 of 100 becomes 120 of 150; level
		// 3 then makes the maximum 240.
		Assert.Equal(120, health.Value);
		health.level = 3;
		health.UpdateLevel();
		Assert.Equal(240, health.maxValue);
	}

	[Fact]
	public void LowEnduranceHalvesSpeedOnlyWhenCrossing()
	{
		p = LoadWorld();
		var endurance = A<Endurance>();
		endurance.Value = 0;
		// Going from 0 to 0.1 leaves movement at half speed; going from 5 to 50 restores full
		// speed.
		endurance.Value = 0.1f;
		Assert.Equal(0.5f, A<MoveAbility>().speedMultiplyer);
		endurance.Value = 5;
		endurance.Value = 50;
		Assert.Equal(1, A<MoveAbility>().speedMultiplyer);
	}

	[Fact]
	public void ActivatorsAndDeactivatorsCountOnceEach()
	{
		p = LoadWorld();
		var sleep = A<SleepAbility>();
		var den = GameObject.Find("Den");
		// The same den added twice is counted once, and the same holds for deactivators: one
		// removal of p reactivates, and one removal of the den deactivates.
		sleep.AddActivator(den);
		sleep.AddActivator(den);
		Assert.True(sleep.button.gameObject.activeSelf);
		sleep.AddDeactivator(p);
		sleep.AddDeactivator(p);
		Assert.False(sleep.active);
		Assert.False(sleep.button.gameObject.activeSelf);
		sleep.RemoveDeactivator(p);
		Assert.True(sleep.active);
		sleep.RemoveActivator(den);
		Assert.False(sleep.active);
	}

	[Fact]
	public void AbilityStateChangesOnlyWhenItFlips()
	{
		p = LoadWorld();
		Buy<FlyAbility>();
		A<FlyAbility>().Activate();
		p.rb.velocity = Vector3.zero;
		// A second Activate while already flying does not launch again, so the zeroed velocity
		// stays zero.
		A<FlyAbility>().Activate();
		Assert.Equal(Vector3.zero, p.rb.velocity);
	}

	[Fact]
	public void DestroyedActivatorIsDroppedAndDeactivates()
	{
		p = LoadWorld();
		var sleep = A<SleepAbility>();
		var marker = new GameObject("Marker");
		sleep.AddActivator(marker);
		Assert.True(sleep.active);
		Object.Destroy(marker);
		// A destroyed activator is dropped within two frames, which turns the ability and its
		// button off.
		EngineHost.Step(2);
		Assert.False(sleep.active);
		Assert.False(sleep.button.gameObject.activeSelf);
	}

	[Theory]
	[InlineData(typeof(JumpAbility), true)]
	[InlineData(typeof(FlyAbility), false)]
	public void ReenablingAnAbilityRestoresItsListState(System.Type type, bool active)
	{
		p = LoadWorld();
		// The jump ability was active, so it comes back active; the unbought fly ability stays
		// inactive and its object stays off.
		var ability = p.GetAbility(type);
		ability.gameObject.SetActive(false);
		Assert.False(ability.active);
		ability.gameObject.SetActive(true);
		Assert.Equal(active, ability.active);
		Assert.Equal(active, ability.gameObject.activeSelf);
	}

	[Theory]
	[InlineData(1, 0.3f)]
	[InlineData(-1, 0.6f)]
	public void PassiveDelayIsWaitedOnce(float delay, float drop)
	{
		p = LoadWorld();
		var satiety = A<Satiety>();
		satiety.Value = 50;
		// With a delay of 1, only one of the two seconds drains satiety (0.3); with -1 both do
		// (0.6); either way the delay ends at 0.
		satiety.delay = delay;
		EngineHost.Run(2);
		Assert.Equal(50 - drop, satiety.Value, 1);
		Assert.Equal(0, satiety.delay);
	}

	[Theory]
	[InlineData(0, 1, 4)]
	[InlineData(0, -1, -1.2f)]
	[InlineData(1, 1, 2.83f)]
	[InlineData(1, -1, -1.15f)]
	public void MoveScalesBackwardInputThenNormalises(float horizontal, float vertical, float speed)
	{
		p = LoadWorld();
		// Backward input is scaled by 0.3 and then the vector is normalised: (0, -1) gives -0.3 ×
		// 4 = -1.2; (1, 1) gives 4 × 0.707 = 2.83; (1, -0.3) normalised gives -0.287 × 4 = -1.15.
		Axes(horizontal, vertical);
		EngineHost.Step();
		Assert.Equal(speed, Vector3.Dot(p.rb.velocity, p.transform.forward), 1);
	}
}
