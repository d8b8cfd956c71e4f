using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts by key in ConfigManager's language, read from Assets/Resources/Language/LANGUAGE.txt,
/// one "key = value" a line. A language without a file reads english.
/// </summary>
public class LanguageManager : UnitySingletonPersistent<LanguageManager>
{
	Dictionary<string, string> texts;
	LANGUAGETYPE textsLanguage;

	/// <summary>
	/// A key that is not in the file gives the key back.
	/// </summary>
	public string GetValue(string key)
	{
		LANGUAGETYPE language = UnitySingletonPersistent<ConfigManager>.Instance.GetLanguage();
		if (texts == null || textsLanguage != language) {
			LoadTexts(language);
		}

		string value;
		if (texts.TryGetValue(key, out value)) {
			return value;
		}
		return key;
	}

	void LoadTexts(LANGUAGETYPE language)
	{
		texts = new Dictionary<string, string>();
		textsLanguage = language;

		TextAsset txtAsset = (TextAsset)Resources.Load("Language/" + language.ToString(), typeof(TextAsset));
		if (txtAsset == null) {
			txtAsset = (TextAsset)Resources.Load("Language/" + LANGUAGETYPE.english.ToString(), typeof(TextAsset));
		}
		if (txtAsset == null) {
			return;
		}

		string[] lines = txtAsset.text.Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
		foreach (string line in lines) {
			int eq = line.IndexOf('=');
			if (eq < 0) {
				continue;
			}
			texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
		}
	}
}
