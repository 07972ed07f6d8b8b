// Stands in for UnityEngine's Component, Behaviour and MonoBehaviour (with coroutines).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject => go;
		public Transform transform => go.transform;
		/// <summary>
		/// Any string is taken as a tag here, and CompareTag below just compares strings, whereas
		/// Unity reports an error when a tag is set or compared that is not defined in its tag
		/// list.
		/// </summary>
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public bool CompareTag(string t) => go.tag == t;

		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(Type type) => go.GetComponent(type);
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
		public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { go.SendMessage(method, value, options); }
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true;

		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value) return;
				enabledFlag = value;
				if (this is MonoBehaviour b) Engine.EnabledChanged(b);
			}
		}

		public bool isActiveAndEnabled => enabledFlag && go.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, live;
		internal List<Coroutine> coroutines = new List<Coroutine>();

		internal override void ResetEngineState()
		{
			base.ResetEngineState();
			awoken = started = live = false;
			coroutines = new List<Coroutine>();
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var c = new Coroutine(this, routine);
			coroutines.Add(c);
			c.Step();
			return c;
		}

		public void StopCoroutine(Coroutine c) { if (c != null) c.done = true; }
		public void StopAllCoroutines() { foreach (Coroutine c in coroutines) c.done = true; }
		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForSecondsRealtime : YieldInstruction
	{
		internal float seconds;
		public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
	}

	/// A running coroutine: steps once a frame after Update; waits for null, WaitForSeconds,
	/// another Coroutine or a nested IEnumerator.
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		float waitUntil = float.MinValue;
		bool realtime;
		int steppedFrame;
		Coroutine waitFor;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

		internal bool Ready()
		{
			if (done || steppedFrame == Time.frameCount) return false;
			if (waitFor != null && !waitFor.done) return false;
			return (realtime ? Time.unscaledTime : Time.time) >= waitUntil;
		}

		internal void Step()
		{
			steppedFrame = Time.frameCount;
			waitFor = null;
			waitUntil = float.MinValue;
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					done = true;
					Debug.LogException(e);
					return;
				}
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0) done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { stack.Push(nested); continue; }
				if (y is WaitForSeconds w) { realtime = false; waitUntil = Time.time + w.seconds; }
				else if (y is WaitForSecondsRealtime r) { realtime = true; waitUntil = Time.unscaledTime + r.seconds; }
				else if (y is Coroutine c) waitFor = c;
				return;
			}
		}
	}
}
