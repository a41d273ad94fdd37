/*
 * Chooses the localization language on Awake. A saved choice wins; otherwise the first known
 * language containing the system language name is used, and English is the fallback.
 */
using UnityEngine;

public class LanguageSetting : MonoBehaviour
{

	public static string LANGUAGE_FILE_NAME = "language";

	void Awake()
	{
		Language();
	}

	private void Language()
	{
		string loadStr = Utility.loadValue<string>(LANGUAGE_FILE_NAME);
		if(string.IsNullOrEmpty(loadStr) == false)
		{
			Localization.language = loadStr;
			return;
		}

		Localization.language = "English";

		string systemLanguage = Application.systemLanguage.ToString();

		for(int i = 0 ; i < Localization.knownLanguages.Length ; i++)
		{
			string str = Localization.knownLanguages[i];

			Debug.Log(str);
			if(str.Contains("*") || str.Contains("_Key")){
				continue;
			}

			// A match only needs to contain the system language name, so the first such entry
			// wins.
			if(str.Contains(systemLanguage)){
				Localization.language = str;
				break;
			}
		}
	}

	/// <summary>
	/// Only saves the key, so Localization.language does not change until Language runs on a later
	/// Awake.
	/// </summary>
	public static void SetLanguage(string key)
	{
		Utility.saveValue<string>(LANGUAGE_FILE_NAME, key);
	}
}
