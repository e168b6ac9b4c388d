// Stand-in for Unity's engine (UnityEngine): textures; pixels live in memory, PNG encoding is real.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object
	{
		public virtual int width { get { return 0; } }
		public virtual int height { get { return 0; } }
	}

	public class Texture2D : Texture
	{
		int m_Width;
		int m_Height;
		Color[] m_Pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

		/// <summary>Every pixel starts as (0, 0, 0, 0).</summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			name = "";
			Resize(width, height);
		}

		public override int width { get { return m_Width; } }
		public override int height { get { return m_Height; } }

		void Resize(int width, int height)
		{
			m_Width = width;
			m_Height = height;
			m_Pixels = new Color[Math.Max(0, width) * Math.Max(0, height)];
		}

		/// <summary>Nothing to upload: there is no graphics device.</summary>
		public void Apply() { }

		/// <summary>Nothing to compress: pixels stay as they are.</summary>
		public void Compress(bool highQuality) { }

		/// <summary>
		/// Copies the screen rectangle into the texture at (destX, destY). There is no renderer,
		/// so the copied pixels are blank: (0, 0, 0, 0).
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			int w = (int)source.width, h = (int)source.height;
			for (int y = destY; y < destY + h && y < m_Height; y++)
				for (int x = destX; x < destX + w && x < m_Width; x++)
					if (x >= 0 && y >= 0)
						m_Pixels[y * m_Width + x] = Color.clear;
		}

		/// <summary>An 8-bit RGBA PNG of the pixels (row 0 of the texture is the bottom of the image).</summary>
		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			for (int y = m_Height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < m_Width; x++)
				{
					Color c = m_Pixels[y * m_Width + x];
					raw.WriteByte(ToByte(c.r));
					raw.WriteByte(ToByte(c.g));
					raw.WriteByte(ToByte(c.b));
					raw.WriteByte(ToByte(c.a));
				}
			}
			MemoryStream packed = new MemoryStream();
			using (ZLibStream z = new ZLibStream(packed, CompressionLevel.Optimal, true))
				raw.WriteTo(z);

			byte[] header = new byte[13];
			WriteBigEndian(header, 0, m_Width);
			WriteBigEndian(header, 4, m_Height);
			header[8] = 8;  // bits per channel
			header[9] = 6;  // colour type: RGBA
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", packed.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		/// <summary>
		/// Takes the size of a PNG from its IHDR chunk and resizes the texture to it (pixels are
		/// not decoded and become blank). False, with the texture unchanged, for anything that is
		/// not a PNG.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			byte[] signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
			if (data == null || data.Length < 33)
				return false;
			for (int i = 0; i < 8; i++)
				if (data[i] != signature[i])
					return false;
			if (ReadBigEndian(data, 8) != 13 || Encoding.ASCII.GetString(data, 12, 4) != "IHDR")
				return false;
			int w = ReadBigEndian(data, 16), h = ReadBigEndian(data, 20);
			if (w <= 0 || h <= 0 || Crc(data, 12, 17) != (uint)ReadBigEndian(data, 29))
				return false;
			Resize(w, h);
			return true;
		}

		static byte ToByte(float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255f); }

		static void WriteChunk(Stream s, string type, byte[] data)
		{
			byte[] head = new byte[8];
			WriteBigEndian(head, 0, data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
			byte[] body = new byte[4 + data.Length];
			Array.Copy(head, 4, body, 0, 4);
			Array.Copy(data, 0, body, 4, data.Length);
			byte[] crc = new byte[4];
			WriteBigEndian(crc, 0, (int)Crc(body, 0, body.Length));
			s.Write(head, 0, 4);
			s.Write(body, 0, body.Length);
			s.Write(crc, 0, 4);
		}

		static void WriteBigEndian(byte[] b, int at, int v)
		{
			b[at] = (byte)(v >> 24);
			b[at + 1] = (byte)(v >> 16);
			b[at + 2] = (byte)(v >> 8);
			b[at + 3] = (byte)v;
		}

		static int ReadBigEndian(byte[] b, int at)
		{
			return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
		}

		/// <summary>The CRC-32 that PNG chunks carry (polynomial 0xEDB88320).</summary>
		static uint Crc(byte[] b, int at, int count)
		{
			uint c = 0xFFFFFFFFu;
			for (int i = at; i < at + count; i++)
			{
				c ^= b[i];
				for (int k = 0; k < 8; k++)
					c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
			}
			return c ^ 0xFFFFFFFFu;
		}
	}
}
