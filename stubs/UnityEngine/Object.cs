// Stand-in for Unity's Object: identity, null semantics, Destroy, Instantiate, Find (engine stand-in, see README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		[NonSerialized] readonly int id = ++nextId;
		[NonSerialized] string m_Name = "";
		[NonSerialized] internal bool destroyed;

		internal bool IsAlive => !destroyed;

		// A component shares its GameObject's name.
		public string name
		{
			get => this is Component c ? c.gameObject.name : m_Name;
			set { if (this is Component c) c.gameObject.name = value; else m_Name = value; }
		}

		public override int GetHashCode() => id;
		public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
		public override string ToString() => name + " (" + GetType().FullName + ")";

		// A destroyed object equals null; two live references are equal only when they are the same object.
		public static bool operator ==(Object a, Object b)
		{
			if ((object)a == null) return (object)b == null || b.destroyed;
			if ((object)b == null) return a.destroyed;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => (object)o != null && !o.destroyed;

		public static void Destroy(Object obj, float t = 0f) { if (obj) EngineHost.QueueDestroy(obj, t); }

		public static void DestroyImmediate(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject go) go.DestroyTree();
			else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted.");
			else if (obj is Component c) c.DestroyComponent();
			else obj.destroyed = true;
		}

		// Only a root object (or a component on one) survives scene loads.
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null) return;
			if (go.transform.parent != null) Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects.");
			else go.dontDestroyOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object { foreach (T o in Found<T>()) return o; return null; }
		public static T[] FindObjectsOfType<T>() where T : Object => new List<T>(Found<T>()).ToArray();

		// Active scene objects and their components; prefabs and inactive objects are not seen.
		static IEnumerable<T> Found<T>() where T : Object
		{
			// Only GameObjects and their components are walked here. An Object that is neither,
			// such as a loaded ScriptableObject, is never found, though Unity's FindObjectsOfType
			// can return one.
			for (int i = 0; i < GameObject.all.Count; i++) {
				GameObject go = GameObject.all[i];
				if (!go.activeInHierarchy) continue;
				if (go is T g) yield return g;
				for (int j = 0; j < go.components.Count; j++) if (go.components[j] is T t) yield return t;
			}
		}

		public static T Instantiate<T>(T original) where T : Object => Cloner.Clone(original, null, false, false, default, default);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => Cloner.Clone(original, parent, false, false, default, default);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
			Cloner.Clone(original, null, false, true, position, rotation);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
			Cloner.Clone(original, parent, false, true, position, rotation);
	}

	// Instantiate's copy: the object with its children and components, serialized fields copied, references
	// into the copied hierarchy pointing at the copies.
	internal static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static T Clone<T>(T original, Transform parent, bool worldStays, bool place, Vector3 position, Quaternion rotation)
			where T : Object
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null) {
				var copy = (Object)Create(original.GetType());
				CopyFields(original, copy, map);
				copy.name = original.name + "(Clone)";
				return (T)copy;
			}
			GameObject root = CopyTree(src, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			root.name = src.name + "(Clone)";
			Transform t = root.transform, st = src.transform;
			if (place) {
				t.Reparent(parent, false, false);
				t.position = position;
				t.rotation = rotation;
			}
			else if (parent == null || worldStays) {
				t.localPosition = st.position;
				t.localRotation = st.rotation;
				t.Reparent(parent, true, false);
			}
			else t.Reparent(parent, false, false);
			if (root.activeInHierarchy) root.ActivateTree();
			return (T)map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name);
			Transform st = src.transform;
			if (st.GetType() != typeof(Transform)) go.AddComponent(st.GetType());
			Transform t = go.transform;
			go.tag = src.tag;
			go.layer = src.layer;
			go.m_Active = src.activeSelf;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			map[src] = go;
			map[st] = t;
			if (t.GetType() != typeof(Transform)) CopyFields(st, t, map);
			foreach (Component c in src.components)
				if (!(c is Transform)) map[c] = go.Attach((Component)Create(c.GetType()));
			foreach (Transform child in st.children) CopyTree(child.gameObject, map).transform.Reparent(t, false, false);
			return go;
		}

		static object Create(Type t) =>
			t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

		// Fields Unity serializes: public or [SerializeField], not static, readonly or [NonSerialized], of a type it can hold.
		static FieldInfo[] Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out FieldInfo[] cached)) return cached;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && CanSerialize(f.FieldType))
						list.Add(f);
			return fieldCache[type] = list.ToArray();
		}

		static bool CanSerialize(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)) return true;
			// Jagged arrays and lists of arrays or lists pass this check whenever their innermost
			// element type does. Unity does not serialize such nested collections, so Instantiate
			// copies these fields here but leaves them at their defaults in Unity.
			if (t.IsArray) return t.GetArrayRank() == 1 && CanSerialize(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return CanSerialize(t.GetGenericArguments()[0]);
			return IsPlainSerializable(t);
		}

		static bool IsPlainSerializable(Type t) =>
			t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)
			&& !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Fields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			switch (v) {
				// A null field stays null in the copy. Unity's serializer instead gives a field of
				// a plain serializable class a new instance, and an array or list field an empty
				// one.
				case null: return null;
				case Object o: return map.TryGetValue(o, out Object copy) ? copy : o;
				case Array a:
					Array arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map), i);
					return arr;
				case IList list:
					var newList = (IList)Activator.CreateInstance(v.GetType());
					foreach (object item in list) newList.Add(CopyValue(item, map));
					return newList;
				case string _: return v;
			}
			// A struct is copied as a whole here. Any array, list or class inside it stays shared
			// with the original, and Object references inside it still point at the original
			// objects. Unity's Instantiate copies such inner fields and remaps references into the
			// copied hierarchy.
			if (v.GetType().IsValueType || !IsPlainSerializable(v.GetType())) return v;
			object obj = Create(v.GetType());
			CopyFields(v, obj, map);
			return obj;
		}
	}
}
