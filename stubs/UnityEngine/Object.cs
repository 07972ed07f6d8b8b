// Stands in for UnityEngine.Object: names, Instantiate (deep copy of a hierarchy), Destroy at the end of
// the frame, DontDestroyOnLoad, and the engine's rule that a destroyed object equals null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		internal string objName = "";
		static int nextId;
		int id = ++nextId;

		internal virtual void ResetEngineState() { id = ++nextId; destroyed = false; }

		public string name
		{
			get { return this is Component c && c.go != null ? c.go.objName : objName; }
			set { if (this is Component c && c.go != null) c.go.objName = value; else objName = value; }
		}

		public int GetInstanceID() => id;

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);
		public override bool Equals(object o) => o == null ? destroyed : ReferenceEquals(this, o) || (o is Object x && x == this);
		public override int GetHashCode() => id;
		public override string ToString() => name + " (" + GetType().Name + ")";

		public static void Destroy(Object o) { Engine.Destroy(o, 0f); }
		public static void Destroy(Object o, float t) { Engine.Destroy(o, t); }
		public static void DestroyImmediate(Object o) { Engine.DestroyNow(o); }

		public static void DontDestroyOnLoad(Object o)
		{
			GameObject g = o as GameObject ?? (o as Component)?.go;
			if (g != null) g.transform.root.gameObject.keptOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			T[] all = FindObjectsOfType<T>();
			return all.Length > 0 ? all[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var found = new List<T>();
			foreach (GameObject g in Engine.objects.ToArray())
			{
				if (g.destroyed || !g.activeInHierarchy) continue;
				if (g is T t) found.Add(t);
				foreach (Component c in g.components)
					if (c is T tc) found.Add(tc);
			}
			return found.ToArray();
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Copy(original, null, false, default, default);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Copy(original, parent, false, default, default);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Copy(original, null, true, position, rotation);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Copy(original, parent, true, position, rotation);
		public static Object Instantiate(Object original) => Copy(original, null, false, default, default);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Copy(original, null, true, position, rotation);

		static Object Copy(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.go;
			if (source == null) return (Object)((Object)original).MemberwiseClone();
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			Engine.building++;
			try
			{
				GameObject copy = CloneHierarchy(source, map);
				foreach (object o in map.Values)
					Repoint(o, map);
				copy.objName = source.objName + "(Clone)";
				copy.transform.parentT = null;
				copy.keptOnLoad = false;
				if (parent != null) copy.transform.SetParent(parent, false);
				if (place) { copy.transform.position = position; copy.transform.rotation = rotation; }
				foreach (object o in map.Values)
					Engine.Register(o as Object);
				return (Object)map[original];
			}
			finally
			{
				Engine.EndBuild();
			}
		}

		static GameObject CloneHierarchy(GameObject g, Dictionary<object, object> map)
		{
			var copy = (GameObject)g.MemberwiseClone();
			copy.ResetEngineState();
			map[g] = copy;
			foreach (Component c in g.components)
			{
				var cc = (Component)c.MemberwiseClone();
				cc.ResetEngineState();
				map[c] = cc;
			}
			foreach (Transform child in g.transform.children)
				CloneHierarchy(child.go, map);
			return copy;
		}

		// Points every field of a copy that refers into the copied hierarchy at the copy; arrays and
		// lists are copied so that clones don't share them.
		static void Repoint(object o, Dictionary<object, object> map)
		{
			for (Type t = o.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(o);
					if (v == null || f.FieldType.IsPrimitive) continue;
					if (v is Object && map.TryGetValue(v, out object mapped)) f.SetValue(o, mapped);
					else if (v is Array a)
					{
						var na = (Array)a.Clone();
						for (int i = 0; i < na.Length; i++)
							if (na.GetValue(i) is Object e && map.TryGetValue(e, out object m)) na.SetValue(m, i);
						f.SetValue(o, na);
					}
					else if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
					{
						var nl = (IList)Activator.CreateInstance(v.GetType(), l);
						for (int i = 0; i < nl.Count; i++)
							if (nl[i] is Object e && map.TryGetValue(e, out object m)) nl[i] = m;
						f.SetValue(o, nl);
					}
				}
			}
		}
	}
}
