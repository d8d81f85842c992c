/*
 * Runs the title and login scene and the server calls that lead into the game. Start checks
 * reachability, restores sound volumes when a saved login exists, and shows the intro text image
 * for the system language. A login comes either from a login button, where the account manager
 * raises OnRequestUserInfo into LoginDoneListener, or from ButtonActionStart, which replays the
 * stored login info. After the server accepts the login, VersionCheck starts a chain of callbacks:
 * version, server state, server date, daily dungeon, ex event, hunt event and login reward, ending
 * in loading "SceneLoading". Each step runs the next only on success, so a failure anywhere ends
 * the chain where it is.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using Valvivel.JSON;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Facebook.Unity;
using Debug = UnityEngine.Debug;

public class csLoginController : csEventListener
{
    /// <summary>
    /// Click guard. Each login button sets it and TestActionRelease clears it 2 seconds later, so
    /// taps within that window are ignored.
    /// </summary>
    public bool                                     mIsActiveAction;
    /// <summary>
    /// True when saved login info existed at Start. ButtonActionStart then logs in from that info
    /// instead of opening the login panel.
    /// </summary>
    public bool                                     mIsStart;
    public GameObject                               mLoadingObj;
    public GameObject                               mAndroidObj;
    public GameObject                               mAppleObj;
    public Animator                                 mIntroAnim;
    public GameObject                               mTouchObj;
    /// <summary>
    /// Set when ButtonActionStart sends the stored-login request, so further taps do not send it
    /// again. Nothing in this class sets it back to false.
    /// </summary>
    private bool                                    mDateGetState;
    /// <summary>
    /// Result of CheckNetwork at Start. The skip button and the "AnimEnd" event reveal mTouchObj
    /// only when this is true.
    /// </summary>
    private bool                                    mNetwork;
    /// <summary>
    /// Indexed by the value GetLanguageString returns, so element order must follow that mapping.
    /// </summary>
    public List<GameObject>                         mIntroTextImage     = new List<GameObject>();
    public GameObject                               mNoticePopup;
    public Text                                     mBodyText;
    /// <summary>
    /// Decides what ButtonActionExit does. It is true after a failed version check and false after
    /// a failed server-state check.
    /// </summary>
    private bool                                    mGameUpdate;

    private static csSolrofenHttpManager.HttpResponser_Login mCachedResponser;

    private void Start()
    {
        if (CheckNetwork())
        {
            Dictionary<string, string> info = csSolrofenAccountManager.GetInstance().GetLoginInfo();
            // A null result means no saved login, so mIsStart stays false and the volumes are left
            // as they are.
            if (info != null)
            {
                mIsStart = true;    //자동로그인 활성화

                //사운드
                string bgmState = csPlayerSecure.GetInstance().GetString("BgmState");
                // An empty value counts as on, so a setting that was never saved plays at full
                // volume. Any value other than "Y" or empty mutes the category.
                if (bgmState == "Y" || bgmState == string.Empty)
                {
                    AudioController.SetCategoryVolume("BGM", 1);
                }
                else
                {
                    AudioController.SetCategoryVolume("BGM", 0);
                }

                string effectState = csPlayerSecure.GetInstance().GetString("EffectState");
                if (effectState == "Y" || effectState == string.Empty)
                {
                    AudioController.SetCategoryVolume("EFFECT", 1);
                }
                else
                {
                    AudioController.SetCategoryVolume("EFFECT", 0);
                }
            }

            // The BGM starts whenever the device is reachable, whether or not a saved login was
            // found.
            csSoundDelegater.PlayBGM("Intro&End");
            mNetwork = true;
        }
        else
        {
            Debug.Log("CheckNetwork : False");
            mNetwork = false;
        }
        
        //Intro Text
        int language = GetLanguageString();
        // Turns on only the image whose index matches the language and turns off every other one.
        // For example, Japanese gives 2, so element 2 is shown. If the list is shorter than the
        // index, none is shown.
        for (int i = 0; i < mIntroTextImage.Count; i++)
        {
            if (language == i)
            {
                mIntroTextImage[i].SetActive(true);
            }
            else
            {
                mIntroTextImage[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Korean gives 0, English 1, Japanese 2, and both Traditional and Simplified Chinese give 3.
    /// Every other language falls back to 0.
    /// </summary>
    public int GetLanguageString()
    {
        if (Application.systemLanguage == SystemLanguage.Korean)
        {
            return 0;
        }
        else if (Application.systemLanguage == SystemLanguage.English)
        {
            return 1;
        }
        else if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            return 2;
        }
        else if (Application.systemLanguage == SystemLanguage.ChineseTraditional)
        {
            return 3;
        }
        else if (Application.systemLanguage == SystemLanguage.ChineseSimplified)
        {
            return 3;
        }
        else
        {
            return 0;
        }
    }

    public void ButtonActionExit()
    {
        // When an update is required, the store page is opened in another process before the app
        // quits. Otherwise the app just quits.
        if (mGameUpdate)
        {
            csAndroidPlugInManager.GetInstance().MoveOtherProcess("https://play.google.com/store/apps/details?id=com.solrofen.irobo");
            Application.Quit();
        }
        else
        {
            Application.Quit();
        }

    }

    public bool CheckNetwork()
    {
        NetworkReachability reachability = Application.internetReachability;
        // Wi-Fi/LAN and carrier data both count as online. NotReachable, and any value the switch
        // does not list, return false.
        switch (reachability)
        {
            case NetworkReachability.NotReachable:  //없을 경우
                return false;
            case NetworkReachability.ReachableViaLocalAreaNetwork: //wifi
                return true;
            case NetworkReachability.ReachableViaCarrierDataNetwork: //모바일
                return true;
        }
        return false;
    }

    private void IntroDataSetting()
    {
    }

    //처음 로딩시 서버에 묻고 최종버전
    public void VersionCheck()
    {
        // First link of the chain, started from LoginDoneListener once the session token is set.
        // On failure the loading overlay is hidden and the notice popup shows the localized update
        // text.
        csSolrofenHttpManager.GetInstance().ServerVersionCheck((JSONObject _jsonResult, bool _isSuccess) =>
        {
            if (_isSuccess)
            {
                ServerStateCheck();

                Debug.Log("게임 버전이 맞습니다.");
            }
            else
            {
                // Makes the notice popup's exit button open the store page as well as quit.
                mGameUpdate = true;
                //게임 버전이 안맞습니다.
                mLoadingObj.SetActive(false);
                Debug.Log("게임 버전이 낮습니다.");
                mNoticePopup.SetActive(true);
                mBodyText.text = LO.UILabelString("Text1239");
            }
        });
    }

    private void ServerStateCheck()
    {
        // Second link. On success it moves on to OneDayDataSetting. On failure it shows a
        // different notice, and mGameUpdate = false makes exit only quit.
        csSolrofenHttpManager.GetInstance().ServerStateCheck((JSONObject _jsonResult, bool _isSuccess) =>
        {
            if (_isSuccess)
            {
                OneDayDataSetting();

                Debug.Log("서버 상태가 좋습니다.");
            }
            else
            {
                mGameUpdate = false;
                mLoadingObj.SetActive(false);

                Debug.Log("서버 상태가 안좋습니다.");
                mNoticePopup.SetActive(true);
                mBodyText.text = LO.UILabelString("Text1241");
            }
        });
    }

    private void OneDayDataSetting()
    {
        // Third link. It reads the server's DATE and TIME fields, resets daily flags, starts the
        // half-hour timer and then calls DailyDungeonSetting.
        csSolrofenHttpManager.GetInstance().GetServerDate((JSONObject _jsonResult, bool _isSuccess) =>
        {
            if (_isSuccess)
            {
                //서버에서 날짜를 가져옴
                string date = _jsonResult.GetField("DATE").str;
                string playerDate = csPlayerSecure.GetInstance().GetString("ServerDate");

                //딜리에 리셋하는 부분
                //로그인보상의 경우는 '식'에 따라 종료하면 보상을 주는 시간이 변경됨 - > 신규유저 보상에 대해서 고려한다면 '식'을 종료시 이동하게함으로 바꾸면됨
                if (date != playerDate)
                {
                    // The dates are compared as plain strings, so any difference from the saved
                    // value is treated as a new day. That stores the new date and marks today's
                    // month-pack reward as available again.
                    csPlayerSecure.GetInstance().SetString("ServerDate", date);

                    //에너지존 보상 건 지우기
                    csPlayerSecure.GetInstance().SetString("EnergyZoneState", "N");
                    //월정품 오늘 보상 업데이트
                    csPlayerSecure.GetInstance().SetString("Month_Pack_State_Get_Today", "Y");
                }
                //에너지존은 하루에 한번씩만 가능하다. 따라서, Login시 무조건 Reset한다.
                csPlayerSecure.GetInstance().SetString("EnergyZoneState", "N");


                //생산 튜토리얼인지 확인하는데 혹시 몰라서 -_-;;
                //연속해도 괜찮다는 답변
                string produceTuto = csPlayerSecure.GetInstance().GetString("ProduceTuto");
                // Only a value other than "Y", empty included, is rewritten as "N". A stored "Y"
                // is kept.
                if (produceTuto != "Y")
                {
                    csPlayerSecure.GetInstance().SetString("ProduceTuto", "N");
                }
                //자기가 생산 끝마치고 껐는지 알아보기 위해서 초기화
                csPlayerSecure.GetInstance().SetString("ProduceSelectIndex", "0");

                //타이머 설정
                string timeSum = _jsonResult.GetField("TIME").str;
                // TIME must have three numeric parts separated by colons. Otherwise the indexing
                // or int.Parse throws inside this callback and the chain does not reach
                // DailyDungeonSetting.
                string[] time = timeSum.Split(':');

                int hour    = int.Parse(time[0]);
                int minute  = int.Parse(time[1]);
                int seconds = int.Parse(time[2]);

                int timer = 0;
                bool state = true;
                // Counts whole minutes to the next half-hour mark; the seconds field does not
                // enter the result. At 14:36, timer = (60-36)*60 = 1440 s and state = false. At
                // 14:10, timer = (30-10)*60 = 1200 s and state = true.
                if (minute >= 30) {
                    timer = 60 - minute;
                    state = false;
                }
                else {
                    timer = 30 - minute;
                }
                timer *= 60;

                csTimerCheckedUtill.GetTimerUtill().DaySetting(state, timer);

                // Fourth link.
                DailyDungeonSetting();
            }
        });
    }

    private int EnergyZoneTimSetting(int _min)
    {
        // Seconds left until the top of the hour. For example, _min 36 gives (60-36)*60 = 1440.
        int energyTime = 60 - _min;     //60에서 Min 배제
        energyTime *= 60;                                   //Sec 변경

        return energyTime;
    }

    //무조건 다음 Hour가 다 흘러가기때문에 (36분인 상태라면 60 - 36 + (1시간 - (3 - 0))) 끝나는 시간부터 Energy의 진행시간을 알아낸다.
    private void EnergyZoneRemainigTimeSetting(int _subTime, int _hour, int _min)
    {
        //여기에서부터 subTime
        int waitSec = (_subTime - _hour);        //남은시간(시간)
        // Whole hours come from _subTime - _hour and leftover minutes from 60 - _min. For example,
        // _subTime 3, _hour 0, _min 36 gives 3*3600 + 24*60 = 12240 seconds, which is passed to
        // the timer.
        int waitMin = (60 - _min);                 //남은시간(분)

        waitSec *= 3600;                //남은 시간
        waitMin *= 60;                  //남은 시간(분)

        int waitTime = (waitSec + waitMin);                 //서버에서 Energy Wait 시간이 얼마인지 체크

        //Hour에서 Min을 뺀 만큼 Energy.Active하자
        csTimerCheckedUtill.GetTimerUtill().EnergyZoneWaitStart(waitTime);       //여기서 체크
    }

    //여기서 Energy Zone의 몬스터 종류와 수를 지정해준다.
    private void EnergyZoneSetting(int _time)
    {
        //랜덤으로 Energy Zone의 맵 설정
        string strMap = csPlayerSecure.GetInstance().GetString("MAX_PLAYER_PLAY_MAP");     //지금까지 플레이 해본 MAP

        // If no map is recorded yet, "Map01" is stored and used, so the parse below has a number
        // to work with.
        if (strMap == string.Empty)
        {
            csPlayerSecure.GetInstance().SetString("MAX_PLAYER_PLAY_MAP", "Map01");
            strMap = "Map01";
        }

        // "Map03" becomes 3. Random.Range with ints excludes its upper bound, so mapInt+1 lets the
        // result run from 1 to 3 inclusive.
        int mapInt = int.Parse(strMap.Replace("Map", string.Empty));
        int energyMapNumber = UnityEngine.Random.Range(1, mapInt+1);        //1 ~ EnergyZone 이전 Map

        string strOunce = csPlayerSecure.GetInstance().GetString("MAX_PLAYER_OUNCE_Map0" + energyMapNumber);
        // A missing count for the chosen map is seeded as "1" and saved.
        if (strOunce == string.Empty) {
            csPlayerSecure.GetInstance().SetString("MAX_PLAYER_OUNCE_Map0" + energyMapNumber, "1");
            strOunce = "1";
        }

        int ounceMax = int.Parse(strOunce);
        int ounceMin = 1;

        //20미만이면 강제로 21로 간다. 여기서 최소치를 설정하지 않는다면 마릿수가 최대 4에서 1마리까지 나오게 된다.
        if(ounceMax < 20)
        {
            ounceMax = 21;
        }
        else
        {
            ounceMin = (int)(ounceMax * 0.7f);
        }

        // The upper bound is excluded. A stored count of 5 is raised to 21, which gives 1 to 20. A
        // stored count of 30 gives a minimum of (int)(30*0.7) = 21, so the range is 21 to 29.
        int ounceCount = UnityEngine.Random.Range(ounceMin, ounceMax); //20 이상인지 체크는 필요없음

        // The chosen map number and count are saved before the timer starts, so whatever runs when
        // the timer fires can read them.
        csPlayerSecure.GetInstance().SetString("EnergyZoneMap", energyMapNumber.ToString());
        csPlayerSecure.GetInstance().SetString("EnergyZoneOunce", ounceCount.ToString());

        csTimerCheckedUtill.GetTimerUtill().EnergyZoneStart(_time);
    }

    private void DailyDungeonSetting()
    {
        // Fourth link. It stores the server's "result" string as DailyDungeonType and then goes on
        // to ExEventKeySetting.
        csSolrofenHttpManager.GetInstance().GetDailyDungeon((JSONObject _jsonResult, bool _isSuccess) =>
        {
            if (_isSuccess)
            {
                string type = _jsonResult.GetField("result").str;       //Day Dungeon이 무슨 형태인지

                csPlayerSecure.GetInstance().SetString("DailyDungeonType", type);

                ExEventKeySetting();
            }
        });
    }

    private void ExEventKeySetting()
    {
        // Fifth link. It stores the event key and end time exactly as the server sent them, then
        // calls EventKeySetting.
        csSolrofenHttpManager.GetInstance().GetExEvent((JSONObject _jsonResult, bool _isSuccess) =>
        {
            if (_isSuccess)
            {
                string key = _jsonResult.GetField("result").str;        //Event Type Key

                string endTime = _jsonResult.GetField("END_DT").str;    //Event End Time

                csPlayerSecure.GetInstance().SetString("ExEventKey", key);

                csPlayerSecure.GetInstance().SetString("ExEventEndTime", endTime);

                EventKeySetting();
            }
        });
    }

    //Event Key 설정
    private void EventKeySetting()
    {
        csSolrofenHttpManager.GetInstance().ServerGetEventState((JSONObject _jsonResult, bool _isSuccess) =>
        {
            if (_isSuccess)
            {
                // The "result" object must contain EVENT_KEY. The dictionary indexer throws if it
                // is missing, and the chain stops.
                Dictionary<string, string> info = _jsonResult.GetField("result").ToDictionary();

                //Hunt Event의 Key
                string eventKey = info["EVENT_KEY"];
                csPlayerSecure.GetInstance().SetString("HuntEventKey", eventKey);

                // REWARD_NO_JSON needs at least three entries. Indexes 0 to 2 are saved as
                // HuntEventPoint_0 to HuntEventPoint_2.
                JSONObject rewardPoints = _jsonResult.GetField("result").GetField("REWARD_NO_JSON");

                //보상 갯수 저장
                string value = rewardPoints[0].str;
                csPlayerSecure.GetInstance().SetString("HuntEventPoint_0", value);

                value = rewardPoints[1].str;
                csPlayerSecure.GetInstance().SetString("HuntEventPoint_1", value);

                value = rewardPoints[2].str;
                csPlayerSecure.GetInstance().SetString("HuntEventPoint_2", value);

                // Last link before the scene change.
                LoginReward();
            }
        });
    }

    private void LoginReward()
    {
        csSolrofenHttpManager.GetInstance().LoginReward((JSONObject _jsonResult, bool _isSuccess) =>
        {
            if (_isSuccess)
            {
                Dictionary<string, string> info = _jsonResult.GetField("result").ToDictionary();

                // Only the exact string "true" marks the reward as due. csMapObjController reads
                // LoginRewardState later to decide whether to show the login reward popup.
                if (info["isTodayFirstConnect"] == "true")
                {
                    csPlayerSecure.GetInstance().SetString("LoginRewardState", "Y");
                }
                else
                {
                    csPlayerSecure.GetInstance().SetString("LoginRewardState", "N");
                }

                // Leaves this scene only after every earlier step has succeeded.
                SceneManager.LoadScene("SceneLoading");     //최초 로그인 처리
            }
        });
    }

    //구글 플러스
    public void ButtonActionGooglePlus()
    {
        // Returns at once while the guard from an earlier tap is still set.
        if (mIsActiveAction) return;
        mIsActiveAction = true;

        Debug.Log("ButtonActionGooglePlus");
        csSolrofenAccountManager.GetInstance().LoginAccount(csSolrofenAccountManager.LoginType.LoginType_GooglePlus);
        // Invoke finds the method by its name string, so renaming TestActionRelease would quietly
        // stop the guard from being released.
        Invoke("TestActionRelease", 2.0f);
    }

    //페이스북
    public void ButtonActionFacebook()
    {
        if (mIsActiveAction) return;
        mIsActiveAction = true;

        Debug.Log("ButtonActionFacebook");
        csSolrofenAccountManager.GetInstance().LoginAccount(csSolrofenAccountManager.LoginType.LoginType_Facebook);
        Invoke("TestActionRelease", 2.0f);
    }

    //게임센터
    public void ButtonActionGameCenter()
    {
        if (mIsActiveAction) return;
        mIsActiveAction = true;

        Debug.Log("ButtonActionGameCenter");
        csSolrofenAccountManager.GetInstance().LoginAccount(csSolrofenAccountManager.LoginType.LoginType_AppleGameCenter);
        Invoke("TestActionRelease", 2.0f);
    }

    //기기인증
    public void ButtonActoinLoginGuest()
    {
        if (mIsActiveAction) return;
        mIsActiveAction = true;

        Debug.Log("ButtonActoinLoginGuest");
        string uid = csStringUtill.GetDeviceUID();

        //기기인증 로그인
        csSolrofenAccountManager.GetInstance().LoginAccount(csSolrofenAccountManager.LoginType.LoginType_Guest);
        Invoke("TestActionRelease", 2.0f);
    }

    //초살 방지
    public void TestActionRelease()
    {
        // Lets the login buttons respond again. It is also the target of every Invoke call in this
        // class.
        mIsActiveAction = false;
        Debug.Log("TestActionRelases");
    }

    //로그인
    void OnEnable()
    {
        // The account manager's events are static, so subscribing in OnEnable and unsubscribing in
        // OnDisable keeps callbacks from reaching this object while it is disabled.
        csSolrofenAccountManager.OnRequestUserInfo += LoginDoneListener;
        csSolrofenAccountManager.OnRequestUserLoginFail += LoginFailListener;
    }

    void OnDisable()
    {
        csSolrofenAccountManager.OnRequestUserInfo -= LoginDoneListener;
        csSolrofenAccountManager.OnRequestUserLoginFail -= LoginFailListener;
    }




    public void LoginDoneListener(string _type, string _uid, string _email)
    {
        // Sends _type and _uid to the server. On success it stores the access token, the user ID
        // and the nickname after decoding its non-ASCII escapes.
        csSolrofenHttpManager.GetInstance().CheckPlayerLogin(
            (JSONObject _resultObject, csSolrofenHttpManager.ResponseStatus _status) =>
        {
            if (_status == csSolrofenHttpManager.ResponseStatus.ResponseStatus_Success)
            {
                Debug.Log("LoginDoneListener SUCCESS");
                JSONObject result = _resultObject.GetField("result");

                string accessToken = result.GetField("ACCESSTOKEN").str;
                string uidValue = result.GetField("USER_ID").str;
                string nick = result.GetField("NICK").str;
                string version = result.GetField("DATA_VERSION").str;

                nick = csStringUtill.DecodeEncodedNonAsciiCharacters(nick);

                csSolrofenHttpManager.GetInstance().SetPlayerAccessToken(accessToken);
                csSolrofenHttpManager.GetInstance().SetUID(uidValue);
                csStringUtill.SetPlayerNickName(nick);

                //투명하게 로그인된 authTypes도 데이터 서버에 알려준다.
                JSONObject authTypes = _resultObject.GetField("authTypes");
                string saveType = _type;
                string saveValue = _uid;

                // Keeps the last auth entry that is not "guest". If every entry is guest, or the
                // list is empty, the incoming _type and _uid are saved. For example, [guest, X]
                // saves X.
                for (int i = 0; i < authTypes.Count; ++i)
                {
                    string serverType = authTypes[i].GetField("AUTH_TYPE").str;
                    if (serverType != "guest") //게스트 인증은 사용하지 않음.
                    {
                        saveType = serverType;
                        saveValue = authTypes[i].GetField("AUTH_TYPE_UID").str;
                    }
                }

                csSolrofenAccountManager.GetInstance().SetUserLoginInfo(
                    saveType, saveValue);

                //데이터 싱크를 맞추고 게임에 들어간다
                csDataReadWriteManager.GetInstance().TryToStartSaveManager(int.Parse(version));

                // DATA_VERSION has already gone through int.Parse by this point. The loading
                // overlay shows while VersionCheck runs the chain.
                mLoadingObj.SetActive(true);        //시간
                VersionCheck();
            }
            else
            {
                // Only logs. Nothing here retries, and the loading overlay is not shown.
                Debug.Log("AccToken Error " + _status);
            }
        },
            _type, _uid);
    }

    public void LoginFailListener(string _type) {

        // A failed login is only logged. The buttons become usable again when the 2-second guard
        // runs out.
        Debug.Log("로그인에 실패했습니다.");

    }


    public void ButtonActionStart()
    {
        // The click sound plays on every tap, even when the tap starts nothing.
        csSoundDelegater.PlayEffect("Button00");

        //10월 23일 로그인 1차수정 (데이터를 가져와줘야 로그인이 정상적으로 되기때문에 서버에 다시 묻도록한다.)
        if (mIsStart)
        {
            if(!mDateGetState)
            {
                //데이터 가져오기
                mDateGetState = true;


                //로그인 서버에 묻기 - > 이미 로그인상태이기때문에 가져올수있다
                Dictionary<string, string> info = csSolrofenAccountManager.GetInstance().GetLoginInfo();
                // The stored info must contain TYPE, UID and EMAIL keys, or the indexer throws
                // before any request is sent.
                LoginDoneListener(info["TYPE"], info["UID"], info["EMAIL"]);
            }
        }
        else
        {
            // Without a saved login, the login panel opens so the player can pick a login method.
            mAndroidObj.SetActive(true);
        }
    }

    public void ButtonActionSkip()
    {
        if (mNetwork)
        {
            // Works only when Start found the device reachable; otherwise the intro cannot be
            // skipped.
            mIntroAnim.SetTrigger("Skip");
            mTouchObj.SetActive(true);
        }
    }

    public override void Listener(string _tag, Dictionary<string, string> _info = null)
    {
        // Reacts only to the "AnimEnd" tag. Like the skip button, it reveals the touch object only
        // when the network check passed.
        if(_tag == "AnimEnd")
        {
            if (mNetwork)
            {
                mTouchObj.SetActive(true);
            }
        }
    }

    public void ButtonActionTestTutorialY()
    {
        // These two buttons only write the TutorialState flag for later reads and change nothing
        // on screen.
        csPlayerSecure.GetInstance().SetString("TutorialState", "Y");
    }

    public void ButtonActionTestTutorialN()
    {
        csPlayerSecure.GetInstance().SetString("TutorialState", "N");
    }
}
