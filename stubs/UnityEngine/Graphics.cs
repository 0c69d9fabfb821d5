// Stands in for the engine (UnityEngine): mesh drawing draws nothing.
namespace UnityEngine
{
	public static class Graphics
	{
		public static void DrawMeshNow(Mesh mesh, Vector3 position, Quaternion rotation)
		{
			checkMesh(mesh);
		}

		public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix)
		{
			checkMesh(mesh);
		}

		// as the engine: a missing mesh is an error
		static void checkMesh(Mesh mesh)
		{
			if (mesh == null)
				throw new System.ArgumentNullException("mesh");
		}
	}
}
