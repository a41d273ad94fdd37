// Stand-in for the SimpleZip plug-in (Assets.SimpleZip.Zip): UTF-8 text gzipped with System.IO.Compression and written as Base64.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Assets.SimpleZip
{
	public static class Zip
	{
		public static string CompressToString(string text)
		{
			byte[] raw = Encoding.UTF8.GetBytes(text);
			using (MemoryStream output = new MemoryStream())
			{
				using (GZipStream gzip = new GZipStream(output, CompressionMode.Compress))
				{
					gzip.Write(raw, 0, raw.Length);
				}
				return Convert.ToBase64String(output.ToArray());
			}
		}

		public static string Decompress(string compressed)
		{
			using (MemoryStream input = new MemoryStream(Convert.FromBase64String(compressed)))
			using (GZipStream gzip = new GZipStream(input, CompressionMode.Decompress))
			using (MemoryStream output = new MemoryStream())
			{
				gzip.CopyTo(output);
				return Encoding.UTF8.GetString(output.ToArray());
			}
		}
	}
}
