// Stands in for the engine (UnityEngine): a font and the text mesh that shows it; nothing is drawn.
namespace UnityEngine
{
	public sealed class Font : Object
	{
		public Material		material;
	}

	public sealed class TextMesh : Component
	{
		public string		text = "";
		public Font			font;
		public float		characterSize = 1;
	}
}
