/*
 * Fetches the player's mail list from the game API server, keeps it in two lists that other
 * components read, and posts locally built mail back to the server. Both fetch coroutines post to
 * the same getList endpoint with the same header set. The check variant only decides whether the
 * menu "new" icon is shown, while the full variant rebuilds the lists. Each kept mail becomes one
 * dictionary parsed from its MAIL_INFO field plus MailNo, Read and Delete keys. The lists are
 * cleared only once a non-empty response arrives, so until then readers see the previous contents.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Valvivel.JSON;

public class csMailController : MonoBehaviour {
    /// <summary>
    /// Cached component; filled lazily by GetMailController and cleared by Destroy.
    /// </summary>
    public static csMailController _instance;
    /// <summary>
    /// Every undeleted mail in server order; GetMailCount and GetServerMailInfo(int) index into
    /// this list.
    /// </summary>
    private List<Dictionary<string, string>> mServerMailInfo = new List<Dictionary<string, string>>();
    /// <summary>
    /// Same dictionary objects as mServerMailInfo minus those of Type "Box", so a change made
    /// through one list shows in the other.
    /// </summary>
    private List<Dictionary<string, string>> mAllGetMailInfo = new List<Dictionary<string, string>>();
    
    private void Destroy() {
        _instance = null;
    }

    /// <summary>
    /// Looks up the GameObject named "PlayGameController" on first use; if it is absent, Find
    /// returns null and GetComponent throws NullReferenceException.
    /// </summary>
    public static csMailController GetMailController() {
        if(_instance == null) {
            GameObject temp = GameObject.Find("PlayGameController");
            _instance = temp.GetComponent<csMailController>();
        }

        return _instance;
    }

    public void GetFromServerMailCheck() {
		StartCoroutine(GetServerMailCheck());
	}

	/// <summary>
	/// Lightweight check: it clears both lists but never refills them, and only switches the menu
	/// icon.
	/// </summary>
	public IEnumerator GetServerMailCheck() {
		WWWForm form = new WWWForm();
		form.AddField("Default", "Default");

		WWW www = null;
		Dictionary<string, string> Header = csSolrofenHttpManager.GetInstance().CreateSolrofenHttpHeader(new string[] {
			"accesstoken",
			"device",
			"dataversion",
			"appversion",
		});

        Debug.Log("UKNOW================BEGIN");
        csStringUtill.PrintDictionary(Header);
		www = new WWW(csStaticGameSetting.Valvivel_API_Server + "/public/mail/getList", form.data, Header);
		yield return www;
		// An empty body leaves the lists and the icon as they were.
		if (www.text != string.Empty) {
            Debug.Log("UKNOW===:" + www.text);
			mServerMailInfo.Clear();
            mAllGetMailInfo.Clear();
			JSONObject json = new JSONObject(www.text);

			string status = json.GetField("status").ToString().Replace("\"" , string.Empty);
			Debug.Log("ServerMail Status === " + status);

            bool state = false;
			if(json.HasField("result")) {

                // Stops at the first mail whose _DELETE is not "Y"; for flags Y, Y, N the icon is
                // switched on at index 2.
                for (int i = 0; i < json.GetField("result").Count; i++) {
                    var result = new JSONObject(json.GetField("result").ToString());
                    var t = result[i].ToDictionary();
                    if(t["_DELETE"] != "Y") {
                        csNewIconController.GetNewIconController().MenuNewIconState(true);
                        state = true;
                        break;
                    }
                }
			}

            // Reached with state false when there is no result field or every mail is deleted, so
            // the icon is switched off.
            if (!state)
            {
                csNewIconController.GetNewIconController().MenuNewIconState(false);
            }
		}
	}

	public void GetFromServerMail() {
		StartCoroutine(GetServerMail());
	}

	public IEnumerator GetServerMail() {
		WWWForm form = new WWWForm();
		form.AddField("Default", "Default");

		WWW www = null;
		Dictionary<string, string> Header = csSolrofenHttpManager.GetInstance().CreateSolrofenHttpHeader(new string[] {
			"accesstoken",
			"device",
			"dataversion",
			"appversion",
		});
		www = new WWW(csStaticGameSetting.Valvivel_API_Server + "/public/mail/getList", form.data, Header);
		yield return www;
		if (www.text != string.Empty) {
			mServerMailInfo.Clear();
			mAllGetMailInfo.Clear();
			JSONObject json = new JSONObject(www.text);

			string status = json.GetField("status").ToString().Replace("\"" , string.Empty);
			Debug.Log("ServerMail Status === " + status);

			if(json.HasField("result")) {

				for (int i = 0; i < json.GetField("result").Count; i++) {
					var result = new JSONObject(json.GetField("result").ToString());
					Dictionary<string, string> t = new Dictionary<string, string>();
					t = result[i].ToDictionary();
					if(t["_DELETE"] != "Y") {
						// MAIL_INFO carries its own JSON payload (Type, Key, Count, Grade and so
						// on) that the mail popup reads.
						JSONObject item = new JSONObject(result[i]["MAIL_INFO"].ToString());

						// Only entries carrying all three fields are kept.
						if(result[i].GetField("MAIL_NO")
							&& result[i].GetField("_READ")
							&& result[i].GetField("_DELETE")) {
							Dictionary<string, string> temp = new Dictionary<string, string>();
							temp = item.ToDictionary();
							if(temp != null) {
                                // Quotes are stripped from the raw JSON text, so "\"12\"" becomes
                                // 12; Add throws if MAIL_INFO already holds one of these keys.
                                temp.Add("MailNo", result[i]["MAIL_NO"].ToString().Replace("\"" , string.Empty));
                                temp.Add("Read", result[i]["_READ"].ToString().Replace("\"" , string.Empty));
                                temp.Add("Delete", result[i]["_DELETE"].ToString().Replace("\"" , string.Empty));
                                mServerMailInfo.Add(temp);
                                // The indexer throws KeyNotFoundException when the payload has no
                                // Type.
                                if(temp["Type"] != "Box") {
                                    mAllGetMailInfo.Add(temp);
                                }
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns the live list, not a copy.
	/// </summary>
	public List<Dictionary<string, string>> AllGetMail() {
		return mAllGetMailInfo;
	}

	public List<Dictionary<string, string>> GetServerMailInfo() {
		return mServerMailInfo;
	}

	/// <summary>
	/// Yields null for an index at or past the end; a negative index throws.
	/// </summary>
	public Dictionary<string, string> GetServerMailInfo(int _index) {
		if(mServerMailInfo.Count > _index) {
			return mServerMailInfo[_index];
		}
		return null;
	}

	public int GetMailCount() {
		return mServerMailInfo.Count;
	}

	/// <summary>
	/// Adds Title and Body to each caller dictionary in place (Add throws if they exist) and starts
	/// one upload coroutine per key.
	/// </summary>
	public void SendLocalMail(Dictionary<string, Dictionary<string, string>> _info, string _title, string _body) {
		foreach(string key in _info.Keys) {
			_info[key].Add("Title", _title);
			_info[key].Add("Body", _body);
			StartCoroutine(SendLocalMailToServer(new JSONObject(_info[key]), _title, _body));
		}
		if(csNewIconController.GetNewIconController() != null) 
			csNewIconController.GetNewIconController().MenuNewIconState(true);
	}

	public void SendLocalMail(Dictionary<string, string> _info, string _title, string _body) {
		_info.Add("Title", _title);
		_info.Add("Body", _body);
		StartCoroutine(SendLocalMailToServer(new JSONObject(_info), _title, _body));
		if(csNewIconController.GetNewIconController() != null) 
			csNewIconController.GetNewIconController().MenuNewIconState(true);
	}

	/// <summary>
	/// Posts mail type "L" with the info JSON, title and body; the reply status is parsed but not
	/// acted on.
	/// </summary>
	public IEnumerator SendLocalMailToServer(JSONObject _info, string _title, string _body) {
		WWWForm form = new WWWForm();
		form.AddField("mailType", "L");
		form.AddField("mailInfo", _info.ToString());
		form.AddField("mailTitle", _title);
		form.AddField("mailBody", _body);

		WWW www = null;
		Dictionary<string, string> Header = csSolrofenHttpManager.GetInstance().CreateSolrofenHttpHeader(new string[] {
			"accesstoken",
			"device",
			"dataversion",
			"appversion",
		});
		www = new WWW(csStaticGameSetting.Valvivel_API_Server + "/public/mail/send", form.data, Header);
		yield return www;
		if (www.text != string.Empty) {
			JSONObject json = new JSONObject(www.text);
			string status = json.GetField("status").ToString().Replace("\"" , string.Empty);

		}
	}
}
