// Saved values and lists by key (a JSON file each under Application.persistentDataPath) and textures as PNG files there.
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using CogooJSON;

public static class Utility
{
	// A device whose maker is Amazon (its model reads "<maker> <model>").
	public static bool IsAmazonDevice
	{
		get { return SystemInfo.deviceModel.StartsWith("Amazon"); }
	}

	static string SavePath(string kind, string key)
	{
		return Path.Combine(Application.persistentDataPath, kind + "_" + System.Uri.EscapeDataString(key) + ".json");
	}

	public static bool isValueStored(string key)
	{
		return File.Exists(SavePath("value", key));
	}

	public static void saveValue<T>(string key, T value)
	{
		File.WriteAllText(SavePath("value", key), Json.Serialize(value));
	}

	// A value never saved reads as the type's default.
	public static T loadValue<T>(string key)
	{
		if (!isValueStored(key))
			return default(T);
		return Json.Deserialize<T>(File.ReadAllText(SavePath("value", key)));
	}

	public static void saveList<T>(string key, List<T> list)
	{
		File.WriteAllText(SavePath("list", key), Json.Serialize(list));
	}

	// A list never saved reads as empty.
	public static List<T> loadList<T>(string key)
	{
		string path = SavePath("list", key);
		if (!File.Exists(path))
			return new List<T>();
		return Json.Deserialize<List<T>>(File.ReadAllText(path));
	}

	public static void SaveTexture(Texture2D texture, string fileName)
	{
		File.WriteAllBytes(Path.Combine(Application.persistentDataPath, fileName), texture.EncodeToPNG());
	}

	// Null when there is no such file; the texture is named after the file, as a loaded asset is.
	public static Texture2D LoadTexture(string path)
	{
		if (!File.Exists(path))
			return null;
		Texture2D texture = new Texture2D(2, 2);
		texture.LoadImage(File.ReadAllBytes(path));
		texture.name = Path.GetFileNameWithoutExtension(path);
		return texture;
	}
}
