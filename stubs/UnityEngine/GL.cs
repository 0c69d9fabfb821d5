// Stands in for the engine (UnityEngine): immediate-mode drawing. Nothing is drawn, so the
// vertices between Begin and End are dropped as they come.
namespace UnityEngine
{
	public static class GL
	{
		public const int	TRIANGLES      = 4;
		public const int	LINES          = 1;

		public static void Begin(int mode)
		{
		}

		public static void Vertex3(float x, float y, float z)
		{
		}

		public static void End()
		{
		}
	}
}
