// Stand-in for NGUI's Localization: strings of the current language from the game's csv text asset
// Resources/Localization (first line "KEY,English,Korean,..."; language names are compared lower-case),
// the key itself when missing; changing the language saves it and sends OnLocalize to every root object.
// UILocalize: a view's Text showing the string of its key.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class Localization
{
	static Localization loaded;
	static string current;
	readonly string[] languages;
	readonly Dictionary<string, string[]> dictionary = new Dictionary<string, string[]>();

	Localization(string csv)
	{
		List<List<string>> rows = ParseCsv(csv);
		languages = new string[rows.Count > 0 ? rows[0].Count - 1 : 0];
		for (int i = 0; i < languages.Length; i++) languages[i] = rows[0][i + 1].Trim().ToLowerInvariant();
		for (int r = 1; r < rows.Count; r++)
			if (rows[r].Count > 0 && rows[r][0] != "") dictionary[rows[r][0]] = rows[r].GetRange(1, rows[r].Count - 1).ToArray();
	}

	public static Localization instance
	{
		get
		{
			if (loaded == null)
			{
				TextAsset asset = Resources.Load<TextAsset>("Localization");
				if (asset == null) return null;
				loaded = new Localization(asset.text);
			}
			return loaded;
		}
	}

	public static string[] knownLanguages { get { return instance == null ? new string[0] : instance.languages; } }

	public static string language
	{
		get
		{
			if (current == null && knownLanguages.Length > 0)
			{
				current = PlayerPrefs.GetString("Language", knownLanguages[0]).ToLowerInvariant();
				if (System.Array.IndexOf(knownLanguages, current) < 0) current = knownLanguages[0];
			}
			return current;
		}
		set
		{
			string lang = (value ?? "").ToLowerInvariant();
			if (System.Array.IndexOf(knownLanguages, lang) < 0 || lang == language) return;
			current = lang;
			PlayerPrefs.SetString("Language", lang);
			foreach (Transform t in Object.FindObjectsOfType<Transform>())
				if (t.parent == null) t.gameObject.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
		}
	}

	public static string Get(string key)
	{
		string[] values;
		if (key == null || instance == null || !instance.dictionary.TryGetValue(key, out values)) return key;
		int i = System.Array.IndexOf(instance.languages, language);
		return i >= 0 && i < values.Length && values[i] != "" ? values[i] : key;
	}

	// csv with quoted fields ("" inside quotes, commas and line breaks allowed); "\n" in a value is a line break
	static List<List<string>> ParseCsv(string text)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder cell = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (quoted)
			{
				if (c != '"') cell.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') { cell.Append('"'); i++; }
				else quoted = false;
			}
			else if (c == '"') quoted = true;
			else if (c == ',') { row.Add(cell.ToString().Replace("\\n", "\n")); cell.Length = 0; }
			else if (c == '\n' || c == '\r')
			{
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
				row.Add(cell.ToString().Replace("\\n", "\n")); cell.Length = 0;
				rows.Add(row); row = new List<string>();
			}
			else cell.Append(c);
		}
		if (cell.Length > 0 || row.Count > 0) { row.Add(cell.ToString().Replace("\\n", "\n")); rows.Add(row); }
		return rows;
	}
}

// NGUI's UILocalize: the Text of its object shows its key's string, set when enabled and when the language changes
public class UILocalize : MonoBehaviour
{
	public string key;

	void OnEnable() { OnLocalize(); }
	void OnLocalize() { GetComponent<UnityEngine.UI.Text>().text = Localization.Get(key); }
}
