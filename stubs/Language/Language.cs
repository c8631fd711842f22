// Stand-in for the localisation package that the game calls as Language.SwitchLanguage(code) and
// Language.Get(key). Written from the game's call sites (LanguageManager.cs) only.
//
// A table is a text resource Languages/<code> (src/Resources/Languages/<code>.txt), read through
// UnityEngine.Resources.Load as a TextAsset. Each line is KEY=text: the key is everything before
// the first '=' (spaces around it trimmed), the text everything after it, kept exactly (a literal
// backslash-n and the "[empty]" marker are left for LanguageManager.Translate to handle). Blank
// lines and lines starting with '#' are skipped.
#nullable disable
using System.Collections.Generic;
using UnityEngine;

public static class Language
{
	// The folder under Resources that holds one table per language code.
	private const string TablePath = "Languages/";

	private static Dictionary<string, string> table = new Dictionary<string, string>();

	/// <summary>
	/// Loads the table of the given language code (e.g. "EN") in place of the current one. A code
	/// without a table leaves an empty table, so Get then answers every key with itself.
	/// </summary>
	public static void SwitchLanguage(string languageCode)
	{
		string code = languageCode ?? string.Empty;
		table = new Dictionary<string, string>();

		TextAsset asset = Resources.Load(TablePath + code, typeof(TextAsset)) as TextAsset;
		if (asset == null || asset.text == null)
		{
			Debug.LogError("Language: no table for language '" + code + "'");
			return;
		}

		Parse(asset.text, table);
	}

	/// <summary>
	/// The text of key in the loaded table, or the key itself when the table lacks it.
	/// </summary>
	public static string Get(string key)
	{
		string text;
		if (key != null && table.TryGetValue(key, out text))
			return text;
		return key;
	}

	private static void Parse(string text, Dictionary<string, string> into)
	{
		// A byte order mark left at the start would otherwise become part of the first key.
		string[] lines = text.TrimStart('\uFEFF').Split('\n');
		foreach (string rawLine in lines)
		{
			string line = rawLine.TrimEnd('\r');
			if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
				continue;

			int equals = line.IndexOf('=');
			if (equals <= 0)
			{
				Debug.LogError("Language: line without KEY=text: " + line);
				continue;
			}

			string key = line.Substring(0, equals).Trim();
			// A repeated key keeps its last text.
			into[key] = line.Substring(equals + 1);
		}
	}
}
