/*
 * Sets up and runs one production order for the slot chosen in the parent csPopupMakeItem. The
 * slot index read from mBaseController picks energy production (index above 6) or a graded
 * material recipe keyed "Mat_<grade>_<two-digit index>". ShowMaterialOperate and the grade buttons
 * reset the amount and call RefreshList. RefreshList reads the recipe from mProductInfo, fills the
 * parent's material and gold widgets, and sets the slider maximum from owned materials and gold.
 * SliderMove and the count buttons then show the cost of the chosen amount. ButtonActionOperate
 * deducts that cost, stores the order's timing, key and count through csPlayerSecure, and closes
 * the parent.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class csOperateMatPopup : MonoBehaviour
{
  /// <summary>
  /// Highest amount the slider may reach, capped at 999; inside RefreshList, -1 temporarily marks a
  /// material shortage.
  /// </summary>
  private int mMaxProduceCount;
  /// <summary>
  /// Slot index as text; the material branch of RefreshList pads it to two digits (3 becomes "03")
  /// so it can form the recipe key.
  /// </summary>
  private string mSelectIndex = string.Empty;
  private string mSelectGrade = "B";
  /// <summary>
  /// Per-unit material amount, read by SliderMove and by the energy grade A branch of
  /// ButtonActionOperate.
  /// </summary>
  private int mNeedMatCount;
  private string mNeedMatKey = string.Empty;
  /// <summary>
  /// Set by RefreshList; SliderMove and ButtonActionOperate use it to choose between the energy
  /// branch and the material branch.
  /// </summary>
  private bool mIsEnergy;

  public csPopupMakeItem mBaseController;
  public Slider mCountSlider;
  public Text mCountMaxText;
  public Text mCurrentCountText;
  public GameObject mEnergyDisable;

  /// <summary>
  /// Zeroes the count text and slider before RefreshList so no amount from an earlier selection
  /// carries over; the slider is locked while the tutorial runs.
  /// </summary>
  public void ShowMaterialOperate(string _grade)
  {
    mMaxProduceCount = 0;
    mCurrentCountText.text = "0";
    mCountSlider.value     = 0;
    mSelectGrade           = _grade;

    RefreshList();

    if (csPlayGameController.GetPlayGameController().GetTutorialState() == false)
    {
      mCountSlider.enabled = true;
    }
    else
    {
      mCountSlider.enabled = false;
    }
  }

  private void RefreshList()
  {
    // Indexes 7 and up are energy production; lower indexes are material recipes.
    if (mBaseController.mCurrentIndex > 6)
    {
      mIsEnergy = true;
    }
    else
    {
      mIsEnergy = false;
    }

    mSelectIndex = mBaseController.mCurrentIndex.ToString();
    // Cleared here and set again only when gold falls short, so the parent sees the state of the
    // current selection alone.
    mBaseController.mShortageGold = false;

    if (mIsEnergy == true)
    {
      mEnergyDisable.SetActive(false);
      mBaseController.mMaterilObj.SetActive(false);

      // The energy gold cost is stored as text; it is shown as is and also parsed to compute the
      // limit.
      string _needGold = mBaseController.mProductInfo["Energy"]["Gold"];
      mBaseController.mGoldText.text = _needGold;
      int _itemGold  = int.Parse(_needGold);
      int _haveGold  = csCashItemInfoManager.GetInstance().GetItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD);

      // Grade A costs the energy materials and no gold: the scarcest material bounds the amount.
      string[] _energyMat = mBaseController.mProductInfo["Energy"]["NeedMaterial"].Split('-');
      // Only the first MaterialValue entry is used, as the per-unit amount for every energy
      // material.
      mNeedMatCount = int.Parse(mBaseController.mProductInfo["Energy"]["MaterialValue"].Split('-')[0]);
      if (mSelectGrade == "A")
      {
        // Starting at the 999 cap lets Mathf.Min bring it down; with 5 needed each and 40 and 25
        // owned, it ends at Min(8, 5) = 5.
        mMaxProduceCount = 999;
        foreach (string _key in _energyMat)
        {
          mMaxProduceCount = Mathf.Min(mMaxProduceCount, csGameInfoController.GetGameInfoController().GetMaterialCount(_key) / mNeedMatCount);
        }
        mBaseController.mBaseMatSetState = mMaxProduceCount > 0;
      }
      else if (_haveGold >= _itemGold)
      {
        mBaseController.mBaseMatSetState = true;
        // Gold alone bounds grade B, e.g. 1000 gold at 150 each allows 6.
        mMaxProduceCount = _haveGold / _itemGold;
      }
      else
      {
        // Gold cannot cover even one unit, so the slider maximum stays 0 and the parent is told
        // gold is short.
        mMaxProduceCount = 0;
        mBaseController.mShortageGold = true;
      }

      if (mMaxProduceCount > 999)
      {
        mMaxProduceCount = 999;
      }

      mCountMaxText.text     = mMaxProduceCount.ToString();
      mCountSlider.maxValue  = mMaxProduceCount;
    }
    else
    {
      mEnergyDisable.SetActive(true);

      if (mSelectIndex.Length == 1)
      {
        mSelectIndex = "0" + mSelectIndex;
      }

      mBaseController.mMaterilObj.SetActive(true);
      
      string[] _splitNeedMat = mBaseController.mProductInfo["Mat_" + mSelectGrade + "_" + mSelectIndex]["NeedMaterial"].Split('-');
      // Hides the first 3 - n slot objects, where n is the number of listed materials; with two
      // materials only slot 0 is hidden. Slot 2 is then switched on whatever n is.
      int _enableListCount = 3 - _splitNeedMat.Length;
      for (int i = 0; i < _enableListCount; i++)
      {
        mBaseController.mMaterialObj[i].SetActive(false);
      }

      mBaseController.mMaterialObj[2].SetActive(true);

      string[] _splitValue = mBaseController.mProductInfo["Mat_" + mSelectGrade + "_" + mSelectIndex]["MaterialValue"].Split('-');
      List<int> _checkedMatCount = new List<int>();

      // Stays true only while every material so far is in stock, so an in-stock material after a
      // shortage cannot set mBaseMatSetState back to true.
      bool _matSetState = true;

      // set material make key
      mBaseController.mMakeMatKey = new List<string>();

      // set measterail
      for (int _matIndex = 0; _matIndex < _splitValue.Length; _matIndex++)
      {
        // The grade icon follows the first of the letters C, B or A found in the material key,
        // checked in that order; a key with none of them hides the icon.
        mBaseController.mMaterialGrade[_matIndex].gameObject.SetActive(true);

        // set material grade icon
        if (_splitNeedMat[_matIndex].Contains("C") == true)
        {
          mBaseController.mMaterialGrade[_matIndex].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(mBaseController.GradeIconImage("C"));
          mBaseController.mMaterialGradeText[_matIndex].text = mBaseController.GradeIconString("C");
        }
        else if (_splitNeedMat[_matIndex].Contains("B") == true)
        {
          mBaseController.mMaterialGrade[_matIndex].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(mBaseController.GradeIconImage("B"));
          mBaseController.mMaterialGradeText[_matIndex].text = mBaseController.GradeIconString("B");
        }
        else if (_splitNeedMat[_matIndex].Contains("A") == true)
        {
          mBaseController.mMaterialGrade[_matIndex].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(mBaseController.GradeIconImage("A"));
          mBaseController.mMaterialGradeText[_matIndex].text = mBaseController.GradeIconString("A");
        }
        else
        {
          mBaseController.mMaterialGrade[_matIndex].gameObject.SetActive(false);
        }

        mBaseController.mMakeMatKey.Add(_splitNeedMat[_matIndex]);

        // Each pass overwrites these, so they end up holding the last listed material, which
        // SliderMove shows.
        mNeedMatKey   = _splitNeedMat[_matIndex];
        mNeedMatCount = int.Parse(_splitValue[_matIndex]);

        _checkedMatCount.Add(int.Parse(_splitValue[_matIndex]));

        mBaseController.mMaterialCount[_matIndex].text = "x " + _splitValue[_matIndex];
        mBaseController.mMaterialImage[_matIndex].sprite   = csSpriteController.GetSpriteController().GetUiSpriteByName(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Material, _splitNeedMat[_matIndex], "ImageName"));

        // Owned amount against the per-unit need; for example, 10 owned at 3 each allows 3 units.
        int _matCount = csGameInfoController.GetGameInfoController().GetMaterialCount(_splitNeedMat[_matIndex]);
        if (_matCount >= _checkedMatCount[_matIndex])
        {
          if (_matSetState == true)
          {
            mBaseController.mBaseMatSetState = true;
          }
          
          int _max = _matCount / _checkedMatCount[_matIndex];

          // The scarcest material bounds the amount. -1 marks that some material is short; this
          // guard keeps later materials from lifting the maximum back up.
          if ((_matIndex == 0 || _max < mMaxProduceCount) && mMaxProduceCount != -1)
          {
            mMaxProduceCount = _max;
          }

          mBaseController.mMaterialCover[_matIndex].SetActive(false);
          mBaseController.mMaterialCountCover[_matIndex].SetActive(false);
        }
        else
        {
          // A shortage sets the -1 marker and covers this slot's icon and count.
          _matSetState = false;
          mBaseController. mBaseMatSetState = false;
          mMaxProduceCount = -1;

          mBaseController.mMaterialCover[_matIndex].SetActive(true);
          mBaseController.mMaterialCountCover[_matIndex].SetActive(true);
        }
      } // set material end

      // set need gold
      string _needGold = mBaseController.mProductInfo["Mat_" + mSelectGrade + "_" + mSelectIndex]["Gold"];
      mBaseController.mGoldText.text = _needGold;

      // check gold count
      if (mBaseController.mBaseMatSetState == true)
      {
        int _haveGold = csCashItemInfoManager.GetInstance().GetItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD);
        int _needGoldCount = int.Parse(_needGold);

        if (_haveGold >= _needGoldCount)
        {
          mBaseController.mBaseMatSetState = true;
          mMaxProduceCount = Mathf.Min(mMaxProduceCount, _haveGold / _needGoldCount);
        }
        else
        {
          mBaseController.mBaseMatSetState = false;
          mBaseController.mShortageGold = true;
        }
      }

      // A material shortage leaves the -1 marker in place, and it is shown here as zero.
      if (mMaxProduceCount == -1)
      {
        mMaxProduceCount = 0;
      }

      if (mMaxProduceCount > 999)
      {
        mMaxProduceCount = 999;
      }

      mCountMaxText.text = mMaxProduceCount.ToString();
      mCountSlider.maxValue = mMaxProduceCount;
    } // not energy list
  } // refresh list

  public void SliderMove()
  {
    // At an amount of 0 the multiplications below are skipped, so the texts show the per-unit cost
    // rather than zero.
    int _gold   = 0;
    int _mat    = mNeedMatCount;
    int _select = (int)mCountSlider.value;

    if (mIsEnergy == true)
    {
      if (mSelectGrade == "B")
      {
        _gold = int.Parse(mBaseController.mProductInfo["Energy"]["Gold"]);

        if (_select > 0)
        {
          _gold *= _select;
        }

        // Energy grade B costs only gold, so the material count shows 0.
        _mat   = 0;
      }
      else if (mSelectGrade == "A")
      {
        // Energy grade A costs no gold; the material count uses the per-unit amount taken from the
        // first MaterialValue entry.
        _gold  = 0;

        if (_select > 0)
        {
          _mat   *= _select;
        }
      }
    }
    else
    {
      _gold   = int.Parse(mBaseController.mProductInfo["Mat_" + mSelectGrade + "_" + mSelectIndex]["Gold"]);

      // set value
      if (_select > 0)
      {
        _gold *= _select;
        _mat  *= _select;
      }
    }

    // set Text
    mBaseController.mMaterialCount[0].text = "x " + _mat.ToString();
    mBaseController.mGoldText.text         = _gold.ToString();
    mCurrentCountText.text                 = ((int)mCountSlider.value).ToString();
  }

  /// <summary>
  /// count up button action
  /// </summary>
  public void ButtonActionCountUp()
  {
    // Steps up by one while below mMaxProduceCount and ignores presses during the tutorial;
    // SliderMove then refreshes the cost texts.
    if (csPlayGameController.GetPlayGameController().GetTutorialState() == false && mMaxProduceCount > mCountSlider.value)
    {
      csSoundDelegater.PlayEffect("Button00");
      mCountSlider.value += 1;
      SliderMove();
    }
  }

  /// <summary>
  /// count down button action
  /// </summary>
  public void ButtonActionCountDown()
  {
    // Steps down by one while above 0, with the same tutorial guard and refresh as the count-up
    // button.
    if (csPlayGameController.GetPlayGameController().GetTutorialState() == false && mCountSlider.value > 0)
    {
      csSoundDelegater.PlayEffect("Button00");
      mCountSlider.value -= 1;
      SliderMove();
    }
  }

  /// <summary>
  /// grade B button action
  /// </summary>
  public void ButtonActionGradeB()
  {
    // Same reset as ShowMaterialOperate, but the slider's tutorial lock is left as it was.
    csSoundDelegater.PlayEffect("Button00");
    mMaxProduceCount = 0;
    mCurrentCountText.text = "0";
    mCountSlider.value     = 0;
    mSelectGrade           = "B";

    RefreshList();
  }

  /// <summary>
  /// grade A button action
  /// </summary>
  public void ButtonActionGradeA()
  {
    // Same reset as the grade B button, with grade A selected.
    csSoundDelegater.PlayEffect("Button00");
    mMaxProduceCount = 0;
    mCurrentCountText.text = "0";
    mCountSlider.value     = 0;
    mSelectGrade           = "A";

    RefreshList();
  }

  /// <summary>
  /// operate button action
  /// </summary>
  public void ButtonActionOperate()
  {
    // use energy or grade b
    if (mIsEnergy == true)
    {
      // An amount of 0 does nothing and leaves the popup open.
      int _currentCount = (int)mCountSlider.value;

      if (_currentCount > 0)
      {
        // grade b
        if (mSelectGrade == "B")
        {
          int _gold = int.Parse(mBaseController.mProductInfo["Energy"]["Gold"]);
          _gold *= _currentCount;

          csCashItemInfoManager.GetInstance().SubItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD, _gold);

          mBaseController.RefresCash();
        }
        else if (mSelectGrade == "A")
        {
          // mNeedMatCount now holds the total per material; for example, 5 each for 4 units
          // removes 20 of each.
          mNeedMatCount *= _currentCount;

          string[] _enegyMatKey = mBaseController.mProductInfo["Energy"]["NeedMaterial"].Split('-');
          // Exactly six keys are deducted, so the energy NeedMaterial entry must list at least
          // six.
          for (int i = 0; i < 6; i++)
          {
            csGameInfoController.GetGameInfoController().SubMaterialInfo(_enegyMatKey[i], mNeedMatCount);
          }
        }

        // set time
        string _needTime = mBaseController.mProductInfo["Energy"]["NeedTime"];
        // The base time scales linearly with the amount.
        int _checkedTime = int.Parse(_needTime);
        _checkedTime *= _currentCount;
        _needTime = _checkedTime.ToString();

        // check device
        float _percent = csDeviceController.GetDeviceController().GetDeviceValue("Device_5_3");
        // A positive device value shortens the time by that fraction of it, rounded up; for
        // example, 600 with 0.15 loses Ceil(90) = 90 and leaves 510.
        if (_percent > 0)
        {
          int _useTime = int.Parse(_needTime);
          _useTime -= (int)Mathf.Ceil(_percent * _useTime);

          _needTime = _useTime.ToString();
        }

        // set and save info
        csPlayerSecure.GetInstance().SetString("ProductMaterialState", "Y", csDataReadWriteManager.FlushState.FlushState_Default);
        csPlayerSecure.GetInstance().SetString("ProductMaterialEndTime", "Time_" + _needTime, csDataReadWriteManager.FlushState.FlushState_Default);
        int _nowTime = csTimerCheckedUtill.GetTimerUtill().GetTime();
        csPlayerSecure.GetInstance().SetString("ProductMaterialStartTime", "Time_" + _nowTime.ToString(), csDataReadWriteManager.FlushState.FlushState_Default);
        csPlayerSecure.GetInstance().SetString("ProductMaterialIngTime", "Time_" + 0.ToString(), csDataReadWriteManager.FlushState.FlushState_Default);
        string _count = _currentCount.ToString();
        csPlayerSecure.GetInstance().SetString("ProductMaterialKey", "Energy", csDataReadWriteManager.FlushState.FlushState_Default);
        csPlayerSecure.GetInstance().SetString("ProductMaterialCount", "Count_" + _count, csDataReadWriteManager.FlushState.FlushState_Default);

        // Closes the parent popup once the order is stored.
        mBaseController.ButtonActionBack(false);
      }
    }
    // use material
    else
    {
      int _currentCount = (int)mCountSlider.value;

      if (_currentCount > 0)
      {
        // gold sub
        int _gold = int.Parse(mBaseController.mProductInfo["Mat_" + mSelectGrade + "_" + mSelectIndex]["Gold"]);
        // Unlike energy grade A, material recipes always charge gold; for example, 100 per unit
        // for 3 units takes 300.
        _gold *= _currentCount;
        csCashItemInfoManager.GetInstance().SubItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD, _gold);
        mBaseController.RefresCash();
       
        // material sub: every listed material times the amount
        string[] _needMat = mBaseController.mProductInfo["Mat_" + mSelectGrade + "_" + mSelectIndex]["NeedMaterial"].Split('-');
        string[] _needValue = mBaseController.mProductInfo["Mat_" + mSelectGrade + "_" + mSelectIndex]["MaterialValue"].Split('-');
        // Each material is charged its own amount times the count, pairing NeedMaterial with
        // MaterialValue by position.
        for (int i = 0; i < _needMat.Length; i++)
        {
          csGameInfoController.GetGameInfoController().SubMaterialInfo(_needMat[i], int.Parse(_needValue[i]) * _currentCount);
        }

        // set time
        string _needTime = mBaseController.mProductInfo["Mat_" + mSelectGrade + "_" + mSelectIndex]["NeedTime"];
        int _checkedTime = int.Parse(_needTime);
        _checkedTime *= _currentCount;
        _needTime = _checkedTime.ToString();

        // check device
        float _percent = csDeviceController.GetDeviceController().GetDeviceValue("Device_5_3");
        if (_percent > 0)
        {
          int _useTime = int.Parse(_needTime);
          _useTime -= (int)Mathf.Ceil(_percent * _useTime);

          _needTime = _useTime.ToString();
        }

        // set and save info
        csPlayerSecure.GetInstance().SetString("ProductMaterialState", "Y", csDataReadWriteManager.FlushState.FlushState_Default);
        csPlayerSecure.GetInstance().SetString("ProductMaterialEndTime", "Time_" + _needTime, csDataReadWriteManager.FlushState.FlushState_Default);
        int _nowTime = csTimerCheckedUtill.GetTimerUtill().GetTime();
        csPlayerSecure.GetInstance().SetString("ProductMaterialStartTime", "Time_" + _nowTime.ToString(), csDataReadWriteManager.FlushState.FlushState_Default);
        csPlayerSecure.GetInstance().SetString("ProductMaterialIngTime", "Time_" + 0.ToString(), csDataReadWriteManager.FlushState.FlushState_Default);
        string _count = _currentCount.ToString();
        // The stored key is the full recipe key, such as Mat_B_03, where the energy branch stores
        // "Energy".
        csPlayerSecure.GetInstance().SetString("ProductMaterialKey", "Mat_" + mSelectGrade + "_" + mSelectIndex, csDataReadWriteManager.FlushState.FlushState_Default);
        csPlayerSecure.GetInstance().SetString("ProductMaterialCount", "Count_" + _count, csDataReadWriteManager.FlushState.FlushState_Default);
        
        mBaseController.ButtonActionBack(false);
      }
    }
  }
}
