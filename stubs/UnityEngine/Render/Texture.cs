// Stand-in for UnityEngine's Texture, Texture2D, RenderTexture and Graphics: a Texture2D is a real
// pixel array (bottom row first) that encodes to a valid PNG file; render textures hold only their
// size and the blank image nothing draws into; Blit draws nothing.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7 }

	public class Texture : Object
	{
		internal int w, h;
		public virtual int width { get { return w; } }
		public virtual int height { get { return h; } }
	}

	public class Texture2D : Texture
	{
		readonly TextureFormat format;
		byte[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			w = width; h = height; this.format = format;
			pixels = new byte[w * h * 4];
			if (!HasAlpha) for (int i = 3; i < pixels.Length; i += 4) pixels[i] = 255;
		}

		bool HasAlpha { get { return format != TextureFormat.RGB24 && format != TextureFormat.RGB565; } }

		public Color GetPixel(int x, int y)
		{
			int i = (Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1)) * 4;
			return new Color(pixels[i] / 255f, pixels[i + 1] / 255f, pixels[i + 2] / 255f, pixels[i + 3] / 255f);
		}
		public void SetPixel(int x, int y, Color c)
		{
			if (x < 0 || y < 0 || x >= w || y >= h) return;
			int i = (y * w + x) * 4;
			pixels[i] = Byte(c.r); pixels[i + 1] = Byte(c.g); pixels[i + 2] = Byte(c.b); pixels[i + 3] = HasAlpha ? Byte(c.a) : (byte)255;
		}
		static byte Byte(float v) { return (byte)Mathf.RoundToInt(Mathf.Clamp01(v) * 255f); }

		// Copies the rectangle of the active render texture (or the screen) to (destX, destY); the
		// stand-in draws nothing, so what it copies is that target's blank image.
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
		{
			Color blank = RenderTexture.active != null ? Color.clear : Color.black;
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
					SetPixel(destX + x, destY + y, blank);
		}
		/// <summary>
		/// Apply does nothing here, whereas in Unity it uploads the SetPixel changes to the
		/// graphics card.
		/// </summary>
		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }

		public byte[] EncodeToPNG()
		{
			int channels = HasAlpha ? 4 : 3;
			var data = new MemoryStream();
			using (var z = new ZLibStream(data, CompressionLevel.Optimal, true))
			{
				var row = new byte[1 + w * channels];
				for (int y = h - 1; y >= 0; y--)
				{
					for (int x = 0; x < w; x++)
						Buffer.BlockCopy(pixels, (y * w + x) * 4, row, 1 + x * channels, channels);
					z.Write(row, 0, row.Length);
				}
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var header = new byte[13];
			BigEndian(header, 0, (uint)w); BigEndian(header, 4, (uint)h);
			header[8] = 8; header[9] = (byte)(HasAlpha ? 6 : 2);
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", data.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void BigEndian(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
		static void Chunk(Stream s, string type, byte[] data)
		{
			var bytes = new byte[12 + data.Length];
			BigEndian(bytes, 0, (uint)data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, bytes, 4);
			Buffer.BlockCopy(data, 0, bytes, 8, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++)
			{
				crc ^= bytes[i];
				for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
			}
			BigEndian(bytes, 8 + data.Length, ~crc);
			s.Write(bytes, 0, bytes.Length);
		}
	}

	public class RenderTexture : Texture
	{
		static RenderTexture() { Runtime.ResetHooks += () => active = null; }
		public static RenderTexture active;
		public int depth;

		public RenderTexture(int width, int height, int depth) { w = width; h = height; this.depth = depth; }
		/// <summary>
		/// Create only returns true here, whereas Unity allocates the texture on the graphics card;
		/// DiscardContents likewise does nothing.
		/// </summary>
		public bool Create() { return true; }
		public void DiscardContents() { }
	}

	public static class Graphics
	{
		/// <summary>
		/// Blit leaves dest as it is here, whereas Unity draws source into dest, through mat when
		/// one is given.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
	}
}
