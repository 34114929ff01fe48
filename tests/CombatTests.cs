// Fighting, eating, carrying, hunting, death and ages in the world scene (jobs G3-G8, G13, G16, G21, G29).
using System.Linq;
using LANRIDOR;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test loads the world scene, clones bots or fruits from GamePrefabs near the player P, steps
/// or runs the engine host, presses abilities and then checks health, endurance, money, tags,
/// mission text and UI state. The static helpers all read the shared player, so they only work
/// after LoadWorld. After spawning, every test steps the engine before it presses anything. Numbers
/// are worked from a rabbit that starts at 50 health and a player that starts at 100 endurance.
/// </summary>
public class CombatTests : GameTest
{
	// Bots: 0 Rabbit, 1 Deer (neutral); 2 Wolf, 3 Bear (boss). Fruits: 0 Apple, 2 Flower.
	static Bot Bot(int kind, Vector3 pos) => Object.Instantiate(GamePrefabs.Instance.bots[kind], pos, Quaternion.identity);
	static Food Fruit(int kind, Vector3 pos) => Object.Instantiate(GamePrefabs.Instance.fruits[kind], pos, Quaternion.identity);
	/// <summary>
	/// Returns a point this many units ahead of the player along its facing; for example, with the
	/// player at the origin facing +z, the default gives (0, 0, 1.2).
	/// </summary>
	static Vector3 Front(float distance = 1.2f) => P.transform.position + P.transform.forward * distance;
	static Health Hp(Animal animal) => animal.GetAbility<Health>();
	static int Money => GameManager.Instance.Money;
	/// <summary>
	/// Compares exact types rather than using "is", so a subclass of the super attack (the poison
	/// attack extends it) is never picked; the true flag also searches inactive children.
	/// </summary>
	static SuperAttackAbility Super => P.GetComponentsInChildren<SuperAttackAbility>(true).First(a => a.GetType() == typeof(SuperAttackAbility));

	[Fact]
	public void G3_AttackKillsPaysAdvancesMissionAndLeavesFood()
	{
		LoadWorld();
		Mission.Instance.NextTask(); // on to the second task: kill peaceful animals
		var rabbit = Bot(0, Front());
		EngineHost.Step(2);
		var attack = A<AttackAbility>();
		Press(attack);
		// A plain hit takes 10 of the rabbit's 50 and costs 5 endurance (100 to 95); the enemy bar
		// shows 40/50 = 0.8.
		Assert.Equal(40, Hp(rabbit).Value);
		Assert.Equal(95, A<Endurance>().Value);
		Assert.True(attack.enemyHealthBar.gameObject.activeSelf);
		Assert.Equal(0.8f, attack.enemyHealthBar.fillAmount, 3);
		// Four more hits of 10, with a frame stepped before each, take the remaining 40 down to 0.
		for (int i = 0; i < 4; i++)
		{
			EngineHost.Step();
			Press(attack);
		}
		Assert.Equal(0, Hp(rabbit).Value);
		// A rabbit kill pays 25 and counts as one of the two kills the task needs.
		Assert.Equal(25, Money);
		Assert.Equal("1/2", MissionManager.Instance.progressText.text);
		// The dead rabbit is retagged and picked up at once as the eat ability's food.
		Assert.Equal("food", rabbit.tag);
		Assert.Same(rabbit.GetComponent<Food>(), A<EatAbility>().food);
		// The enemy bar hides again only after about three seconds without a hit.
		EngineHost.Run(3.1f);
		Assert.False(attack.enemyHealthBar.gameObject.activeSelf);
	}

	/// <summary>
	/// Health set to 1 makes the first press a kill, so the second press hits a corpse; money must
	/// equal a single reward: 25 for a rabbit, 50 for a wolf, 100 for a bear.
	/// </summary>
	[Theory]
	[InlineData(0, 25)]
	[InlineData(2, 50)]
	[InlineData(3, 100)]
	public void KillPaysByKindAndACorpsePaysNothing(int kind, int coins)
	{
		LoadWorld();
		var victim = Bot(kind, Front());
		EngineHost.Step(2);
		Hp(victim).Value = 1;
		Press(A<AttackAbility>());
		Press(A<AttackAbility>()); // on the corpse
		Assert.Equal(coins, Money);
	}

	[Fact]
	public void WithTooLittleEnduranceTheSuperAttackIsRefusedButAPlainAttackLands()
	{
		LoadWorld();
		var rabbit = Bot(0, Front());
		EngineHost.Step(2);
		// The super attack costs 25 endurance (see the next test), so 20 is not enough: the rabbit
		// stays at 50 and the button stays usable because no cooldown started.
		A<Endurance>().Value = 20;
		Press(Super);
		EngineHost.Step();
		Assert.Equal(50, Hp(rabbit).Value);
		Assert.True(Super.button.interactable);
		// A plain hit costs 5 but still lands with only 3, and endurance floors at 0 rather than
		// going to -2.
		A<Endurance>().Value = 3;
		Press(A<AttackAbility>());
		Assert.Equal(40, Hp(rabbit).Value);
		Assert.Equal(0, A<Endurance>().Value);
	}

	[Theory]
	[InlineData(1, 70)]
	[InlineData(2, 100)]
	public void PlayerInAGhostAgeTakesNoDamage(int age, float health)
	{
		LoadWorld();
		A<AgeAbility>().SetCustom(age);
		// In ages 1 and 2, ApplyDamage reports no hit and health keeps the value SetCustom left
		// (70 or 100), yet wasAttacked is still set.
		Assert.False(A<Health>().ApplyDamage(30, true));
		Assert.Equal(health, A<Health>().Value);
		Assert.True(A<Health>().wasAttacked);
	}

	[Fact]
	public void G4_SuperAttackHitsAllAroundPlaysItsParticleAndCoolsDown()
	{
		LoadWorld();
		// Both bots stand beside the player, not in front, so only an attack all around reaches
		// them.
		var rabbit = Bot(0, new Vector3(1.5f, 0, 0));
		var wolf = Bot(2, new Vector3(-1.5f, 0, 0));
		EngineHost.Step(2);
		var particle = P.GetComponentInChildren<PlayerParticlesController>().SuperAttackParticle;
		Assert.False(particle.isPlaying);
		Press(Super);
		// One super attack leaves the rabbit at 25 and the wolf at 50, and costs 25 endurance.
		Assert.Equal(25, Hp(rabbit).Value);
		Assert.Equal(50, Hp(wolf).Value);
		Assert.Equal(75, A<Endurance>().Value);
		Assert.True(particle.isPlaying);
		EngineHost.Step();
		// The cooldown disables the button from the next frame, and it is usable again within ten
		// seconds.
		Assert.False(Super.button.interactable);
		EngineHost.Run(10);
		Assert.True(Super.button.interactable);
	}

	[Fact]
	public void G5_PoisonHitsOnceThenFiveTimesASecondApart()
	{
		LoadWorld();
		var wolf = Bot(2, Front());
		EngineHost.Step(2);
		var hp = Hp(wolf);
		// A thousand health keeps the wolf alive through every tick, so each drop can be counted.
		hp.maxValue = 1000;
		hp.Value = 1000;
		Buy<PoisonAttackAbility>();
		var poison = A<PoisonAttackAbility>();
		Press(poison);
		// The super attack it extends hits as well.
		Assert.Equal(950, hp.Value);
		Assert.True(poison.PoisonParticle.isPlaying);
		EngineHost.Run(1.01f);
		// 950 - 25 = 925 after the first poison tick, a second after the press.
		Assert.Equal(925, hp.Value);
		EngineHost.Run(4);
		// Four more ticks make five in all: 1000 - 50 - 5 × 25 = 825, and two further seconds add
		// none.
		Assert.Equal(825, hp.Value);
		EngineHost.Run(2);
		Assert.Equal(825, hp.Value);
	}

	[Fact]
	public void G6_EatingRestoresPaysAdvancesTheTaskAndRemovesTheFood()
	{
		LoadWorld();
		var food = BotManager.Instance.food.First(f => !f.isSpecial);
		food.transform.position = Front(1);
		// Lowered stats leave room to see the meal restore them.
		A<Satiety>().Value = 20;
		A<Health>().Value = 50;
		EngineHost.Step(2);
		var eat = A<EatAbility>();
		Assert.True(eat.button.gameObject.activeSelf);
		Press(eat);
		EngineHost.Run(5);
		// Five seconds in, about half the food is eaten, so a whole meal takes about ten seconds;
		// satiety and health rise in step with that progress.
		Assert.InRange(food.progress, 0.45f, 0.55f);
		Assert.True(UIController.Instance.progressBar.gameObject.activeSelf);
		Assert.Equal(food.progress, UIController.Instance.progressBar.fillAmount, 3);
		Assert.True(A<Satiety>().Value > 20 + food.satietyRestore * 0.4f);
		Assert.True(A<Health>().Value > 50 + food.healthRestore * 0.45f);
		EngineHost.Run(6);
		// The == test is true for a destroyed object as well as for null, so it shows the finished
		// food was destroyed and dropped from BotManager's list.
		Assert.True(food == null);
		Assert.DoesNotContain(food, BotManager.Instance.food);
		Assert.Equal(25, Money);
		Assert.Equal("1/2", MissionManager.Instance.progressText.text);
		Assert.False(eat.active);
	}

	[Fact]
	public void FoodEatNeverEatsMoreThanIsLeft()
	{
		LoadWorld();
		var apple = Fruit(0, Front(1));
		EngineHost.Step(2);
		// Asking for 50 when only 0.2 is left returns 0.2, and a further call returns 0; finishing
		// pays 25 only once.
		apple.progress = 0.8f;
		Assert.Equal(0.2f, apple.Eat(A<EatAbility>(), 50), 4);
		Assert.Equal(0, apple.Eat(A<EatAbility>(), 50));
		Assert.Equal(25, Money);
	}

	[Fact]
	public void EatSwitchesToTheNextFoodWhenTheCurrentLeaves()
	{
		LoadWorld();
		var apples = new[] { Fruit(0, Front(0.9f)), Fruit(0, Front(1.1f)) };
		EngineHost.Step(2);
		var eat = A<EatAbility>();
		var current = eat.food;
		Assert.Contains(current, apples);
		// Moving the current apple 50 units away makes the ability switch to the other apple and
		// stay active.
		current.transform.position = new Vector3(50, 0, 50);
		EngineHost.Step(2);
		Assert.Same(apples.Single(a => a != current), eat.food);
		Assert.True(eat.active);
	}

	[Fact]
	public void G7_FlowersPickAWeightedLookWithItsFoodValuesAndAMapMark()
	{
		LoadWorld();
		// Each flower adds one child under the "Food" map-mark object, so 100 flowers raise the
		// count by exactly 100.
		var marks = GameObject.Find("Food").transform;
		int before = marks.childCount;
		var picks = new int[3];
		for (int i = 0; i < 100; i++)
		{
			var flower = Fruit(2, new Vector3(i, 0, 30));
			var look = flower.GetComponent<CustomizeFlowerAbility>();
			var picked = look.materials[look.selected];
			// The chosen entry sets both the flower's material and its health and satiety restore
			// values.
			Assert.Same(picked.material, flower.GetComponent<Renderer>().sharedMaterial);
			Assert.Equal((picked.health, picked.satiety), (flower.healthRestore, flower.satietyRestore));
			picks[look.selected]++;
		}
		// Ranges 0.1, 0.5 and 0.9: a draw below 0.5 keeps the first, so about 50, 40 and 10 of 100.
		Assert.InRange(picks[0], 35, 65);
		Assert.InRange(picks[1], 25, 55);
		Assert.InRange(picks[2], 2, 20);
		Assert.Equal(before + 100, marks.childCount);
	}

	[Fact]
	public void G8_GrabCarriesFoodBlocksAttackAndFeedsAYoungOnRelease()
	{
		LoadWorld();
		// AdultAtDenWithFemale gives the button that starts a young; after 18 seconds its timer
		// bar is between 0.8 and 0.9 full.
		Press(AdultAtDenWithFemale());
		EngineHost.Run(18);
		var timer = A<MakeChildAbility>().childsTimerBar;
		Assert.InRange(timer.fillAmount, 0.8f, 0.9f);
		var apple = Fruit(0, Front(1));
		EngineHost.Step(2);
		var grab = A<GrabAbility>();
		Press(grab);
		// Grabbing parents the apple to the mouth at the mouth's position, and attack is off while
		// the apple is carried.
		Assert.Same(grab.mouth, apple.transform.parent);
		Assert.Equal(grab.mouth.position, apple.transform.position);
		EngineHost.Step();
		Assert.False(A<AttackAbility>().active);
		Press(grab);
		Assert.Null(grab.foodInMouth);
		Assert.Null(apple.transform.parent);
		// Releasing next to a hungry young feeds it: the apple is unparented and parked at y =
		// -9999, and the timer bar refills to over 0.99.
		Assert.Equal(-9999, apple.transform.position.y);
		EngineHost.Step();
		Assert.True(timer.fillAmount > 0.99f);
		Assert.True(A<AttackAbility>().active);
	}

	[Fact]
	public void GrabCarriesAndReleasesForAnAnimalThatMakesNoYoung()
	{
		// The kit is set before LoadWorld, so the player is built without MakeChildAbility and the
		// release path must work without a young.
		Scenes.PlayerKit = Factory.PlayerKit.Where(k => k != typeof(MakeChildAbility)).ToArray();
		LoadWorld();
		var apple = Fruit(0, Front(1));
		EngineHost.Step(2);
		Press(A<GrabAbility>());
		EngineHost.Step();
		Assert.Same(A<GrabAbility>().mouth, apple.transform.parent);
		Press(A<GrabAbility>());
		EngineHost.Step();
		Assert.Null(apple.transform.parent);
	}

	[Fact]
	public void G13_HuntLeapsOntoANearRabbitKillsPaysCarriesAndPutsItDown()
	{
		LoadWorld();
		// The rabbit 3 units away is the prey; the other, 5 units away on the opposite side, must
		// be left alone.
		var rabbit = Bot(0, new Vector3(3, 0, 0));
		var far = Bot(0, new Vector3(-5, 0, 0));
		var hunt = A<HuntAbility>();
		// A little over a second passes before the hunt button is offered.
		EngineHost.Run(1.1f);
		Assert.True(hunt.button.gameObject.activeSelf);
		Press(hunt);
		// A hunt costs 25 endurance, and within a second it kills the near rabbit, pays 25 and
		// leaves the body in the mouth with attack blocked.
		Assert.Equal(75, A<Endurance>().Value);
		EngineHost.Run(1);
		Assert.Equal(0, Hp(rabbit).Value);
		Assert.Equal(50, Hp(far).Value);
		Assert.Equal(25, Money);
		var grab = A<GrabAbility>();
		Assert.Same(rabbit.gameObject, grab.foodInMouth.gameObject);
		Assert.Same(grab.mouth, rabbit.transform.parent);
		Assert.True(grab.button.gameObject.activeSelf);
		Assert.False(A<AttackAbility>().active);
		Press(grab);
		EngineHost.Step();
		Assert.Null(rabbit.transform.parent);
		Assert.True(A<AttackAbility>().active);
		// Once the far rabbit is moved to 3 units, the hunt is offered again.
		far.transform.position = P.transform.position + new Vector3(-3, 0, 0);
		EngineHost.Run(1.1f);
		Assert.True(hunt.button.gameObject.activeSelf);
	}

	[Theory]
	[InlineData(0, true)]
	[InlineData(2, false)]
	public void HuntOffersNoDeadOrEnemyPrey(int kind, bool dead)
	{
		LoadWorld();
		var bot = Bot(kind, new Vector3(3, 0, 0));
		EngineHost.Step();
		if (dead)
			Hp(bot).ApplyDamage(1000, true);
		EngineHost.Run(1.1f);
		Assert.False(A<HuntAbility>().button.gameObject.activeSelf);
	}

	[Fact]
	public void G16_DeathShowsTheLosePanelAndAWatchedVideoResurrects()
	{
		LoadWorld();
		// Lethal damage switches the game to Lose: the lose panel shows a dead-pose image and
		// movement is off.
		A<Health>().ApplyDamage(1000, true);
		EngineHost.Step();
		var panel = GameManager.Instance.losePanel;
		Assert.Equal(GameManager.GameState.Lose, GameManager.Instance.state);
		Assert.True(panel.activeSelf);
		Assert.False(A<MoveAbility>().active);
		var dead = panel.GetComponent<OpenLosePanel>().DeadAnimalImage;
		Assert.NotNull(dead.skinImage.texture);
		Assert.True(dead.mannequin.animator.GetBool("dead"));
		var resume = GameObject.Find("Continue");
		Assert.NotNull(resume.GetComponent<CheckContinueButton>());
		// Invoking Continue with the scene's reward type restores full health, hides the panel and
		// resumes Play.
		resume.GetComponent<Button>().onClick.Invoke();
		EngineHost.Step();
		Assert.Equal(A<Health>().maxValue, A<Health>().Value);
		Assert.False(panel.activeSelf);
		Assert.True(A<MoveAbility>().active);
		Assert.Equal(GameManager.GameState.Play, GameManager.Instance.state);
	}

	[Fact]
	public void ContinueResurrectsOnlyForRewardType1()
	{
		LoadWorld();
		A<Health>().ApplyDamage(1000, true);
		EngineHost.Step();
		var resume = GameObject.Find("Continue");
		// With reward type 2 the same click neither heals nor closes the panel.
		resume.GetComponent<GBNHZbtnReward>().rewardType = 2;
		resume.GetComponent<Button>().onClick.Invoke();
		EngineHost.Step();
		Assert.Equal(0, A<Health>().Value);
		Assert.True(GameManager.Instance.losePanel.activeSelf);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void G21_ANeutralDyingInOrEnteringThePredatorsTriggerBecomesFood(bool diesInFront)
	{
		LoadWorld();
		// Setting playerCanMoveAnimals lets grab turn on for the dead rabbit in front, which the
		// last assert relies on.
		A<PredatorAbility>().playerCanMoveAnimals = true;
		var rabbit = Bot(0, diesInFront ? Front() : new Vector3(0, 0, 50));
		EngineHost.Step(2);
		Hp(rabbit).ApplyDamage(1000, true);
		// In both cases the body is moved in front after death, so the only difference is whether
		// it died inside the trigger.
		rabbit.transform.position = Front();
		EngineHost.Step(2);
		var eat = A<EatAbility>();
		Assert.Equal("food", rabbit.tag);
		Assert.Same(rabbit.GetComponent<Food>(), eat.food);
		Assert.True(eat.button.gameObject.activeSelf);
		Assert.Equal(diesInFront, A<GrabAbility>().active);
		Press(eat);
		// Eleven seconds finish the meal: the body is destroyed and 25 is paid.
		EngineHost.Run(11);
		Assert.True(rabbit == null);
		Assert.Equal(25, Money);
	}

	[Fact]
	public void AnUneatableNeutralDyingInFrontStaysAnAnimal()
	{
		LoadWorld();
		var rabbit = Bot(0, Front());
		EngineHost.Step(2);
		// Marked uneatable before the kill, the rabbit keeps its "Animal" tag and is never offered
		// as food.
		Hp(rabbit).isUneatable = true;
		Hp(rabbit).ApplyDamage(1000, true);
		EngineHost.Step(2);
		Assert.Equal("Animal", rabbit.tag);
		Assert.Null(A<EatAbility>().food);
	}

	[Fact]
	public void G29_AgeSetsTheScaleAndRaisesItsEffects()
	{
		LoadWorld();
		var particle = P.GetComponentInChildren<PlayerParticlesController>().AgeParticle;
		// Age 1 keeps unit scale; age 0 scales the body, the particle's start size and the
		// particle's shape radius all to 0.7.
		A<AgeAbility>().SetCustom(1);
		Assert.Equal(Vector3.one, P.transform.localScale);
		Assert.True(particle.isPlaying);
		A<AgeAbility>().SetCustom(0);
		Assert.Equal(0.7f, P.transform.localScale.x, 4);
		Assert.Equal(0.7f, particle.main.startSize.constant, 4);
		Assert.Equal(0.7f, particle.shape.radius, 4);
	}

	[Theory]
	[InlineData(0, "Animal")]
	[InlineData(1, "food")]
	public void AKilledDeerIsFoodOnlyWhenItFitsTheAge(int age, string tag)
	{
		LoadWorld();
		// At age 0 a killed deer stays an "Animal"; at age 1 it becomes food.
		A<AgeAbility>().SetCustom(age);
		var deer = Bot(1, Front());
		EngineHost.Step(2);
		Hp(deer).Value = 1;
		Press(A<AttackAbility>());
		Assert.Equal(tag, deer.tag);
	}
}
