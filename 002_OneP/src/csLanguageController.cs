/*
 * Boots the app: on start it allows only landscape auto-rotation, keeps the screen awake, sets the
 * target frame rate to 60 and creates the ad, account and offerwall singletons. When the Logo
 * event arrives it loads SceneIntro. A coroutine can instead fill the localisation table LO from a
 * JSON response before loading the same scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Valvivel.JSON;

public class csLanguageController : csEventListener
{
    public bool mIsTest = true;

    void Start()
    {
        csMovieAdController.GetInstance ();
        
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
        Screen.orientation = ScreenOrientation.AutoRotation;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        Application.targetFrameRate = 60;

        csSolrofenAccountManager.GetInstance();
        csSolrofenOfferwallManager.GetInstance();

    }

    void Update()
    {
    }

	public override void Listener(string _tag, Dictionary<string, string> _info = null)
	{
		if (_tag == "Logo")
		{
            LanguageSettingDone();
		}
	}

    /// <summary>
    /// Waits for the request, then maps each item's id to its text in the device's language column.
    /// It decodes backslash-u escapes and converts &amp;lt;, &amp;gt;, &lt;br&gt;, \t and &lt;S&gt;
    /// markers. With no items field, LO receives an empty table.
    /// </summary>
    IEnumerator ResponseJsonString(WWW _www)
	{
		yield return _www;
        Dictionary<string, string> infoContainer = new Dictionary<string, string>();
        Debug.Log("ResponseJsonString");
        string jsonString = _www.text;
        JSONObject jsonObject = new JSONObject(jsonString, -2, false, false);
		JSONObject itemsObject = jsonObject.GetField("items");
        string languageCode = GetLanguageString();
        if (itemsObject != null)
        {
            foreach (JSONObject itemObject in itemsObject.list)
            {
                string key = itemObject.GetField("id").str;
                string value = DecodeEncodedNonAsciiCharacters(itemObject.GetField(languageCode).str);
                value = value.Replace("&lt;", "<");
                value = value.Replace("&gt;", ">");
                value = value.Replace("<br>", "\n");
                value = value.Replace("\\t", "\t");
				value = value.Replace("<S>", "/");
				infoContainer[key] = value;
            }
        }
		LO.SetStaticInfo(infoContainer);
        SceneManager.LoadScene("SceneIntro");
    }

    /// <summary>
    /// Falls back to ko for any language other than the five listed.
    /// </summary>
    public static string GetLanguageString()
    {
        if (Application.systemLanguage == SystemLanguage.Korean)
        {
            return "ko";
        }
        else if (Application.systemLanguage == SystemLanguage.English)
        {
            return "en";
        }
        else if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            return "jp";
        }
        else if (Application.systemLanguage == SystemLanguage.ChineseTraditional)
        {
            return "tw";
        }
        else if (Application.systemLanguage == SystemLanguage.ChineseSimplified)
        {
            return "ch";
        }
        return "ko";
    }
		
    public static string DecodeEncodedNonAsciiCharacters(string value)
    {
        return Regex.Replace(value,@"\\u(?<Value>[a-zA-Z0-9]{4})",m => {
            return ((char)int.Parse(m.Groups["Value"].Value,System.Globalization.NumberStyles.HexNumber)).ToString();});
    }

    public void LanguageSettingDone () {
			SceneManager.LoadScene("SceneIntro");
    }
}
