using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Texts of the current language, read from the strings file in Resources. An unknown key gives the
/// key itself.
/// </summary>
public class LocalizationService : Singleton<LocalizationService>
{
	private Dictionary<string, Dictionary<string, string>> texts;

	/// <summary>
	/// The language name: English or Russian.
	/// </summary>
	public string Localization { get; set; } = "English";

	private void Awake()
	{
		var file = Resources.Load<TextAsset>("strings");
		texts = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(file.text);
	}

	public string GetTextByKey(string key)
	{
		Dictionary<string, string> language;
		string text;
		if (texts.TryGetValue(Localization, out language) && language.TryGetValue(key, out text))
		{
			return text;
		}
		return key;
	}
}
