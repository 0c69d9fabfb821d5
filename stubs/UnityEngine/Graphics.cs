// Stands in for the engine (UnityEngine): mesh drawing draws nothing.
namespace UnityEngine
{
	public static class Graphics
	{
		public static void DrawMeshNow(Mesh mesh, Vector3 position, Quaternion rotation)
		{
			DrawMeshNow(mesh, Matrix4x4.TRS(position, rotation, Vector3.one));
		}

		public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix)
		{
			if (mesh == null)
				throw new System.ArgumentNullException("mesh");
		}
	}
}
