// Stand-in for Unity's ScriptableObject (engine stand-in, see README).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		internal static readonly List<ScriptableObject> all = new List<ScriptableObject>();

		public ScriptableObject() { all.Add(this); }

		public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
	}
}
