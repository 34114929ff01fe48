// The game's two scenes, built in code as Unity would load them from scene files: 0 the menu, 1 the world.
using System.Linq;
using LANRIDOR;
using UnityEngine;
using UnityEngine.UI;
using static Factory;

/// <summary>
/// Builds both scenes in code; EngineHost calls the builders by scene index.
/// </summary>
public static class Scenes
{
	/// <summary>The player's abilities in the scenes built next (e.g. Factory.ClimberKit).</summary>
	public static System.Type[] PlayerKit = Factory.PlayerKit;
	/// <summary>The world's HUD as last built: the player's buttons by name (ability type name, "Fly", "Land", "Up", ...).</summary>
	public static Hud Hud;

	public static void Register()
	{
		// Index 0 is the menu and index 1 the world; Program loads 0 first.
		EngineHost.RegisterScene(0, "Menu", BuildMenu);
		EngineHost.RegisterScene(1, "World", BuildWorld);
	}

	/// <summary>Taps the world's tutorial through to its end, as a player would.</summary>
	public static void FinishTutorial()
	{
		// Each call advances one panel; the loop ends once there is no instance or its object is
		// inactive.
		while (Tutorial.Instance != null && Tutorial.Instance.gameObject.activeInHierarchy)
			Tutorial.Instance.NextPanel();
	}

	/// <summary>What both scenes hold: GameManager, GamePrefabs with the mannequin camera, UIController's
	/// money counter and the SceneSwaper (pressed: NextScene).</summary>
	static (GameManager, GamePrefabs, UIController) Common(Transform canvas, string swapButton)
	{
		// UIController lives on the canvas object itself.
		var ui = Add<UIController>(canvas.gameObject);
		// Starts with one counter; the world appends its ShopMoney label later.
		ui.moneyCounters = new[] { Label(canvas, "Money") };
		// SceneSwaper sits on the swap button's own object, and a click calls its NextScene.
		var swap = Add<SceneSwaper>(Btn(canvas, swapButton).gameObject);
		swap.GetComponent<Button>().onClick.AddListener(swap.NextScene);
		var prefabs = Add<GamePrefabs>(Obj("GamePrefabs"));
		prefabs.mannequinCamera = MannequinCameraPrefab();
		// GameManager is created last, after the UI, the swap button and the prefabs.
		return (Add<GameManager>(Obj("GameManager")), prefabs, ui);
	}

	static Player MakePlayer(Hud hud)
	{
		// Read at build time, so Scenes.PlayerKit must be set before a scene loads.
		var player = Animal<Player>("Player", Animal.Side.Ally, 1, Vector3.zero, hud, PlayerKit);
		player.tag = "Player";
		return player;
	}

	public static void BuildMenu()
	{
		// The menu player has no HUD, so no buttons or bars. It is needed for Shop, which reads
		// its AgeAbility's ages.
		var player = MakePlayer(null);
		var canvas = Ui<RectTransform>(null, "Canvas", 1280, 720);
		Common(canvas, "Play");
		var settings = Add<SettingsManager>(Obj("SettingsManager"));
		settings.soundSlider = Slide(canvas, "SoundSlider");
		settings.musicSlider = Slide(canvas, "MusicSlider");
		settings.music = Add<AudioSource>(settings.gameObject);
		Add<LoadingText>(Label(canvas, "Loading", "Loading").gameObject);
		Shop(canvas, player);
	}

	/// <summary>The shop: abilities, skins and ages tabs (the ages tab is a PaidTab) and the BuyTabScreen.</summary>
	static ShopController Shop(Transform canvas, Player player)
	{
		// The buy screen's Buy and Close buttons are wired to it, and it starts hidden.
		var shop = Ui<ShopController>(canvas, "Shop");
		shop.activeTabSprite = Spr();
		shop.inactiveTabSprite = Spr();
		shop.buyTabScreen = Ui<BuyTabScreen>(shop.transform, "BuyTabScreen");
		shop.buyTabScreen.priceText = Label(shop.buyTabScreen.transform, "Price");
		Btn(shop.buyTabScreen.transform, "Buy", shop.buyTabScreen.Buy);
		Btn(shop.buyTabScreen.transform, "Close", shop.buyTabScreen.Close);
		shop.buyTabScreen.gameObject.SetActive(false);
		var tabsBar = Ui<RectTransform>(shop.transform, "Tabs");

		// Rows: the Upgrade button upgrades, levels shown on the Bar.
		var abilities = Tab<AbilitiesShop>(shop, tabsBar, "Abilities");
		// Upgradable rows name their ability by full type name; the four prices double per level,
		// from 100 to 800.
		foreach (var type in new[] { typeof(AttackAbility), typeof(Health), typeof(Endurance), typeof(JumpAbility),
			typeof(RegenerationAbility), typeof(GetAllysAbility), typeof(HuntAbility), typeof(FlightSpeedAbility) })
		{
			var row = Ui<UpgradableAbility>(abilities.transform, type.Name);
			row.abilityTypeName = type.FullName;
			row.levelsPrices = new[] { 100, 200, 400, 800 };
			row.bar = Ui<Bar>(row.transform, "Bar");
			row.bar.fillImage = Img(row.bar.transform, "Fill");
			row.buyButton = Btn(row.transform, "Upgrade", row.Upgrade).gameObject;
			row.priceText = Label(row.transform, "Price");
			row.nameText = Label(row.transform, "Name", type.Name);
		}
		// One-time purchases, each priced 500.
		foreach (var type in new[] { typeof(FlyAbility), typeof(PoisonAttackAbility) })
		{
			var row = Ui<BuyableAbility>(abilities.transform, type.Name);
			row.abilityTypeName = type.FullName;
			row.price = 500;
			row.buyButton = Btn(row.transform, "Buy", row.Buy).gameObject;
			row.priceText = Label(row.transform, "Price");
		}

		// Skins: each item is a button that buys or selects its skin.
		var skins = Tab<SkinsShop>(shop, tabsBar, "Skins");
		// Three skins, each with a maxValue of 4; Fox is free.
		skins.skins = new[] { ("Fox", 0), ("Wolf", 500), ("Golden", 1000) }.Select(s =>
			new SkinsShop.Skin { name = s.Item1, description = "A " + s.Item1 + " skin", price = s.Item2, maxValue = 4 }).ToArray();
		foreach (var skin in skins.skins)
		{
			var item = Item<SkinShopItem>(skins.transform, skin.name);
			// Clicking anywhere on the item calls its Select.
			Add<Button>(item.gameObject).onClick.AddListener(item.Select);
			item.priceText = Label(item.transform, "Price");
			item.stateText = Label(item.transform, "State", "Bought");
			item.skinName = Label(item.transform, "Name");
			item.descriptionText = Label(item.transform, "Description");
		}

		// Ages: one item per age of the player's AgeAbility; the tab must be bought first.
		var ages = Tab<AgesShop>(shop, tabsBar, "Ages");
		// The true argument includes inactive children. The kit must contain AgeAbility, as both
		// PlayerKit and ClimberKit do.
		foreach (var age in player.GetComponentInChildren<AgeAbility>(true).ages)
		{
			// ages.ages must be non-null here; Add<T> gives serialized list fields an empty list.
			ages.ages.Add(new AgesShop.AgeItem { age = age });
			var item = Item<AgesShopItem>(ages.transform, age.name);
			item.ageName = Label(item.transform, "Name");
			item.descriptionText = Label(item.transform, "Description");
		}
		// Tabs are appended in order, so Last() is the Ages tab; its PaidTab goes on that tab's
		// button.
		Ui<PaidTab>(shop.tabs.Last().button.transform, "AgesPaidTab").price = 300;
		return shop;
	}

	static T Tab<T>(ShopController shop, Transform tabsBar, string name) where T : ShopPanel
	{
		var panel = Ui<T>(shop.transform, name);
		// The index is taken before appending, so each tab's click selects itself: Abilities 0,
		// Skins 1, Ages 2. shop.tabs starts as the empty array Fill provides.
		int index = shop.tabs.Length;
		var tab = new ShopController.Tab { panel = panel, button = Btn(tabsBar, name + "Tab", () => shop.SelectTab(index)).GetComponent<Image>() };
		shop.tabs = shop.tabs.Append(tab).ToArray();
		return panel;
	}

	static T Item<T>(Transform parent, string name) where T : ShopItem
	{
		// Every shop item gets a RawImage child named "Image" as its skinImage.
		var item = Ui<T>(parent, name);
		item.skinImage = Ui<RawImage>(item.transform, "Image");
		return item;
	}

	public static void BuildWorld()
	{
		// The ground is 400×400 with its top at y = 0. The four walls, 10 high and 1 thick at
		// ±200, close its edges.
		Block("Ground", null, new Vector3(0, -0.5f, 0), new Vector3(400, 1, 400), Ground);
		foreach (var (pos, size) in new[] { (new Vector3(200, 5, 0), new Vector3(1, 10, 400)), (new Vector3(-200, 5, 0), new Vector3(1, 10, 400)),
			(new Vector3(0, 5, 200), new Vector3(400, 10, 1)), (new Vector3(0, 5, -200), new Vector3(400, 10, 1)) })
			Block("Wall", null, pos, size, Obstacles);
		Block("Rock", null, new Vector3(8, 1.5f, 0), new Vector3(3, 3, 3), Obstacles);
		// The water is a trigger on the Water layer spanning y −0.9 to 0.1, a 20×20 area centred
		// at z = 20.
		Block("Water", null, new Vector3(0, -0.4f, 20), new Vector3(20, 1, 20), Water, null, true);
		Block("Den", null, new Vector3(0, 1, -6), new Vector3(4, 2, 4), Default, "Home");
		var trees = Obj("Trees");
		// Six trees along x = −20 at z = −20, −12, −4, 4, 12, 20, grouped under one
		// LocationElementController.
		for (int i = 0; i < 6; i++)
			Block("Tree" + i, trees.transform, new Vector3(-20, 3, i * 8 - 20), new Vector3(1, 6, 1), Obstacles);
		Add<LocationElementController>(trees);

		var canvas = Ui<RectTransform>(null, "Canvas", 1280, 720);
		var (gm, prefabs, ui) = Common(canvas, "Exit");
		// The HUD is built before the player so its abilities can take their buttons and bars.
		Hud = new Hud(canvas);
		var player = MakePlayer(Hud);

		// HUD
		ui.moneyCounters = ui.moneyCounters.Append(Label(canvas, "ShopMoney")).ToArray();
		// Both progress bars start hidden.
		ui.progressBarsContainer = Ui<VerticalLayoutGroup>(canvas, "ProgressBars");
		ui.templateProgressBar = Stat(canvas, "ProgressBarTemplate");
		ui.templateProgressBar.timer = Label(ui.templateProgressBar.transform, "Timer");
		ui.templateProgressBar.gameObject.SetActive(false);
		ui.progressBar = Stat(canvas, "ProgressBar");
		ui.progressBarIcon = ui.progressBar.icon;
		ui.progressBar.gameObject.SetActive(false);
		ui.fadeScreen = Img(canvas, "FadeScreen");
		ui.damageFader = Img(canvas, "DamageFader");
		// Both overlays start fully transparent.
		ui.fadeScreen.color = ui.damageFader.color = new Color(0, 0, 0, 0);
		ui.mainButtons = Hud.buttons.gameObject;
		Ui<ControlsPanel>(canvas, "ControlsPanel");
		// The pause panel holds the menu's shop; it is shown at the load, so the shop starts and applies the
		// saved levels. Pause shows it again, Resume hides it.
		var events = Ui<GameSceneFlurryEvents>(canvas, "PausePanel");
		Btn(events.transform, "MoreGames", events.MoreGamesButtonClick);
		Btn(events.transform, "Review", events.ReviewButtonClick);
		// Program finds this "Resume" button by name to close the panel.
		Btn(events.transform, "Resume", () => events.gameObject.SetActive(false));
		Btn(canvas, "Pause", () => events.gameObject.SetActive(true));
		Shop(events.transform, player);

		// GameManager: info text, lose panel (its continue button shows the rewarded video), map marks, tutorial first.
		gm.state = GameManager.GameState.Tutorial;
		gm.infoText = Label(canvas, "Info");
		gm.infoText.gameObject.SetActive(false);
		gm.mapMarksContainer = Obj("MapMarks").transform;
		Obj("Food", gm.mapMarksContainer);
		var lose = Ui<OpenLosePanel>(canvas, "LosePanel");
		// The lose panel shows the dead animal through a ShopItem that sets the animator bool
		// "dead".
		lose.DeadAnimalImage = Item<ShopItem>(lose.transform, "DeadAnimal");
		lose.DeadAnimalImage.setAnimationBool = true;
		lose.DeadAnimalImage.animationBoolToSet = "dead";
		// The Continue button carries both CheckContinueButton and the reward component; clicking
		// it shows the rewarded video.
		var resume = Btn(lose.transform, "Continue");
		Add<CheckContinueButton>(resume.gameObject).DeadAnimalImage = lose.DeadAnimalImage;
		var reward = Add<GBNHZbtnReward>(resume.gameObject);
		reward.rewardType = 1;
		resume.onClick.AddListener(reward.ShowRewardedVideo);
		lose.gameObject.SetActive(false);
		gm.losePanel = lose.gameObject;

		var tutorial = Ui<Tutorial>(canvas, "Tutorial");
		tutorial.BackPanel = Img(tutorial.transform, "BackPanel").gameObject;
		tutorial.PanelSources = Ui<RectTransform>(tutorial.transform, "Panels").gameObject;
		tutorial.HelpRect = Ui<RectTransform>(tutorial.PanelSources.transform, "Help");
		tutorial.HelpText = Label(tutorial.HelpRect, "Text");
		tutorial.ArrowRect = Img(tutorial.PanelSources.transform, "Arrow").rectTransform;
		Btn(tutorial.PanelSources.transform, "Next", tutorial.NextPanel);
		var texts = new[] { "Move with the joystick", "Eat and sleep to stay alive", "Follow your mission" };
		// Panels and stages are built from the same three texts, so panel i matches stage i.
		tutorial.panels = texts.Select((s, i) => Img(tutorial.PanelSources.transform, "Panel" + i).gameObject).ToArray();
		tutorial.stages = texts.Select((s, i) => new TutorialStage { MessageText = s,
			TextPosition = Ui<RectTransform>(tutorial.transform, "TextAt" + i), ArrowPosition = Ui<RectTransform>(tutorial.transform, "ArrowAt" + i) }).ToArray();

		// Mission and its display
		var mission = Add<Mission>(Obj("Mission"));
		var missionManager = Add<MissionManager>(mission.gameObject);
		missionManager.taskNameText = Label(canvas, "TaskName");
		missionManager.progressText = Label(canvas, "TaskProgress");
		// An empty third value keeps the Task's own name.
		mission.tasks = new[] { (TaskType.Eat, 4, ""), (TaskType.KillPeacefulAnimal, 4, ""), (TaskType.FindFemale, 1, "Find a female"),
			(TaskType.MoveFemaleToHome, 1, "Bring her home"), (TaskType.MakeAChild, 1, "Make a child"), (TaskType.GrowAChild, 1, "Grow your child"),
			(TaskType.KillPredator, 3, ""), (TaskType.KillBoss, 1, "") }
			.Select(t => { var task = new Task(t.Item1, t.Item2); if (t.Item3 != "") task.name = t.Item3; return task; }).ToList();

		// World: prefabs and the bot manager's points
		var mark = MarkPrefab();
		prefabs.mapMark = mark;
		// Predators add AgressiveAbility, so BotPrefab sets mustLookOnTarget for the Wolf and the
		// Bear.
		var predator = Kit(Fighter, typeof(AgressiveAbility));
		prefabs.bots = new[] { BotPrefab("Rabbit", Animal.Side.Neutral, 1, "Animal", Walker), BotPrefab("Deer", Animal.Side.Neutral, 1.5f, "Animal", Walker),
			BotPrefab("Wolf", Animal.Side.Enemie, 1.5f, "Animal", predator),
			BotPrefab("Bear", Animal.Side.Enemie, 3, "Animal", Kit(predator, typeof(BossAbility))) };
		// Only the flower gets the map mark, which adds a Flower and a CustomizeFlowerAbility.
		prefabs.fruits = new[] { FoodPrefab("Apple", 0.3f), FoodPrefab("GoldenApple", 0.3f, true), FoodPrefab("Flower", 0.2f, false, mark) };
		prefabs.allys = new[] { BotPrefab("AllyWolf", Animal.Side.Ally, 1.2f, "ally", Kit(Ally, typeof(FemaleAbility))).gameObject };
		prefabs.childBot = BotPrefab("Young", Animal.Side.Ally, 0.6f, "ally", Kit(Ally, typeof(ChildAbility))).gameObject;
		prefabs.ghostAlly = BotPrefab("GhostAlly", Animal.Side.Ally, 1, "ally", Ally).gameObject;
		prefabs.makeChildParticles = ParticlesPrefab("MakeChildParticles");
		prefabs.childGrowUpParticles = ParticlesPrefab("GrowUpParticles");
		var bots = Add<BotManager>(Obj("BotManager"));
		// Rings of points around the origin: 24 way points at radius 125, 24 food points at radius
		// 115 and 3 ally points at radius 12.
		bots.wayPointsContainer = Points("WayPoints", 24, 125);
		bots.foodPointsContainer = Points("FoodPoints", 24, 115);
		bots.allysPointsContainer = Points("AllyPoints", 3, 12);
		bots.maxActiveBots = 12;
		bots.maxFood = 16;
		bots.allysCount = 2;

		// Player's extras: particles and the camera rig that RotateCamAbility turns and the camera follows.
		var effects = Child<PlayerParticlesController>(player.transform, "Particles");
		effects.AnimalAge = player.GetComponentInChildren<AgeAbility>(true);
		effects.AgeParticle = Particles(effects.transform, "AgeParticle");
		Add<ShapeParticleSystem>(effects.AgeParticle.gameObject).ageAbility = effects.AnimalAge;
		// The exact-type test skips PoisonAttackAbility, which also derives from
		// SuperAttackAbility.
		effects.SuperAttackAbility = player.GetComponentsInChildren<SuperAttackAbility>(true).FirstOrDefault(a => a.GetType() == typeof(SuperAttackAbility));
		effects.SuperAttackParticle = Particles(effects.transform, "SuperAttackParticle");
		// The rig sits one unit above the player, with CamRigY nested under CamRigX.
		var rig = Child<CameraRig>(player.transform, "CamRig", new Vector3(0, 1, 0));
		var rigX = Obj("CamRigX", rig.transform).transform;
		var rigY = Obj("CamRigY", rigX).transform;
		var rotate = player.GetComponentInChildren<RotateCamAbility>(true);
		// Kits without RotateCamAbility leave the rig unturned.
		if (rotate != null)
		{
			rotate.camRigX = rigX;
			rotate.camRigY = rigY;
		}
		var cam = Child<Camera>(null, "Main Camera", new Vector3(0, 4, -7));
		cam.tag = "MainCamera";
		var follow = Add<SmoothFollow>(cam.gameObject);
		// The follow target is 3 units up and 7 behind CamRigY.
		follow.target = Obj("CamTarget", rigY, new Vector3(0, 3, -7)).transform;
		follow.wallClipStartPos = Obj("WallClipStart", rigY, new Vector3(0, 0.5f, 0)).transform;
		follow.useWallClip = true;
		// Wall clipping casts only against Obstacles, so ground and water do not pull the camera
		// in.
		follow.wallClipMask = 1 << Obstacles;
		follow.positionDamping = follow.rotationDamping = 5;
		follow.transparentRenderers = player.GetComponentsInChildren<Renderer>(true);
		// Linear from 0 to 1.
		follow.transparencyByDistanceCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		var map = Child<Camera>(null, "MapCamera", new Vector3(0, 150, 0));
		map.orthographic = true;
		// orthographicSize is half the view height, so the map shows 120 world units vertically.
		map.orthographicSize = 60;
		var limit = Add<MapCamPositionLimit>(map.gameObject);
		limit.player = player.transform;
		// The limits are the corners at ±200, matching the walls.
		limit.limitA = Obj("MapLimitA", null, new Vector3(-200, 0, -200)).transform;
		limit.limitB = Obj("MapLimitB", null, new Vector3(200, 0, 200)).transform;

		Add<AdsControl>(Obj("AdsControl")).seconds = 30;
	}

	static Transform Points(string name, int count, float radius)
	{
		var points = Obj(name).transform;
		for (int i = 0; i < count; i++)
		{
			// Angle a = i·2π/count, and the point is (sin a, 0, cos a)·radius. For count 3 and
			// radius 12 the points are (0, 0, 12), (10.4, 0, −6) and (−10.4, 0, −6).
			float a = i * Mathf.PI * 2 / count;
			Obj(name + i, points, new Vector3(Mathf.Sin(a), 0, Mathf.Cos(a)) * radius);
		}
		return points;
	}
}
