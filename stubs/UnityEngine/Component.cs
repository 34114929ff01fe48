// Stand-in for Unity's Component (engine stand-in, see README).
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject m_GameObject;

		public GameObject gameObject => m_GameObject;
		public Transform transform => m_GameObject.transform;
		public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }

		public T GetComponent<T>() => m_GameObject.GetComponent<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);

		internal void DestroyComponent()
		{
			if (this is MonoBehaviour mb) {
				mb.Deactivate(true);
				mb.SendOnDestroy();
			}
			m_GameObject.components.Remove(this);
			destroyed = true;
		}
	}
}
