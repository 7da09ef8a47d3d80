using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's texts from Resources/Localizations.txt: a header "key en it ..." and a line per key,
/// tab-separated. The language is saved in PlayerPrefs, English by default.
/// </summary>
public class LocalizationsManager : MonoBehaviour
{
	public static LocalizationsManager Instance = null;

	private static Dictionary<string, string[]> s_kTexts;
	private static string[] s_astrLanguages;

	void Awake()
	{
		Instance = this;
	}

	public string GetCurrentLanguage()
	{
		return PlayerPrefs.GetString("Language", "en");
	}

	/// <summary>
	/// The text of the key in the current language, or the key itself when there is none.
	/// </summary>
	public static string GetLocaleString(string strKey)
	{
		if (s_kTexts == null)
			Load();

		string[] astrTexts;
		int iLanguage = System.Array.IndexOf(s_astrLanguages, PlayerPrefs.GetString("Language", "en"));
		if (iLanguage < 0 || !s_kTexts.TryGetValue(strKey, out astrTexts) || iLanguage >= astrTexts.Length || astrTexts[iLanguage] == "")
			return strKey;
		return astrTexts[iLanguage];
	}

	static void Load()
	{
		s_kTexts = new Dictionary<string, string[]>();
		string[] astrLines = Resources.Load<TextAsset>("Localizations").text.Split('\n');
		s_astrLanguages = astrLines[0].Trim().Split('\t');
		for (int i = 1; i < astrLines.Length; i++)
		{
			string[] astrFields = astrLines[i].TrimEnd('\r').Split('\t');
			if (astrFields.Length > 1)
				s_kTexts[astrFields[0]] = astrFields;
		}
	}
}
