using System.Collections.Generic;
using OneP.InfinityScrollView;
using UnityEngine;

/// <summary>
/// Dictionary of every robot (mType "Robot") or material (mType "Mat") in the tables, filtered by
/// grade tab mTapType ("All", "C", "B", "A", "S"), five per row (rows csDictionaryRobotList).
/// </summary>
public class csDictionaryRobot : csPopupBase
{
	public InfinityScrollView mScroll;
	public csDictionaryRobotInfo mRobotInfo;
	public csDictionaryInfo mMatInfo;
	public string mTapType = "All";
	public string mType = "Robot";

	public void ShowPopup(csPopupController _popup)
	{
		SetPopup(_popup);
		ButtonActionType("Robot");
	}

	public void ButtonActionType(string _type)
	{
		mType = _type;
		ButtonActionTap("All");
	}

	public void ButtonActionTap(string _tap)
	{
		mTapType = _tap;
		int count = mType == "Robot" ? GetRobotInfo(_tap).Count : GetMatInfo(_tap).Count;
		mScroll.ResetList();
		mScroll.Setup((count + 4) / 5);
		mScroll.InternalReload();
	}

	public List<Dictionary<string, string>> GetRobotInfo(string _tab)
	{
		return Rows(csTableManager.TableKey_DicType.TableKey_DicType_Robot, 5, _tab);
	}

	public List<Dictionary<string, string>> GetMatInfo(string _tab)
	{
		return Rows(csTableManager.TableKey_DicType.TableKey_DicType_Material, 4, _tab);
	}

	/// <summary>
	/// Rows whose key has the tab's grade letter at _gradePos ("Robo_C_01", "Mat_C_01").
	/// </summary>
	List<Dictionary<string, string>> Rows(csTableManager.TableKey_DicType _table, int _gradePos, string _tab)
	{
		List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
		foreach (Dictionary<string, string> row in csTableManager.GetInstance().GetTableInfo(_table).Values)
		{
			if (_tab == "All" || row["Key"][_gradePos] == _tab[0])
			{
				rows.Add(row);
			}
		}
		return rows;
	}

	public void ShowInfo(Dictionary<string, string> _row)
	{
		csSoundDelegater.PlayEffect("Button00");
		if (mType == "Robot")
		{
			mRobotInfo.ShowPopup(_row["Key"]);
		}
		else
		{
			mMatInfo.ShowInfo(_row, _row["Key"][4] == 'S' ? "Core" : "Mat");
		}
	}
}
