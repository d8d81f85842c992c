/*
 * Fills one row of an infinite scroll list with robot or material entries from the owning
 * csDictionaryRobot controller. Reload gets a row index, copies the controller's current tab and
 * type, and RefreshList fetches the matching entry list. It then maps the row's slots to
 * consecutive entries and sets each slot's grade background, icon and name. The fetched list and
 * the row's first entry index are kept, so ButtonActionSelect can pass the tapped slot's entry to
 * the controller's ShowInfo.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using OneP.InfinityScrollView;

public class csDictionaryRobotList : InfinityBaseItem
{
    public csDictionaryRobot mController = null;
	/// <summary>
	/// mBaseObj, mBgImage, mItemImage and mItemName are parallel per-slot lists. The loop runs over
	/// mBaseObj.Count, so the other three need at least that many items.
	/// </summary>
	public List<GameObject> mBaseObj = new List<GameObject> ();
	public List<Image> mBgImage = new List<Image> ();
	public List<Image> mItemImage = new List<Image> ();
	public List<Text> mItemName = new List<Text> ();
	private string mTapType = string.Empty;
    private string mType = string.Empty;
	private int mStartIndex = 0;

	/// <summary>
	/// Entry list from the last refresh, kept so a later tap reads the same data the row shows.
	/// </summary>
	private List<Dictionary<string, string>> mInfo = new List<Dictionary<string, string>>();

    /// <summary>
    /// Tab and type are read from the controller again on every reload, so a recycled row always
    /// draws with the current filter.
    /// </summary>
    public override void Reload( InfinityScrollView infinity , int _index )
    {
        base.Reload (infinity, _index);

		mTapType = mController.mTapType;
        mType = mController.mType;
        this.RefreshList(_index, mTapType);
    }

	private void RefreshList(int _index,string _tab)
	{
        // Position of the grade letter inside each entry's Key: character 5 for robots and 4 for
        // materials. A shorter Key throws.
        int _gradePos = 5;
        if (mType == "Robot")
        {
            mInfo = mController.GetRobotInfo(_tab);
        }
        else
        {
            mInfo = mController.GetMatInfo(_tab);
            _gradePos = 4;
        }

        // Rows always advance by five entries even when _gradePos is 4, so row 2 starts at entry 10 and
        // each slot takes the next entry in order.
        int _dataCount = _index * 5;
        mStartIndex = _dataCount;

		for (int i = 0; i < mBaseObj.Count; i++) 
		{
            if (mInfo.Count > _dataCount)
            {
                mBaseObj[i].SetActive(true);

                //背景設定
                if (mInfo[_dataCount]["Key"][_gradePos] == 'S')
                {
                    mBgImage[i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_Box_Chara4");
                }
                if (mInfo[_dataCount]["Key"][_gradePos] == 'A')
                {
                    mBgImage[i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_Box_Chara3");
                }
                else if (mInfo[_dataCount]["Key"][_gradePos] == 'B')
                {
                    mBgImage[i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_Box_Chara2");
                }
                else if (mInfo[_dataCount]["Key"][_gradePos] == 'C')
                {
                    mBgImage[i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_Box_Chara1");
                }

                //圖示設定
                if (mType == "Robot")
                {
                    mItemImage[i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(mInfo[_dataCount]["SlotIcon"]);
                }
                else
                {
                    string _imageName = mInfo[_dataCount]["ImageName"];
                    _imageName = "Oper_" + _imageName;
                    mItemImage[i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(_imageName);
                }
                //文字設定
                mItemName[i].text = LO.UILabelString(mInfo[_dataCount]["Name"]);
            }
            else 
            {
                mBaseObj[i].SetActive(false);
                mBgImage[i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_box_Skill2");
            }

			_dataCount++;
		}
	}

	/// <summary>
	/// The slot index plus mStartIndex gives the entry: row 3 starts at 15, so slot 2 shows entry
	/// 17. Hidden slots have no entry and are ignored.
	/// </summary>
	public void ButtonActionSelect(int _index)
	{
        if (mBaseObj[_index].activeSelf)
        {
            mController.ShowInfo(mInfo[mStartIndex + _index]);
        }
	}
}
