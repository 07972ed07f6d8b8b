// Stands in for the rest of UnityEngine the scripts name: attributes, GUI events, the event-system
// pointer interface, the render-only components (data holders) and two empty namespaces.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class MultilineAttribute : Attribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int min, int max) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class SelectionBaseAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type t) { } public RequireComponent(Type t, Type t2) { } }
	[AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string name) { } }

	public enum EventType { MouseDown, MouseUp, MouseMove, MouseDrag, KeyDown, KeyUp, ScrollWheel, Repaint, Layout }

	/// The GUI event of an OnGUI pass: one KeyDown pass per key pressed in the frame, then a Repaint pass.
	public class Event
	{
		public static Event current { get; internal set; } = new Event();
		public EventType type = EventType.Layout;
		public KeyCode keyCode;
	}

	/// Immediate-mode GUI: draws nothing; buttons are never pressed.
	public static class GUILayout
	{
		public static void BeginArea(Rect area) { }
		public static void EndArea() { }
		public static void Label(string text) { }
		public static bool Button(string text) => false;
	}

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	/// An orthographic camera as data; ScreenToWorldPoint is the orthographic math over Screen's size.
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public Color backgroundColor = Color.black;
		public CameraClearFlags clearFlags = CameraClearFlags.SolidColor;
		public int cullingMask = -1;
		public float depth;

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float aspect = (float)Screen.width / Screen.height;
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x / Screen.width * 2f - 1f) * orthographicSize * aspect, c.y + (p.y / Screen.height * 2f - 1f) * orthographicSize, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			float aspect = (float)Screen.width / Screen.height;
			Vector3 c = transform.position;
			return new Vector3(((w.x - c.x) / (orthographicSize * aspect) + 1f) / 2f * Screen.width, ((w.y - c.y) / orthographicSize + 1f) / 2f * Screen.height, w.z - c.z);
		}

		/// The active collider, on a layer the camera shows, whose bounds contain the screen point in x/y;
		/// of several, the one nearest the camera (smallest z). How a click or touch finds its target.
		internal Collider ColliderUnder(Vector3 screenPoint)
		{
			Vector3 world = ScreenToWorldPoint(screenPoint);
			Collider best = null;
			foreach (Collider collider in FindObjectsOfType<Collider>())
			{
				if (!collider.enabled || (cullingMask & (1 << collider.gameObject.layer)) == 0) continue;
				Bounds bounds = collider.bounds;
				if (world.x < bounds.min.x || world.x > bounds.max.x || world.y < bounds.min.y || world.y > bounds.max.y) continue;
				if (best == null || bounds.center.z < best.bounds.center.z) best = collider;
			}
			return best;
		}
	}

	public class Mesh : Object
	{
		Color32[] colors = new Color32[0];
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];

		/// Like the engine's getter, a copy each time.
		public Color32[] colors32 { get { return (Color32[])colors.Clone(); } set { colors = (Color32[])(value ?? new Color32[0]).Clone(); } }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Material() { }
		public Material(Material m) { color = m.color; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
		public Material sharedMaterial;
		public int sortingOrder;
	}

	public class MeshRenderer : Renderer { }

	/// Its mesh is made its own on first use, as the engine does when a shared mesh is read through `mesh`.
	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		Mesh own;

		internal override void ResetEngineState() { base.ResetEngineState(); own = null; }

		public Mesh mesh
		{
			get
			{
				if (own == null || own != sharedMesh)
				{
					own = new Mesh { name = sharedMesh?.name ?? "Mesh" };
					if (sharedMesh != null) { own.colors32 = sharedMesh.colors32; own.vertices = (Vector3[])sharedMesh.vertices.Clone(); own.triangles = (int[])sharedMesh.triangles.Clone(); }
					sharedMesh = own;
				}
				return own;
			}
			set { own = sharedMesh = value; }
		}
	}

	public class Font : Object { }
	public class AudioClip : Object { }
	public class Texture : Object { }
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }

	public class PointerEventData
	{
		public Vector2 position;
		public int pointerId;
	}
}

namespace UnityEngine.UI
{
	// The scripts import this namespace and use nothing from it.
	internal static class Unused { }
}

namespace UnityEngine.Profiling
{
	// The scripts import this namespace and use nothing from it.
	internal static class Unused { }
}
