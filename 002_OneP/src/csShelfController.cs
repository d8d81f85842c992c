/*
 * Shows one of six shelf pages of device images and opens a device popup when an item is clicked.
 * mSelectIndex (1 to 6) picks the page. The up and down buttons move it by one, fire a shelf
 * animation trigger and call RefreshList, which fills that page's images and updates the button
 * covers and page counter. Odd pages fill mItemList_1 and even pages mItemList_2. Each item's
 * sprite comes from its Device_page_slot entry in the device table and depends on the status
 * stored under the same key in csPlayerSecure. Listener builds that key for a clicked item to open
 * the popup.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class csShelfController : csEventListener
{
	public Animator mShelfAnim = null;
	public List<Image> mItemList_1 = new List<Image> ();
	public List<Image> mItemList_2 = new List<Image> ();
	public GameObject mUpButtonCover = null;
	public GameObject mDownButtonCover = null;
	public Text mListCountText = null;

	private int mSelectIndex = 1;
	/// <summary>
	/// Stays false until the first RefreshList, so an OnEnable that runs before Start does not
	/// refresh. Later re-enables redraw the current page.
	/// </summary>
	private bool mOnEnable = false;

	void Start()
	{
		mSelectIndex = 1;
		this.RefreshList ();
	}

	void OnEnable()
	{
		if (mOnEnable) 
		{
			this.RefreshList();
		}
	}

	public void RefreshList()
	{
		// Page parity picks the list: page 3 fills mItemList_1 and page 4 fills mItemList_2, so
		// neighbouring pages draw into different image sets.
		float _checkSelet = mSelectIndex % 2;

		if (_checkSelet != 0) 
		{
			this.Item_1_Setting(mSelectIndex);
		}
		else 
		{
			this.Item_2_Setting(mSelectIndex);
		}

		// Covers go over the up button on page 1 and the down button on page 6, matching the
		// limits the button handlers check.
		if (mSelectIndex == 1) 
		{
			mUpButtonCover.SetActive(true);
		}
		else
		{
			mUpButtonCover.SetActive(false);
		}

		if (mSelectIndex == 6) 
		{
			mDownButtonCover.SetActive(true);
		}
		else
		{
			mDownButtonCover.SetActive(false);
		}

		mListCountText.text = mSelectIndex.ToString ();

		mOnEnable = true;
	}

	public override void Listener( string _tag , Dictionary<string,string> _info = null )
	{
		if (_tag == "DeviceClick") 
		{
			// _info must hold an INFO entry with the clicked slot number; a null _info throws
			// here.
			string _itemIndex = _info["INFO"];
			string _itemSlot = "Device_" + mSelectIndex.ToString () + "_" + _itemIndex;
			string _itemStatus = csPlayerSecure.GetInstance().GetString(_itemSlot);

			csPlayGameController.GetPlayGameController().mPopupController.ShowPopupDevice(_itemStatus,_itemSlot);
		}
	}

	public void ButtonActionUp()
	{
		if (mSelectIndex > 1) 
		{
			// The trigger depends on the page being left: leaving an odd page fires Up_1 and
			// leaving an even page fires Up_2.
			float _checkSelet = mSelectIndex % 2;

			if (_checkSelet != 0) 
			{
				this.mShelfAnim.SetTrigger ("Up_1");
				this.mSelectIndex--;
			}
			else 
			{
				this.mShelfAnim.SetTrigger ("Up_2");
				this.mSelectIndex--;
			}

			this.RefreshList ();
		}
	}

	public void ButtonActionDown()
	{
		if (mSelectIndex < 6) 
		{
			// Likewise for moving down: leaving an odd page fires Down_1 and leaving an even page
			// fires Down_2.
			float _checkSelet = mSelectIndex % 2;

			if (_checkSelet != 0) 
			{
				this.mShelfAnim.SetTrigger ("Down_1");
				this.mSelectIndex++;
			}
			else 
			{
				this.mShelfAnim.SetTrigger ("Down_2");
				this.mSelectIndex++;
			}

			this.RefreshList ();
		}
	}

	private void Item_1_Setting(int _index)
	{
		for (int i = 0; i < mItemList_1.Count; i++) 
		{
			// The key is Device_<page>_<slot> with a 1-based slot, so page 2, slot 3 gives
			// Device_2_3. The same key reads both the stored status and the table's image name.
			string _itemNumber = "Device_" + _index.ToString () + "_" + (i+1).ToString ();
			string _itemStatus = csPlayerSecure.GetInstance ().GetString (_itemNumber);

			// In the table's image name, "__1" is collapsed to "_1" before use.
			string _itemImageName = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Device,_itemNumber,"Image_Name").Replace("__1","_1");

			mItemList_1[i].sprite = csSpriteController.GetSpriteController ().GetUiSpriteByName (_itemImageName);

			if (_itemStatus.Equals ("Play")) 
			{
				mItemList_1[i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(_itemImageName);
			}
			else if (_itemStatus.Equals ("Get")) 
			{
				_itemImageName=_itemImageName.Remove(9);
				_itemImageName+="2";
				mItemList_1[i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(_itemImageName);
			}
			else 
			{
				_itemImageName=_itemImageName.Remove(9);
				_itemImageName+="3";
				mItemList_1[i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(_itemImageName);
			}
		}
	}

	/// <summary>
	/// Works like Item_1_Setting but writes to mItemList_2 and is used for even pages.
	/// </summary>
	private void Item_2_Setting(int _index)
	{
		for (int i = 0; i < mItemList_2.Count; i++) 
		{
			string _itemNumber = "Device_" + _index.ToString () + "_" + (i+1).ToString ();
			string _itemStatus = csPlayerSecure.GetInstance ().GetString (_itemNumber);
			string _itemImageName = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Device,_itemNumber,"Image_Name").Replace("__1","_1");

			mItemList_2[i].sprite = csSpriteController.GetSpriteController ().GetUiSpriteByName (_itemImageName);

			if (_itemStatus.Equals ("Play")) 
			{
				mItemList_2[i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(_itemImageName);
			}
			else if (_itemStatus.Equals ("Get")) 
			{
				_itemImageName=_itemImageName.Remove(9);
				_itemImageName+="2";
				mItemList_2[i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(_itemImageName);
			}
			else 
			{
				_itemImageName=_itemImageName.Remove(9);
				_itemImageName+="3";
				mItemList_2[i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(_itemImageName);
			}
		}
	}
}
