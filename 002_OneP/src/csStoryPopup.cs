/*
 * Drives a story-mode map picker: lock icons on the map list are cleared from stored "Y" flags,
 * picking a map opens a sub-panel of story rows (or loads the story scene at once for two maps),
 * and entering writes the chosen story and battle robots to player storage before loading
 * "SceneStorymode". Listener routes each button tag; it stores the picked map in mSelectMap, which
 * the later "Enter" and "DisableList" actions read. EnterPopupClose must reset the rows, because
 * ShowStoryEnter only ever unlocks them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class csStoryPopup : csPopupBase
{
	public GameObject mStoryEnterPopup;
	public List<GameObject> mLockObjList = new List<GameObject>();
	public List<GameObject> mEnterListObj = new List<GameObject>();
	public List<GameObject> mEnterLockObj = new List<GameObject>();
	public List<Image> mListBg = new List<Image>();
	public List<Text> mListIndex = new List<Text>();
	public List<Text> mListName = new List<Text>();

	/// <summary>
	/// Per-row suffixes of the "StoryScene_&lt;map&gt;_&lt;suffix&gt;" unlock keys that
	/// ShowStoryEnter reads; map 01, 02 and 06 have their own lists, and mOunce serves every other
	/// map.
	/// </summary>
	private List<string> m01Ounce = new List<string>
	{
		"1","3","6","11",
	};
	
	private List<string> m02Ounce = new List<string>
	{
		"1","11","31","51",
	};

	private List<string> m06Ounce = new List<string>
	{
		"1","11","31","51","71",
		"91","101","121","161"
	};

	private List<string> mOunce = new List<string>
	{
		"1","26","51","81"
	};
	
	/// <summary>
	/// Values put into [VALUE2] of the locked-row message, picked by row index and mSelectMap in
	/// the same way as the key suffixes.
	/// </summary>
	private List<string> mPopupOunce = new List<string>
	{
		"1","25","50","80"
	};

	private List<string> m01PopupOunce = new List<string>
	{
		"1","2","5","10"
	};
	
	private List<string> m02PopupOunce = new List<string>
	{
		"1","10","30","50"
	};
	
	private List<string> m06PopupOunce = new List<string>
	{
		"1","10","30","50",
		"70","90","100","120",
		"160"
	};

    private string mSelectMap = string.Empty;
    
    public void ShowPopup(csPopupController _popup)
    {
        SetPopup(_popup);
        mCloseState = true;
		SettingListOpenState();
    }

	/// <summary>
	/// Map i's lock icon sits at mLockObjList[i - 2]; map 7 is checked with a different key, but
	/// its icon is also at slot 5.
	/// </summary>
	private void SettingListOpenState()
	{
		for(int i = 2; i <= 7; i++)
		{
			// Pads the map number to two digits, e.g. 3 gives "03" and the key "StoryScene_03_1".
			string index = "0" + i.ToString();
			
			if( i == 7 )
			{
				string openState = csPlayerSecure.GetInstance().GetString("StoryScene_06_351");
				
				if( openState == "Y" )
				{
					mLockObjList[5].SetActive(false);
				}
			}
			else
			{
				string openState = csPlayerSecure.GetInstance().GetString("StoryScene_" + index + "_1");
	
				if( openState == "Y" )
				{
					mLockObjList[i - 2].SetActive(false);
				}
			}		
		}	
	}
    
    public override void Listener ( string _tag, Dictionary<string, string> _info = null  )
	{
		if(_tag == "ButtonAction")
		{
			csSoundDelegater.PlayEffect("Button00");

            // mSelectMap keeps the bare number such as "3", while ShowStoryEnter gets the padded
            // "03".
            mSelectMap = _info["INFO"];
			string map = "0" + _info["INFO"];
			ShowStoryEnter(map);
		}
		else if(_tag == "Enter")
		{
			csSoundDelegater.PlayEffect("Button00");

			Time.timeScale = 1f;
			
			csPlayerSecure.GetInstance().SetString("StoryModeMoveState", "Manual");
			CheckBattleRobot();
			
			string index = _info["INFO"];
			// An index of 5 or more moves up by one, so "5" is stored as "6". This is the same
			// skip that listNum makes in ShowStoryEnter.
			int intIndex = int.Parse(index);
			
			if( intIndex >= 5 )
			{
				intIndex = intIndex + 1;
			}
			
			index = intIndex.ToString();
			
			// Uses the map from the last "ButtonAction", e.g. mSelectMap "2" gives StoryType
			// "Scene2".
			csPlayerSecure.GetInstance().SetString("StoryType", "Scene" + mSelectMap);
			csPlayerSecure.GetInstance().SetString("StoryIndex", index);
			SceneManager.LoadScene("SceneStorymode");
		}
		else if(_tag == "Disable")
		{
			csSoundDelegater.PlayEffect("Button00");

			mSelectMap = _info["INFO"];
			string keyMap = "Map0" + _info["INFO"];
			
			string name = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Map, keyMap, "Name");
			string unlockText = LO.UILabelString("Text1288").Replace("[VALUE1]",LO.UILabelString(name));
			// A locked map always reports "1" as its [VALUE2].
			unlockText = unlockText.Replace("[VALUE2]", "1");			
			csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(unlockText, 3f);	
		}
		else if(_tag == "DisableList")
		{
			csSoundDelegater.PlayEffect("Button00");

            int index = int.Parse(_info["INFO"]);
			// Relies on mSelectMap set by an earlier "ButtonAction"; the row index then picks the
			// number, e.g. map "2" and index 2 give "30".
			string keyMap = "Map0" + mSelectMap;
			
			string name = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Map, keyMap, "Name");
			string unlockText = LO.UILabelString("Text1288").Replace("[VALUE1]",LO.UILabelString(name));
			
			if(mSelectMap == "1")
			{      
				unlockText = unlockText.Replace("[VALUE2]", m01PopupOunce[index]);
			}
			else if(mSelectMap == "2")
			{
				unlockText = unlockText.Replace("[VALUE2]", m02PopupOunce[index]);
			}
			else if(mSelectMap == "6")
			{
				unlockText = unlockText.Replace("[VALUE2]", m06PopupOunce[index]);
			}
			else
			{
				unlockText = unlockText.Replace("[VALUE2]", mPopupOunce[index]);
			}
			
			csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(unlockText, 3f);
		}
	}
	
	/// <summary>
	/// Writes six slots, StoryModeRobotKey_0 to _5. A slot gets the robot's key only when its
	/// BattleState is "Y"; a slot with no robot behind it, or one not in battle, gets "N". For
	/// example, two robots with only the first in battle give key, "N", "N", "N", "N", "N".
	/// </summary>
	private void CheckBattleRobot()
	{
		List<GameObject> robotList = csRobotController.GetRobotController().mRobotContainer;
		
		if( robotList.Count > 0 )
		{
			csPlayerSecure.GetInstance().SetString("StoryModeEndRobotRefresh", "Y");
		}
		else
		{
			csPlayerSecure.GetInstance().SetString("StoryModeEndRobotRefresh", "N");
		}
		
		for( int i = 0; i < 6; i++ )
		{
			if( robotList.Count > i )
			{
				csRobotBase tmpRobot = robotList[i].GetComponent<csRobotBase>();
				
				string robotKey = tmpRobot.mRobotKey;
				
				string battleState = csGameInfoController.GetGameInfoController().GetRobotInfo
				(
					robotKey,
					"BattleState"
				);
				
				if( battleState == "Y" )
				{
					csPlayerSecure.GetInstance().SetString("StoryModeRobotKey_" + i.ToString(), robotKey);
				}
				else
				{
					csPlayerSecure.GetInstance().SetString("StoryModeRobotKey_" + i.ToString(), "N");
				}
			}
			else
			{
				csPlayerSecure.GetInstance().SetString("StoryModeRobotKey_" + i.ToString(), "N");
			}
		}
	}

	/// <summary>
	/// The back action closes the inner enter panel first, so the whole popup only closes once that
	/// panel is already hidden.
	/// </summary>
	public override void ButtonActionClose(bool _popup = false)
	{
		if( mStoryEnterPopup.activeSelf )
		{
			csSoundDelegater.PlayEffect("Button00");
			
			EnterPopupClose();
		}
		else
		{
			base.ButtonActionClose(_popup);
		}
	}
	
	private void ShowStoryEnter(string _map)
	{
		// Maps "00" and "07" have no row panel and start straight at story index 1.
		if(_map == "00")
		{
			Time.timeScale = 1f;
			CheckBattleRobot();
			
			csPlayerSecure.GetInstance().SetString("StoryType", "Scene0");
			csPlayerSecure.GetInstance().SetString("StoryIndex", "1");
			SceneManager.LoadScene("SceneStorymode");
		}
		else if(_map == "07")
		{
			Time.timeScale = 1f;
			CheckBattleRobot();
			
			csPlayerSecure.GetInstance().SetString("StoryType", "Scene7");
			csPlayerSecure.GetInstance().SetString("StoryIndex", "1");
			SceneManager.LoadScene("SceneStorymode");
		}
		else
		{
			mStoryEnterPopup.SetActive(true);
			 
			// Map "06" shows nine rows; every other map shows four.
			int rowCount = 4;			
			if(_map == "06")
			{
				rowCount = 9;
			}
			
			for(int i = 0; i < rowCount; i++)
			{
				int listNum = i;
				
				// Rows 4 and up skip one story number: row 4 is labelled and looked up as
				// "<map>-6", not "-5".
				if(i >= 4)
				{
					listNum++;
				}
				
				mEnterListObj[i].SetActive(true);
				
				string openState = string.Empty;
				
				if(_map == "01")
				{
					// e.g. map "02", row 1 reads "StoryScene_02_11"; a "Y" hides that row's lock.
					openState = csPlayerSecure.GetInstance().GetString("StoryScene_" + _map + "_" + m01Ounce[i]);
				}
				else if(_map == "02")
				{
					openState = csPlayerSecure.GetInstance().GetString("StoryScene_" + _map + "_" + m02Ounce[i]);
				}
				else if(_map == "06")
				{
					openState = csPlayerSecure.GetInstance().GetString("StoryScene_" + _map + "_" + m06Ounce[i]);
				}
				else
				{
					openState = csPlayerSecure.GetInstance().GetString("StoryScene_" + _map + "_" + mOunce[i]);
				}
				
				if( openState == "Y" )
				{
					mEnterLockObj[i].SetActive(false);
				}
				
				// Removing the zeros turns "06" into "6", so row 4 of map 06 uses the table key
				// "6-6".
				string key = _map.Replace("0", string.Empty) + "-" + (listNum+1).ToString();
				
				mListName[i].text = LO.UILabelString(csTableManager.GetInstance().GetDataFromTable
                (
                    csTableManager.TableKey_DicType.TableKey_DicType_StoryBgm,
                    key,
                    "StoryName"));
				
				mListBg[i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(csTableManager.GetInstance().GetDataFromTable
                (
                    csTableManager.TableKey_DicType.TableKey_DicType_StoryBgm,
                    key, 
                    "StoryImg"));
				
				if(listNum == 3)
				{
					// Because of the skip, row 3 of map 06 is labelled "#6-4, #6-5" so that it
					// covers both numbers.
					if(_map == "06")
					{
						mListIndex[i].text = "#" + _map.Replace("0", string.Empty) + "-" + (listNum+1).ToString() + ", #6-5";
					}
					else
					{
						mListIndex[i].text = "#" + _map.Replace("0", string.Empty) + "-" + (listNum+1).ToString();
					}
				}
				else
				{
					mListIndex[i].text = "#" + _map.Replace("0", string.Empty) + "-" + (listNum+1).ToString();	
				}
			}
		}
    }
	
	public void EnterPopupClose()
	{
		mStoryEnterPopup.SetActive(false);
		
		// Hides and re-locks every row so the next ShowStoryEnter starts from locked rows; it only
		// clears locks and never sets them again.
		for(int i = 0; i < mEnterListObj.Count; i++)
		{
			mEnterListObj[i].SetActive(false);
			mEnterLockObj[i].SetActive(true);
		}
	}
}
