// Stands in for UnityEngine's Bounds, Rect, Keyframe and AnimationCurve.
using System;

namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center;
		public Vector3 extents;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

		public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
		public Vector3 min { get { return center - extents; } set { SetMinMax(value, max); } }
		public Vector3 max { get { return center + extents; } set { SetMinMax(min, value); } }

		public void SetMinMax(Vector3 mn, Vector3 mx) { extents = (mx - mn) * 0.5f; center = mn + extents; }

		public bool Contains(Vector3 p)
		{
			Vector3 mn = min, mx = max;
			return p.x >= mn.x && p.x <= mx.x && p.y >= mn.y && p.y <= mx.y && p.z >= mn.z && p.z <= mx.z;
		}

		public bool Intersects(Bounds o)
		{
			return min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z;
		}

		public void Encapsulate(Vector3 p) { SetMinMax(new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z)), new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z))); }
		public void Encapsulate(Bounds b) { Encapsulate(b.min); Encapsulate(b.max); }

		public override string ToString() => $"Center: {center}, Extents: {extents}";
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public float xMin => x;
		public float yMin => y;
		public float xMax => x + width;
		public float yMax => y + height;
		public Vector2 center => new Vector2(x + width / 2f, y + height / 2f);
		public bool Contains(Vector2 p) => p.x >= x && p.x < x + width && p.y >= y && p.y < y + height;
	}

	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;

		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0; outTangent = 0; }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	/// Hermite curve through its keys; time outside the keys is clamped to the ends.
	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }

		public int length => keys.Length;
		public Keyframe this[int i] => keys[i];

		public static AnimationCurve Linear(float t0, float v0, float t1, float v1)
		{
			float s = (v1 - v0) / (t1 - t0);
			return new AnimationCurve(new Keyframe(t0, v0, 0, s), new Keyframe(t1, v1, s, 0));
		}

		public static AnimationCurve EaseInOut(float t0, float v0, float t1, float v1) => new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1));

		/// <summary>
		/// A key at a time already present is added as a duplicate here; Unity adds nothing then
		/// and returns -1.
		/// </summary>
		public int AddKey(float time, float value)
		{
			var list = new System.Collections.Generic.List<Keyframe>(keys) { new Keyframe(time, value) };
			list.Sort((p, q) => p.time.CompareTo(q.time));
			keys = list.ToArray();
			return list.FindIndex(k => k.time == time);
		}

		public float Evaluate(float t)
		{
			if (keys.Length == 0) return 0f;
			if (t <= keys[0].time) return keys[0].value;
			if (t >= keys[keys.Length - 1].time) return keys[keys.Length - 1].value;
			int i = 1;
			while (keys[i].time < t) i++;
			Keyframe a = keys[i - 1], b = keys[i];
			float dt = b.time - a.time;
			if (dt <= 0f) return b.value;
			float s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
			return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent
				+ (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
		}
	}
}
