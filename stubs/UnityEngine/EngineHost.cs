// The engine stand-in's host side, not Unity's: reset, scenes, prefabs, frame stepping, device settings (see README).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static float FrameStep = 0.02f;
		public static int SystemMemorySize;
		// Exceptions thrown by the game's messages and coroutines; the engine logs them and goes on, as Unity does.
		public static readonly List<Exception> Exceptions = new List<Exception>();

		internal static bool holding;  // a build runs: no Awake until it ends
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();  // awoken, in Awake order
		internal static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
		internal static int pendingScene = -1;
		internal static Scene activeScene = new Scene(-1, "");
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<(Object obj, double time)> delayedDestroys = new List<(Object, double)>();
		static readonly SortedDictionary<int, (string name, Action build)> scenes = new SortedDictionary<int, (string, Action)>();

		// A fresh engine: every object gone, scenes unregistered, clocks at 0, Random seeded 0, PlayerPrefs read
		// from that folder, device settings at their defaults.
		public static void Reset(string prefsFolder)
		{
			foreach (GameObject go in GameObject.all) {
				foreach (Component c in go.components) c.destroyed = true;
				go.destroyed = true;
			}
			foreach (ScriptableObject so in ScriptableObject.all) so.destroyed = true;
			GameObject.all.Clear();
			ScriptableObject.all.Clear();
			behaviours.Clear();
			pendingStarts.Clear();
			destroyQueue.Clear();
			delayedDestroys.Clear();
			Coroutines.running.Clear();
			scenes.Clear();
			Exceptions.Clear();
			holding = false;
			pendingScene = -1;
			activeScene = new Scene(-1, "");
			FrameStep = 0.02f;
			Time.Reset();
			Random.InitState(0);
			PlayerPrefs.Load(prefsFolder);
			Application.bundleIdentifier = "com.company.game";
			SystemMemorySize = (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
			Physics.ResetState();
			UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.ResetState();
		}

		public static void RegisterScene(int buildIndex, string name, Action build) => scenes[buildIndex] = (name, build);

		// Loads now: every scene object but the DontDestroyOnLoad ones (and prefabs) is destroyed, then the scene
		// is built as a load does it.
		public static void LoadScene(int buildIndex)
		{
			if (!scenes.TryGetValue(buildIndex, out var scene)) throw new ArgumentException("No scene registered with build index " + buildIndex);
			foreach (GameObject go in GameObject.all.ToArray())
				if (go.IsAlive && go.transform.parent == null && !go.isPrefab && !go.dontDestroyOnLoad) Object.DestroyImmediate(go);
			activeScene = new Scene(buildIndex, scene.name);
			Build(scene.build);
		}

		// Runs build with messages held, then Awake and OnEnable for every active object, parents first;
		// Start follows before each one's first Update.
		public static void Build(Action build)
		{
			holding = true;
			try { build(); }
			finally { holding = false; }
			foreach (GameObject go in GameObject.all.ToArray())
				if (go.IsAlive && go.transform.parent == null && go.activeInHierarchy) go.ActivateTree();
		}

		// The object and its children become a prefab: outside the scene, no messages, not found, kept across loads.
		public static GameObject MakePrefab(GameObject root)
		{
			if (root.activeInHierarchy) root.DeactivateTree();
			root.transform.Reparent(null, true, false);
			root.SetPrefab();
			return root;
		}

		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++) Frame();
		}

		// Steps until that much unscaled time has passed.
		public static void Run(float seconds) => Step((int)Math.Ceiling(seconds / FrameStep - 1e-4));

		static void Frame()
		{
			Time.BeginFrame(FrameStep);
			RunStarts();
			while (Time.NextFixedStep()) {
				CallAll("FixedUpdate");
				Physics.Step();
				Coroutines.Resume(Wait.Fixed);
			}
			RunStarts();
			CallAll("Update");
			Coroutines.Resume(Wait.Frame);
			CallAll("LateUpdate");
			Coroutines.Resume(Wait.EndOfFrame);
			for (int i = delayedDestroys.Count - 1; i >= 0; i--)
				if (delayedDestroys[i].time <= Time.timeD) {
					destroyQueue.Add(delayedDestroys[i].obj);
					delayedDestroys.RemoveAt(i);
				}
			while (destroyQueue.Count > 0) {
				Object[] queue = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object obj in queue) Object.DestroyImmediate(obj);
			}
			behaviours.RemoveAll(b => !b.IsAlive);
			Coroutines.EndFrame();
			if (pendingScene >= 0) {
				int index = pendingScene;
				pendingScene = -1;
				LoadScene(index);
			}
		}

		static void RunStarts()
		{
			while (pendingStarts.Count > 0) {
				MonoBehaviour[] list = pendingStarts.ToArray();
				pendingStarts.Clear();
				foreach (MonoBehaviour mb in list)
					if (!mb.started && mb.IsAlive && mb.isActiveAndEnabled) {
						mb.started = true;
						Messages.Call(mb, "Start");
					}
			}
		}

		static void CallAll(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && mb.IsAlive && mb.isActiveAndEnabled) Messages.Call(mb, message);
		}

		internal static void QueueDestroy(Object obj, float delay)
		{
			if (delay <= 0) destroyQueue.Add(obj);
			else delayedDestroys.Add((obj, Time.Until(Time.timeD, delay)));
		}

		internal static void LogException(Exception e)
		{
			Exceptions.Add(e);
			Console.WriteLine("Exception: " + e);
		}

		internal static int SceneCount => scenes.Count;
		internal static bool HasScene(int buildIndex) => scenes.ContainsKey(buildIndex);
	}
}
