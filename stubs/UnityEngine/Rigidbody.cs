// Stands in for the engine's physics: a rigid body, moved by Physics.step in the z = 0 plane.
// Velocity is in world units (here pixels) per second, angular velocity in radians per second.
namespace UnityEngine
{
	public enum CollisionDetectionMode
	{
		Discrete,
		ContinuousDynamic = 2
	}

	// the game freezes only what the plane already keeps (z, and the turns about x and y)
	public enum RigidbodyConstraints
	{
		None            = 0,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32
	}

	public class Rigidbody : Component
	{
		Vector3							linearVelocity  = Vector3.zero;
		Vector3							spinVelocity    = Vector3.zero;
		bool							sleeping;

		public float					mass            = 1.0f;
		public float					angularDrag     = 0.05f;
		public bool						isKinematic;
		public bool						detectCollisions = true;
		public RigidbodyConstraints		constraints     = RigidbodyConstraints.None;
		public CollisionDetectionMode	collisionDetectionMode = CollisionDetectionMode.Discrete; // sub-steps stand for all modes

		// setting a velocity wakes the body, as in the engine
		public Vector3 velocity
		{
			get { return linearVelocity; }
			set { linearVelocity = value; sleeping = false; }
		}

		public Vector3 angularVelocity
		{
			get { return spinVelocity; }
			set { spinVelocity = value; sleeping = false; }
		}

		// a sleeping body keeps still (no gravity) until it is woken, given a velocity or hit
		public void Sleep()
		{
			linearVelocity = Vector3.zero;
			spinVelocity   = Vector3.zero;
			sleeping       = true;
		}

		public void WakeUp()     { sleeping = false; }
		public bool IsSleeping() { return sleeping; }
	}
}
