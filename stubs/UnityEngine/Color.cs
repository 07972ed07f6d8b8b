// Stands in for UnityEngine.Color and Color32 (float and byte colours, converting into each other).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Float and byte colours; a float channel becomes a byte by clamping it to 0..1, scaling by
	/// 255 and rounding.
	/// </summary>
	public struct Color : IEquatable<Color>
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1f) { }

		public static Color white => new Color(1, 1, 1, 1);
		public static Color black => new Color(0, 0, 0, 1);
		public static Color grey => new Color(0.5f, 0.5f, 0.5f, 1);
		public static Color gray => grey;
		public static Color red => new Color(1, 0, 0, 1);
		public static Color green => new Color(0, 1, 0, 1);
		public static Color blue => new Color(0, 0, 1, 1);
		public static Color yellow => new Color(1, 0.92f, 0.016f, 1);
		public static Color clear => new Color(0, 0, 0, 0);

		public static Color Lerp(Color a, Color b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		public static Color operator *(Color c, float f) => new Color(c.r * f, c.g * f, c.b * f, c.a * f);
		public static Color operator *(Color x, Color y) => new Color(x.r * y.r, x.g * y.g, x.b * y.b, x.a * y.a);
		public static Color operator +(Color x, Color y) => new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a);
		public static Color operator -(Color x, Color y) => new Color(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a);
		/// <summary>
		/// Compares each channel exactly, unlike Unity, whose == on Color counts nearly equal
		/// colours as equal.
		/// </summary>
		public static bool operator ==(Color x, Color y) => x.Equals(y);
		public static bool operator !=(Color x, Color y) => !x.Equals(y);

		public bool Equals(Color o) => r == o.r && g == o.g && b == o.b && a == o.a;
		public override bool Equals(object o) => o is Color c && Equals(c);
		public override int GetHashCode() => HashCode.Combine(r, g, b, a);
		public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";

		public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
		public static implicit operator Color32(Color c) => new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
		static byte ToByte(float f) => (byte)Math.Round(Mathf.Clamp01(f) * 255f);
	}

	public struct Color32 : IEquatable<Color32>
	{
		public byte r, g, b, a;

		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		/// <summary>
		/// Interpolates through float Color and rounds, where Unity truncates the byte result: 0 to
		/// 255 at t 0.5 gives 128 here and 127 in Unity.
		/// </summary>
		public static Color32 Lerp(Color32 x, Color32 y, float t) => Color.Lerp(x, y, t);

		public bool Equals(Color32 o) => r == o.r && g == o.g && b == o.b && a == o.a;
		public override bool Equals(object o) => o is Color32 c && Equals(c);
		public override int GetHashCode() => HashCode.Combine(r, g, b, a);
		public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
	}
}
