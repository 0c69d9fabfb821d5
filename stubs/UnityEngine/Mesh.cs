// Stands in for the engine (UnityEngine): a mesh holds its arrays and bounds; it is never drawn.
// As in Unity, the array properties hand out and take copies.
namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		private Vector3[]	m_Vertices  = new Vector3[0];
		private Vector2[]	m_Uv        = new Vector2[0];
		private int[]		m_Triangles = new int[0];
		private Bounds		m_Bounds;

		public Mesh()
		{
		}

		public Vector3[] vertices
		{
			get { return (Vector3[])m_Vertices.Clone(); }
			set { m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
		}

		public Vector2[] uv
		{
			get { return (Vector2[])m_Uv.Clone(); }
			set { m_Uv = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
		}

		/** assigning triangles recalculates the bounds, as in Unity */
		public int[] triangles
		{
			get { return (int[])m_Triangles.Clone(); }
			set
			{
				m_Triangles = value == null ? new int[0] : (int[])value.Clone();
				RecalculateBounds();
			}
		}

		public Bounds bounds
		{
			get { return m_Bounds; }
			set { m_Bounds = value; }
		}

		public void Clear()
		{
			m_Vertices  = new Vector3[0];
			m_Uv        = new Vector2[0];
			m_Triangles = new int[0];
			m_Bounds    = new Bounds();
		}

		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0)
			{
				m_Bounds = new Bounds();
				return;
			}
			Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
			for (int i = 1; i < m_Vertices.Length; i++)
				b.Encapsulate(m_Vertices[i]);
			m_Bounds = b;
		}

		/** normals only light a drawn mesh, and nothing is drawn */
		public void RecalculateNormals()
		{
		}
	}
}
