// Base of the tests: each test starts from a fresh engine stand-in, with PlayerPrefs in a temporary
// folder and Random seeded, and loads the example's scenes as the start does.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	protected readonly string prefsFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Directory.CreateDirectory(prefsFolder);
		Start();
	}

	void Start()
	{
		EngineHost.Reset(prefsFolder);
		Analytics.Flurry.Reset();
		Scenes.PlayerKit = Factory.PlayerKit;
		Scenes.Register();
	}

	/// <summary>Quits the game (Unity saves PlayerPrefs at quit) and starts it again with the same prefs.</summary>
	protected void Restart()
	{
		PlayerPrefs.Save();
		Start();
	}

	/// <summary>Loads the menu and lets its objects start.</summary>
	protected void LoadMenu()
	{
		EngineHost.LoadScene(0);
		EngineHost.Step();
	}

	/// <summary>Loads the world, lets it start, taps the tutorial through and closes the pause panel, as the start does.</summary>
	protected Player LoadWorld()
	{
		EngineHost.LoadScene(1);
		EngineHost.Step();
		Scenes.FinishTutorial();
		GameObject.Find("Resume").GetComponent<Button>().onClick.Invoke();
		EngineHost.Step();
		return Player.Instance;
	}

	protected static Player P => Player.Instance;
	protected static T A<T>() where T : Ability => P.GetAbility<T>();
	protected static void Press(ActiveAbility ability) => ability.button.onClick.Invoke();

	/// <summary>The shop's row of a paid ability (Fly, Poison).</summary>
	protected static BuyableAbility PaidRow<T>() where T : Ability =>
		ShopController.Instance.GetComponentsInChildren<BuyableAbility>(true).First(b => b.ability is T);

	/// <summary>Buys a paid ability in the world's shop, as a player would.</summary>
	protected static void Buy<T>() where T : Ability
	{
		var row = PaidRow<T>();
		LANRIDOR.GameManager.Instance.AddMoney(row.price);
		row.buyButton.GetComponent<Button>().onClick.Invoke();
	}

	/// <summary>An adult player with a recruited female, at the den.</summary>
	protected static MakeChildAbility AdultAtDenWithFemale()
	{
		A<AgeAbility>().SetCustom(1);
		UnityEngine.Object.Instantiate(GamePrefabs.Instance.allys[0], P.transform.position + Vector3.right, Quaternion.identity);
		EngineHost.Step(2);
		Press(A<GetAllysAbility>());
		P.transform.position = new Vector3(0, 0, -5);
		EngineHost.Step(2);
		return A<MakeChildAbility>();
	}

	public void Dispose()
	{
		Scenes.PlayerKit = Factory.PlayerKit;
		Assert.Empty(EngineHost.Exceptions);
		Directory.Delete(prefsFolder, true);
	}
}
