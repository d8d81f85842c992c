/*
 * Runs the daily dungeon map. The saved "DailyDungeonType" value, either "ALL" or a 1-based
 * dungeon number, decides which entries stay covered and which animators play. Start sets the
 * covers once, and OnEnable replays the animation on each activation. ShowPoup fills the stage
 * list for an open dungeon and stores the map number in mMapIndex. ButtonActionMoveMap reads that
 * field and the energy labels ShowPoup wrote, so it must run after ShowPoup; on entry it saves the
 * previous map and the dungeon key, switches the map and closes the parent csMapPopup.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class csMapDungeon : MonoBehaviour
{
    public csMapPopup mController;
    /// <summary>
    /// The cover, position-cover and animator lists are indexed by zero-based dungeon number, so
    /// entry i belongs to dungeon i + 1.
    /// </summary>
    public List<GameObject> mCover = new List<GameObject>();
    public List<GameObject> mPosCover = new List<GameObject>();
    public List<Animator> mListAnim = new List<Animator>();
    public GameObject mPopup;
    public Text mPopupTitle;
    /// <summary>
    /// Title keys are indexed by ShowPoup's _index minus one, so valid indexes run from 1 to 5;
    /// mNameList below follows the same rule.
    /// </summary>
    List<string> mTitleList = new List<string> { "Text1384", "Text1385", "Text1386", "Text1387", "Text1388" };
    public List<Text> mPopupName = new List<Text>();
    List<string> mNameList = new List<string> { "Text1404", "Text1405", "Text1406", "Text1407", "Text1408" };
    public List<Text> mPopupEnergy = new List<Text>();
    public List<Image> mPopupItem = new List<Image>();
    public List<GameObject> mPopupCover = new List<GameObject>();
    public List<Image> mPopupBg = new List<Image>();
    int mMapIndex = 0;
    string mDailyDungeonType = string.Empty;

    void Start ()
    {
        mDailyDungeonType = csPlayerSecure.GetInstance().GetString("DailyDungeonType");

        if(mDailyDungeonType == "ALL")
        {
            // The loop bound is mPosCover.Count, but mCover is indexed too, so mCover must be at
            // least as long.
            for (int i = 0; i < mPosCover.Count; i++)
            {
                mCover[i].SetActive(false);
                mPosCover[i].SetActive(false);
            }
        }
        else
        {
            // The saved value is 1-based, and int.Parse throws FormatException for anything that
            // is neither "ALL" nor a number. For "3", Number is 2 and only the third entry is
            // uncovered.
            int Number = int.Parse(mDailyDungeonType) - 1;
            for (int i = 0; i < mPosCover.Count; i++)
            {
                if (Number == i)
                    mPosCover[i].SetActive(false);
                else
                    mPosCover[i].SetActive(true);
            }
            for (int i = 0; i < mCover.Count; i++)
            {
                if (Number == i)
                    mCover[i].SetActive(false);
                else
                    mCover[i].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Unity calls Start once, after the first OnEnable. This method runs on every activation, so
    /// the "On" trigger fires again each time while the covers keep the state Start gave them.
    /// </summary>
    void OnEnable()
    {
        mDailyDungeonType = csPlayerSecure.GetInstance().GetString("DailyDungeonType");

        if (mDailyDungeonType == "ALL")
        {
            for (int i = 0; i < mPosCover.Count; i++)
            {
                mListAnim[i].SetTrigger("On");
            }
        }
        else
        {
            int Number = int.Parse(mDailyDungeonType) - 1;

            mListAnim[Number].SetTrigger("On");
        }
    }

    public void ButtonActionPopupClose()
    {
        csSoundDelegater.PlayEffect("Button00");
        mPopup.SetActive(false);
    }

    public void ShowPoup(int _index)
    {
        string DailyDungeonType = csPlayerSecure.GetInstance().GetString("DailyDungeonType");

        int Number = 0;
        if(DailyDungeonType != "ALL")
        {
            Number = int.Parse(DailyDungeonType) - 1;
        }

        
        // With "ALL", Number stays 0, but the second test opens every dungeon. Otherwise only the
        // dungeon whose 1-based index equals the saved number opens.
        if (Number == _index - 1 || DailyDungeonType == "ALL")
        {
            mMapIndex = _index;
            // Map numbers skip 2: _index 1 gives map 1, _index 2 gives map 3 and _index 5 gives
            // map 6. ButtonActionMoveMap undoes this shift.
            if (mMapIndex >= 2)
                ++mMapIndex;

            mPopup.SetActive(true);

            int maxclearstage = int.Parse(csPlayerSecure.GetInstance().GetString("Dun_" + _index + "_OpenLevel"));

            mPopupTitle.text = LO.UILabelString(mTitleList[_index - 1]);
            for (int i = 0; i < mPopupCover.Count; i++)
            {
                // The key is "Map0" plus the map number, which yields "Map01" to "Map06" for the
                // numbers ShowPoup can produce.
                mPopupBg[i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Map, "Map0" + mMapIndex.ToString(), "MapImg"));
                Dictionary<string, string> tbInfo = csTableManager.GetInstance().GetTableDictionary(csTableManager.TableKey_DicType.TableKey_DicType_Dungeon, "Dun_" + _index + "_" + (i + 1));
                mPopupName[i].text = LO.UILabelString(mNameList[_index - 1]).Replace("[VALUE]", (i + 1).ToString());
                mPopupEnergy[i].text = tbInfo["Energy"];
                mPopupItem[i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Chip_" + _index);
                // Slots up to the unlocked level are uncovered: with maxclearstage 2, stages 1 and
                // 2 show, and stage 3 onward stays covered.
                if (maxclearstage >= (i + 1))
                {
                    mPopupCover[i].SetActive(false);
                }
                else
                {
                    mPopupCover[i].SetActive(true);
                }
            }
        }
        else
            csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1252"), 3f);
    }

    public void ButtonActionMoveMap(string _level)
    {

        bool EnableCome = true;
        if(csJunkController.GetJunkController().mBossObj != null)
        {
            if(csJunkController.GetJunkController().mBossObj.GetComponent<csJunkBase>().mJunkPlayState)
            {
                csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1521"), 3f);
                EnableCome = false;
            }
            else
            {
                EnableCome = true;
            }
        }

        if (EnableCome)
        {
            // The cost is read back from the energy label ShowPoup filled for this 1-based level.
            // A SubEnergy result of 0 is treated as success.
            if (csPlayGameController.GetPlayGameController().SubEnergy(int.Parse(mPopupEnergy[int.Parse(_level) - 1].text), true) == 0)
            {
                // The current map key is saved, stripped of "Map0", before SetCurrentMapKey
                // overwrites it.
                string mapkey = csGameInfoController.GetGameInfoController().GetCurrentMapKey().Replace("Map0", string.Empty);
                csPlayerSecure.GetInstance().SetString("DungeonAgoMapKey", mapkey, csDataReadWriteManager.FlushState.FlushState_Default);
                csPlayerSecure.GetInstance().SetString("DungeonState", "Y", csDataReadWriteManager.FlushState.FlushState_Default);

                csPlayGameController.GetPlayGameController().UiActiveSetting(false);
                csPlayGameController.GetPlayGameController().mPopupController.mMainUiCanvas.SetActive(false);

                csGameInfoController.GetGameInfoController().SetCurrentMapKey(mMapIndex, string.Empty);

                // This reverses ShowPoup's shift so the saved key matches the Dungeon table row:
                // map 3 gives dungeon 2, map 6 gives dungeon 5, and map 1 stays 1.
                int number = mMapIndex;
                if (number >= 2)
                    --number;

                csPlayerSecure.GetInstance().SetString("DungeonKey", "Dun_" + number + "_" + _level, csDataReadWriteManager.FlushState.FlushState_Default);
                csJunkController.GetJunkController().MapChnage(true);

                mPopup.SetActive(false);
                mController.mIsTime = false;
                mController.ButtonActionClose(false);
            }
            else
            {
                csSoundDelegater.PlayEffect("Button00");
                csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text323"), 3f);
            }
        }
    }
}
