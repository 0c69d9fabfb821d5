// Stands in for the engine's physics: a physic material, values only (Resources.Load fills them,
// the contacts in Physics.step combine them).
namespace UnityEngine
{
	// in the engine's priority order: of two materials the higher mode wins
	public enum PhysicMaterialCombine
	{
		Average,
		Minimum,
		Multiply,
		Maximum
	}

	public class PhysicMaterial : Object
	{
		public float					bounciness;
		public float					dynamicFriction = 0.6f;
		public float					staticFriction  = 0.6f;
		public PhysicMaterialCombine	bounceCombine   = PhysicMaterialCombine.Average;
		public PhysicMaterialCombine	frictionCombine = PhysicMaterialCombine.Average;
	}
}
