// Stand-in for Unity's UnityEngine.Events: UnityAction and UnityEvent (engine stand-in, see README). Listeners are runtime ones: a copied object's event starts without them.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public class UnityEvent
	{
		[NonSerialized] List<UnityAction> listeners;

		List<UnityAction> Listeners => listeners ?? (listeners = new List<UnityAction>());

		public void AddListener(UnityAction call) => Listeners.Add(call);

		public void Invoke()
		{
			foreach (UnityAction call in Listeners.ToArray()) call();
		}
	}
}
