// The start: does the engine host's part. Loads the menu, presses play, runs the world with the
// joystick given and prints a status line each second.
// Usage: dotnet run --project example -- [seconds=30] [horizontal=0] [vertical=1]
using System;
using System.Globalization;
using System.IO;
using LANRIDOR;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.CrossPlatformInput;

static class Program
{
	static void Main(string[] args)
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		float Arg(int i, float value) => args.Length > i ? float.Parse(args[i]) : value;
		float seconds = Arg(0, 30);

		// PlayerPrefs (coins, levels, allies) are kept between runs in a folder outside the repository.
		EngineHost.Reset(Path.Combine(Path.GetTempPath(), "game-example-prefs"));
		Scenes.Register();
		EngineHost.LoadScene(0);
		EngineHost.Run(1);
		Status();
		UnityEngine.Object.FindObjectOfType<SceneSwaper>().NextScene(); // the play button, pressed
		EngineHost.Step();
		EngineHost.Step(); // the world's first frame, drawn before anything is pressed
		Scenes.FinishTutorial();
		GameObject.Find("Resume").GetComponent<UnityEngine.UI.Button>().onClick.Invoke(); // the pause panel closed
		CrossPlatformInputManager.SetAxis("Horizontal", Arg(1, 0));
		CrossPlatformInputManager.SetAxis("Vertical", Arg(2, 1));
		for (int s = 0; s < seconds; s++)
		{
			EngineHost.Run(1);
			Status();
		}
	}

	static void Status()
	{
		Player p = Player.Instance;
		float Stat<T>() where T : StatAbility => p.GetAbility<T>() != null ? p.GetAbility<T>().Value : float.NaN;
		MissionManager mission = MissionManager.Instance;
		BotManager bots = BotManager.Instance;
		Console.WriteLine(string.Format("t={0,5:0.0} scene={1} coins={2} health={3:0.0} satiety={4:0.0} endurance={5:0.0} sleepiness={6:0.0} " +
			"velocity={7} mission=\"{8} {9}\" bots={10} food={11}",
			Time.unscaledTime, SceneManager.GetActiveScene().buildIndex, GameManager.Instance.Money,
			Stat<Health>(), Stat<Satiety>(), Stat<Endurance>(), Stat<Sleepinness>(), p.rb.velocity,
			mission != null ? mission.taskNameText.text : "-", mission != null ? mission.progressText.text : "",
			bots != null ? bots.bots.Count : 0, bots != null ? bots.food.Count : 0));
	}
}
