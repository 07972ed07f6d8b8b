using UnityEngine;

namespace rails.shared
{
	public static class Vector3Extensions
	{
		/// <summary>
		/// The point turned about pivot by degrees around the z axis (counter-clockwise for positive
		/// degrees); z is kept.
		/// </summary>
		public static Vector3 RotateAroundPoint(this Vector3 point, Vector3 pivot, float degrees)
		{
			return Quaternion.Euler(0f, 0f, degrees) * (point - pivot) + pivot;
		}
	}
}
