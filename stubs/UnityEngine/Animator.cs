// Stand-in for Unity's Animator (engine stand-in, see README). No animation: it keeps the parameters set on it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimatorUpdateMode { UnscaledTime = 2 }

	public class Animator : Behaviour
	{
		[SerializeField] AnimatorUpdateMode m_UpdateMode;

		// Parameters are runtime state: a copy starts without them, as a fresh controller would.
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, int> ints = new Dictionary<string, int>();

		/// <summary>Host side: every SetTrigger call's name, in order.</summary>
		[NonSerialized] public List<string> triggersSet = new List<string>();

		public AnimatorUpdateMode updateMode { get => m_UpdateMode; set => m_UpdateMode = value; }

		public void SetBool(string name, bool value) => bools[name] = value;
		public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;

		public void SetFloat(string name, float value) => floats[name] = value;
		public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0;

		public void SetInteger(string name, int value) => ints[name] = value;

		/// <summary>A trigger stays set (GetBool reads true); no state machine consumes it.</summary>
		public void SetTrigger(string name)
		{
			bools[name] = true;
			triggersSet.Add(name);
		}
	}
}
