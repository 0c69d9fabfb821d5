// Stands in for the engine (UnityEngine): a shader is the name its ShaderLab text declares;
// nothing is compiled.
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Regex	NAME = new Regex("^\\s*Shader\\s+\"([^\"]*)\"");

		private Shader(string name)
		{
			this.name = name;
		}

		/** a shader from ShaderLab text (`Shader "name" { ... }`), or null when the text is no shader */
		internal static Shader fromText(string text)
		{
			Match m = NAME.Match(stripComments(text));
			if (!m.Success)
				return null;
			return new Shader(m.Groups[1].Value);
		}

		private static string stripComments(string text)
		{
			return Regex.Replace(text, "//[^\\n]*|/\\*.*?\\*/", "", RegexOptions.Singleline);
		}
	}
}
