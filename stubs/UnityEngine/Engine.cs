// The engine's player loop, driven by the host: lifecycle messages by method name, the frame loop,
// destroys at the end of the frame and scene loads. Not a Unity type; the host's handle on the stand-in.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static int building;
		static List<MonoBehaviour> pending = new List<MonoBehaviour>();
		static List<(Object obj, float time)> toDestroy = new List<(Object, float)>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		internal static (Scene scene, LoadSceneMode mode)? sceneToLoad;

		/// Where the Debug lines and scene loads go (the console unless the host says otherwise).
		public static Action<string> Output = Console.WriteLine;
		/// Set by Application.Quit; the host's loop ends on it.
		public static bool QuitRequested { get; internal set; }
		/// Raised by Reset, so the library stand-ins forget their state too.
		internal static event Action Resetting;

		/// Forgets every object, scene, key and time, as at a fresh start (for tests that run the game again).
		public static void Reset()
		{
			Resetting?.Invoke();
			objects.Clear();
			behaviours.Clear();
			pending.Clear();
			toDestroy.Clear();
			builders.Clear();
			sceneToLoad = null;
			building = 0;
			QuitRequested = false;
			Output = Console.WriteLine;
			Time.Reset();
			Input.Reset();
			Screen.width = 1920;
			Screen.height = 1080;
			SceneManager.Reset();
			PlayerPrefs.Reset();
			Physics.Reset();
			Random.InitState(1);
		}

		/// Registers a scene by build index and name; build makes its objects when it loads.
		public static void RegisterScene(int buildIndex, string name, Action build)
		{
			builders[name] = build;
			SceneManager.Register(buildIndex, name);
		}

		/// Runs code that makes objects the way a scene load does: Awake and OnEnable come after it.
		public static void Build(Action make)
		{
			building++;
			try { make(); }
			finally { EndBuild(); }
		}

		/// Loads a scene at once (the start of the program); during play use SceneManager.
		public static void LoadScene(int buildIndex)
		{
			SceneManager.LoadScene(buildIndex);
			DoPendingLoad();
		}

		/// One frame: Start calls, fixed steps with physics, OnMouseDown, Update, coroutines, LateUpdate, OnGUI,
		/// destroys, then a pending scene load.
		public static void Step()
		{
			Time.BeginFrame();
			RunStarts();
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
			{
				Time.BeginFixed();
				CallAll("FixedUpdate");
				Physics.Step();
				Time.EndFixed();
			}
			SendMouseDown();
			RunStarts();
			CallAll("Update");
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.destroyed || !b.go.activeInHierarchy) continue;
				foreach (Coroutine c in b.coroutines.ToArray())
					if (c.Ready()) c.Step();
				b.coroutines.RemoveAll(c => c.done);
			}
			CallAll("LateUpdate");
			foreach (KeyCode k in Input.PressedThisFrame())
			{
				Event.current = new Event { type = EventType.KeyDown, keyCode = k };
				CallAll("OnGUI");
			}
			Event.current = new Event { type = EventType.Repaint };
			CallAll("OnGUI");
			DestroyDue();
			DoPendingLoad();
			Input.EndFrame();
		}

		/// Sends OnApplicationFocus / OnApplicationPause to every active behaviour.
		public static void SendApplicationFocus(bool focus) { CallAll("OnApplicationFocus", focus); }
		public static void SendApplicationPause(bool pause) { CallAll("OnApplicationPause", pause); }

		/// OnMouseDown, before Update, to the object of the nearest collider under the mouse when its left
		/// button goes down and under each touch that begins (a touch counts as that button); the first
		/// enabled camera that finds one decides.
		static void SendMouseDown()
		{
			var points = new List<Vector3>();
			if (Input.GetMouseButtonDown(0)) points.Add(Input.mousePosition);
			for (int i = 0; i < Input.touchCount; i++)
				if (Input.GetTouch(i).phase == TouchPhase.Began) points.Add(Input.GetTouch(i).position);
			foreach (Vector3 point in points)
				foreach (Camera cam in Object.FindObjectsOfType<Camera>())
				{
					Collider under = cam.enabled ? cam.ColliderUnder(point) : null;
					if (under == null) continue;
					under.gameObject.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
					break;
				}
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.live && !b.started && !b.destroyed)
				{
					b.started = true;
					Call(b, "Start");
				}
		}

		internal static void CallAll(string method, object arg = null)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.live && b.started && !b.destroyed)
					Call(b, method, arg, arg != null);
		}

		/// Calls a message by name on a behaviour, private methods too, as the engine does.
		internal static bool Call(MonoBehaviour b, string method, object arg = null, bool withArg = false)
		{
			MethodInfo[] found = Find(b.GetType(), method);
			if (found.Length == 0) return false;
			MethodInfo m = Array.Find(found, x => x.GetParameters().Length == (withArg ? 1 : 0)) ?? found[0];
			object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
			try
			{
				object r = m.Invoke(b, args);
				if (r is System.Collections.IEnumerator routine) b.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		static MethodInfo[] Find(Type t, string method)
		{
			if (methods.TryGetValue((t, method), out MethodInfo[] found)) return found;
			var list = new List<MethodInfo>();
			for (Type x = t; x != null && x != typeof(MonoBehaviour); x = x.BaseType)
				foreach (MethodInfo m in x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == method && m.GetParameters().Length <= 1 && !list.Exists(o => o.GetBaseDefinition() == m.GetBaseDefinition()))
						list.Add(m);
			return methods[(t, method)] = list.ToArray();
		}

		internal static void Register(Object o)
		{
			if (o is GameObject g)
			{
				if (!objects.Contains(g)) objects.Add(g);
			}
			else if (o is MonoBehaviour b)
			{
				if (!behaviours.Contains(b)) behaviours.Add(b);
				if (b.go.activeInHierarchy) Activate(b);
			}
		}

		internal static void EndBuild()
		{
			if (--building > 0) return;
			while (pending.Count > 0)
			{
				MonoBehaviour[] now = pending.ToArray();
				pending.Clear();
				foreach (MonoBehaviour b in now)
					if (!b.destroyed && b.go.activeInHierarchy) Activate(b);
			}
		}

		static void Activate(MonoBehaviour b)
		{
			if (building > 0) { if (!pending.Contains(b)) pending.Add(b); return; }
			if (!b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake");
				if (b.destroyed || !b.go.activeInHierarchy) return;
			}
			if (b.enabledFlag && !b.live)
			{
				b.live = true;
				Call(b, "OnEnable");
			}
		}

		static void Deactivate(MonoBehaviour b, bool stopCoroutines)
		{
			if (b.live)
			{
				b.live = false;
				Call(b, "OnDisable");
			}
			if (stopCoroutines) b.StopAllCoroutines();
		}

		internal static void EnabledChanged(MonoBehaviour b)
		{
			if (b.destroyed || !b.go.activeInHierarchy || !b.awoken) return;
			if (b.enabledFlag) Activate(b);
			else Deactivate(b, false);
		}

		internal static void ActiveChanged(GameObject g, bool was)
		{
			bool now = g.activeInHierarchy;
			if (was != now) Propagate(g, now);
		}

		// The object itself changed state; of its children only those active in themselves follow.
		static void Propagate(GameObject g, bool active)
		{
			foreach (Component c in g.components.ToArray())
				if (c is MonoBehaviour b && !b.destroyed && behaviours.Contains(b))
				{
					if (active) Activate(b);
					else Deactivate(b, true);
				}
			foreach (Transform child in g.transform.children.ToArray())
				if (child.go.activeSelfFlag) Propagate(child.go, active);
		}

		internal static void Destroy(Object o, float delay)
		{
			if (!ReferenceEquals(o, null) && !o.destroyed) toDestroy.Add((o, Time.time + delay));
		}

		static void DestroyDue()
		{
			var due = toDestroy.FindAll(d => d.time <= Time.time);
			toDestroy.RemoveAll(d => d.time <= Time.time);
			foreach (var d in due)
				DestroyNow(d.obj);
		}

		internal static void DestroyNow(Object o)
		{
			if (ReferenceEquals(o, null) || o.destroyed) return;
			if (o is GameObject g)
			{
				bool active = g.activeInHierarchy;
				foreach (Transform child in g.transform.children.ToArray())
					DestroyNow(child.go);
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour b) EndBehaviour(b, active);
				foreach (Component c in g.components)
					c.destroyed = true;
				g.transform.parentT?.children.Remove(g.transform);
				g.destroyed = true;
				objects.Remove(g);
			}
			else if (o is Component c && !(o is Transform))
			{
				if (c is MonoBehaviour b) EndBehaviour(b, c.go.activeInHierarchy);
				c.destroyed = true;
				c.go.components.Remove(c);
			}
			else o.destroyed = true;
		}

		static void EndBehaviour(MonoBehaviour b, bool active)
		{
			if (active) Deactivate(b, true);
			if (b.awoken) Call(b, "OnDestroy");
			b.destroyed = true;
			behaviours.Remove(b);
		}

		static void DoPendingLoad()
		{
			if (sceneToLoad == null) return;
			var (scene, mode) = sceneToLoad.Value;
			sceneToLoad = null;
			if (mode == LoadSceneMode.Single)
				foreach (GameObject g in objects.ToArray())
					if (!g.destroyed && g.transform.parentT == null && !g.keptOnLoad) DestroyNow(g);
			Output("Scene loaded: " + scene.buildIndex + " " + scene.name);
			Time.LevelLoaded();
			SceneManager.SetActive(scene);
			Build(builders[scene.name]);
			SceneManager.RaiseLoaded(scene, mode);
		}
	}
}
