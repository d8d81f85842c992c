/*
 * Sends the game's HTTP requests as coroutines on one persistent Unity object and hands each
 * parsed JSON reply to a delegate the caller supplies. Most calls build a WWWForm, get headers
 * from CreateSolrofenHttpHeader, post to a path on the configured API server, and start a paired
 * coroutine that waits for the WWW, parses its text into a JSONObject and checks the string
 * "status" field against "1". The access token and UID are shared through PlayerPrefs. Several
 * calls skip the request when no token is stored, so a login reply handler has to call
 * SetPlayerAccessToken first. The coupon calls chain several requests by having a coroutine start
 * the next stage of itself and wait for it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Valvivel.JSON;
using UnityEngine;
using UnityEngine.UI;

public class csSolrofenHttpManager : MonoBehaviour
{
    /// <summary>
    /// DontDestroyOnLoad keeps this object across scene loads. Coroutines started with
    /// StartCoroutine stop when their MonoBehaviour is destroyed, so without it a scene change
    /// would end pending requests and their callbacks would never run.
    /// </summary>
    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Within this class only GetInstance assigns this field, so an instance placed in a scene by
    /// hand is not returned by GetInstance.
    /// </summary>
    public static csSolrofenHttpManager _instance = null;

    /// <summary>
    /// Creates the manager lazily on first use. AddComponent runs Awake on an active object at
    /// once, so the new object is already marked persistent when it is returned.
    /// </summary>
    public static csSolrofenHttpManager GetInstance()
    {
        if (_instance == null)
        {
            GameObject instance = new GameObject("SolrofenHttpManager");
            _instance = instance.AddComponent<csSolrofenHttpManager>();
        }
        return _instance;
    }

    /// <summary>
    /// ResponseDelegate in this class produces only Success, Fail and Client_Error; the other
    /// values are not assigned anywhere here.
    /// </summary>
    public enum ResponseStatus
    {
        ResponseStatus_Client_Error = -100,
        ResponseStatus_Error = -4,
        ResponseStatus_ParamError = -3,
        ResponseStatus_DB_Error = -2,
        ResponseStatus_Fail = -1,
        ResponseStatus_Success = 1,
        ResponseStatus_Game_Version_Error = 97,
        ResponseStatus_Data_Version_Error = 98,
        ResponseStatus_Toten_Expire = 99
    }

    /// <summary>
    /// Callback for ResponseDelegate; _resultObject is null when parsing or the callback itself
    /// threw.
    /// </summary>
    public delegate void HttpResponser(JSONObject _resultObject, ResponseStatus _status);

    /// <summary>
    /// Sends a plain GET with no body and no headers. The reply still goes through
    /// ResponseDelegate, so it must contain a "status" field or the callback gets Client_Error.
    /// </summary>
    public void CheckVersionState(HttpResponser _responseDelegate)
    {
        WWWForm _form = new WWWForm();
        _form.AddField("deviceType", "A");
        StartCoroutine(ResponseDelegate(new WWW("https://gamestate.example/game.state/IROBO/state.json"), _responseDelegate));
    }

    /// <summary>
    /// Posts device type, device UID and the auth pair, guest by default, with logging of the raw
    /// reply turned on. The accesstoken header may be empty here because no token is stored before
    /// the first login. This method does not store any token from the reply.
    /// </summary>
    public void CheckPlayerLogin(HttpResponser _responseDelegate, string _authType = "guest", string _auth_uid = "testUID")
    {

        WWWForm _form = new WWWForm();
        _form.AddField("deviceType", "A");
        _form.AddField("deviceId", csStringUtill.GetDeviceUID());
        _form.AddField("authType", _authType);
        _form.AddField("authId", _auth_uid);

        Dictionary<string, string> _header = CreateSolrofenHttpHeader("accesstoken", "device", "dataversion", "appversion");

        StartCoroutine(ResponseDelegate(new WWW(csStaticGameSetting.Valvivel_API_Server + "/public/auth/login", _form.data, _header), _responseDelegate, true));
    }

    /// <summary>
    /// Sends the same fields and headers as CheckPlayerLogin but to the connect path, again with
    /// raw reply logging.
    /// </summary>
    public void CheckPlayerLogin_Addition(HttpResponser _responseDelegate, string _authType = "guest", string _auth_uid = "testUID")
    {
        WWWForm _form = new WWWForm();
        _form.AddField("deviceType", "A");
        _form.AddField("deviceId", csStringUtill.GetDeviceUID());
        _form.AddField("authType", _authType);
        _form.AddField("authId", _auth_uid);

        Dictionary<string, string> _header = CreateSolrofenHttpHeader("accesstoken", "device", "dataversion", "appversion");
        StartCoroutine(ResponseDelegate(new WWW(csStaticGameSetting.Valvivel_API_Server + "/public/auth/connect", _form.data, _header), _responseDelegate, true));
    }

    /// <summary>
    /// Token guard shared by the calls below. PlayerPrefs returns an empty string for a missing
    /// key, and in that case the method returns without a request and the delegate is never
    /// invoked, so the caller gets no signal at all.
    /// </summary>
    public void GetMailList(HttpResponser _responseDelegate)
    {
        string _accessToken = GetPlayerAccessToken();

        if (_accessToken == string.Empty)
        {
            return;
        }

        Dictionary<string, string> _header = CreateSolrofenHttpHeader("accesstoken", "device", "dataversion", "appversion");

        WWWForm form = new WWWForm();

        StartCoroutine(ResponseDelegate(new WWW(csStaticGameSetting.Valvivel_API_Server + "/public/mail/getList", form.data, _header), _responseDelegate));
    }

    /// <summary>
    /// Uses the same guard and headers as GetMailList and adds the mail number as the mailNo form
    /// field.
    /// </summary>
    public void ReadMail(HttpResponser _responseDelegate, string _mailNo)
    {
        string _accessToken = GetPlayerAccessToken();

        if (_accessToken == string.Empty)
        {
            return;
        }

        Dictionary<string, string> _header = CreateSolrofenHttpHeader("accesstoken", "device", "dataversion", "appversion");

        WWWForm _form = new WWWForm();
        _form.AddField("mailNo", _mailNo);

        StartCoroutine(ResponseDelegate(new WWW(csStaticGameSetting.Valvivel_API_Server + "/public/mail/getList", _form.data, _header), _responseDelegate));
    }

    /// <summary>
    /// Posts mailNo to the delete path; the outcome reaches the delegate through ResponseDelegate.
    /// </summary>
    public void DeleteMail(HttpResponser _responseDelegate, string _mailNo)
    {
        string _accessToken = GetPlayerAccessToken();

        if (_accessToken == string.Empty)
        {
            return;
        }

        Dictionary<string, string> _header = CreateSolrofenHttpHeader("accesstoken", "device", "dataversion", "appversion");

        WWWForm _form = new WWWForm();
        _form.AddField("mailNo", _mailNo);

        StartCoroutine(ResponseDelegate(new WWW(csStaticGameSetting.Valvivel_API_Server + "/public/mail/delete", _form.data, _header), _responseDelegate));
    }

    /// <summary>
    /// This is the only guarded call that logs when the token is missing. The Func field repeats
    /// the endpoint path inside the body.
    /// </summary>
    public void GetUserDataAll(HttpResponser _responseDelegate)
    {
        string _accessToken = GetPlayerAccessToken();

        if (_accessToken == string.Empty)
        {
            Debug.Log("accessToken == Error");
            return;
        }

        Debug.Log("GetUserDataAll Start");

        Dictionary<string, string> _header = CreateSolrofenHttpHeader("accesstoken", "device", "dataversion", "appversion");

        WWWForm _form = new WWWForm();
        _form.AddField("Func", "/userdata/getAll");

        StartCoroutine(ResponseDelegate(new WWW(csStaticGameSetting.Valvivel_API_Server + "/public/userdata/getAll", _form.data, _header), _responseDelegate));
    }

    /// <summary>
    /// The JSON is URL-escaped here, and WWWForm then form-encodes the field again, so the value is
    /// escaped twice in the request body. SetUserDataElement sends its JSON without this extra
    /// step.
    /// </summary>
    public void SetUserDataAll(HttpResponser _responseDelegate, JSONObject _userData)
    {
        string _accessToken = GetPlayerAccessToken();

        if (_accessToken == string.Empty)
        {
            return;
        }

        Dictionary<string, string> _header = CreateSolrofenHttpHeader("accesstoken", "device", "dataversion", "appversion");

        WWWForm _form = new WWWForm();
        _form.AddField("userdata", WWW.EscapeURL(_userData.ToString()));

        StartCoroutine(ResponseDelegate(new WWW(csStaticGameSetting.Valvivel_API_Server + "/public/userdata/setAll", _form.data, _header), _responseDelegate));
    }

    /// <summary>
    /// Turns the key list into a JSON array string. For example ["gold","level"] becomes
    /// ["gold","level"] in the elementKeys field. A null list throws before any request is started.
    /// </summary>
    public void GetUserDataElement(HttpResponser _responseDelegate, List<string> _container)
    {
        string _accessToken = GetPlayerAccessToken();

        if (_accessToken == string.Empty)
        {
            return;
        }

        Dictionary<string, string> _header = CreateSolrofenHttpHeader("accesstoken", "device", "dataversion", "appversion");

        WWWForm _form = new WWWForm();

        JSONObject datas = new JSONObject();
        for (int i = 0; i < _container.Count; i++)
        {
            datas.Add(_container[i]);
        }
        _form.AddField("elementKeys", datas.ToString());

        StartCoroutine(ResponseDelegate(new WWW(csStaticGameSetting.Valvivel_API_Server + "/public/userdata/getElements", _form.data, _header), _responseDelegate));
    }

    /// <summary>
    /// Sends the elements JSON as it is, without URL escaping, and logs it first.
    /// </summary>
    public void SetUserDataElement(HttpResponser _responseDelegate, JSONObject _userData)
    {
        string _accessToken = GetPlayerAccessToken();

        if (_accessToken == string.Empty)
        {
            return;
        }

        Dictionary<string, string> _header = CreateSolrofenHttpHeader("accesstoken", "device", "dataversion", "appversion");

        WWWForm _form = new WWWForm();
        _form.AddField("elements", _userData.ToString());
        Debug.Log(_userData.ToString());

        StartCoroutine(ResponseDelegate(new WWW(csStaticGameSetting.Valvivel_API_Server + "/public/userdata/setElements", _form.data, _header), _responseDelegate));
    }

    /// <summary>
    /// Posts an empty form with the standard headers; the reply data comes back in the JSONObject
    /// passed to the delegate.
    /// </summary>
    public void GetUserInfo(HttpResponser _responseDelegate)
    {
        string _accessToken = GetPlayerAccessToken();

        if (_accessToken == string.Empty)
        {
            return;
        }

        Dictionary<string, string> _header = CreateSolrofenHttpHeader("accesstoken", "device", "dataversion", "appversion");

        WWWForm _form = new WWWForm();
        StartCoroutine(ResponseDelegate(new WWW(csStaticGameSetting.Valvivel_API_Server + "/public/user/getInfo", _form.data, _header), _responseDelegate));
    }

    /// <summary>
    /// Like GetUserInfo, this posts an empty form with the standard headers to the setInfo path.
    /// </summary>
    public void SetUserInfo(HttpResponser _responseDelegate)
    {
        string _accessToken = GetPlayerAccessToken();

        if (_accessToken == string.Empty)
        {
            return;
        }

        Dictionary<string, string> _header = CreateSolrofenHttpHeader("accesstoken", "device", "dataversion", "appversion");

        WWWForm form = new WWWForm();
        StartCoroutine(ResponseDelegate(new WWW(csStaticGameSetting.Valvivel_API_Server + "/public/user/setInfo", form.data, _header), _responseDelegate));
    }

    /// <summary>
    /// Shared response handler. Yielding the WWW suspends until the download finishes. Parsing and
    /// dispatch run inside try, so a parse failure or a missing field ends as Client_Error with
    /// null. Because the callbacks also run inside the try, an exception thrown by a callback lands
    /// in the catch and that same callback is invoked a second time with null.
    /// </summary>
    private IEnumerator ResponseDelegate(WWW _www, HttpResponser _responseDelegate, bool _log = false)
    {
        yield return _www;

        try
        {
            if (_log)
            {
                Debug.Log("Success" + _www.text);
            }

            // Trace: {"status":"1",...} gives Success with the whole object.
            // {"status":"-3","message":"x"} gives Fail. A reply with no status field gives
            // Client_Error, but with the parsed object rather than null.
            JSONObject jsonData = new JSONObject(_www.text, JSONObject.MAX_DEPTH, false, false);

            JSONObject statusObject = jsonData.GetField("status");

            if (statusObject != null)
            {
                if (statusObject.str == "1")
                {
                    _responseDelegate(jsonData, ResponseStatus.ResponseStatus_Success);
                }
                else
                {
                    // If a failing reply has no message field, GetField returns null and this line
                    // throws before the Fail callback. The catch then reports Client_Error with
                    // null instead.
                    Debug.Log("Fail" + _www.text + "\n" + csStringUtill.DecodeEncodedNonAsciiCharacters(jsonData.GetField("message").ToString()));
                    _responseDelegate(jsonData, ResponseStatus.ResponseStatus_Fail);
                }
            }
            else
            {
                _responseDelegate(jsonData, ResponseStatus.ResponseStatus_Client_Error);
            }
        }
        catch (Exception _exception)
        {
            Debug.Log("Exception Error:" + _exception.Message);
            _responseDelegate(null, ResponseStatus.ResponseStatus_Client_Error);
        }
    }

    /// <summary>
    /// Always adds the package entry, then one header for each recognised name, so the order of the
    /// names does not matter. Unknown names are ignored, and a repeated name makes Dictionary.Add
    /// throw ArgumentException. The token is read at call time, so headers built before
    /// SetPlayerAccessToken carry the old value.
    /// </summary>
    public Dictionary<string, string> CreateSolrofenHttpHeader(params string[] _params)
    {
        bool _refreshToken = false;

        Dictionary<string, string> _result = new Dictionary<string, string>();

        _result.Add("package", "IRO");

        for (int i = 0; i < _params.Length; i++)
        {
            switch (_params[i])
            {
                case "accesstoken":
                    string _token = GetPlayerAccessToken();
                    _result.Add("accesstoken", _token);
                    break;
                case "dataversion":
                    _result.Add("dataversion", csDataReadWriteManager.GetCurrentUserDataVersion());
                    break;
                case "device":
                    _result.Add("device", csStaticGameSetting.APPLICATION_BUILD_DEVICE_TYPE);
                    break;
                case "appversion":
                    _result.Add("appversion", csStaticGameSetting.APPLICATION_BUILD_VERSION.ToString());
                    break;
            }
        }

        return _result;
    }

    /// <summary>
    /// Returns an empty string when the key was never set, which is what the token guards test for.
    /// </summary>
    public string GetPlayerAccessToken()
    {
        return PlayerPrefs.GetString("PlayerAccessToken");
    }

    /// <summary>
    /// PlayerPrefs keeps the value in memory; it is written to disk on PlayerPrefs.Save or on a
    /// normal application quit.
    /// </summary>
    public void SetPlayerAccessToken(string _token)
    {
        PlayerPrefs.SetString("PlayerAccessToken", _token);
    }

    /// <summary>
    /// Clears by storing an empty string instead of deleting the key; the guards treat this the
    /// same as a missing token.
    /// </summary>
    public void RemovePlayerToken()
    {
        SetPlayerAccessToken(string.Empty);
    }

    public string GetPlayerUID()
    {
        return PlayerPrefs.GetString("PlayerUID");
    }

    /// <summary>
    /// Stores the value under PlayerUID; GetPlayerUID reads it back and RemoveUID clears it to an
    /// empty string.
    /// </summary>
    public void SetUID(string _token)
    {
        PlayerPrefs.SetString("PlayerUID", _token);
    }

    public void RemoveUID()
    {
        SetUID(string.Empty);
    }

    /// <summary>
    /// Coupon callback: a JSONObject with true on success, or null with false on any rejected step.
    /// </summary>
    public delegate void HttpResponser_Day7_Coupon(JSONObject _jsonObject, bool _isSuccess = true);

    #region Coupon_7DAY_Part

    /// <summary>
    /// The uid, package and coupon number are joined into the query unescaped, so they must already
    /// be URL-safe. Characters such as &amp; would split the query. No API headers are sent, and
    /// the chain starts at the CHECK stage with no saved reply.
    /// </summary>
    public void CheckCouponDAY7(string _uid, string _packageName, string _couponNum, HttpResponser_Day7_Coupon _listener)
    {
        string _url = "http://coupon.2bc1.com/becomeCoupon/couponUs/excuteChkCoupon.ctv?"
                    + "userId=" + _uid + "&packageNm=" + _packageName + "&couponNum=" + _couponNum;
        StartCoroutine(ResponseCouponDelegater_DAY7(new WWW(_url), "CHECK",
            _uid, _packageName, _couponNum, _listener, null));
    }

    /// <summary>
    /// Three-stage chain chosen by _apiType. A CHECK code of "NUC" or "CTBU" moves to USE and
    /// carries the CHECK reply forward. A USE code of "Y" moves to CONFIRM. CONFIRM reports
    /// success. Any other code calls the listener with null and false. If "code" is missing,
    /// GetField returns null and .str throws, which ends the coroutine without calling the
    /// listener.
    /// </summary>
    private IEnumerator ResponseCouponDelegater_DAY7(WWW _www, string _apiType, string _uid, string _packageName, string _couponNum, HttpResponser_Day7_Coupon _listener, JSONObject _listenerInfo)
    {
        yield return _www;
        string resultString = _www.text;
        Debug.Log("HTTP:(" + _apiType + ") : " + _www.text);

        if (_apiType == "CHECK")
        {
            JSONObject jsonObject = new JSONObject(resultString, JSONObject.MAX_DEPTH, false, false);
            string resultCode = jsonObject.GetField("code").str;
            if (resultCode == "NUC" || resultCode == "CTBU")
            {
                string _urlString = "http://coupon.2bc1.com/becomeCoupon/couponUs/excuteUseCoupon.ctv?"
                                    + "userId=" + _uid + "&packageNm=" + _packageName + "&couponNum=" + _couponNum + "&certFlag=Y";

                // Yielding the nested coroutine makes this one wait until the later stages finish
                // before it completes.
                yield return StartCoroutine(ResponseCouponDelegater_DAY7(new WWW(_urlString), "USE", _uid, _packageName, _couponNum, _listener, jsonObject));
            }
            else
            {
                _listener.Invoke(null, false);
            }
        }
        else if (_apiType == "USE")
        {
            JSONObject jsonObject = new JSONObject(resultString, JSONObject.MAX_DEPTH, false, false);
            string resultCode = jsonObject.GetField("code").str;
            if (resultCode == "Y")
            {
                string _urlString = "http://coupon.2bc1.com/becomeCoupon/couponUs/excuteUseCouponConf.ctv?"
                                    + "userId=" + _uid + "&packageNm=" + _packageName + "&couponNum=" + _couponNum;
                yield return StartCoroutine(ResponseCouponDelegater_DAY7(new WWW(_urlString), "CONFIRM", _uid, _packageName, _couponNum, _listener, _listenerInfo));
            }
            else
            {
                _listener.Invoke(null, false);
            }
        }
        else if (_apiType == "CONFIRM")
        {
            // The CONFIRM reply is only logged. The listener receives the CHECK reply that was
            // passed down both stages.
            _listener.Invoke(_listenerInfo, true);
        }
    }

    /// <summary>
    /// Requests a new coupon user for the package. The package name is concatenated unescaped, and
    /// the uid is left empty because the ISSUE branch takes it from the reply.
    /// </summary>
    public void CouponUserIssue_DAY7(string _packageName, HttpResponser_Day7_Coupon _listener)
    {
        string _url = "http://coupon.2bc1.com/becomeCoupon/init/excuteGenerateUser.ctv?"
                    + "packageNm=" + _packageName;
        StartCoroutine(ResponseCouponUser(new WWW(_url), "ISSUE", _packageName, string.Empty, _listener));
    }

    /// <summary>
    /// Both branches need code "Y". ISSUE stores the reply's "desc" value as CouponUserId, while
    /// REGISTRATION stores the uid passed in. The listener gets a second parse of the same text,
    /// and any other code or an unknown _apiType leads to false or to no call at all.
    /// </summary>
    private IEnumerator ResponseCouponUser(WWW _www, string _apiType, string _packageName, string _uid, HttpResponser_Day7_Coupon _listener)
    {
        yield return _www;
        string resultString = _www.text;
        Debug.Log("HTTP:(" + _apiType + ") : " + _www.text);

        if (_apiType == "ISSUE")
        {
            JSONObject jsonObject = new JSONObject(resultString, JSONObject.MAX_DEPTH, false, false);
            string resultCode = jsonObject.GetField("code").str;
            if (resultCode == "Y")
            {
                string uID = jsonObject.GetField("desc").str;
                // The id is stored before the listener runs, so the listener can already read
                // CouponUserId.
                csPlayerSecure.GetInstance().SetString("CouponUserId", uID);
                JSONObject _callBack = new JSONObject(resultString, JSONObject.MAX_DEPTH, false, false);
                _listener.Invoke(_callBack, true);
            }
            else
            {
                _listener.Invoke(null, false);
            }
        }
        else if (_apiType == "REGISTRATION")
        {
            JSONObject jsonObject = new JSONObject(resultString, JSONObject.MAX_DEPTH, false, false);
            string resultCode = jsonObject.GetField("code").str;
            if (resultCode == "Y")
            {
                csPlayerSecure.GetInstance().SetString("CouponUserId", _uid);
                JSONObject _callBack = new JSONObject(resultString, JSONObject.MAX_DEPTH, false, false);
                _listener.Invoke(_callBack, true);
            }
            else
            {
                _listener.Invoke(null, false);
            }
        }
    }
    #endregion Coupon_7DAY_Part


    #region The's Missioin에 DiediItem 을 판매 가능시킴
    /// <summary>
    /// day 에 해당 하는 아이템 서버에 세팅
    /// </summary>
    /// <param name="_item"></param>
    /// <param name="_day"></param>
    /// <param name="_listener"></param>
    public void DayItemSet(string _item, string _day, HttpResponser_DayItem _listener)
    {
        // Posts productKey and day with the standard headers. Unlike the token-guarded calls
        // above, this call is sent even when no token is stored.
        WWWForm form = new WWWForm();
        form.AddField("productKey", _item);
        form.AddField("day", _day);

        string _url = string.Empty;

        Dictionary<string, string> _header = CreateSolrofenHttpHeader("accesstoken", "device", "dataversion", "appversion");
        _url = csStaticGameSetting.Valvivel_API_Server + "/irobo/term/setProduct";
        StartCoroutine(ResponseDayItem(new WWW(_url, form.data, _header), "ISSUE", _item, _day, _listener));
    }

    /// <summary>
    /// 서버에서 _item 에 해당하는 상품 The's Mission die time 을 받음
    /// </summary>
    /// <param name="_item"></param>
    /// <param name="_listener"></param>
    public void DayItemGet(string _item, HttpResponser_DayItem _listener)
    {
        // Posts only productKey and handles the reply in the GET branch of ResponseDayItem.
        WWWForm form = new WWWForm();
        form.AddField("productKey", _item);
        string _url = string.Empty;
        _url = csStaticGameSetting.Valvivel_API_Server + "/irobo/term/getProduct";

        Dictionary<string, string> _header = CreateSolrofenHttpHeader("accesstoken", "device", "dataversion", "appversion");
        StartCoroutine(ResponseDayItem(new WWW(_url, form.data, _header), "GET", _item, string.Empty, _listener));
    }

    /// <summary>
    /// 서버에 등록되어있는 The's mission 상품 list 를 받음
    /// </summary>
    /// <param name="_listener"></param>
    public void DayItemAllListGet(HttpResponser_DayItem _listener)
    {

        // The form carries a single Default field; the ALL branch passes the reply on without
        // checking its status.
        WWWForm form = new WWWForm();
        form.AddField("Default", "IRO");
        string _url = string.Empty;
        _url = csStaticGameSetting.Valvivel_API_Server + "/irobo/term/getList";

        Dictionary<string, string> _header = CreateSolrofenHttpHeader("accesstoken", "device", "dataversion", "appversion");
        StartCoroutine(ResponseDayItem(new WWW(_url, form.data, _header), "ALL", string.Empty, string.Empty, _listener));
    }

    /// <summary>
    /// The first argument is the raw status string, such as "1" or "-3", or empty for the list
    /// call.
    /// </summary>
    public delegate void HttpResponser_DayItem(string _status, JSONObject _jsonObject, bool _isSuccess = true);
    /// <summary>
    /// For ISSUE and GET, status "1" calls the listener with true and "-3" calls it with false. Any
    /// other status calls nothing. ALL always reports true with the parsed reply, whatever it
    /// contains.
    /// </summary>
    private IEnumerator ResponseDayItem(WWW _www, string _apiType, string _itemKey, string _day, HttpResponser_DayItem _listener)
    {

        yield return _www;
        string resultString = _www.text;

        if (_apiType == "ISSUE")
        {
            JSONObject jsonObject = new JSONObject(resultString, JSONObject.MAX_DEPTH, false, false);
            string resultCode = jsonObject.GetField("status").str;
            if (resultCode == "1")
            {
                _listener.Invoke(resultCode, jsonObject, true);
            }
            else if (resultCode == "-3")
            {
                _listener.Invoke(resultCode, jsonObject, false);
            }
        }
        else if (_apiType == "GET")
        {
            JSONObject jsonObject = new JSONObject(resultString, JSONObject.MAX_DEPTH, false, false);
            string resultCode = jsonObject.GetField("status").str;
            if (resultCode == "1")
            {
                _listener.Invoke(resultCode, jsonObject, true);
            }
            else if (resultCode == "-3")
            {
                _listener.Invoke(resultCode, jsonObject, false);
            }
        }
        else if (_apiType == "ALL")
        {
            JSONObject _callBack = new JSONObject(resultString, JSONObject.MAX_DEPTH, false, false);
            _listener.Invoke(string.Empty, _callBack, true);
        }
    }
    #endregion DayItem_Part

    #region Login_Part
    /// <summary>
    /// Shared by the login, nickname, date, dungeon, event, version and state calls below.
    /// </summary>
    public delegate void HttpResponser_Login(JSONObject _jsonObject, bool _isSuccess = true);

    /// <summary>
    /// Login 보상 받음, _listener.Invoke 에서 CheckLogin 을 통해 반환 됨
    /// </summary>
    /// <param name="_listener"></param>
    public void LoginReward(HttpResponser_Login _listener)
    {
        // Sends a Default field with the standard headers to the connect info path. No token guard
        // is applied.
        WWWForm form = new WWWForm();
        form.AddField("Default", "Default");

        string _url = string.Empty;
        Dictionary<string, string> _header = CreateSolrofenHttpHeader("accesstoken", "device", "dataversion", "appversion");
        _url = csStaticGameSetting.Valvivel_API_Server + "/irobo/connect/info";
        StartCoroutine(ResponseLoginReward(new WWW(_url, form.data, _header), _listener));
    }

    /// <summary>
    /// An empty reply calls no listener. A status of "1" gives true and any other status gives
    /// false. There is no try here, so a reply without "status" throws and ends the coroutine
    /// without a call.
    /// </summary>
    private IEnumerator ResponseLoginReward(WWW _www, HttpResponser_Login _listener)
    {
        yield return _www;
        string resultString = _www.text;
        if (_www.text != string.Empty)
        {
            JSONObject jsonObject = new JSONObject(resultString, JSONObject.MAX_DEPTH, false, false);
            Debug.Log("LoginReward == " + resultString);

            string resultCode = jsonObject.GetField("status").str;
            if (resultCode == "1")
            {
                _listener.Invoke(jsonObject, true);
            }
            else
            {
                Debug.Log("Login Reward Error === " + jsonObject.str);
                _listener.Invoke(jsonObject, false);
            }
        }
    }
    /// <summary>
    /// Sends the nick field with the standard headers; the reply is handled by ResponseNickName.
    /// </summary>
    public void NickNameCreate(HttpResponser_Login _listener, string _nick)
    {
        WWWForm _form = new WWWForm();
        _form.AddField("nick", _nick);

        string _url = string.Empty;
        Dictionary<string, string> _header = CreateSolrofenHttpHeader("accesstoken", "device", "dataversion", "appversion");
        string _accessToken = GetInstance().GetPlayerAccessToken();

        _url = csStaticGameSetting.Valvivel_API_Server + "/public/user/setNick";
        StartCoroutine(ResponseNickName(new WWW(_url, _form.data, _header), _listener));
    }

    /// <summary>
    /// Only "1" (true) and "-3" (false) reach the listener; other statuses and empty replies are
    /// only logged or ignored.
    /// </summary>
    private IEnumerator ResponseNickName(WWW _www, HttpResponser_Login _listener)
    {
        yield return _www;

        string _resultString = _www.text;
        Debug.Log("HTTP : " + _www.text);

        if (_www.text != string.Empty)
        {
            JSONObject _jsonObject = new JSONObject(_resultString, JSONObject.MAX_DEPTH, false, false);

            string _resultCode = _jsonObject.GetField("status").str;

            if (_resultCode == "1")
            {
                _listener.Invoke(_jsonObject, true);
            }
            else if (_resultCode == "-3")
            {
                Debug.Log("NickName Error");
                _listener.Invoke(_jsonObject, false);
            }
        }
    }

    /// <summary>
    /// Asks the util time path for the server time, using the same Default form and headers as the
    /// other info calls.
    /// </summary>
    public void GetServerDate(HttpResponser_Login _listener)
    {
        WWWForm _form = new WWWForm();
        _form.AddField("Default", "Default");

        string _url = string.Empty;
        Dictionary<string, string> _header = CreateSolrofenHttpHeader("accesstoken", "device", "dataversion", "appversion");
        string _accessToken = GetInstance().GetPlayerAccessToken();

        _url = csStaticGameSetting.Valvivel_API_Server + "/public/util/time";
        StartCoroutine(ResponseServerDate(new WWW(_url, _form.data, _header), _listener));
    }

    /// <summary>
    /// Only success reaches the listener; a failing status is only logged, so the listener is never
    /// called with false.
    /// </summary>
    private IEnumerator ResponseServerDate(WWW _www, HttpResponser_Login _listener)
    {
        yield return _www;
        string _resultString = _www.text;

        if (_www.text != string.Empty)
        {
            JSONObject _jsonObject = new JSONObject(_resultString, JSONObject.MAX_DEPTH, false, false);
            string _resultCode = _jsonObject.GetField("status").str;
            if (_resultCode == "1")
            {
                _listener.Invoke(_jsonObject, true);
            }
            else
            {
                Debug.Log("Get Server Date Error");
            }
        }
    }

    /// <summary>
    /// Same request shape as GetServerDate, sent to the daily dungeon path.
    /// </summary>
    public void GetDailyDungeon(HttpResponser_Login _listener)
    {
        WWWForm _form = new WWWForm();
        _form.AddField("Default", "Default");

        string _url = string.Empty;
        Dictionary<string, string> _header = CreateSolrofenHttpHeader("accesstoken", "device", "dataversion", "appversion");
        string _accessToken = GetInstance().GetPlayerAccessToken();

        _url = csStaticGameSetting.Valvivel_API_Server + "/irobo/info/getDailyDungeon";
        StartCoroutine(ResponseDailyDungeon(new WWW(_url, _form.data, _header), _listener));
    }

    /// <summary>
    /// As in ResponseServerDate, the listener runs only on status "1".
    /// </summary>
    private IEnumerator ResponseDailyDungeon(WWW _www, HttpResponser_Login _listener)
    {
        yield return _www;
        string _resultString = _www.text;
        if (_www.text != string.Empty)
        {
            JSONObject _jsonObject = new JSONObject(_resultString, JSONObject.MAX_DEPTH, false, false);
            string _resultCode = _jsonObject.GetField("status").str;
            if (_resultCode == "1")
            {
                _listener.Invoke(_jsonObject, true);
            }
            else
            {
                Debug.Log("Get DailyDungeon Error");
            }
        }
    }

    /// <summary>
    /// Requests the ex-event key. The reply is delivered only on success.
    /// </summary>
    public void GetExEvent(HttpResponser_Login _listener)
    {
        WWWForm _form = new WWWForm();
        _form.AddField("Default", "Default");

        string _url = string.Empty;
        Dictionary<string, string> _header = CreateSolrofenHttpHeader("accesstoken", "device", "dataversion", "appversion");
        _url = csStaticGameSetting.Valvivel_API_Server + "/irobo/info/getExEventKey";
        StartCoroutine(ResponseExEvent(new WWW(_url, _form.data, _header), _listener));
    }
    /// <summary>
    /// A failing status is logged and the listener is not called.
    /// </summary>
    private IEnumerator ResponseExEvent(WWW _www, HttpResponser_Login _listener)
    {
        yield return _www;
        string _resultString = _www.text;
        if (_www.text != string.Empty)
        {
            JSONObject _jsonObject = new JSONObject(_resultString, JSONObject.MAX_DEPTH, false, false);
            string _resultCode = _jsonObject.GetField("status").str;
            if (_resultCode == "1")
            {
                Debug.Log("Get ExEvent");
                _listener.Invoke(_jsonObject, true);
            }
            else
            {
                Debug.Log("Get ExEvent Error");
            }
        }
    }
    /// <summary>
    /// Plain GET to the configured version-check URL, with no form and no headers.
    /// </summary>
    public void ServerVersionCheck(HttpResponser_Login _listener)
    {
        string _url = string.Empty;

        _url = csStaticGameSetting.Valvivel_VersionCheck;
        StartCoroutine(ResponseVersionCheck(new WWW(_url), _listener));
    }

    /// <summary>
    /// Reads the fixed "android" field and compares it as an integer with GAME_VERSION. For
    /// example, a server value of "105" against "104" fails 105 &lt;= 104 and gives false, while
    /// "104" gives true. A missing or non-numeric value throws and no callback runs.
    /// </summary>
    private IEnumerator ResponseVersionCheck(WWW _www, HttpResponser_Login _listener)
    {
        yield return _www;
        string resultString = _www.text;
        if (_www.text != string.Empty)
        {
            JSONObject jsonObject = new JSONObject(resultString, JSONObject.MAX_DEPTH, false, false);
            string _os = string.Empty;
            _os = "android";
            string _buildVer = jsonObject.GetField(_os).str;
            int appBuildVer = int.Parse(_buildVer);
            int gameVer = int.Parse(csStringUtill.GAME_VERSION);
            if (appBuildVer <= gameVer)
            {
                _listener.Invoke(jsonObject, true);
            }
            else
            {
                _listener.Invoke(jsonObject, false);
            }
        }
    }
    public void ServerStateCheck(HttpResponser_Login _listener)
    {
        string _url = string.Empty;

        _url = csStaticGameSetting.Valvivel_ServerCheck;
        StartCoroutine(ResponseStateCheck(new WWW(_url), _listener));
    }

    /// <summary>
    /// Reads the fixed "android" field: "1" gives true and any other string gives false. An empty
    /// reply calls nothing.
    /// </summary>
    private IEnumerator ResponseStateCheck(WWW _www, HttpResponser_Login _listener)
    {
        yield return _www;
        string _resultString = _www.text;
        if (_www.text != string.Empty)
        {
            JSONObject jsonObject = new JSONObject(_resultString, JSONObject.MAX_DEPTH, false, false);
            string _os = string.Empty;
            _os = "android";
            string _state = jsonObject.GetField(_os).str;
            if (_state == "1")
            {
                _listener.Invoke(jsonObject, true);
            }
            else
            {
                _listener.Invoke(jsonObject, false);
            }
        }
    }
    #region [이벤트+ HTTP] Event_Part
    /// <summary>
    /// Event 사냥대회 상태 받아옴
    /// </summary>
    /// <param name="_listener"></param>
    public void ServerGetEventState(HttpResponser_Login _listener)
    {
        // Requests the hunting event state with a Default field and the standard headers.
        WWWForm _form = new WWWForm();
        _form.AddField("Default", "Default");

        string _url = string.Empty;
        Dictionary<string, string> _header = CreateSolrofenHttpHeader("accesstoken", "device", "dataversion", "appversion");
        _url = csStaticGameSetting.Valvivel_API_Server + "/irobo/eventhunt/info";
        StartCoroutine(ResponseEventStatet(new WWW(_url, _form.data, _header), _listener));
    }

    /// <summary>
    /// The listener runs only on status "1"; a failure is logged under a message about the event
    /// key.
    /// </summary>
    private IEnumerator ResponseEventStatet(WWW _www, HttpResponser_Login _listener)
    {
        yield return _www;
        string _resultString = _www.text;
        Debug.Log("HTTP : " + _www.text);
        if (_www.text != string.Empty)
        {
            JSONObject _jsonObject = new JSONObject(_resultString, JSONObject.MAX_DEPTH, false, false);
            string _resultCode = _jsonObject.GetField("status").str;
            if (_resultCode == "1")
            {
                _listener.Invoke(_jsonObject, true);
            }
            else
            {
                Debug.Log("GetEventKey Error");
            }
        }
    }

    /// <summary>
    /// 이벤트 사냥대회 전용 서버에 보낼 함수
    /// </summary>
    /// <param name="_count"></param>
    public void ServerSetHuntCount(HttpResponser_Login _listener, string _count, string _eventKey)
    {
        // Sends the event key and hunt count as form fields; both are strings chosen by the
        // caller.
        WWWForm _form = new WWWForm();
        _form.AddField("eventKey", _eventKey);
        _form.AddField("huntCnt", _count);

        string _url = string.Empty;
        Dictionary<string, string> _header = CreateSolrofenHttpHeader("accesstoken", "device", "dataversion", "appversion");
        _url = csStaticGameSetting.Valvivel_API_Server + "/irobo/eventhunt/setPoint";
        StartCoroutine(ResponseHuntCount(new WWW(_url, _form.data, _header), _listener));
    }

    /// <summary>
    /// Success calls the listener; a failing status is only logged.
    /// </summary>
    private IEnumerator ResponseHuntCount(WWW _www, HttpResponser_Login _listener)
    {
        yield return _www;
        string _resultString = _www.text;
        Debug.Log("HTTP : " + _www.text);
        if (_www.text != string.Empty)
        {
            JSONObject _jsonObject = new JSONObject(_resultString, JSONObject.MAX_DEPTH, false, false);
            string _resultCode = _jsonObject.GetField("status").str;
            if (_resultCode == "1")
            {
                Debug.Log("Hunt Success");
                _listener.Invoke(_jsonObject, true);
            }
            else
            {
                Debug.Log("Hunt Fail");
            }
        }
    }

    /// <summary>
    /// 이벤트 사냥대회 전용 보상 받기
    /// </summary>
    /// <param name="_listener"></param>
    /// <param name="_rewardPoint"></param>
    public void ServerGetHuntReward(HttpResponser_Login _listener, string _rewardPoint, string _eventKey)
    {
        // Sends the event key and reward point to the reward path with the standard headers.
        WWWForm _form = new WWWForm();
        _form.AddField("eventKey", _eventKey);
        _form.AddField("rewardPoint", _rewardPoint);

        string _url = string.Empty;
        Dictionary<string, string> _header = CreateSolrofenHttpHeader("accesstoken", "device", "dataversion", "appversion");
        _url = csStaticGameSetting.Valvivel_API_Server + "/irobo/eventhunt/reward";
        StartCoroutine(ResponseHuntReward(new WWW(_url, _form.data, _header), _listener));
    }

    /// <summary>
    /// Only status "1" reaches the listener; other statuses log "Hunt Fail".
    /// </summary>
    private IEnumerator ResponseHuntReward(WWW _www, HttpResponser_Login _listener)
    {
        yield return _www;
        string _resultString = _www.text;
        Debug.Log("HTTP : " + _www.text);
        if (_www.text != string.Empty)
        {
            JSONObject _jsonObject = new JSONObject(_resultString, JSONObject.MAX_DEPTH, false, false);
            string _resultCode = _jsonObject.GetField("status").str;
            if (_resultCode == "1")
            {
                Debug.Log("Hunt GetItem");
                _listener.Invoke(_jsonObject, true);
            }
            else
            {
                Debug.Log("Hunt Fail");
            }
        }
    }
    #endregion [이벤트+ HTTP] Event_Part
    #endregion Login_Part

    /// <summary>
    /// Guarded like the public calls, but this one posts an empty form to /user/setInfo without the
    /// /public prefix that SetUserInfo uses.
    /// </summary>
    public void TestFunction(HttpResponser _responseDelegate)
    {
        string accessToken = GetPlayerAccessToken();

        if (accessToken == string.Empty)
        {
            return;
        }

        Dictionary<string, string> _header = CreateSolrofenHttpHeader("accesstoken", "device", "dataversion", "appversion");

        WWWForm form = new WWWForm();

        StartCoroutine(ResponseDelegate(new WWW(csStaticGameSetting.Valvivel_API_Server + "/user/setInfo", form.data, _header), _responseDelegate));
    }
}
