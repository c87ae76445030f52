// Stand-in for NGUI's Localization: Get(key) reads the game's strings from Resources/Localization (KEY=text lines), the key itself when missing.
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
	static Dictionary<string, string> mDictionary;

	static void Load()
	{
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		if (asset == null || string.IsNullOrEmpty(asset.text)) return;

		Dictionary<string, string> dict = new Dictionary<string, string>();
		string[] lines = asset.text.Split('\n');
		for (int i = 0; i < lines.Length; i++)
		{
			string line = lines[i].TrimEnd('\r');
			if (line.Length == 0 || line[0] == '#') continue;
			int eq = line.IndexOf('=');
			if (eq <= 0) continue;
			dict[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Replace("\\n", "\n");
		}
		mDictionary = dict;
	}

	/// <summary>
	/// Looks keys up in a single table with no language choice, unlike NGUI, which reads them from
	/// the current language.
	/// </summary>
	public static string Get(string key)
	{
		if (string.IsNullOrEmpty(key)) return key;
		if (mDictionary == null) Load();
		string val;
		if (mDictionary != null && mDictionary.TryGetValue(key, out val)) return val;
		return key;
	}
}
