using System.Collections.Generic;
using UnityEngine;
using Valvivel.JSON;

/// <summary>
/// Localised labels: label key -> text. The table comes from SetStaticInfo, or, the first time a label is
/// asked for before that, from Resources/Texts/Strings.json ({"items":[{"id":..., "ko":..., "en":...}]}) in the
/// language of csLanguageController.GetLanguageString, falling back to "en".
/// </summary>
public static class LO
{
	private static Dictionary<string, string> mInfo;

	public static void SetStaticInfo(Dictionary<string, string> _info)
	{
		mInfo = _info;
	}

	/// <summary>
	/// The text of a label key; any other string comes back unchanged.
	/// </summary>
	public static string UILabelString(string _key)
	{
		if (mInfo == null)
		{
			LoadStrings();
		}
		string value;
		if (mInfo.TryGetValue(_key, out value))
		{
			return value;
		}
		return _key;
	}

	private static void LoadStrings()
	{
		Dictionary<string, string> info = new Dictionary<string, string>();
		JSONObject items = new JSONObject(Resources.Load<TextAsset>("Texts/Strings").text).GetField("items");
		string languageCode = csLanguageController.GetLanguageString();
		foreach (JSONObject item in items.list)
		{
			JSONObject text = item.GetField(languageCode);
			if (text == null)
			{
				text = item.GetField("en");
			}
			// The same conventions as csLanguageController.ResponseJsonString.
			string value = csLanguageController.DecodeEncodedNonAsciiCharacters(text.str);
			value = value.Replace("&lt;", "<");
			value = value.Replace("&gt;", ">");
			value = value.Replace("<br>", "\n");
			value = value.Replace("\\t", "\t");
			value = value.Replace("<S>", "/");
			info[item.GetField("id").str] = value;
		}
		SetStaticInfo(info);
	}
}
