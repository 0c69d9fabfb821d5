// Stands in for the engine (UnityEngine): immediate-mode drawing. A batch collects its vertices
// between Begin and End and is dropped there; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GL
	{
		public const int	TRIANGLES      = 4;
		public const int	TRIANGLE_STRIP = 5;
		public const int	QUADS          = 7;
		public const int	LINES          = 1;

		static int				mode   = -1;
		static List<Vector3>	batch  = new List<Vector3>();

		public static void Begin(int mode)
		{
			GL.mode = mode;
			batch.Clear();
		}

		public static void Vertex3(float x, float y, float z)
		{
			Vertex(new Vector3(x, y, z));
		}

		public static void Vertex(Vector3 v)
		{
			batch.Add(v);
		}

		public static void End()
		{
			mode = -1;
			batch.Clear();
		}
	}
}
