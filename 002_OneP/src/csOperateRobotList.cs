/*
 * Hides the lock cover on each robot slot the player has unlocked, either by buying the robot in
 * the shop or by producing it. Slots are addressed by robot number, and mListIndex gives each
 * number's position in mLockObjList. OnEnable reads the stored "Y" flags from csPlayerSecure. It
 * only ever hides covers and never shows one again.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using LitJson;
using Solrofen.Common;

public class csOperateRobotList : csEventListener
{
    public List<GameObject> mLockObjList;

    /// <summary>
    /// Robot numbers in slot order: a number's position here is the position of its lock object, so
    /// "4" at position 10 uses mLockObjList[10]. Numbers are shared by all grades, and each appears
    /// once.
    /// </summary>
    private List<string> mListIndex;
    /// <summary>
    /// Robot numbers sold in the shop, checked against their purchase flags.
    /// </summary>
    private List<string> mShopIndex;

    public csOperateRobotList()
    {
        mLockObjList = new List<GameObject>();

        List<string> _indexList = new List<string>();
        _indexList.Add("1");
        _indexList.Add("2");
        _indexList.Add("3");
        _indexList.Add("5");
        _indexList.Add("7");
        _indexList.Add("11");
        _indexList.Add("13");
        _indexList.Add("17");
        _indexList.Add("20");
        _indexList.Add("21");
        _indexList.Add("4");
        _indexList.Add("6");
        _indexList.Add("8");
        _indexList.Add("10");
        _indexList.Add("12");
        _indexList.Add("14");
        _indexList.Add("16");
        _indexList.Add("18");
        _indexList.Add("9");
        _indexList.Add("15");
        _indexList.Add("19");
        _indexList.Add("22");
        _indexList.Add("23");
        mListIndex = _indexList;

        _indexList = new List<string>();
        _indexList.Add("2");
        _indexList.Add("13");
        _indexList.Add("20");
        _indexList.Add("4"); 
        _indexList.Add("6");
        _indexList.Add("10");
        mShopIndex = _indexList;
    }

    void OnEnable()
    {
        for (int i = 0; i < mShopIndex.Count; i++)
        {
            string _lockState = csPlayerSecure.GetInstance().GetString("Shop_Buy_Robot_Index_" + mShopIndex[i] + "_Sate");
            if (_lockState == "Y")
            {
                // Turns the number into a slot position; IndexOf gives -1 for an absent number, so
                // every shop number must also be listed in mListIndex.
                int _shopIndex = mListIndex.IndexOf(mShopIndex[i]);
                mLockObjList[_shopIndex].SetActive(false);
            }
        }

        #region Produce Robot

        // Produced robots are checked grade by grade, after the error, payment and cash robot keys
        // are taken out. Of the removed numbers, 2, 13, 20, 4, 6 and 10 are unlocked through the
        // shop check instead.
        List<string> _robotKeyList = csGameInfoController.GetGameInfoController().RobotGradeInfo("C");

        _robotKeyList.Remove("Robo_C_01");//Error Robot
        _robotKeyList.Remove("Robo_C_17");//Payment Robot
        _robotKeyList.Remove("Robo_C_21");//Cash Robot.
        _robotKeyList.Remove("Robo_C_02");//Cash Robot.
        _robotKeyList.Remove("Robo_C_13");//Cash Robot.
        _robotKeyList.Remove("Robo_C_20");//Cash Robot.

        for (int i = 0; i < _robotKeyList.Count; i++)
        {
            string _produceState = csPlayerSecure.GetInstance().GetString("Produce_Robot_" + _robotKeyList[i]);
            if (_produceState == "Y")
            {
                // The key is reduced to its number with one leading zero dropped: "Robo_C_05"
                // gives "5", which is position 3, while "Robo_C_11" stays "11".
                string _keyName = _robotKeyList[i].Replace("Robo_C_", string.Empty);
                if (_keyName[0] == '0')
                {
                    _keyName = _keyName.Remove(0, 1);
                }
                int _listIndex = mListIndex.IndexOf(_keyName);
                mLockObjList[_listIndex].SetActive(false);
            }
        }


        _robotKeyList = csGameInfoController.GetGameInfoController().RobotGradeInfo("B");
        _robotKeyList.Remove("Robo_B_12");//Cash Robot.
        _robotKeyList.Remove("Robo_B_04");//Cash Robot.
        _robotKeyList.Remove("Robo_B_06");//Cash Robot.
        _robotKeyList.Remove("Robo_B_10");//Cash Robot.

        for (int i = 0; i < _robotKeyList.Count; i++)
        {
            string _produceState = csPlayerSecure.GetInstance().GetString("Produce_Robot_" + _robotKeyList[i]);
            if (_produceState == "Y")
            {
                string _keyName = _robotKeyList[i].Replace("Robo_B_", string.Empty);
                if (_keyName[0] == '0')
                {
                    _keyName = _keyName.Remove(0, 1);
                }
                int _listIndex = mListIndex.IndexOf(_keyName);
                mLockObjList[_listIndex].SetActive(false);
            }
        }

        _robotKeyList = csGameInfoController.GetGameInfoController().RobotGradeInfo("A");
        _robotKeyList.Remove("Robo_A_15");//Cash Robot.

        for (int i = 0; i < _robotKeyList.Count; i++)
        {
            string _produceState = csPlayerSecure.GetInstance().GetString("Produce_Robot_" + _robotKeyList[i]);
            if (_produceState == "Y")
            {
                string _keyName = _robotKeyList[i].Replace("Robo_A_", string.Empty);
                if (_keyName[0] == '0')
                {
                    _keyName = _keyName.Remove(0, 1);
                }
                int _listIndex = mListIndex.IndexOf(_keyName);
                mLockObjList[_listIndex].SetActive(false);
            }
        }
        #endregion
    }

    public override void Listener(string _tag, Dictionary<string, string> _info = null)
    {
        if (_tag == "Disable")
        {
            // Shows a system message for 3 seconds.
            csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1280"), 3f);
        }
    }

    public void ButtonActionClose()
    {
        base.gameObject.SetActive(false);
    }
}
