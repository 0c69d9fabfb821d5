// Stands in for the engine's physics: the hinge joint. A body that is not kinematic and has a hinge
// turns about its own pivot point at motor.targetVelocity degrees
// per second while useMotor is on (a positive speed turns the way a positive angle about the axis
// does); it is pinned there and contacts do not push it.
namespace UnityEngine
{
	public struct JointMotor
	{
		public float	targetVelocity;
		public float	force;
		public bool		freeSpin;
	}

	public class Joint : Component
	{
		public Rigidbody	connectedBody;	// the pair of the two bodies never collides
		public Vector3		axis   = Vector3.right;
	}

	public class HingeJoint : Joint
	{
		public JointMotor	motor;
		public bool			useMotor;
		public bool			useLimits;
	}
}
