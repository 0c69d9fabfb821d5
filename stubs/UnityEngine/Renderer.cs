// Stands in for the engine (UnityEngine): renderers hold their material; nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		private Material	m_Shared;
		private bool		instanced;

		public bool			enabled = true;

		public Material sharedMaterial
		{
			get { return m_Shared; }
			set { m_Shared = value; instanced = false; }
		}

		/** as Unity: the first read makes this renderer its own copy of the shared material */
		public Material material
		{
			get
			{
				if (!instanced && m_Shared != null)
				{
					m_Shared = new Material(m_Shared);
					m_Shared.name += " (Instance)";
					instanced = true;
				}
				return m_Shared;
			}
			set
			{
				m_Shared  = value;
				instanced = true;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public static class RenderSettings
	{
		public static Color		ambientLight = new Color(0.2f, 0.2f, 0.2f, 1);
	}
}
