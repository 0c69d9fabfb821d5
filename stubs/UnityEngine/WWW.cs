// Stands in for the engine (UnityEngine): WWW reads at once (isDone is true after the constructor).
//   plain path or file://path    the file
//   jar:file://A!/E              entry E of A, where A is a folder or a zip (an APK)
//   http://... or https://...    the file of the URL's file name in WWW.webRoot (set by the host);
//                                without webRoot, or when that file is absent, error is set
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public sealed class WWW
	{
		/** folder that answers http(s) requests by file name; null: no network */
		public static string	webRoot;

		private byte[]			m_Bytes;
		private string			m_Error;

		public WWW(string url)
		{
			try
			{
				m_Bytes = fetch(url);
			}
			catch (Exception e)
			{
				m_Bytes = null;
				m_Error = e.Message;
			}
			if (m_Bytes == null && m_Error == null)
				m_Error = "Couldn't open file " + url;
		}

		public bool   isDone   { get { return true; } }
		public string error    { get { return m_Error; } }

		public byte[] bytes { get { return m_Bytes ?? new byte[0]; } }

		/** releases the loaded data */
		public void Dispose()
		{
			m_Bytes = null;
		}

		/** a new texture each time: the image's size and blank pixels; 8x8 when the data is no image */
		public Texture2D texture
		{
			get
			{
				Texture2D tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
				tex.LoadImage(bytes);
				return tex;
			}
		}

		private byte[] fetch(string url)
		{
			if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				if (webRoot == null)
				{
					m_Error = "Could not resolve host: " + new Uri(url).Host;
					return null;
				}
				string name = Uri.UnescapeDataString(Path.GetFileName(new Uri(url).AbsolutePath));
				string file = Path.Combine(webRoot, name);
				if (name.Length == 0 || !File.Exists(file))
				{
					m_Error = "404 Not Found";
					return null;
				}
				return File.ReadAllBytes(file);
			}

			if (url.StartsWith("jar:file://"))
			{
				string rest  = url.Substring("jar:file://".Length);
				int    bang  = rest.IndexOf("!/");
				string jar   = rest.Substring(0, bang);
				string entry = rest.Substring(bang + 2);
				if (Directory.Exists(jar))
					return readFile(Path.Combine(jar, entry));
				if (!File.Exists(jar))
					return null;
				using (ZipArchive zip = ZipFile.OpenRead(jar))
				{
					ZipArchiveEntry e = zip.GetEntry(entry);
					if (e == null)
						return null;
					using (Stream s = e.Open())
					{
						MemoryStream ms = new MemoryStream();
						s.CopyTo(ms);
						return ms.ToArray();
					}
				}
			}

			if (url.StartsWith("file://"))
				return readFile(url.Substring("file://".Length));

			return readFile(url);
		}

		private static byte[] readFile(string path)
		{
			return File.Exists(path) ? File.ReadAllBytes(path) : null;
		}
	}
}
