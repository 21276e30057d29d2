// Stand-in for the Unity engine: Texture, Texture2D (pixels kept in memory, real PNG encoding and decoding) and TextureFormat.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat
	{
		Alpha8 = 1,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		public TextureFormat format;
		Color[] pixels;

		public Texture2D(int _width, int _height) : this(_width, _height, TextureFormat.RGBA32, true)
		{
		}

		/// <summary>
		/// _mipmap is ignored and no mip levels exist. Pixels are kept as full Colors whatever the
		/// format, so Alpha8 still holds RGB.
		/// </summary>
		public Texture2D(int _width, int _height, TextureFormat _format, bool _mipmap)
		{
			width = _width;
			height = _height;
			format = _format;
			pixels = new Color[_width * _height];
		}

		/// <summary>
		/// Out-of-range coordinates are always clamped here, whereas Unity clamps or repeats them
		/// according to the texture's wrap mode.
		/// </summary>
		public Color GetPixel(int _x, int _y)
		{
			return pixels[Mathf.Clamp(_y, 0, height - 1) * width + Mathf.Clamp(_x, 0, width - 1)];
		}

		public void SetPixel(int _x, int _y, Color _color)
		{
			if (_x >= 0 && _y >= 0 && _x < width && _y < height)
			{
				pixels[_y * width + _x] = _color;
			}
		}

		public void SetPixels(Color[] _colors)
		{
			pixels = (Color[])_colors.Clone();
		}

		/// <summary>
		/// Empty here. Unity uploads the pixels to the GPU at this point, but nothing is drawn in
		/// this stub.
		/// </summary>
		public void Apply()
		{
		}

		/// <summary>
		/// Writes black into the target area. Unity copies those pixels from the active render
		/// target.
		/// </summary>
		public void ReadPixels(Rect _source, int _destX, int _destY, bool _recalculateMipMaps = true)
		{
			for (int y = 0; y < (int)_source.height; y++)
			{
				for (int x = 0; x < (int)_source.width; x++)
				{
					SetPixel(_destX + x, _destY + y, Color.black);
				}
			}
		}

		public byte[] EncodeToPNG()
		{
			bool alpha = format != TextureFormat.RGB24;
			int channels = alpha ? 4 : 3;
			byte[] raw = new byte[height * (width * channels + 1)];
			int k = 0;
			for (int y = height - 1; y >= 0; y--)
			{
				raw[k++] = 0;
				for (int x = 0; x < width; x++)
				{
					Color c = pixels[y * width + x];
					raw[k++] = ToByte(c.r);
					raw[k++] = ToByte(c.g);
					raw[k++] = ToByte(c.b);
					if (alpha)
					{
						raw[k++] = ToByte(c.a);
					}
				}
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			WriteInt(header, 0, width);
			WriteInt(header, 4, height);
			header[8] = 8;
			header[9] = (byte)(alpha ? 6 : 2);
			WriteChunk(png, "IHDR", header);
			MemoryStream packed = new MemoryStream();
			using (ZLibStream z = new ZLibStream(packed, CompressionLevel.Optimal, true))
			{
				z.Write(raw, 0, raw.Length);
			}
			WriteChunk(png, "IDAT", packed.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		/// <summary>
		/// Only PNG is read. JPG data, which Unity also accepts, returns false.
		/// </summary>
		public bool LoadImage(byte[] _data)
		{
			if (_data == null || _data.Length < 33 || _data[0] != 137 || _data[1] != 80 || _data[2] != 78 || _data[3] != 71)
			{
				return false;
			}
			int w = 0, h = 0, depth = 0, type = 0, interlace = 0;
			MemoryStream idat = new MemoryStream();
			for (int at = 8; at + 8 <= _data.Length;)
			{
				int length = ReadInt(_data, at);
				string kind = System.Text.Encoding.ASCII.GetString(_data, at + 4, 4);
				if (kind == "IHDR")
				{
					w = ReadInt(_data, at + 8);
					h = ReadInt(_data, at + 12);
					depth = _data[at + 16];
					type = _data[at + 17];
					interlace = _data[at + 20];
				}
				else if (kind == "IDAT")
				{
					idat.Write(_data, at + 8, length);
				}
				at += length + 12;
			}
			if (w <= 0 || h <= 0)
			{
				return false;
			}
			width = w;
			height = h;
			pixels = new Color[w * h];
			int channels = type == 0 ? 1 : type == 2 ? 3 : type == 4 ? 2 : type == 6 ? 4 : 0;
			// 16-bit, palette or interlaced PNGs leave the texture resized and filled with the
			// default Color, yet still return true. Unity decodes them.
			if (depth != 8 || channels == 0 || interlace != 0)
			{
				return true;
			}
			idat.Position = 0;
			MemoryStream rawStream = new MemoryStream();
			using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress))
			{
				z.CopyTo(rawStream);
			}
			byte[] raw = rawStream.ToArray();
			int stride = w * channels;
			byte[] prev = new byte[stride];
			byte[] line = new byte[stride];
			for (int row = 0; row < h && (row + 1) * (stride + 1) <= raw.Length; row++)
			{
				int filter = raw[row * (stride + 1)];
				for (int i = 0; i < stride; i++)
				{
					int left = i >= channels ? line[i - channels] : 0;
					int up = prev[i];
					int upLeft = i >= channels ? prev[i - channels] : 0;
					int value = raw[row * (stride + 1) + 1 + i];
					switch (filter)
					{
						case 1: value += left; break;
						case 2: value += up; break;
						case 3: value += (left + up) / 2; break;
						case 4: value += Paeth(left, up, upLeft); break;
					}
					line[i] = (byte)value;
				}
				for (int x = 0; x < w; x++)
				{
					int p = x * channels;
					float r = line[p] / 255f;
					float g = channels >= 3 ? line[p + 1] / 255f : r;
					float b = channels >= 3 ? line[p + 2] / 255f : r;
					float a = channels == 4 ? line[p + 3] / 255f : channels == 2 ? line[p + 1] / 255f : 1f;
					pixels[(h - 1 - row) * w + x] = new Color(r, g, b, a);
				}
				byte[] swap = prev;
				prev = line;
				line = swap;
			}
			return true;
		}

		static int Paeth(int _a, int _b, int _c)
		{
			int p = _a + _b - _c;
			int pa = Math.Abs(p - _a), pb = Math.Abs(p - _b), pc = Math.Abs(p - _c);
			return pa <= pb && pa <= pc ? _a : pb <= pc ? _b : _c;
		}

		static byte ToByte(float _value)
		{
			return (byte)Mathf.RoundToInt(Mathf.Clamp01(_value) * 255f);
		}

		static int ReadInt(byte[] _data, int _at)
		{
			return (_data[_at] << 24) | (_data[_at + 1] << 16) | (_data[_at + 2] << 8) | _data[_at + 3];
		}

		static void WriteInt(byte[] _data, int _at, int _value)
		{
			_data[_at] = (byte)(_value >> 24);
			_data[_at + 1] = (byte)(_value >> 16);
			_data[_at + 2] = (byte)(_value >> 8);
			_data[_at + 3] = (byte)_value;
		}

		static void WriteChunk(Stream _stream, string _kind, byte[] _data)
		{
			byte[] chunk = new byte[_data.Length + 12];
			WriteInt(chunk, 0, _data.Length);
			System.Text.Encoding.ASCII.GetBytes(_kind, 0, 4, chunk, 4);
			Array.Copy(_data, 0, chunk, 8, _data.Length);
			uint crc = 0xFFFFFFFFu;
			for (int i = 4; i < _data.Length + 8; i++)
			{
				crc ^= chunk[i];
				for (int bit = 0; bit < 8; bit++)
				{
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
				}
			}
			WriteInt(chunk, _data.Length + 8, (int)~crc);
			_stream.Write(chunk, 0, chunk.Length);
		}
	}
}
