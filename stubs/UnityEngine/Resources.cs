// Stands in for the engine (UnityEngine): Resources.Load reads Assets/Resources/<path>.<any
// extension> under Resources.root (set by the host) and makes the asset the file holds: a Shader
// from ShaderLab text, an AudioClip from a WAV file, a PhysicMaterial from `key: value` lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		/** the Assets/Resources folder; set by the host */
		public static string	root;

		// one instance per asset, as Unity hands out the same object on each load
		static Dictionary<string, Object>	loaded = new Dictionary<string, Object>();

		/** the asset at path (no extension) of the given type, or null */
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (root == null || path == null)
				return null;

			string dir = Path.Combine(root, Path.GetDirectoryName(path) ?? "");
			string baseName = Path.GetFileName(path);
			if (!Directory.Exists(dir) || baseName.Length == 0)
				return null;

			string[] files = Directory.GetFiles(dir, baseName + ".*");
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string file in files)
			{
				if (Path.GetFileNameWithoutExtension(file) != baseName || file.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
					continue;

				Object asset;
				if (!loaded.TryGetValue(file, out asset))
				{
					asset = makeAsset(baseName, File.ReadAllBytes(file));
					if (asset == null)
						continue;
					loaded[file] = asset;
				}
				if (systemTypeInstance.IsInstanceOfType(asset))
					return asset;
			}
			return null;
		}

		/** every asset stays loaded: there is nothing to free */
		public static void UnloadUnusedAssets()
		{
		}

		private static Object makeAsset(string name, byte[] data)
		{
			AudioClip clip = AudioClip.fromWav(name, data);
			if (clip != null)
				return clip;

			string text = Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
			Shader shader = Shader.fromText(text);
			if (shader != null)
				return shader;

			return readPhysicMaterial(name, text);
		}

		/** a physic material from `key: value` lines (a Unity .physicMaterial file is such YAML):
		 *  bounciness, dynamicFriction, staticFriction and name (or m_Name); null without a friction
		 *  or bounciness line */
		private static PhysicMaterial readPhysicMaterial(string fileName, string text)
		{
			Dictionary<string, string> values = new Dictionary<string, string>();
			foreach (string line in text.Split('\n'))
			{
				int colon = line.IndexOf(':');
				if (colon > 0)
					values[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
			}
			if (!values.ContainsKey("bounciness") && !values.ContainsKey("dynamicFriction") && !values.ContainsKey("staticFriction"))
				return null;

			PhysicMaterial mat = new PhysicMaterial();
			string name;
			mat.name = values.TryGetValue("name", out name) || values.TryGetValue("m_Name", out name) ? name : fileName;
			mat.bounciness      = readFloat(values, "bounciness", mat.bounciness);
			mat.dynamicFriction = readFloat(values, "dynamicFriction", mat.dynamicFriction);
			mat.staticFriction  = readFloat(values, "staticFriction", mat.staticFriction);
			return mat;
		}

		private static float readFloat(Dictionary<string, string> values, string key, float def)
		{
			string s;
			if (!values.TryGetValue(key, out s))
				return def;
			return float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
		}
	}
}
