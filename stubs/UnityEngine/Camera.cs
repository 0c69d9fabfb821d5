// Stands in for the engine: a camera. It holds its settings and renders nothing; the player loop
// sends OnPostRender to the scripts on each camera's game object.
namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2
	}

	public class Camera : Behaviour
	{
		public bool				orthographic     = false;
		public float			orthographicSize = 5.0f;
		public Color			backgroundColor  = new Color(0.192157f, 0.301961f, 0.474510f, 0.019608f);
		public CameraClearFlags	clearFlags       = CameraClearFlags.Skybox;

		// the first camera tagged "MainCamera"
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.all)
				{
					if (go.tag != "MainCamera")
						continue;
					foreach (Component com in go.components)
					{
						Camera cam = com as Camera;
						if (cam != null)
							return cam;
					}
				}
				return null;
			}
		}
	}
}
