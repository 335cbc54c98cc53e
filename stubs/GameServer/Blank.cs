// Stands in for the game's art, sound and resource zip: generates blank PNGs and silent WAVs, and packs data/zip into
// the resource zip the loading scene downloads.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace GameServer
{
	public static class Blank
	{
		/// <summary>A file's bytes as served: a .png/.wav that is empty or reads "blank ..." is generated
		/// ("blank W H" for a PNG of that size, default 1x1; "blank SECONDS" for a WAV, default 1 s).</summary>
		public static byte[] ReadFile(string file)
		{
			byte[] bytes = File.ReadAllBytes(file);
			string ext = Path.GetExtension(file).ToLowerInvariant();
			if ((ext != ".png" && ext != ".wav") || (bytes.Length > 0 && !Encoding.ASCII.GetString(bytes, 0, Math.Min(5, bytes.Length)).StartsWith("blank")))
				return bytes;
			string[] args = Encoding.ASCII.GetString(bytes).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (ext == ".png")
				return Png(args.Length > 1 ? int.Parse(args[1]) : 1, args.Length > 2 ? int.Parse(args[2]) : 1);
			return Wav(args.Length > 1 ? float.Parse(args[1], System.Globalization.CultureInfo.InvariantCulture) : 1f);
		}

		public static string ContentType(string file)
		{
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".png": return "image/png";
				case ".jpg": return "image/jpeg";
				case ".wav": return "audio/wav";
				case ".html": return "text/html; charset=utf-8";
				case ".json": return "application/json; charset=utf-8";
				case ".csv": return "text/csv; charset=utf-8";
				default: return "application/octet-stream";
			}
		}

		/// <summary>The zip of every file under dir, with paths relative to dir ("/" separated).</summary>
		public static byte[] BuildZip(string dir)
		{
			MemoryStream ms = new MemoryStream();
			using (ZipArchive za = new ZipArchive(ms, ZipArchiveMode.Create, true))
			{
				if (Directory.Exists(dir))
					foreach (string f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
					{
						string name = Path.GetRelativePath(dir, f).Replace('\\', '/');
						if (name.EndsWith(".gitkeep")) continue;
						using (Stream s = za.CreateEntry(name).Open())
						{
							byte[] b = ReadFile(f);
							s.Write(b, 0, b.Length);
						}
					}
			}
			return ms.ToArray();
		}

		/// <summary>A grey PNG of w x h pixels (8-bit RGB).</summary>
		public static byte[] Png(int w, int h)
		{
			MemoryStream raw = new MemoryStream();
			for (int y = 0; y < h; y++)
			{
				raw.WriteByte(0);
				for (int x = 0; x < w * 3; x++) raw.WriteByte(128);
			}
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			byte[] ihdr = new byte[13];
			BE(ihdr, 0, w); BE(ihdr, 4, h);
			ihdr[8] = 8; ihdr[9] = 2;
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		/// <summary>A silent WAV: 16-bit mono PCM at 8000 Hz, lasting the given seconds.</summary>
		public static byte[] Wav(float seconds)
		{
			const int rate = 8000;
			int dataLen = (int)(seconds * rate) * 2;
			byte[] b = new byte[44 + dataLen];
			Encoding.ASCII.GetBytes("RIFF").CopyTo(b, 0);
			LE(b, 4, 36 + dataLen);
			Encoding.ASCII.GetBytes("WAVEfmt ").CopyTo(b, 8);
			LE(b, 16, 16);
			b[20] = 1; b[22] = 1;
			LE(b, 24, rate);
			LE(b, 28, rate * 2);
			b[32] = 2; b[34] = 16;
			Encoding.ASCII.GetBytes("data").CopyTo(b, 36);
			LE(b, 40, dataLen);
			return b;
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] len = new byte[4];
			BE(len, 0, data.Length);
			s.Write(len);
			byte[] td = new byte[4 + data.Length];
			Encoding.ASCII.GetBytes(type).CopyTo(td, 0);
			data.CopyTo(td, 4);
			s.Write(td);
			byte[] crc = new byte[4];
			BE(crc, 0, (int)Crc32(td));
			s.Write(crc);
		}

		static uint Crc32(byte[] data)
		{
			uint c = 0xFFFFFFFF;
			foreach (byte d in data)
			{
				c ^= d;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
			}
			return c ^ 0xFFFFFFFF;
		}

		static void BE(byte[] b, int i, int v) { b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v; }
		static void LE(byte[] b, int i, int v) { b[i] = (byte)v; b[i + 1] = (byte)(v >> 8); b[i + 2] = (byte)(v >> 16); b[i + 3] = (byte)(v >> 24); }
	}
}
