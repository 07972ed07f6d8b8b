// Stands in for UnityEngine's physics types: Rigidbody, Collider, SphereCollider, BoxCollider, Collision.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
		public bool useGravity;
		public float mass = 1f;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public void MovePosition(Vector3 p) { transform.position = p; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
				return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f);
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 s = Vector3.Scale(transform.lossyScale, size);
				return new Bounds(transform.TransformPoint(center), new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}
	}

	public struct ContactPoint
	{
		public Vector3 point;
		public Vector3 normal;
		public Collider thisCollider;
		public Collider otherCollider;
	}

	/// What a collision callback receives: the other collider, its body and the contact.
	/// gameObject and transform are the body's when the other collider has one, as in the engine.
	public class Collision
	{
		public Collider collider;
		public ContactPoint[] contacts;
		public Vector3 relativeVelocity;

		public Rigidbody rigidbody => collider.attachedRigidbody;
		public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
		public Transform transform => rigidbody != null ? rigidbody.transform : collider.transform;
	}
}
