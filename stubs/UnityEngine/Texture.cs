// Stands in for the engine (UnityEngine): textures. Nothing is drawn: an image gets its size from
// the PNG/JPG header; the pixels of an 8-bit, non-interlaced grey or true-colour PNG are decoded
// (the banner tests the alpha of a tapped pixel), other images keep blank pixels; the pixel arrays
// are kept as set.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	/// <summary>
	/// Texture2D keeps one level of Color pixels, with rows from the bottom, and every method reads
	/// and writes that array directly. LoadImage fills it from the image header and, for the PNGs
	/// readPngPixels handles, from the inflated, unfiltered rows. EncodeToPNG writes it back as an
	/// 8-bit RGBA PNG, whatever the format, and computes the chunk CRCs with its own table.
	/// </summary>
	public enum TextureFormat
	{
		RGB24   = 3,
		ARGB32  = 5,
	}

	public enum FilterMode
	{
		Point,
		Bilinear,
	}

	public enum TextureWrapMode
	{
		Repeat,
		Clamp,
	}

	public class Texture : Object
	{
		protected int			m_Width;
		protected int			m_Height;

		public FilterMode		filterMode = FilterMode.Bilinear;
		public TextureWrapMode	wrapMode   = TextureWrapMode.Repeat;
		public int				anisoLevel = 1;

		public virtual int width  { get { return m_Width; } }
		public virtual int height { get { return m_Height; } }
	}

	public class Texture2D : Texture
	{
		/** size of the image Unity gives for data it cannot decode */
		const int	BAD_IMAGE_SIZE = 8;

		private TextureFormat	m_Format;
		private Color[]			pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true)
		{
		}

		/// <summary>
		/// The mipmap flag is ignored, so this stub keeps a single pixel level, unlike Unity, which
		/// builds a mip chain when the flag is true.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_Format = format;
			resize(width, height);
		}

		public TextureFormat format { get { return m_Format; } }

		private void resize(int w, int h)
		{
			m_Width  = w;
			m_Height = h;
			pixels   = new Color[w * h];
		}

		// pixels: rows from the bottom, as Unity
		public Color GetPixel(int x, int y)
		{
			x = wrap(x, m_Width);
			y = wrap(y, m_Height);
			return pixels[y * m_Width + x];
		}

		private int wrap(int v, int size)
		{
			if (wrapMode == TextureWrapMode.Clamp)
				return Mathf.Clamp(v, 0, size - 1);
			v %= size;
			return v < 0 ? v + size : v;
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= m_Width || y >= m_Height)
				return;
			pixels[y * m_Width + x] = color;
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			checkBlock(x, y, blockWidth, blockHeight);
			Color[] res = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				Array.Copy(pixels, (y + j) * m_Width + x, res, j * blockWidth, blockWidth);
			return res;
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			checkBlock(x, y, blockWidth, blockHeight);
			if (colors.Length < blockWidth * blockHeight)
				throw new ArgumentException("Array size must be at least width*height");
			for (int j = 0; j < blockHeight; j++)
				Array.Copy(colors, j * blockWidth, pixels, (y + j) * m_Width + x, blockWidth);
		}

		/// <summary>
		/// The miplevel argument is ignored and the block always goes into the single level, unlike
		/// Unity, which writes into the given mip level.
		/// </summary>
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors, int miplevel)
		{
			SetPixels(x, y, blockWidth, blockHeight, colors);
		}

		private void checkBlock(int x, int y, int blockWidth, int blockHeight)
		{
			if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > m_Width || y + blockHeight > m_Height)
				throw new ArgumentException("Texture rectangle is out of bounds (" + x + " + " + blockWidth + " > " + m_Width
				                            + " or " + y + " + " + blockHeight + " > " + m_Height + ")");
		}

		/** uploads to the graphics card in Unity; here the pixels just stay as set */
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
		{
		}

		public void Apply()
		{
		}

		/** takes the size from a PNG or JPG header, and the pixels of a PNG readPngPixels reads (else
		    blank pixels); other data gives an 8x8 texture and false */
		public bool LoadImage(byte[] data)
		{
			int w, h;
			if (readPngSize(data, out w, out h))
			{
				m_Format = TextureFormat.ARGB32;
				resize(w, h);
				readPngPixels(data);
				return true;
			}
			if (readJpgSize(data, out w, out h))
			{
				m_Format = TextureFormat.RGB24;
				resize(w, h);
				return true;
			}
			m_Format = TextureFormat.ARGB32;
			resize(BAD_IMAGE_SIZE, BAD_IMAGE_SIZE);
			return false;
		}

		static readonly byte[] PNG_SIGNATURE = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };

		private static bool readPngSize(byte[] data, out int w, out int h)
		{
			w = h = 0;
			if (data == null || data.Length < 24)
				return false;
			for (int i = 0; i < PNG_SIGNATURE.Length; i++)
				if (data[i] != PNG_SIGNATURE[i])
					return false;
			// the first chunk is IHDR: width and height, big-endian
			if (data[12] != 'I' || data[13] != 'H' || data[14] != 'D' || data[15] != 'R')
				return false;
			w = readBig32(data, 16);
			h = readBig32(data, 20);
			return w > 0 && h > 0;
		}

		/** 8-bit grey (0), RGB (2), grey and alpha (4) or RGBA (6), not interlaced; other PNGs stay blank */
		private void readPngPixels(byte[] data)
		{
			int channels;
			switch (data[25])
			{
				case 0:  channels = 1; break;
				case 2:  channels = 3; break;
				case 4:  channels = 2; break;
				case 6:  channels = 4; break;
				default: return;
			}
			if (data[24] != 8 || data[28] != 0)
				return;

			MemoryStream packed = new MemoryStream();
			for (int pos = 8; pos + 8 <= data.Length; )
			{
				int len = readBig32(data, pos);
				if (data[pos + 4] == 'I' && data[pos + 5] == 'D' && data[pos + 6] == 'A' && data[pos + 7] == 'T')
					packed.Write(data, pos + 8, len);
				pos += 12 + len;
			}
			int stride = m_Width * channels;
			byte[] raw = new byte[m_Height * (stride + 1)];
			packed.Position = 0;
			using (ZLibStream z = new ZLibStream(packed, CompressionMode.Decompress))
				z.ReadExactly(raw, 0, raw.Length);

			// undo the row filters (None, Sub, Up, Average, Paeth) in place; rows run from the top
			for (int y = 0; y < m_Height; y++)
			{
				int row = y * (stride + 1) + 1;
				int filter = raw[row - 1];
				for (int i = 0; filter != 0 && i < stride; i++)
				{
					int a = i >= channels ? raw[row + i - channels] : 0;
					int b = y > 0 ? raw[row + i - stride - 1] : 0;
					int c = i >= channels && y > 0 ? raw[row + i - channels - stride - 1] : 0;
					int p = a + b - c;
					int pred = filter == 1 ? a : filter == 2 ? b : filter == 3 ? (a + b) / 2 :
						(Math.Abs(p - a) <= Math.Abs(p - b) && Math.Abs(p - a) <= Math.Abs(p - c) ? a : Math.Abs(p - b) <= Math.Abs(p - c) ? b : c);
					raw[row + i] = (byte)(raw[row + i] + pred);
				}
				for (int x = 0; x < m_Width; x++)
				{
					int q = row + x * channels;
					float r = raw[q] / 255.0f;
					float g = channels >= 3 ? raw[q + 1] / 255.0f : r;
					float bl = channels >= 3 ? raw[q + 2] / 255.0f : r;
					float al = channels == 4 ? raw[q + 3] / 255.0f : channels == 2 ? raw[q + 1] / 255.0f : 1.0f;
					pixels[(m_Height - 1 - y) * m_Width + x] = new Color(r, g, bl, al);
				}
			}
		}

		private static bool readJpgSize(byte[] data, out int w, out int h)
		{
			w = h = 0;
			if (data == null || data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8)
				return false;
			int pos = 2;
			while (pos + 4 <= data.Length)
			{
				if (data[pos] != 0xFF)
					return false;
				int marker = data[pos + 1];
				if (marker == 0xFF)
				{
					pos++;
					continue;
				}
				if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7))
				{
					pos += 2;
					continue;
				}
				int len = (data[pos + 2] << 8) | data[pos + 3];
				// start of frame: SOF0..SOF15 except DHT (C4), JPG (C8) and DAC (CC)
				if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
				{
					if (pos + 9 > data.Length)
						return false;
					h = (data[pos + 5] << 8) | data[pos + 6];
					w = (data[pos + 7] << 8) | data[pos + 8];
					return w > 0 && h > 0;
				}
				if (marker == 0xD9 || marker == 0xDA)
					return false;
				pos += 2 + len;
			}
			return false;
		}

		private static int readBig32(byte[] data, int pos)
		{
			return (data[pos] << 24) | (data[pos + 1] << 16) | (data[pos + 2] << 8) | data[pos + 3];
		}

		/** a real PNG (8-bit RGBA) of the kept pixels */
		public byte[] EncodeToPNG()
		{
			byte[] raw = new byte[m_Height * (1 + m_Width * 4)];
			int p = 0;
			// PNG rows run from the top
			for (int y = m_Height - 1; y >= 0; y--)
			{
				raw[p++] = 0;
				for (int x = 0; x < m_Width; x++)
				{
					Color c = pixels[y * m_Width + x];
					raw[p++] = toByte(c.r);
					raw[p++] = toByte(c.g);
					raw[p++] = toByte(c.b);
					raw[p++] = toByte(c.a);
				}
			}

			MemoryStream packed = new MemoryStream();
			using (ZLibStream z = new ZLibStream(packed, CompressionLevel.Optimal, true))
				z.Write(raw, 0, raw.Length);

			byte[] ihdr = new byte[13];
			writeBig32(ihdr, 0, m_Width);
			writeBig32(ihdr, 4, m_Height);
			ihdr[8] = 8;	// bit depth
			ihdr[9] = 6;	// colour type RGBA

			MemoryStream png = new MemoryStream();
			png.Write(PNG_SIGNATURE, 0, PNG_SIGNATURE.Length);
			writeChunk(png, "IHDR", ihdr);
			writeChunk(png, "IDAT", packed.ToArray());
			writeChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static byte toByte(float f)
		{
			return (byte)Mathf.RoundToInt(Mathf.Clamp01(f) * 255.0f);
		}

		private static void writeBig32(byte[] data, int pos, int v)
		{
			data[pos]     = (byte)(v >> 24);
			data[pos + 1] = (byte)(v >> 16);
			data[pos + 2] = (byte)(v >> 8);
			data[pos + 3] = (byte)v;
		}

		private static void writeChunk(Stream s, string type, byte[] body)
		{
			byte[] head = new byte[8];
			writeBig32(head, 0, body.Length);
			for (int i = 0; i < 4; i++)
				head[4 + i] = (byte)type[i];
			s.Write(head, 0, 8);
			s.Write(body, 0, body.Length);

			uint crc = crc32(0xFFFFFFFF, head, 4, 4);
			crc = crc32(crc, body, 0, body.Length) ^ 0xFFFFFFFF;
			byte[] tail = new byte[4];
			writeBig32(tail, 0, (int)crc);
			s.Write(tail, 0, 4);
		}

		static uint[] crcTable;

		private static uint crc32(uint crc, byte[] data, int offset, int count)
		{
			if (crcTable == null)
			{
				crcTable = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++)
						c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
					crcTable[n] = c;
				}
			}
			for (int i = offset; i < offset + count; i++)
				crc = crcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
			return crc;
		}
	}
}
