// Stand-in for the Torvabex LocalizationSystem plug-in: texts by key and language from the table in Resources/Localization; English fills a language's gaps, an unknown key comes back unchanged.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using com.torvabex.LocalizationSystem;

public class LocalizationManager
{
	private static LocalizationManager instance;

	public LangType currentLanguage = LangType.ENGLISH;

	private Dictionary<string, Dictionary<string, string>> table;

	public static LocalizationManager getInstance()
	{
		if (instance == null)
		{
			instance = new LocalizationManager();
		}
		return instance;
	}

	private LocalizationManager()
	{
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		table = asset != null
			? JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(asset.text)
			: new Dictionary<string, Dictionary<string, string>>();
	}

	public void LoadLanguage(SystemLanguage _language)
	{
		switch (_language)
		{
			case SystemLanguage.Spanish:
				currentLanguage = LangType.SPANISH;
				break;
			case SystemLanguage.French:
				currentLanguage = LangType.FRENCH;
				break;
			case SystemLanguage.German:
				currentLanguage = LangType.GERMAN;
				break;
			case SystemLanguage.Italian:
				currentLanguage = LangType.ITALIAN;
				break;
			default:
				currentLanguage = LangType.ENGLISH;
				break;
		}
	}

	public string GetText(string _key)
	{
		if (_key == null)
		{
			return null;
		}
		Dictionary<string, string> texts;
		string text;
		if (table.TryGetValue(currentLanguage.ToString(), out texts) && texts.TryGetValue(_key, out text))
		{
			return text;
		}
		if (table.TryGetValue(LangType.ENGLISH.ToString(), out texts) && texts.TryGetValue(_key, out text))
		{
			return text;
		}
		return _key;
	}
}
