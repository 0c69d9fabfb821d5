// Stands in for the engine: a transform. The game never parents objects, so every transform is a
// root one: its scale is the local one.
namespace UnityEngine
{
	public class Transform : Component
	{
		public Vector3		position   { get; set; } = Vector3.zero;
		public Quaternion	rotation   { get; set; } = Quaternion.identity;
		public Vector3		localScale { get; set; } = Vector3.one;

		// a game object keeps its transform while it lives
		internal override void destroyObject()
		{
			Debug.LogError("Can't destroy Transform component of '" + name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
		}
	}
}
