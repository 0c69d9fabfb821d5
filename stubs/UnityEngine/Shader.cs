// Stands in for the engine (UnityEngine): a shader is its ShaderLab text and the name it declares;
// nothing is compiled.
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Regex	NAME = new Regex("^\\s*Shader\\s+\"([^\"]*)\"");

		private string			source;

		private Shader(string name, string source)
		{
			this.name   = name;
			this.source = source;
		}

		/** a shader from ShaderLab text (`Shader "name" { ... }`), or null when the text is no shader */
		internal static Shader fromText(string text)
		{
			Match m = NAME.Match(stripComments(text));
			if (!m.Success)
				return null;
			return new Shader(m.Groups[1].Value, text);
		}

		private static string stripComments(string text)
		{
			return Regex.Replace(text, "//[^\\n]*|/\\*.*?\\*/", "", RegexOptions.Singleline);
		}
	}
}
