/*
 * Fills one row of the infinite scroll view. Only while the manager's mPlay is set, it hides rows
 * at or past mScrollView.itemGenerate and hands each slot a consecutive index plus the manager's
 * current tab state.
 */
using UnityEngine;
using OneP.InfinityScrollView;
using System.Collections.Generic;
using UnityEngine.UI;

public class csPopupManagerItemList : InfinityBaseItem 
{
	public InfinityScrollView mScrollView;
	public csPopupRobotGearManager mManagerController;
	private int mListIndex;
	private int mSlotIndex;
	public List<csPopupManagerItemListSlot> mSlotList = new List<csPopupManagerItemListSlot>();

	public override void Reload(InfinityScrollView infinity, int _index)
	{
		if(mManagerController.mPlay)
		{
			if(mScrollView.itemGenerate <= _index)
			{
				gameObject.SetActive(false);
				return;
			}
			gameObject.SetActive(true);

			mListIndex = _index;
			// Each row covers four slots, so row 3 starts at slot 12. The loop runs over
			// mSlotList.Count, so indexes only line up when the list holds four slots.
			mListIndex *= 4;

			for(int i=0; i<mSlotList.Count; i++)
			{
				mSlotIndex = mListIndex + i;
				mSlotList[i].ShowList(mSlotIndex, mManagerController.mTapState);
			}
		}
	}
}
