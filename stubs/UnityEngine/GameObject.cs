// Stands in for UnityEngine.GameObject: a named, layered, tagged holder of components, active or not.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool keptOnLoad;
		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] components)
		{
			objName = name;
			var t = new Transform();
			t.go = this;
			this.components.Add(t);
			Engine.Register(this);
			foreach (Type c in components)
				AddComponent(c);
		}

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		public bool activeSelf => activeSelfFlag;
		public bool activeInHierarchy => activeSelfFlag && (transform.parentT == null || transform.parentT.go.activeInHierarchy);
		public bool CompareTag(string t) => tag == t;

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			bool was = activeInHierarchy;
			activeSelfFlag = value;
			Engine.ActiveChanged(this, was);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		/// <summary>
		/// Components named by RequireComponent are not added here, since that attribute ignores
		/// its types, whereas Unity's AddComponent also adds the components a type requires.
		/// </summary>
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			Engine.Register(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t && !c.destroyed) return t;
			return default;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in components)
				if (c is T t && !c.destroyed) list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject g, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !g.activeInHierarchy) return;
			foreach (Component c in g.components)
				if (c is T t && !c.destroyed) list.Add(t);
			foreach (Transform child in g.transform.children)
				Collect(child.go, includeInactive, list);
		}

		/// <summary>
		/// Inactive parents are searched too, whereas Unity's GetComponentInParent by default
		/// returns only components on active objects.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parentT)
			{
				T c = t.go.GetComponent<T>();
				if (c != null) return c;
			}
			return default;
		}

		public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour b && !b.destroyed)
					received |= Engine.Call(b, method, value, value != null);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver!");
		}

		public void SendMessage(string method, SendMessageOptions options) { SendMessage(method, null, options); }

		/// <summary>
		/// Only an exact object name matches, whereas Unity's GameObject.Find also takes a path
		/// such as "Parent/Child".
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject g in Engine.objects)
				if (!g.destroyed && g.activeInHierarchy && g.objName == name) return g;
			return null;
		}
	}
}
