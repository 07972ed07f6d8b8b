// Stands in for UnityEngine.Transform: parent and children, local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return parentT; } set { SetParent(value, true); } }
		public Transform root => parentT == null ? this : parentT.root;
		public int childCount => children.Count;
		public Transform GetChild(int i) => children[i];
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

		/// <summary>
		/// Matches direct children by exact name only, unlike Unity, which also follows paths split
		/// by slashes.
		/// </summary>
		public Transform Find(string n)
		{
			foreach (Transform c in children)
				if (c.name == n) return c;
			return null;
		}

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool was = go.activeInHierarchy;
			parentT?.children.Remove(this);
			parentT = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			Engine.ActiveChanged(go, was);
		}

		static float Div(float a, float b) => b == 0f ? 0f : a / b;

		public Vector3 position
		{
			get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
			set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 up => rotation * Vector3.up;
		public Vector3 right => rotation * Vector3.right;

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = localRotation * Vector3.Scale(localScale, p) + localPosition;
			return parentT == null ? local : parentT.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (parentT != null) p = parentT.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
		}

		/// <summary>
		/// Adds the rotated step to localPosition, so a scaled parent scales the world move, unlike
		/// Unity, which moves by the step in world units along the local axes whatever the scale.
		/// </summary>
		public void Translate(Vector3 d) { localPosition += localRotation * d; }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void Rotate(Vector3 eulers, Space space = Space.Self) { Rotate(eulers, Quaternion.Euler(eulers), space); }
		public void Rotate(Vector3 axis, float angle, Space space = Space.Self) { Rotate(axis, Quaternion.AngleAxis(angle, axis), space); }

		void Rotate(Vector3 unused, Quaternion q, Space space)
		{
			if (space == Space.Self) localRotation = localRotation * q;
			else rotation = q * rotation;
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp) { rotation = Quaternion.LookRotation(worldPosition - position, worldUp); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
	}
}
