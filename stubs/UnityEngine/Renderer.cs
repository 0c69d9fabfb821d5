// Stands in for the engine (UnityEngine): renderers hold their material; nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public Material		material;
	}

	public class MeshRenderer : Renderer
	{
	}

	public static class RenderSettings
	{
		public static Color		ambientLight = new Color(0.2f, 0.2f, 0.2f, 1);
	}
}
