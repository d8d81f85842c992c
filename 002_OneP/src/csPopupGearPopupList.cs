/*
 * Shows a popup that lists the gears of one gear type, split into four grade tabs. ShowPopup
 * stores the type, the robot key and an optional return target, then RefreshListInfo reloads the
 * four lists from the game info controller, sets the title and opens the All tab. The tab buttons
 * change mTapState and the tab covers, then RefreshList resizes the scroll view. GetGearInfo
 * serves entries from the list that the same mTapState selects. When the popup was opened with the
 * info flag, closing it reopens the gear equip popup for mBackInfoPid.
 */
using System.Collections.Generic;
using UnityEngine;
using RenbeVik.Ads;
using Facebook.Unity;
using Facebook.MiniJSON;

public class csPopupGearPopupList : MonoBehaviour
{
    /// <summary>
    /// Title label keys, indexed by the numeric gear type minus one. Gear type "1" picks the first
    /// key, and only types "1" to "5" fall in range.
    /// </summary>
    private List<string> mTypeKey = new List<string>() { "Text442", "Text438","Text441", "Text440", "Text439"}; 
    public OneP.InfinityScrollView.InfinityScrollView mScrollView = null;
    public csPopupRobotGearManager mManagerController = null;
    /// <summary>
    /// One cover per tab, in the order All, Uni, Rare, Nor. CoverSetting hides the cover of the
    /// chosen tab and shows every other one.
    /// </summary>
    public List<GameObject> mDisableCover = new List<GameObject>();
    public UnityEngine.UI.Text mTitleText;
    
    /// <summary>
    /// RefreshList sets this to true just before the scroll view reloads.
    /// </summary>
    public bool mIsPlay;
    /// <summary>
    /// Selects the list that GetGearInfo reads. "Uni", "Rare" and "Nor" pick their own lists, and
    /// any other value falls back to the full list.
    /// </summary>
    public string mTapState = "All";
    public string mGearType = string.Empty;
    public string mRobotKey = string.Empty;
    public GameObject mNoGearText = null;
    /// <summary>
    /// RefreshListInfo fills these four lists: the full "All" list and one list each for the "Uni",
    /// "Rare" and "Nor" grades. Entries keep the enumeration order of the dictionaries they came
    /// from.
    /// </summary>
    List<Dictionary<string, string>> mGearInfo = new List<Dictionary<string, string>>();
    List<Dictionary<string, string>> mGearAInfo = new List<Dictionary<string, string>>();
    List<Dictionary<string, string>> mGearBInfo = new List<Dictionary<string, string>>();
    List<Dictionary<string, string>> mGearCInfo = new List<Dictionary<string, string>>();
    /// <summary>
    /// When true, closing this popup reopens the gear equip popup for mBackInfoPid.
    /// </summary>
    public bool mGearInfoState = false;
    private string mBackInfoPid = string.Empty;
    public void ShowPopup(string _gearType, string _robotKey, bool _info = false, string _backPid = "")
    {
        mGearInfoState = _info;
        // The return pid is replaced only when _info is true. Otherwise the old value stays, but
        // ButtonActionClose does not read it because mGearInfoState is false.
        if(mGearInfoState == true)
        {
            mBackInfoPid = _backPid;

        }
        mGearType = _gearType;
        mRobotKey = _robotKey;
        RefreshListInfo();
    }
    public void RefreshListInfo()
    {
        // Clearing first keeps entries from a previous gear type out of the lists.
        mGearInfo.Clear();
        mGearAInfo.Clear();
        mGearBInfo.Clear();
        mGearCInfo.Clear();
        Dictionary<string, Dictionary<string, string>> info = csGameInfoController.GetGameInfoController().GetGearTypeInfo("Uni", mGearType);
        foreach (string key in info.Keys)
        {
            mGearAInfo.Add(info[key]);
        }

        info = new Dictionary<string, Dictionary<string, string>>(csGameInfoController.GetGameInfoController().GetGearTypeInfo("Rare", mGearType));
        foreach (string key in info.Keys)
        {
            mGearBInfo.Add(info[key]);
        }

        info = new Dictionary<string, Dictionary<string, string>>(csGameInfoController.GetGameInfoController().GetGearTypeInfo("Nor", mGearType));
        foreach (string key in info.Keys)
        {
            mGearCInfo.Add(info[key]);
        }
        info = new Dictionary<string, Dictionary<string, string>>(csGameInfoController.GetGameInfoController().GetGearTypeInfo("All", mGearType));
        foreach (string key in info.Keys)
        {
            mGearInfo.Add(info[key]);
        }
        // int.Parse throws on a non-numeric gear type, and a value outside 1 to 5 indexes past the
        // end of mTypeKey.
        int pTypeF = int.Parse(mGearType) - 1;
        mTitleText.text = LO.UILabelString(mTypeKey[pTypeF]);
        // Every reload starts on the All tab, which matches cover index 0.
        mTapState = "All";
        CoverSetting(0);
        RefreshList();
        this.gameObject.SetActive(true);
    }
    public void RefreshList()
    {
        
        int pCount = 0;
        pCount = mGearInfo.Count;
        // Each row holds five gears, so the row count is rounded up. For example, 12 gears give 12
        // / 5 = 2 with remainder 2, so 3 rows, while 10 gears give exactly 2 rows.
        float mod = pCount % 5f;
        pCount = pCount/ 5;
        
        if(mod > 0)
        {
            pCount++;
        }
        // The row count goes both into itemGenerate and into Setup before InternalReload redraws
        // the list.
        mScrollView.ResetList();
        mScrollView.itemGenerate = pCount;
        mScrollView.Setup(pCount);
        mIsPlay = true;
        mScrollView.InternalReload();
        // With no gears there are zero rows, and the empty-list text is shown instead.
        if(pCount == 0)
        {
            mNoGearText.SetActive(true);
        }
        else
        {
            mNoGearText.SetActive(false);
        }
    }
    public void TapUni()
    {
        mTapState = "Uni";
        CoverSetting(1);
        RefreshList();
    }
    public void TapRare()
    {
        mTapState = "Rare";
        CoverSetting(2);
        RefreshList();
    }
    public void TapNor()
    {
        mTapState = "Nor";
        CoverSetting(3);
        RefreshList();
    }
    public void TapAll()
    {
        mTapState = "All";
        CoverSetting(0);
        RefreshList();
    }
    void CoverSetting(int _index)
    {
        // Index 0 is All, 1 is Uni, 2 is Rare and 3 is Nor, as the tap methods pass them.
        for(int i = 0; i < mDisableCover.Count; i++)
        {
            if(_index == i)
            {
                mDisableCover[i].SetActive(false);
            }
            else
            {
                mDisableCover[i].SetActive(true);
            }
        }
    }
    /// <summary>
    /// Returns the entry at _index from the list that mTapState selects. It returns null when
    /// _index is at or past the end of that list, for example index 4 on a three-item list.
    /// </summary>
    public Dictionary<string, string> GetGearInfo(int _index)
    {
        if(mTapState == "Uni")
        {
            if(mGearAInfo.Count > _index)
            {
                return mGearAInfo[_index];

            }
            return null;
        }
        else if(mTapState == "Rare")
        {
            if (mGearBInfo.Count > _index)
            {
                return mGearBInfo[_index];

            }
            return null;
        }
        else if(mTapState == "Nor")
        {
            if (mGearCInfo.Count > _index)
            {
                return mGearCInfo[_index];

            }
            return null;
        }

        if (mGearInfo.Count > _index)
        {
            return mGearInfo[_index];

        }
        return null;
    }
    public void ButtonActionClose()
    {
        csSoundDelegater.PlayEffect("Button00");
        // Reads the gear stored under mBackInfoPid and reopens the equip popup with its key, type,
        // grade and parsed level before this popup hides.
        if (mGearInfoState == true)
        {
            Dictionary<string, string> info = csGameInfoController.GetGameInfoController().GetGearInfo(mBackInfoPid);
            mManagerController.mGearEquipSetting.ShowPopup(mRobotKey, info["Key"], mBackInfoPid, info["GearType"], info["Grade"], int.Parse(info["Level"]), false);
        }
        this.gameObject.SetActive(false);
    }
        
}
