// Stands in for the engine's physics: a rigid body, moved by Physics.step in the z = 0 plane.
// Velocity is in world units (here pixels) per second, angular velocity in radians per second.
namespace UnityEngine
{
	public enum CollisionDetectionMode
	{
		Discrete,
		Continuous,
		ContinuousDynamic
	}

	public enum RigidbodyConstraints
	{
		None            = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezePosition  = 14,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezeRotation  = 112,
		FreezeAll       = 126
	}

	public class Rigidbody : Component
	{
		Vector3							linearVelocity  = Vector3.zero;
		Vector3							spinVelocity    = Vector3.zero;
		bool							sleeping;

		public float					mass            = 1.0f;
		public float					drag            = 0.0f;
		public float					angularDrag     = 0.05f;
		public bool						isKinematic;
		public bool						useGravity      = true;
		public bool						detectCollisions = true;
		public RigidbodyConstraints		constraints     = RigidbodyConstraints.None;
		public CollisionDetectionMode	collisionDetectionMode = CollisionDetectionMode.Discrete; // sub-steps stand for all modes
		public float					sleepVelocity        = Physics.sleepVelocity;
		public float					sleepAngularVelocity = Physics.sleepAngularVelocity;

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
