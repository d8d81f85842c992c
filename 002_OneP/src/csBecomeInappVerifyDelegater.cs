/*
 * Sends a purchase receipt to a remote verification service as a POST form, then parses the reply
 * and completes the purchase only when its first Item reports msgcode 10000. Android verification
 * consumes the item through the Android purchase client, and iOS verification hands the item key
 * to the in-app manager's dispatch. Each Verify method builds its form and starts the matching
 * coroutine, which waits for the request to finish before reading the response.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Valvivel.JSON;

public class csBecomeInappVerifyDelegater : MonoBehaviour {

	public string mClientBid = "com.solrofen.irobo";
	public string mUrlPath = "https://billing.becomead.com/PurchaseVerification";
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void VerifyBecomeAndroid(string _verifyResult,string _itemKey)
	{
		WWWForm postForm = new WWWForm();
		postForm.AddField("os", (int)ServerType.ANDROID_GOOGLE);
		postForm.AddField("user_id", GetUniqueKey());
		postForm.AddField("udid", "NULL_ADID_ANDROID_USER");
		postForm.AddField("serverType", (int)CloudServerType.LIVE);
		postForm.AddField("json", _verifyResult);
		// The item key travels with the coroutine so the reply is applied to the purchase that
		// started it.
		StartCoroutine(ResultVerifyAndroid(new WWW(mUrlPath, postForm),_itemKey));
	}
	public void VerifyBecomeIOS(string _verifyResult,string _itemKey)
	{
		WWWForm postForm = new WWWForm();
		postForm.AddField("os", (int)ServerType.IOS);
		postForm.AddField("user_id", GetUniqueKey());
		postForm.AddField("udid", "NULL_ADID_IOS_USER");
		postForm.AddField("serverType", (int)CloudServerType.LIVE);
		postForm.AddField("bid", mClientBid);
		postForm.AddField("receipt", _verifyResult);
		StartCoroutine(ResultVerifyIOS(new WWW(mUrlPath, postForm),_itemKey));
	}

	
	IEnumerator ResultVerifyAndroid(WWW _www,string _itemKey)
	{
		yield return _www;
		string resultString = _www.text;
		Debug.Log("resultAND:" + resultString);
		JSONObject mainJson = new JSONObject(resultString,-2,false,false);
		JSONObject itemObject = mainJson.GetField("Item").list[0];
		Dictionary<string,string> result = itemObject.ToDictionary();
		// The dictionary value can keep its JSON quotes, so they are stripped before int.Parse;
		// for example "10000" becomes 10000.
		string msgcode = result["msgcode"].Replace("\"",string.Empty); 
	
		if(int.Parse(msgcode)==10000)
		{
			Debug.Log("_itemKey: "+_itemKey);
			AndroidInAppPurchaseManager.Client.Consume(_itemKey);
		}
	}
	IEnumerator ResultVerifyIOS(WWW _www,string _itemKey)
	{
		yield return _www;
		string resultString = _www.text;
		Debug.Log("resultIOS:" + resultString);
		JSONObject mainJson = new JSONObject(resultString,-2,false,false);
		JSONObject itemObject = mainJson.GetField("Item").list[0];
		Dictionary<string,string> result = itemObject.ToDictionary();
		string msgcode = result["msgcode"].Replace("\"",string.Empty); 
		if(int.Parse(msgcode)==10000)
		{
			csSolrofenInAppManager.GetInstance().IOS_DisPatchPurchase(_itemKey);
		}

	}
	/// <summary>
	/// Prefers the cloud key and falls back to the local key when the cloud key is empty.
	/// </summary>
	public string GetUniqueKey()
	{
		string _uniqueKey = csStringUtill.GetUniqueKeyCloud();
		if(_uniqueKey==string.Empty)
		{
			_uniqueKey = csStringUtill.GetUniqueKey();
		}
		return _uniqueKey;
	}
}
