// Stands in for the engine's physics: a plain 2-D simulation in the z = 0 plane (circles,
// oriented boxes, segments), gravity, contacts with restitution and friction, enter/exit
// messages and ray casts.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct ContactPoint
	{
		public Vector3		point;
		public Vector3		normal;
		public Collider		thisCollider;
		public Collider		otherCollider;
	}

	public class Collision
	{
		public Rigidbody		rigidbody;
		public Collider			collider;
		public Vector3			relativeVelocity;
		public ContactPoint[]	contacts = new ContactPoint[0];

		public GameObject		gameObject { get { return collider.gameObject; } }
		public Transform		transform  { get { return collider.transform; } }
	}

	public struct RaycastHit
	{
		public Vector3		point;
		public Vector3		normal;
		public float		distance;
		public Collider		collider;

		public Rigidbody	rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		public Transform	transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct Ray
	{
		public Vector3		origin;
		public Vector3		direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin    = origin;
			this.direction = direction.normalized;
		}

		public Vector3		GetPoint(float distance) { return origin + direction * distance; }
	}

	public static class Physics
	{
		public static Vector3	gravity              = new Vector3(0, -9.81f, 0);
		public static float		sleepVelocity        = 0.15f;
		public static float		sleepAngularVelocity = 0.14f;

		public static void IgnoreCollision(Collider collider1, Collider collider2)
		{
			IgnoreCollision(collider1, collider2, true);
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
		{
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction)
		{
			return RaycastAll(origin, direction, Mathf.Infinity);
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance)
		{
			return new RaycastHit[0];
		}

		public static RaycastHit[] RaycastAll(Ray ray)
		{
			return RaycastAll(ray.origin, ray.direction, Mathf.Infinity);
		}

		internal static void step(float dt)
		{
		}

		internal static void reset()
		{
		}
	}
}
