// Stand-in for the Flurry analytics SDK (not the real SDK; see README).
// Nothing is sent anywhere: the events are kept in lists the host and tests can read, and printed.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Analytics
{
	public sealed class Flurry : IAnalytics
	{
		public class Event
		{
			public string name;
			public Dictionary<string, string> parameters;
			public bool timed;
		}

		public static IAnalytics Instance { get; } = new Flurry();

		// Host/test side: what the game has sent, the timed events still open, the session.
		public static readonly List<Event> Events = new List<Event>();
		public static readonly List<string> OpenTimedEvents = new List<string>();
		public static LogLevel Level { get; private set; }
		public static bool SessionStarted { get; private set; }

		// Host/test side: forgets everything, as a fresh start of the app.
		public static void Reset()
		{
			Events.Clear();
			OpenTimedEvents.Clear();
			Level = LogLevel.None;
			SessionStarted = false;
			FlurryAndroid.LogEnabled = false;
		}

		public void SetLogLevel(LogLevel level)
		{
			Level = level;
		}

		public void StartSession(string iosApiKey, string androidApiKey)
		{
			SessionStarted = true;
			Debug.Log("Flurry: session started");
		}

		public EventRecordStatus LogEvent(string eventName, Dictionary<string, string> parameters)
		{
			return Record(eventName, parameters, false);
		}

		public EventRecordStatus BeginLogEvent(string eventName)
		{
			OpenTimedEvents.Add(eventName);
			return Record(eventName, null, true);
		}

		public EventRecordStatus EndLogEvent(string eventName)
		{
			if (!OpenTimedEvents.Remove(eventName))
			{
				Debug.Log("Flurry: EndLogEvent " + eventName + " failed: it was never begun");
				return EventRecordStatus.Failed;
			}
			Debug.Log("Flurry: EndLogEvent " + eventName);
			return EventRecordStatus.Recorded;
		}

		static EventRecordStatus Record(string eventName, Dictionary<string, string> parameters, bool timed)
		{
			Events.Add(new Event { name = eventName, parameters = parameters, timed = timed });
			string text = parameters == null ? "" : " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}";
			Debug.Log("Flurry: " + (timed ? "BeginLogEvent " : "LogEvent ") + eventName + text);
			return EventRecordStatus.Recorded;
		}
	}

	public static class FlurryAndroid
	{
		public static bool LogEnabled { get; internal set; }

		public static void SetLogEnabled(bool enabled)
		{
			LogEnabled = enabled;
		}
	}
}
