/*
 * Static store for localized text and sprites. SetLanguage loads a Resources text file of
 * key=value lines into a dictionary and, if asked, the subtitle file as well. Lookups return null
 * for missing keys but throw if the matching dictionary was never loaded. Sprites are loaded on
 * demand from the current language's folder.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public static class LanguageLocalization
{
	const string Chinese = "LanguageLocalization/Chinese";
	const string English = "LanguageLocalization/English";
	const string Subtitle = "LanguageLocalization/Subtitle";
	const string CNSprite = "LanguageLocalization/Sprites/CNSprite";
	const string ENGSprite = "LanguageLocalization/Sprites/ENGSprite";

	static Dictionary<string,string> _languageDict;
	static Dictionary<string,string> _subtitleDict;

    public static bool IsChinese;

	public static string GetLanguage(string key)
	{
		string message;
		// A missing key leaves message null, and null is returned.
		_languageDict.TryGetValue(key, out message);
		return message;
	}

	public static string GetSubtitle(string key)
	{
		string message;
		// _subtitleDict exists only after SetLanguage was called with loadSubtitle true.
		_subtitleDict.TryGetValue(key,out message);
		return message;
	}

	public static Sprite GetSprite(string name)
	{
		string path;
		if(IsChinese)
		{
			path = CNSprite;
		}
		else
		{
			path = ENGSprite;
		}
		return Resources.Load<Sprite>(path + "/" + name);
	}

	public static Sprite GetImg(string name)
	{
		string path;
		if(IsChinese)
		{
			path = CNSprite;
		}
		else
		{
			path = ENGSprite;
		}
		// Unlike GetSprite, this looks in the UI subfolder. Resources.Load returns null when no
		// sprite has that name.
		return Resources.Load<Sprite>(path + "/UI/"+ name);
	}

	/// <summary>
	/// 只能执行一次，在一开始用这个,其他语言选择执行它
	/// </summary>
	/// <param name="lang">Chinese或者English</param>
	public static void SetLanguage(string lang,bool loadSubtitle = false)
	{
		// Any value other than "Chinese" selects English.
		string path = lang == "Chinese" ? Chinese : English;
		IsChinese = lang == "Chinese";
		_languageDict = new Dictionary<string, string>();
		TextAsset langText = Resources.Load<TextAsset>(path);

		// The text is split on '\n' only, so with CRLF line endings each value keeps a trailing
		// '\r'.
		string[] values = langText.text.Split('\n');
		for (int i = 0;i<values.Length;i++)
		{
			if(!string.IsNullOrEmpty(values[i]))
			{
				// "title=Hello" gives the key "title" and the value "Hello". Text after a second
				// '=' is dropped. A line without '=' throws IndexOutOfRangeException, and a
				// repeated key makes Add throw.
				string[] temp = values[i].Split('=');
				_languageDict.Add(temp[0], temp[1]);
			}
		}
		if(loadSubtitle)
		{
			LoadSubtitle();
		}
	}
	/// <summary>
	/// 加载字幕字典
	/// </summary>
	static void LoadSubtitle()
	{
		_subtitleDict = new Dictionary<string,string>();
		TextAsset subtitleText = Resources.Load<TextAsset>(Subtitle);
		string[] values = subtitleText.text.Split('\n');
		foreach(var str in values)
		{
			if(!string.IsNullOrEmpty(str))
			{
				string[] temp = str.Split('=');
				_subtitleDict.Add(temp[0], temp[1]);
			}
		}
	}
}
