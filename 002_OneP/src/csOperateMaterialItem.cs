/*
 * The infinity scroll reuses each row and calls Reload with the index the row now shows. Reload
 * reads the key and count from the game info list that matches the picker's mTapState. A tap
 * passes the row itself and its key to the picker's MaterialSelect.
 */
using OneP.InfinityScrollView;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Row of the bonus-material picker (csOperateMaterialPopup): one owned core or normal material,
/// by the picker's tab. Row 0 selects itself once when the list opens.
/// </summary>
public class csOperateMaterialItem : InfinityBaseItem
{
	public csOperateMaterialPopup mController;
	public GameObject mSelectObj;
	public bool mSelectState;
	public Image mItemImage;
	public Text mItemCount;

	int mIndex;
	string mKey = string.Empty;

	public override void Reload(InfinityScrollView infinity, int _index)
	{
		// Until the picker sets mPlay, a Reload leaves the row as it was.
		if (!mController.mPlay)
		{
			return;
		}

		mIndex = _index;
		int count = 0;
		if (mController.mTapState == "Core")
		{
			mKey = csGameInfoController.GetGameInfoController().GetCoreMaterialKey(_index);
			count = csGameInfoController.GetGameInfoController().GetCoreMaterialCount(mKey);
		}
		else
		{
			mKey = csGameInfoController.GetGameInfoController().GetMaterialKey(_index);
			count = csGameInfoController.GetGameInfoController().GetMaterialCount(mKey);
		}
		mItemImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Oper_" + csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Material, mKey, "ImageName"));
		mItemCount.text = "x" + count.ToString();

		// Rows are reused for other indexes, so the highlight from an earlier index must not stay
		// on.
		mSelectState = false;
		mSelectObj.SetActive(false);
		// mIsFirst is set to 1 before the call, so later reloads of row 0 do not select it again.
		if (mController.mIsFirst == 0 && _index == 0)
		{
			mController.mIsFirst = 1;
			ButtonActionSelect();
		}
	}

	public void ButtonActionSelect()
	{
		mController.MaterialSelect(mIndex, this, mKey);
	}
}
