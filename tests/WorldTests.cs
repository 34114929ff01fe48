/*
 * Covers the world scene's wider systems: recruiting and keeping allies, making and feeding young,
 * spawning and dropping bots, mission tasks, the tutorial, HUD counters, timed ads, analytics
 * events and cloud balance sheets. Tests check saved state through PlayerPrefs and reload it with
 * Restart followed by LoadWorld. Helpers place ally prefabs next to the player P and find every
 * ChildAbility in the scene. Several tests drive time with Run and look only at counts or text, so
 * the exact second at which a timer fires matters.
 */
using System;
using System.IO;
using System.Linq;
using Analytics;
using LANRIDOR;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class WorldTests : GameTest
{
	static GameManager GM => GameManager.Instance;

	/// <summary>
	/// Clones the first ally prefab at the given offset from the player and returns the AllyAbility
	/// of its Animal.
	/// </summary>
	static AllyAbility Ally(Vector3 offset)
	{
		var go = Object.Instantiate(GamePrefabs.Instance.allys[0], P.transform.position + offset, Quaternion.identity);
		return go.GetComponent<Animal>().GetAbility<AllyAbility>();
	}

	static ChildAbility[] Young() => Object.FindObjectsOfType<ChildAbility>();

	[Fact]
	public void G17_AllyRecruitedSavedRespawnedAndLeavesWhenDead()
	{
		LoadWorld();
		var ally = Ally(new Vector3(1, 0, 0));
		EngineHost.Step(2);
		Press(A<GetAllysAbility>());
		EngineHost.Step(2);
		// Recruiting makes the ally follow the player and stores the group size under
		// "alliesCount".
		Assert.True(ally.isAlly);
		Assert.Same(P.transform, ally.GetAbility<PathFindAbility>().target);
		Assert.Equal(1, PlayerPrefs.GetInt("alliesCount"));

		Restart();
		LoadWorld();
		// After a restart, exactly one ally is respawned from the saved count; its death removes
		// it from the group and saves 0.
		var respawned = Assert.Single(A<GetAllysAbility>().allies);
		Assert.True(respawned.isAlly);
		respawned.GetAbility<Health>().ApplyDamage(1000, true);
		Assert.Empty(A<GetAllysAbility>().allies);
		Assert.Equal(0, PlayerPrefs.GetInt("alliesCount"));
	}

	[Fact]
	public void G18_GhostAllyOnlyWhileChild()
	{
		LoadWorld();
		// SingleOrDefault gives null once no ghost ally is left, and it throws if there are two.
		AllyAbility Ghost() => Object.FindObjectsOfType<AllyAbility>().SingleOrDefault(a => a.animal.name.StartsWith("GhostAlly"));
		Assert.True(Ghost().isAlly);
		A<AgeAbility>().SetCustom(1);
		// At age 1 the ghost ally is gone within 1.5 seconds.
		EngineHost.Run(1.5f);
		Assert.Null(Ghost());
	}

	[Fact]
	public void G19_YoungMadeAtDenAndFedGrows()
	{
		LoadWorld();
		var make = AdultAtDenWithFemale();
		Press(make);
		EngineHost.Run(8);
		// Eight seconds after the den press, exactly one young exists.
		Assert.Single(Young());
		// Five rounds of dropping a fruit ahead, then grabbing and releasing it, feed the young
		// until it grows.
		for (int i = 0; i < 5; i++)
		{
			Object.Instantiate(GamePrefabs.Instance.fruits[0], P.transform.position + P.transform.forward, Quaternion.identity);
			EngineHost.Step(2);
			Press(A<GrabAbility>());
			Press(A<GrabAbility>());
			EngineHost.Step();
		}
		EngineHost.Step();
		// Growing saves a count of 1 and a non-empty record for the first grown young.
		Assert.Equal(1, PlayerPrefs.GetInt("grownChildsCount"));
		Assert.NotEqual("", PlayerPrefs.GetString("grownChild_0"));
		var grown = Assert.Single(Object.FindObjectsOfType<Bot>(), b => b.name.StartsWith("Young") && b.GetAbility<Health>().Value > 0);
		// The grown young is the living bot whose name starts with "Young"; it is scaled to 1.5
		// and peaceful.
		Assert.Equal(1.5f, grown.transform.localScale.x);
		Assert.True(grown.GetAbility<PeacefulAbility>().active);
		// Recruited, the grown young stays in the group when the den is pressed with no female left.
		grown.transform.position = P.transform.position + Vector3.right * 20;
		EngineHost.Step();
		grown.transform.position = P.transform.position + Vector3.right;
		EngineHost.Step(2);
		Press(A<GetAllysAbility>());
		Press(make);
		Assert.Contains(grown.GetAbility<AllyAbility>(), A<GetAllysAbility>().allies);
	}

	[Fact]
	public void G22_BotsFoodAndAlliesSpawnedFarBotsDropped()
	{
		LoadWorld();
		EngineHost.Run(2);
		var bots = BotManager.Instance;
		// After two seconds, 12 bots and 16 food items exist, each between 100 and 150 units from
		// the origin.
		Assert.Equal(12, bots.bots.Count);
		Assert.Equal(16, bots.food.Count);
		Assert.All(bots.bots.Select(b => b.transform.position.magnitude).Concat(bots.food.Select(f => f.transform.position.magnitude)),
			d => Assert.InRange(d, 100, 150));
		var allies = Object.FindObjectsOfType<FemaleAbility>();
		Assert.Equal(2, allies.Length);
		// Both females stand within 3 units of an ally spawn point, and their map marks are
		// yellow.
		Assert.All(allies, f => Assert.InRange(bots.allysPoints.Min(p => (p.position - f.animal.transform.position).magnitude), 0, 3));
		Assert.All(allies, f => Assert.Equal(Color.yellow, f.animal.mapMark.GetComponentInChildren<Renderer>().material.color));
		var bot = bots.bots[0];
		var target = bot.GetAbility<PathFindAbility>().target;
		Assert.Contains(target, bots.wayPoints);
		Assert.True(Vector3.Dot(bot.rb.velocity, target.position - bot.transform.position) > 0);
		// Putting the player 60 units from the origin on the bot's far side puts it 160 to 210
		// units from the bot, and the bot is removed within three frames.
		P.transform.position = -bot.transform.position.normalized * 60;
		EngineHost.Step(3);
		Assert.True(bot == null);
		// A wolf that reached the player facing away turns and bites.
		Object.Instantiate(GamePrefabs.Instance.bots[2], P.transform.position + Vector3.forward * 1.5f, Quaternion.identity);
		EngineHost.Run(2.5f);
		Assert.True(A<Health>().Value < 90);
	}

	[Fact]
	public void G23_MealsCompleteTaskPay50AndStartNext()
	{
		LoadWorld();
		var mission = MissionManager.Instance;
		// Each meal takes one fruit and 12 seconds; completion pays 25 a meal plus 50 for the task
		// and moves on to the kill task.
		int needed = Mission.Instance.CurrentTask.neededProgress;
		Assert.Equal("0/" + needed, mission.progressText.text);
		for (int i = 0; i < needed; i++)
		{
			Object.Instantiate(GamePrefabs.Instance.fruits[0], P.transform.position + P.transform.forward, Quaternion.identity);
			EngineHost.Step(2);
			Press(A<EatAbility>());
			EngineHost.Run(12);
		}
		Assert.Equal(25 * needed + 50, GM.Money);
		Assert.Equal(TaskType.KillPeacefulAnimal, Mission.Instance.CurrentTask.type);
		Assert.StartsWith("Kill ", mission.taskNameText.text);
		Assert.StartsWith("0/", mission.progressText.text);
	}

	[Fact]
	public void G24_TutorialStagesThenHandsBack()
	{
		// Scene 1 opens the tutorial with time paused.
		EngineHost.LoadScene(1);
		EngineHost.Step();
		var tutorial = Tutorial.Instance;
		tutorial.panels = new GameObject[0]; // the old panel list no longer counts the stages
		Assert.Equal(0, Time.timeScale);
		Assert.Equal("Move with the joystick", tutorial.HelpText.text);
		var next = tutorial.PanelSources.transform.Find("Next").GetComponent<Button>();
		// One Next press moves to the second stage, and three presses end the tutorial, restoring
		// time and the Play state.
		next.onClick.Invoke();
		Assert.Equal("Eat and sleep to stay alive", tutorial.HelpText.text);
		next.onClick.Invoke();
		next.onClick.Invoke();
		Assert.False(tutorial.gameObject.activeSelf);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(GameManager.GameState.Play, GM.state);
		Assert.Equal(TutorialState.End, tutorial.State);
	}

	[Fact]
	public void G25_HudCountersInfoProgressAndFade()
	{
		LoadWorld();
		var ui = UIController.Instance;
		// Money starts at 0 here, so adding 75 makes every money counter read "75".
		GM.AddMoney(75);
		Assert.All(ui.moneyCounters, t => Assert.Equal("75", t.text));
		GM.ShowInfo("Hello");
		Assert.True(GM.infoText.gameObject.activeSelf);
		Assert.Equal("Hello", GM.infoText.text);
		ui.ShowProgressBar(null, 0, 1, 1, false);
		// Half a second into the bar's one-second run, its fill is about 0.5.
		EngineHost.Run(0.5f);
		Assert.True(ui.progressBar.gameObject.activeSelf);
		Assert.InRange(ui.progressBar.fillAmount, 0.4f, 0.6f);
		ui.FadeTo(Color.black, 1);
		// After 2.1 seconds the info text and the progress bar are hidden and the fade has reached
		// black.
		EngineHost.Run(2.1f);
		Assert.False(GM.infoText.gameObject.activeSelf);
		Assert.False(ui.progressBar.gameObject.activeSelf);
		Assert.Equal(Color.black, ui.fadeScreen.color);
	}

	[Fact]
	public void G26_AdShownEveryPeriod()
	{
		LoadWorld();
		// The ad is due at 30 seconds: none has been shown at 29, and one has been shown at 31.
		EngineHost.Run(29);
		Assert.Equal(0, GBNHZshow.Instance.ShowCount("missiontrigger1"));
		EngineHost.Run(2);
		Assert.Equal(1, GBNHZshow.Instance.ShowCount("missiontrigger1"));
	}

	[Fact]
	public void G27_PausePanelEventsLoggedByOneLastingAnalyticsObject()
	{
		LoadWorld();
		void PressInPanel(string button) => GameObject.Find(button).GetComponent<Button>().onClick.Invoke();
		PressInPanel("Pause");
		PressInPanel("MoreGames");
		PressInPanel("Review");
		Assert.True(Flurry.SessionStarted);
		// Reloading the menu and then the world keeps a single LANRIDORFlurry, and its event list
		// holds both visits in order.
		LoadMenu();
		LoadWorld();
		PressInPanel("Pause");
		PressInPanel("MoreGames");
		Assert.Single(Object.FindObjectsOfType<LANRIDORFlurry>());
		Assert.Equal(new[] { "Tap More Games PW", "Tap Review App PW", "Init Flurry for game ", "Tap More Games PW" }, Flurry.Events.Select(e => e.name));
	}

	[Fact]
	public void G28_CloudSheetsGiveStatsAndPrices()
	{
		// The sheets are written under the test's prefs folder, and the variable points the cloud
		// loader at them.
		string dir = Path.Combine(prefsFolder, "cloud");
		Directory.CreateDirectory(Path.Combine(dir, "balance"));
		File.WriteAllText(Path.Combine(dir, "balance", "RabbitAbilities.csv"), "name,baseLevel,perLevelBonus\nHealth,250,10\n");
		File.WriteAllText(Path.Combine(dir, "balance", "Abilities.csv"), "name,prices\nBite,50 60 70\n");
		Environment.SetEnvironmentVariable(LANRIDORCloud.FolderVariable, dir);
		try
		{
			EngineHost.LoadScene(0);
			GameObject.Find("Abilities").GetComponent<AbilitiesShop>().useCloudData = true;
			EngineHost.Step();
			var row = GameObject.Find("Abilities").GetComponentInChildren<UpgradableAbility>(true);
			Assert.Equal("Bite", row.nameText.text);
			// The shop row reads its name and the space-separated prices from Abilities.csv.
			Assert.Equal(new[] { 50, 60, 70 }, row.levelsPrices);

			LoadWorld();
			GamePrefabs.Instance.bots[0].useCloudData = true;
			var health = Object.Instantiate(GamePrefabs.Instance.bots[0]).GetAbility<Health>();
			// A cloned rabbit takes base 250 and a per-level bonus of 10 from RabbitAbilities.csv.
			Assert.Equal(250, health.baseStats);
			Assert.Equal(10, health.perLevelBonus);
		}
		finally
		{
			// Clearing the variable in finally keeps later tests from reading these sheets even
			// when an assert fails.
			Environment.SetEnvironmentVariable(LANRIDORCloud.FolderVariable, null);
		}
	}

	[Theory]
	[InlineData(TaskType.Eat, 4, new[] { 1, 2, 3 })]
	[InlineData(TaskType.KillBoss, 5, new[] { 1 })]
	[InlineData(TaskType.FindFemale, 5, new[] { 0 })]
	public void Task_NeededProgressFromDifficulty(TaskType type, int difficulty, int[] expected)
	{
		// Sixty random draws collect every value seen: Eat at difficulty 4 gives 1 to 3, KillBoss
		// at 5 always gives 1, and FindFemale always gives 0.
		var seen = Enumerable.Range(0, 60).Select(i => new Task(type, difficulty).neededProgress).Distinct().OrderBy(n => n);
		Assert.Equal(expected, seen);
	}

	[Fact]
	public void Task_ProgressOwnTypeCompletionPaysAndStartsNextNoneAfterLast()
	{
		LoadWorld();
		var mission = Mission.Instance;
		mission.tasks = new[] { new Task(TaskType.FindFemale, 1), new Task(TaskType.KillBoss, 1) }.ToList();
		mission.tasks[0].name = "Find";
		mission.StartMission();
		int money = GM.Money;
		Assert.Equal("0/1", MissionManager.Instance.progressText.text);
		// Progress of a type other than the current task's is ignored, and nothing is paid.
		Mission.Progress(TaskType.KillBoss);
		Assert.Equal(TaskType.FindFemale, mission.CurrentTask.type);
		Assert.Equal(money, GM.Money);
		// Completing the first task pays 50 and shows the second task's name.
		Mission.Progress(TaskType.FindFemale);
		Assert.Equal(money + 50, GM.Money);
		Assert.Equal("Kill Boss", MissionManager.Instance.taskNameText.text);
		// After the last task there is no current task and the name text is empty; a further
		// KillBoss progress still brings money to 100 above the start.
		Mission.Progress(TaskType.KillBoss);
		Assert.Null(mission.CurrentTask);
		Assert.Equal("", MissionManager.Instance.taskNameText.text);
		Mission.Progress(TaskType.KillBoss);
		Assert.Equal(money + 100, GM.Money);
	}

	[Fact]
	public void MakeChild_UnfedYoungAllDieAndMissionResets()
	{
		LoadWorld();
		var make = AdultAtDenWithFemale();
		Press(make);
		EngineHost.Run(8);
		Mission.Instance.NextTask();
		var mother = Young()[0].parentFemale;
		// The young is never fed, so after 91 seconds it and its mother are gone and the mission
		// is back on its Eat task.
		EngineHost.Run(91);
		Assert.Empty(Young());
		Assert.True(mother == null);
		Assert.Equal(TaskType.Eat, Mission.Instance.CurrentTask.type);
	}

	[Fact]
	public void GetAllys_GroupCappedByLevel()
	{
		LoadWorld();
		var get = A<GetAllysAbility>();
		for (int i = 0; i < 2; i++)
			Ally(new Vector3(i - 0.5f, 0, 1));
		EngineHost.Step(2);
		for (int i = 0; i < 2; i++)
			Press(get);
		// At the starting level the group holds a single ally: the second press adds no one and
		// shows the upgrade hint.
		Assert.Single(get.allies);
		Assert.Equal(1, PlayerPrefs.GetInt("alliesCount"));
		Assert.Equal("Upgrade your group ability in shop to get more animals!", GM.infoText.text);
	}

	[Fact]
	public void Ally_AttacksAnAggressorComingNear()
	{
		LoadWorld();
		var ally = Ally(new Vector3(1, 0, 0));
		EngineHost.Step(2);
		Press(A<GetAllysAbility>());
		// The wolf starts its chase outside the ally's trigger, then comes near.
		var wolf = Object.Instantiate(GamePrefabs.Instance.bots[2], ally.transform.position + new Vector3(0, 0, 3.7f), Quaternion.identity);
		EngineHost.Step(2);
		Assert.True(wolf.GetAbility<AgressiveAbility>().activated);
		// The wolf, already chasing, is moved to 1.4 units from the ally, which kills it within a
		// second.
		wolf.transform.position = ally.transform.position + new Vector3(0, 0, 1.4f);
		EngineHost.Run(1);
		Assert.Equal(0, wolf.GetAbility<Health>().Value);
	}

	[Fact]
	public void Agressive_AttacksAnotherSideOnlyThenWandersAgain()
	{
		LoadWorld();
		var wolf = Object.Instantiate(GamePrefabs.Instance.bots[2], new Vector3(30, 0, 30), Quaternion.identity);
		var packmate = Object.Instantiate(GamePrefabs.Instance.bots[2], new Vector3(31, 0, 31), Quaternion.identity);
		var rabbit = Object.Instantiate(GamePrefabs.Instance.bots[0], new Vector3(30, 0, 31.4f), Quaternion.identity);
		// The rabbit is 1.4 units from the wolf, so within half a second the wolf targets it and
		// stops being peaceful.
		EngineHost.Run(0.5f);
		Assert.Same(rabbit.transform, wolf.GetAbility<PathFindAbility>().target);
		Assert.False(wolf.GetAbility<PeacefulAbility>().active);
		EngineHost.Run(3);
		Assert.Equal(0, rabbit.GetAbility<Health>().Value);
		// The packmate, another wolf, is never hurt; once the rabbit is dead the wolf returns to a
		// waypoint.
		Assert.Equal(packmate.GetAbility<Health>().maxValue, packmate.GetAbility<Health>().Value);
		Assert.Contains(wolf.GetAbility<PathFindAbility>().target, BotManager.Instance.wayPoints);
	}

	[Fact]
	public void Ads_NoneWithin10sOfDamage()
	{
		LoadWorld();
		EngineHost.Run(25);
		// Damage at 25 seconds holds back the ad due at 30 until 10 seconds have passed, so it is
		// shown between 34 and 36 seconds.
		A<Health>().ApplyDamage(1, false);
		EngineHost.Run(9);
		Assert.Equal(0, GBNHZshow.Instance.ShowCount("missiontrigger1"));
		EngineHost.Run(2);
		Assert.Equal(1, GBNHZshow.Instance.ShowCount("missiontrigger1"));
	}
}
