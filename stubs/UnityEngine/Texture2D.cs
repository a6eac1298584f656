// Stands in for the Unity engine: Texture2D, pixels in memory (row 0 at the bottom). Nothing renders, so
// ReadPixels reads a blank (black) picture; EncodeToPNG writes a real PNG of the pixels.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public class Texture2D : Texture
	{
		readonly int channels;
		readonly byte[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		/// <summary>
		/// mipChain is ignored and no mip levels are kept, unlike Unity. Any format other than
		/// RGB24 is stored as four bytes a pixel.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			widthValue = width; heightValue = height;
			channels = textureFormat == TextureFormat.RGB24 ? 3 : 4;
			pixels = new byte[width * height * channels];
		}

		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = Math.Max(0, destY); y < Math.Min(height, destY + (int)source.height); y++)
				for (int x = Math.Max(0, destX); x < Math.Min(width, destX + (int)source.width); x++)
				{
					int i = (y * width + x) * channels;
					pixels[i] = pixels[i + 1] = pixels[i + 2] = 0;
					if (channels == 4) pixels[i + 3] = 255;
				}
		}

		/// <summary>
		/// Unity uploads the pixels to the GPU here; this stub does nothing.
		/// </summary>
		public void Apply() { }

		public byte[] EncodeToPNG()
		{
			var packed = new MemoryStream();
			using (var z = new ZLibStream(packed, CompressionLevel.Fastest, true))
			{
				int stride = width * channels;
				for (int y = height - 1; y >= 0; y--) { z.WriteByte(0); z.Write(pixels, y * stride, stride); }
			}
			var header = new byte[13];
			BinaryPrimitives.WriteInt32BigEndian(header, width);
			BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
			header[8] = 8;
			header[9] = (byte)(channels == 3 ? 2 : 6);
			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", packed.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Chunk(Stream png, string type, byte[] data)
		{
			var word = new byte[4];
			byte[] name = Encoding.ASCII.GetBytes(type);
			BinaryPrimitives.WriteInt32BigEndian(word, data.Length);
			png.Write(word); png.Write(name); png.Write(data);
			BinaryPrimitives.WriteUInt32BigEndian(word, ~Crc32(Crc32(0xFFFFFFFFu, name), data));
			png.Write(word);
		}

		static uint Crc32(uint crc, byte[] bytes)
		{
			foreach (byte b in bytes)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
			}
			return crc;
		}
	}
}
