// Stands in for the engine's physics: colliders. Physics.step sees them in the z = 0 plane: a
// sphere as a circle, a box as an oriented rectangle, a mesh as the segment its vertices span
// (the cobweb's quad is one edge extruded in z); all scaled by the transform's localScale.
namespace UnityEngine
{
	public class Collider : Component
	{
		static int				lastId = 0;

		internal readonly int	id = ++lastId;	// names the pair of two colliders in Physics

		public PhysicMaterial	material;
	}

	public class BoxCollider : Collider
	{
		public Vector3			center = Vector3.zero;
		public Vector3			size   = Vector3.one;
	}

	public class SphereCollider : Collider
	{
		public Vector3			center = Vector3.zero;
		public float			radius = 0.5f;
	}

	public class MeshCollider : Collider
	{
		public Mesh				sharedMesh;
	}
}
