/*
 * Lets the player pick one owned material and an amount of it to add to the item being made in
 * csPopupMakeItem, on either a core-material tab or a normal-material tab. ShowPopup and the tab
 * buttons size mScrollView by the number of material types on the current tab. MaterialSelect
 * records the chosen key and caps the slider at the owned count or the table's MaxCount, whichever
 * is lower. SliderCount turns the chosen amount into rare and unique bonuses from the material
 * table. ButtonActionOk then passes the key, amount, bonuses and tab to mBasePopup.PlusItemAdd and
 * closes the popup.
 */
using UnityEngine;
using OneP.InfinityScrollView;
using System.Collections.Generic;
using UnityEngine.UI;

public class csOperateMaterialPopup : MonoBehaviour
{
  public csPopupMakeItem mBasePopup;

  /// <summary>
  /// Amount chosen on the slider; only SliderCount sets it.
  /// </summary>
  private int mSelectMatCount;
  /// <summary>
  /// Holds the table's MaxCount briefly, then the usable maximum after capping by the owned count.
  /// </summary>
  private int mSelectMaxCount;

  private float mGradeNor;
  private float mGradeRare;
  private float mGradeUni;
  /// <summary>
  /// Total bonuses for the chosen amount, which are handed to PlusItemAdd.
  /// </summary>
  private float mGradeAddRare;
  private float mGradeAddUni;

  public int mIsFirst;

  public bool mPlay;
  public bool mIsRefresh = true;

  /// <summary>
  /// Either "Core" or "Nor"; decides which material counts the popup reads.
  /// </summary>
  public string mTapState = "Core";

  public InfinityScrollView mScrollView;

  public Image mSelectMatImage;
  public Text mSelectMatCountText;
  public Text mSelectMatName;
  public GameObject mSelectCover;

  public csOperateMaterialItem mSelectMatObj;

  public List<GameObject> mCoreTapObj = new List<GameObject>();
  public List<GameObject> mNorTapObj = new List<GameObject>();

  public List<Image> mGradePerImage = new List<Image>();
  public List<Text > mGradePerText  = new List<Text>();

  public Text mMaterialCountText;
  public int mSelectIndex;
  public Slider mCountSlider;


  /// <summary>
  /// An empty key means nothing is selected; SliderCount and ButtonActionOk do nothing until a key
  /// is set.
  /// </summary>
  private string mSelectMatKey = string.Empty;
  public List<string> mMakeMatKey = new List<string>();

  /// <summary>
  /// show popup
  /// </summary>
  /// <param name="_makeKey"></param>
  public void ShowPopup(List<string> _makeKey)
  {
    // store data
    mMakeMatKey = new List<string>(_makeKey);

    // set init data
    mIsRefresh = true;

    // set flag setting
    mCoreTapObj[0].SetActive(true);
    mCoreTapObj[1].SetActive(false);
    mNorTapObj[0].SetActive(false);
    mNorTapObj[1].SetActive(true);

    // set init value
    mCountSlider.value = 0f;
    mTapState = "Core";

    // set grade per
    mGradeNor = 0;
    mGradeRare = 0;
    mGradeUni = 0;

    GradeImageSetting(mGradeNor, mGradeRare, mGradeUni);

    // set init data
    mSelectIndex = 0;
    mSelectMatKey = string.Empty;
    mSelectMatCount = 0;
    mGradeAddRare = 0;
    mGradeAddUni = 0;
    mIsFirst = 0;

    // active object
    gameObject.SetActive(true);

    // set play
    mPlay = true;

    int _count = 0;

      // mTapState was just set to "Core", so only the core count is read here.
      if (mTapState == "Core")
      {
        _count = csGameInfoController.GetGameInfoController().GetCoreMaterialTypeCount();
      }
      else if (mTapState == "Nor")
      {
        _count = csGameInfoController.GetGameInfoController().GetMaterialTypeCount();
      }

      if (_count == 0)
      {
        mSelectCover.SetActive(true);
        mCountSlider.value    = 0;
        mCountSlider.maxValue = 0;

        // With no material types, the count text reads 0/0 and the slider cannot move.
        mMaterialCountText.text = "0<color=#778493FF>/" + _count.ToString() + "</color>";
      }
      else
      {
        mSelectCover.SetActive(false);
      }

    // set scroll
    mScrollView.Setup(_count);
    mScrollView.InternalReload();
  }

  /// <summary>
  /// set grade per
  /// </summary>
  /// <param name="_nor"></param>
  /// <param name="_rare"></param>
  /// <param name="_uni"></param>
  private void GradeImageSetting(float _nor, float _rare, float _uni)
  {
    // _nor is not displayed; values print with one decimal, so 2.5 shows as "RARE : +2.5%".
    mGradePerText[0].text = "RARE : +" + _rare.ToString("N1") + "%";
    mGradePerText[1].text = "UNIQUE : +" + _uni.ToString("N1") + "%";
  }

  /// <summary>
  /// material select
  /// </summary>
  /// <param name="_index"></param>
  /// <param name="_select"></param>
  /// <param name="_key"></param>
  public void MaterialSelect(int _index, csOperateMaterialItem _select, string _key)
  {
    mSelectMatKey = _key;
    mSelectIndex  = _index;

    // set obj
    if (mSelectMatObj != null && mSelectMatObj != _select)
    {
      mSelectMatObj.mSelectObj.SetActive(false);
      mSelectMatObj.mSelectState = false;
    }

    mSelectMatObj = _select;
    mSelectMatObj.mSelectObj.SetActive(true);
    mSelectMatObj.mSelectState = true;

    int _count = 0;
    if (mTapState == "Core")
    {
      _count = csGameInfoController.GetGameInfoController().GetCoreMaterialCount(_key);
    }
    else if (mTapState == "Nor")
    {
      _count = csGameInfoController.GetGameInfoController().GetMaterialCount(_key);
    }

    mSelectMaxCount = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Material, _key, "MaxCount"));

    // The usable amount is the lower of owned and MaxCount; for example, 40 owned with a MaxCount
    // of 30 gives 30.
    if (_count > mSelectMaxCount)
    {
      _count = mSelectMaxCount;
    }

    mSelectMaxCount = _count;

    mCountSlider.maxValue   = _count;
    mMaterialCountText.text = "0<color=#778493FF>/" + _count.ToString() + "</color>";
    // Picking a material resets the amount and the bonus display to zero.
    mCountSlider.value      = 0f;

    // set grade per
    mGradeNor  = 0;
    mGradeRare = 0;
    mGradeUni  = 0;

    GradeImageSetting(mGradeNor, mGradeRare, mGradeUni);

    mSelectMatImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Material, _key, "ImageName"));
    mSelectMatName.text    = LO.UILabelString(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Material, _key, "Name"));
  }

  /// <summary>
  /// slider event
  /// </summary>
  public void SliderCount()
  {
    if (mSelectMatKey != string.Empty)
    {
      mSelectMatCount = (int)mCountSlider.value;
      mMaterialCountText.text = mSelectMatCount.ToString() + "<color=#778493FF>/" + mSelectMaxCount.ToString() + "</color>";

      // set grade
      mGradeAddRare = float.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Material, mSelectMatKey, "AddRare"));
      mGradeAddUni  = float.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Material, mSelectMatKey, "AddUnique"));

      // Bonuses scale linearly; for example, an AddRare of 0.5 for 7 units gives +3.5%.
      mGradeAddRare *= mSelectMatCount;
      mGradeAddUni  *= mSelectMatCount;

      GradeImageSetting(0, mGradeAddRare, mGradeAddUni);
    }
  }

  /// <summary>
  /// button action Ingredient
  /// </summary>
  public void ButtonActionTapCore()
  {
    // Acts only when switching tabs; clearing the key blocks confirming until a material from the
    // new tab is chosen.
    if (mTapState != "Core")
    {
      mPlay = false;
      mTapState = "Core";
      mIsFirst  = 0;
      mSelectMatKey = string.Empty;

      // set flag setting
      mCoreTapObj[0].SetActive(true);
      mCoreTapObj[1].SetActive(false);
      mNorTapObj[0].SetActive(false);
      mNorTapObj[1].SetActive(true);

      mGradeNor = 0;
      mGradeRare = 0;
      mGradeUni = 0;

      GradeImageSetting(mGradeNor, mGradeRare, mGradeUni);

      // set init data
      mSelectIndex = 0;

      mPlay = true;

      int _count = csGameInfoController.GetGameInfoController().GetCoreMaterialTypeCount();
      // The cover hides the selection area when the tab has no materials.
      mSelectCover.SetActive(_count == 0);
      mScrollView.Setup(_count);
      mScrollView.InternalReload();
    }
  }

  /// <summary>
  /// button action material
  /// </summary>
  public void ButtonActionTapNor()
  {
    // Mirrors ButtonActionTapCore for the normal-material tab.
    if (mTapState != "Nor")
    {
      mPlay = false;
      mTapState = "Nor";
      mIsFirst  = 0;
      mSelectMatKey = string.Empty;

      // set flag setting
      mCoreTapObj[0].SetActive(false);
      mCoreTapObj[1].SetActive(true);
      mNorTapObj[0].SetActive(true);
      mNorTapObj[1].SetActive(false);

      mGradeNor  = 0;
      mGradeRare = 0;
      mGradeUni  = 0;

      GradeImageSetting(mGradeNor, mGradeRare, mGradeUni);

      // set init data
      mSelectIndex = 0;

      mPlay = true;

      int _count = csGameInfoController.GetGameInfoController().GetMaterialTypeCount();
      mSelectCover.SetActive(_count == 0);
      mScrollView.Setup(_count);
      mScrollView.InternalReload();
    }
  }

  /// <summary>
  /// button action close
  /// </summary>
  public void ButtonActionClose()
  {
    csSoundDelegater.PlayEffect("Button00");

    // set init tap
    mTapState = "Core";

    gameObject.SetActive(false);
  }

  /// <summary>
  /// button action ok
  /// </summary>
  public void ButtonActionOk()
  {
    // With a zero amount or no selection, the popup just closes.
    if (mSelectMatCount > 0 && mSelectMatKey != string.Empty)
    {
      // add material
      mBasePopup.PlusItemAdd(mSelectMatKey, mSelectMatCount, mGradeAddRare, mGradeAddUni, mTapState);
    }

    ButtonActionClose();
  }
} // class end
