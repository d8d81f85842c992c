/*
 * Keeps one lazily created manager that survives scene loads and drives a tracking and popup
 * plugin. GetInstance builds the GameObject and runs CustomInit once, which starts the plugin
 * session under a user key and schedules the start popup three seconds later. Pausing ends the
 * session and resuming restarts it. CheckCPIState stores Loading under CURRENT_CPI_SHOW_STATE,
 * posts the package and version, and the coroutine overwrites that value from the server reply.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;

public class csSolrofenOfferwallManager : MonoBehaviour
{
    public static csSolrofenOfferwallManager _instance = null;

    void Awake()
    {
        // Keeps this object across scene loads so the cached _instance stays valid.
        DontDestroyOnLoad(transform.gameObject);
    }

    public static csSolrofenOfferwallManager GetInstance()
    {
        if (_instance == null)
        {
            GameObject gObject = new GameObject("SolrofenOfferwallManager");
            gObject.AddComponent<csSolrofenOfferwallManager>();
            _instance = gObject.GetComponent<csSolrofenOfferwallManager>();
            _instance.CustomInit();
        }

        return _instance;
    }

    void CustomInit()
    {
        // The start-up user id comes from GetUniqueKeyCloud, while the later calls set it from
        // GetUniqueKey.
        string strUniqueKey = csStringUtill.GetUniqueKeyCloud(); 

        IgaworksUnityPluginAOS.InitPlugin();
        IgaworksUnityPluginAOS.Common.startApplication();
        IgaworksUnityPluginAOS.Common.startSession();
        IgaworksUnityPluginAOS.Common.setUserId(strUniqueKey);
        IgaworksUnityPluginAOS.LiveOps.initialize();
        IgaworksUnityPluginAOS.LiveOps.requestPopupResource();

        MyTnkHandler.GetInstance();

        // Invoke finds InvokePopupNotice by name, so renaming that method silently stops the
        // delayed popup.
        Invoke("InvokePopupNotice", 3.0f);
    }

    public void TnkStart()
    {

    }

    public void InitLiveOps()
    {
        IgaworksUnityPluginAOS.Common.setUserId(csStringUtill.GetUniqueKey());
        IgaworksUnityPluginAOS.LiveOps.initialize();
    }

    public void CheckPurchaseAdBrix(string _itemKey)
    {
        string strUniqueKey = csStringUtill.GetUniqueKey(); 
        IgaworksUnityPluginAOS.Common.setUserId(strUniqueKey);
        IgaworksUnityPluginAOS.Adbrix.buy(_itemKey);

        Debug.Log("CheckPurchaseAdBrix ANDROID:" + _itemKey);

    }

    public void AdBrixState_retention(string _key)
    {
        string strUniqueKey = csStringUtill.GetUniqueKey(); 
        IgaworksUnityPluginAOS.Common.setUserId(strUniqueKey);
        IgaworksUnityPluginAOS.Adbrix.retention(_key);
    }

    void OnApplicationFocus(bool focusStatus)
    {
        // 포커싱을 가진또는 잃어버린 경우 호출됩니다.
        // focusStatus is true means game object has focus    
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // 어플리케이션이 Pause 상태될 경우와 돌아올痼?호출됩니다.
        // pauseStatus is true means pause game
        if(pauseStatus == true)
        {
            Debug.Log("go to Background");
            IgaworksUnityPluginAOS.Common.endSession();
        } else {
            Debug.Log("go to Foreground");
            IgaworksUnityPluginAOS.Common.startSession();
            IgaworksUnityPluginAOS.LiveOps.resume();
        }
    }

    public void CheckCPIState(string _package,string _version)
    {
        // Loading stays stored unless the reply's root element has child nodes.
        csPlayerSecure.GetInstance().SetString("CURRENT_CPI_SHOW_STATE","Loading");

        WWWForm form = new WWWForm();
        form.AddField("package", _package);
        form.AddField("version", _version);
        
        StartCoroutine(CheckCPIStateFromServer(new WWW(
            "http://newad.offerwall.example/mapi/ios/iosversionmgr.php", form)));
    }

    IEnumerator CheckCPIStateFromServer(WWW _www)
    {
         yield return _www;

        string xmlString = _www.text;
        Debug.Log("CheckServerCoupon -> " + _www.text);
 

        XmlDocument xmlDoc = new XmlDocument();
        // With no resolver, external DTDs or entities in the reply are not fetched.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(xmlString);
        XmlNode rootNode = xmlDoc.DocumentElement;

        if(rootNode.HasChildNodes)
        {
            XmlNodeList couponNodes = rootNode.ChildNodes;

            // Only the first child's inner XML is kept: for <r><s>1</s></r> the stored value is 1.
            csPlayerSecure.GetInstance().SetString("CURRENT_CPI_SHOW_STATE",
                                                         couponNodes[0].InnerXml);
        }

    }

    public void InvokePopupNotice()
    {
        IgaworksUnityPluginAOS.LiveOps.showPopUp("default_start_popup");
    }
}
