// Stand-in for the Unity engine: textures (pixels in memory, PNG through BigGustave), text assets, Resources.Load from Assets/Resources, PlayerPrefs in a file.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using BigGustave;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		byte[] rgba;

		public Texture2D(int width, int height)
		{
			Resize(width, height);
			// A new texture is filled like Unity's: RGBA (205, 205, 205, 205).
			for (int i = 0; i < rgba.Length; i++)
				rgba[i] = 205;
		}

		void Resize(int w, int h)
		{
			width = w;
			height = h;
			rgba = new byte[w * h * 4];
		}

		// Coordinates outside the texture repeat, as with Unity's default wrap mode.
		int Index(int x, int y)
		{
			x = ((x % width) + width) % width;
			y = ((y % height) + height) % height;
			return (y * width + x) * 4;
		}

		static byte ToByte(float v)
		{
			return (byte)Mathf.RoundToInt(Mathf.Clamp01(v) * 255f);
		}

		public Color GetPixel(int x, int y)
		{
			int i = Index(x, y);
			return new Color(rgba[i] / 255f, rgba[i + 1] / 255f, rgba[i + 2] / 255f, rgba[i + 3] / 255f);
		}

		public void SetPixel(int x, int y, Color color)
		{
			int i = Index(x, y);
			rgba[i] = ToByte(color.r);
			rgba[i + 1] = ToByte(color.g);
			rgba[i + 2] = ToByte(color.b);
			rgba[i + 3] = ToByte(color.a);
		}

		// Pixels live in memory only; there is no GPU copy to update.
		public void Apply()
		{
		}

		// Unity's rows run bottom-up, a PNG's top-down.
		public byte[] EncodeToPNG()
		{
			PngBuilder png = PngBuilder.Create(width, height, true);
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					int i = Index(x, y);
					png.SetPixel(new Pixel(rgba[i], rgba[i + 1], rgba[i + 2], rgba[i + 3], false), x, height - 1 - y);
				}
			return png.Save();
		}

		public bool LoadImage(byte[] data)
		{
			Png png;
			try
			{
				png = Png.Open(data, (IChunkVisitor)null);
			}
			catch (System.Exception)
			{
				return false;
			}
			Resize(png.Width, png.Height);
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					Pixel p = png.GetPixel(x, height - 1 - y);
					int i = Index(x, y);
					rgba[i] = p.R;
					rgba[i + 1] = p.G;
					rgba[i + 2] = p.B;
					rgba[i + 3] = p.A;
				}
			return true;
		}
	}

	public class TextAsset : Object
	{
		internal TextAsset(string text)
		{
			this.text = text;
		}

		public string text { get; }
	}

	public static class Resources
	{
		// The kinds of file the project keeps there.
		static readonly string[] textExtensions = { ".txt", ".json" };

		// The editor's folder: Assets/Resources under the current folder.
		static string Root { get { return Path.Combine(Directory.GetCurrentDirectory(), "Assets", "Resources"); } }

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		static Object Load(string path, System.Type type)
		{
			string file = Path.Combine(Root, path);
			if (type.IsAssignableFrom(typeof(TextAsset)))
				foreach (string ext in textExtensions)
					if (File.Exists(file + ext))
						return new TextAsset(File.ReadAllText(file + ext)) { name = Path.GetFileName(file) };
			if (type.IsAssignableFrom(typeof(Texture2D)) && File.Exists(file + ".png"))
			{
				Texture2D texture = new Texture2D(2, 2) { name = Path.GetFileName(file) };
				texture.LoadImage(File.ReadAllBytes(file + ".png"));
				return texture;
			}
			return null;
		}
	}

	// Kept in PlayerPrefs.json under Application.persistentDataPath, read and written at each call.
	public static class PlayerPrefs
	{
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, string> Read()
		{
			return File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
		}

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return Read().TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Dictionary<string, string> prefs = Read();
			prefs[key] = value;
			File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs));
		}
	}
}
