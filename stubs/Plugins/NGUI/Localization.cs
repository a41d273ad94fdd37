// Stand-in for the NGUI kit: Localization, reading the CSV table Resources/Localization (KEY, then one column a language).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	static Dictionary<string, string[]> mTable;
	static string[] mLanguages;
	static string mLanguage;
	static int mIndex;

	static Localization()
	{
		// The engine's reset empties the world: the table and the chosen language go with it.
		EngineHost.Resetting += delegate { mTable = null; };
	}

	/// <summary>The languages of the table's header, in column order.</summary>
	public static string[] knownLanguages
	{
		get { Load(); return mLanguages; }
	}

	/// <summary>The current language (English by default); setting a language the table lacks keeps the current one.</summary>
	public static string language
	{
		get { Load(); return mLanguage; }
		set
		{
			Load();
			int i = System.Array.IndexOf(mLanguages, value);
			if (i < 0) return;
			mLanguage = value;
			mIndex = i;
		}
	}

	/// <summary>The key's text in the current language, else the key itself.</summary>
	public static string Get(string key, bool warnIfMissing = true)
	{
		Load();
		string[] texts;
		if (key != null && mTable.TryGetValue(key, out texts) && mIndex < texts.Length && texts[mIndex].Length > 0)
		{
			return texts[mIndex];
		}
		if (warnIfMissing) Debug.LogWarning("Localization key not found: '" + key + "' for language " + mLanguage);
		return key;
	}

	static void Load()
	{
		if (mTable != null) return;
		mTable = new Dictionary<string, string[]>();
		mLanguages = new string[0];
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		List<string[]> rows = asset != null ? ReadCsv(asset.text) : new List<string[]>();
		if (rows.Count > 0)
		{
			mLanguages = new string[rows[0].Length - 1];
			System.Array.Copy(rows[0], 1, mLanguages, 0, mLanguages.Length);
		}
		for (int r = 1; r < rows.Count; ++r)
		{
			string[] row = rows[r];
			if (row[0].Length == 0) continue;
			string[] texts = new string[row.Length - 1];
			for (int i = 0; i < texts.Length; ++i) texts[i] = row[i + 1].Replace("\\n", "\n");
			mTable[row[0]] = texts;
		}
		mIndex = System.Math.Max(System.Array.IndexOf(mLanguages, "English"), 0);
		mLanguage = mLanguages.Length > 0 ? mLanguages[mIndex] : "English";
	}

	// Rows of fields; a field in double quotes may hold commas, line breaks and doubled quotes.
	static List<string[]> ReadCsv(string text)
	{
		List<string[]> rows = new List<string[]>();
		List<string> fields = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < text.Length; ++i)
		{
			char c = text[i];
			if (quoted)
			{
				if (c != '"') field.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') field.Append(text[++i]);
				else quoted = false;
			}
			else if (c == '"') quoted = true;
			else if (c == ',')
			{
				fields.Add(field.ToString());
				field.Length = 0;
			}
			else if (c == '\n' || c == '\r')
			{
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') ++i;
				fields.Add(field.ToString());
				field.Length = 0;
				rows.Add(fields.ToArray());
				fields.Clear();
			}
			else field.Append(c);
		}
		if (field.Length > 0 || fields.Count > 0)
		{
			fields.Add(field.ToString());
			rows.Add(fields.ToArray());
		}
		return rows;
	}
}
