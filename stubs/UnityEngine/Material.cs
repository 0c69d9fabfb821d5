// Stands in for the engine (UnityEngine): a material holds its shader, colour and texture; SetPass
// draws nothing.
namespace UnityEngine
{
	public class Material : Object
	{
		public Shader		shader;
		public Color		color = new Color(1, 1, 1, 1);
		public Texture		mainTexture;

		public Material(Shader shader)
		{
			this.shader = shader;
			this.name   = "";
		}

		/** makes the pass current for GL and Graphics.DrawMeshNow: there is nothing to set up */
		public bool SetPass(int pass)
		{
			return true;
		}
	}
}
