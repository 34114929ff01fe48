// Stand-in for Unity's Behaviour, MonoBehaviour (messages, coroutines) and the yield instructions (engine stand-in, see README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled
		{
			get => m_Enabled;
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (this is MonoBehaviour mb && mb.awoken && gameObject.activeInHierarchy) {
					if (value) mb.Activate();
					else mb.Deactivate(false);
				}
			}
		}

		public bool isActiveAndEnabled => m_Enabled && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, enableCalled, started;
		[NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return Coroutines.Start(this, routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine.owner == this) Coroutines.Stop(routine);
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray()) Coroutines.Stop(co);
		}

		// Awake the first time (not while a build holds messages), then OnEnable if enabled; Start waits for the frame.
		internal void Activate()
		{
			if (!awoken) {
				if (EngineHost.holding) return;
				awoken = true;
				EngineHost.behaviours.Add(this);
				Messages.Call(this, "Awake");
				if (!IsAlive || !gameObject.activeInHierarchy) return;
			}
			if (enabled && !enableCalled) {
				enableCalled = true;
				Messages.Call(this, "OnEnable");
				if (!started) EngineHost.pendingStarts.Add(this);
			}
		}

		internal void Deactivate(bool stopCoroutines)
		{
			if (stopCoroutines) StopAllCoroutines();
			if (enableCalled) {
				enableCalled = false;
				Messages.Call(this, "OnDisable");
			}
		}

		internal void SendOnDestroy()
		{
			StopAllCoroutines();
			if (awoken) Messages.Call(this, "OnDestroy");
		}
	}

	// Finds message methods by name on the most derived type and its bases, private ones included.
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

		static MethodInfo Find(Type type, string name)
		{
			if (cache.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsAbstract && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) { found = m; break; }
			return cache[(type, name)] = found;
		}

		// Calls the method (with arg if it takes a parameter); one returning IEnumerator starts as a coroutine.
		internal static bool Call(MonoBehaviour target, string name, object arg = null)
		{
			MethodInfo m = Find(target.GetType(), name);
			if (m == null) return false;
			try {
				object result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
				if (result is IEnumerator routine && target.gameObject.activeInHierarchy) target.StartCoroutine(routine);
			}
			catch (TargetInvocationException e) { EngineHost.LogException(e.InnerException); }
			catch (ArgumentException e) { EngineHost.LogException(e); }
			return true;
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	// Waits while keepWaiting is true, checked once a frame after Update.
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	// Unscaled time; the wait restarts each time the instruction is yielded again.
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float waitTime;
		double until = -1;

		public WaitForSecondsRealtime(float time) { waitTime = time; }

		public override bool keepWaiting
		{
			get
			{
				if (until < 0) until = Time.Until(Time.realtime, waitTime);
				if (Time.realtime < until) return true;
				until = -1;
				return false;
			}
		}

		public override void Reset() => until = -1;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal Coroutine waiter, child;  // the coroutine waiting for this one; the nested one this one waits for
		internal bool done;
		internal Wait wait;
		internal double until;
		internal int frame;
		internal long seq;
		internal CustomYieldInstruction custom;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }
	}

	internal enum Wait { None, Frame, Seconds, Custom, Fixed, EndOfFrame, Nested }

	// Runs coroutines: each runs at once to its first yield, then resumes in the frame phase its yield names.
	internal static class Coroutines
	{
		internal static readonly List<Coroutine> running = new List<Coroutine>();
		static long seq;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine(owner, routine);
			owner.coroutines.Add(co);
			running.Add(co);
			Advance(co);
			return co;
		}

		internal static void Stop(Coroutine co)
		{
			if (co.done) return;
			co.done = true;
			co.owner.coroutines.Remove(co);
			if (co.child != null) Stop(co.child);
		}

		static void Advance(Coroutine co)
		{
			co.wait = Wait.None;
			while (!co.done) {
				bool more;
				try { more = co.routine.MoveNext(); }
				catch (Exception e) { EngineHost.LogException(e); more = false; }
				if (co.done) return;
				if (!more) { Finish(co); return; }
				if (Suspend(co, co.routine.Current)) return;
			}
		}

		// Sets what co waits for; false when it goes on at once (a finished nested routine, a custom wait already over).
		static bool Suspend(Coroutine co, object yielded)
		{
			co.seq = ++seq;
			co.frame = Time.frameCount + 1;
			switch (yielded) {
				case WaitForSeconds w: co.wait = Wait.Seconds; co.until = Time.Until(Time.timeD, w.seconds); return true;
				case WaitForFixedUpdate _: co.wait = Wait.Fixed; return true;
				case WaitForEndOfFrame _: co.wait = Wait.EndOfFrame; return true;
				case CustomYieldInstruction c:
					if (!c.keepWaiting) return false;
					co.wait = Wait.Custom;
					co.custom = c;
					return true;
				case Coroutine other:
					if (other.done) return false;
					other.waiter = co;
					co.wait = Wait.Nested;
					return true;
				case IEnumerator nested:
					Coroutine child = Start(co.owner, nested);
					if (child.done) return false;
					child.waiter = co;
					co.child = child;
					co.wait = Wait.Nested;
					return true;
				default: co.wait = Wait.Frame; return true;
			}
		}

		static void Finish(Coroutine co)
		{
			co.done = true;
			co.owner.coroutines.Remove(co);
			Coroutine waiter = co.waiter;
			if (waiter != null && !waiter.done && waiter.wait == Wait.Nested) {
				waiter.child = null;
				Advance(waiter);
			}
		}

		// Resumes the coroutines that waited, since before this phase began, for what the phase offers.
		internal static void Resume(Wait phase)
		{
			long start = seq;
			for (int i = 0; i < running.Count; i++) {
				Coroutine co = running[i];
				if (co.done || co.seq > start || !Ready(co, phase)) continue;
				Advance(co);
			}
		}

		static bool Ready(Coroutine co, Wait phase)
		{
			if (phase != Wait.Frame) return co.wait == phase;
			if (Time.frameCount < co.frame) return false;
			switch (co.wait) {
				case Wait.Frame: return true;
				case Wait.Seconds: return Time.timeD >= co.until;
				case Wait.Custom: return !co.custom.keepWaiting;
				default: return false;
			}
		}

		internal static void EndFrame() => running.RemoveAll(co => co.done);
	}
}
