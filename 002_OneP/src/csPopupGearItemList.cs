using System.Collections.Generic;
using UnityEngine;
using OneP.InfinityScrollView;

/// <summary>
/// Scroll row of the gear list: five cells, cell i of row r showing the list's gear r * 5 + i.
/// </summary>
public class csPopupGearItemList : InfinityBaseItem
{
	public List<csPopupGearItemListSlot> mSlotList = new List<csPopupGearItemListSlot>();

	public override void Reload(InfinityScrollView infinity, int _index)
	{
		for (int i = 0; i < mSlotList.Count; i++)
		{
			mSlotList[i].ShowList(_index * 5 + i);
		}
	}
}
