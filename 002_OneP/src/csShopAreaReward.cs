/*
 * Shows the area reward stamp board. When enabled, it grants a one-time reward for each opened map
 * that has not yet been rewarded, marks that map in csPlayerSecure, and shows the stamps of maps
 * rewarded earlier straight away. After 1.5 seconds of unscaled time, NextStamp reveals the new
 * stamps and the OK button starts to work. Closing destroys the board and may show one map-open
 * message.
 */
using UnityEngine;
using System.Collections.Generic;

public class csShopAreaReward : MonoBehaviour
{
	/// <summary>
	/// Indexed by map number 1 to 6, so the list needs at least seven entries.
	/// </summary>
	public List<GameObject>	mStampList = new List<GameObject>();
	/// <summary>
	/// Maps rewarded during this enable; their stamps appear only after the delay.
	/// </summary>
	private List<int> mNextStampIndex = new List<int>();
	
	private bool mUpdateState;
	private float mUpdateValue;
	private bool mSuccess;
	
	private void Awake()
	{
		// Marks a popup as open on the game controller; ButtonActionOk clears the flag.
		csPlayGameController.GetPlayGameController().mIsPopup = true;
	}
	
	private void OnEnable()
	{
		//리워드창 체크
		csPlayerSecure.GetInstance().SetString("AreaRewardState", "N", csDataReadWriteManager.FlushState.FlushState_Default);
	
		// Only maps whose open state is Y are looked at; a map whose reward flag is already Y just
		// gets its stamp shown.
		for (int i = 1; i <= 6; i++)
		{
			string strState = csPlayerSecure.GetInstance().GetString("MapOpenState_0" + i.ToString());

			if (strState == "Y")
			{
				string strReward = csPlayerSecure.GetInstance().GetString("AreaReward_Map0" + i.ToString());

				if (strReward != "Y")
				{
					// The reward flag is set before the mail goes out, so a map is rewarded once
					// for as long as that flag stays stored.
					csPlayerSecure.GetInstance().SetString("AreaReward_Map0" + i.ToString(), "Y", csDataReadWriteManager.FlushState.FlushState_Default);

					AreaRewardItemSend(i.ToString());

					mNextStampIndex.Add(i);
				}

				else if (strReward == "Y")
				{
					mStampList[i].SetActive(true);
				}
			}
		}

		mUpdateState = true;
	}
	
	private void Update()
	{
		if (mUpdateState == true)
		{
			// Unscaled time keeps the delay running even when Time.timeScale is zero.
			mUpdateValue = mUpdateValue + Time.unscaledDeltaTime;
			
			if (mUpdateValue >= 1.5f)
			{
				mUpdateValue = 0.0f;
				mUpdateState = false;
				
				NextStamp();
			}
		}

		// Escape takes the OK path, so it also does nothing before the stamps appear.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			ButtonActionOk();
		}
	}
	
	private void NextStamp()
	{
		for (int i = 0; i < mNextStampIndex.Count; i++)
		{
			mStampList[mNextStampIndex[i]].SetActive(true);
		}
		
		mSuccess = true;
	}

	public void ButtonActionOk()
	{
		// Ignored until NextStamp has run.
		if (mSuccess)
		{
			csSoundDelegater.PlayEffect("Button00");

			csPlayGameController.GetPlayGameController().mIsPopup = false;

			// Destroy takes effect at the end of the frame, so the message code below still runs.
			Destroy(gameObject);

			string strMapOpenKey = csPlayerSecure.GetInstance().GetString("MapOpenMsgState");

			// MapOpenMsgState Y and W choose different message labels with the map name put in
			// [VALUE]; both reset the state to N so the message shows once.
			if (strMapOpenKey == "Y")
			{
				string strMapName = LO.UILabelString(csPlayerSecure.GetInstance().GetString("MapOpenNameKey"));

				csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1076").Replace("[VALUE]", strMapName), 3.0f);
				
				csPlayerSecure.GetInstance().SetString("MapOpenMsgState", "N", csDataReadWriteManager.FlushState.FlushState_Default);
			}

			else if (strMapOpenKey == "W")
			{
				string strMapName = LO.UILabelString(csPlayerSecure.GetInstance().GetString("MapOpenNameKey"));
				
				csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1289").Replace("[VALUE]", strMapName), 3.0f);
				
				csPlayerSecure.GetInstance().SetString("MapOpenMsgState", "N", csDataReadWriteManager.FlushState.FlushState_Default);
			}
		}
	}

	void AreaRewardItemSend(string _index)
	{
		// Indices 1 to 5 put one item plus Soline into a single mail; index 6 mails its two boxes
		// separately and then sends a Soline-only mail.
		Dictionary<string, Dictionary<string, string>> iteminfo = new Dictionary<string, Dictionary<string, string>>();
		Dictionary<string, string> info = new Dictionary<string, string>();

		string strSolineCount = string.Empty;

		//에너지,골드,상자,솔린
		if (_index == "1")
		{
			info.Add("Type", "Energy");
			info.Add("Type2", "Energy");
			info.Add("Bonus", "N");
			info.Add("Key", "Energy");
			info.Add("Count", "200");
			info.Add("Grade", "A");
			
			iteminfo.Add("Energy", info);
			
			strSolineCount = "50";
		}

		else if (_index == "2")
		{
			info.Add("Type", "Gold");
			info.Add("Type2", "Gold");
			info.Add("Bonus", "N");
			info.Add("Key", "Gold");
			info.Add("Count", "100000");
			info.Add("Grade", "A");
			
			iteminfo.Add("Gold", info);
			
			strSolineCount = "70";
		}
		
		else if (_index == "3")
		{
			info.Add("Type", "Box");
			info.Add("Bonus", "N");
			info.Add("Key", "Box3");
			info.Add("Count", "3");
			info.Add("Grade", "A");
			// For boxes, Type2 repeats the number in the box Key.
			info.Add("Type2", "3");

			iteminfo.Add("Box", info);

			strSolineCount = "50";
		}
		
		else if (_index == "4")
		{
			info.Add("Type", "Box");
			info.Add("Bonus", "N");
			info.Add("Key", "Box5");
			info.Add("Count", "2");
			info.Add("Grade", "A");
			info.Add("Type2", "5");
			
			iteminfo.Add("Box", info);
			
			strSolineCount = "50";
		}
		
		else if (_index == "5")
		{
			info.Add("Type", "Box");
			info.Add("Bonus", "N");
			info.Add("Key", "Box4");
			info.Add("Count", "2");
			info.Add("Grade", "A");
			info.Add("Type2", "4");
			
			iteminfo.Add("Box", info);
			
			strSolineCount = "50";
		}

		else if (_index == "6")
		{
			info.Add("Type", "Box");
			info.Add("Bonus", "N");
			info.Add("Key", "Box5");
			info.Add("Count", "3");
			info.Add("Grade", "A");
			info.Add("Type2", "5");
			
			csMailController.GetMailController().SendLocalMail(info, LO.UILabelString("Text1346"), LO.UILabelString("Text1347"));

			info = new Dictionary<string, string>();
			info.Add("Type", "Box");
			info.Add("Bonus", "N");
			info.Add("Key", "Box4");
			info.Add("Count", "3");
			info.Add("Grade", "A");
			info.Add("Type2", "4");
			
			csMailController.GetMailController().SendLocalMail(info, LO.UILabelString("Text1346"), LO.UILabelString("Text1347"));

			strSolineCount = "50";
		}

		// The Soline entry is added for every index, with the count chosen by the branch above.
		info = new Dictionary<string, string>();
		info.Add("Type", "Soline");
		info.Add("Type2", "Soline");
		info.Add("Bonus", "N");
		info.Add("Key", "Soline");
		info.Add("Count", strSolineCount);
		info.Add("Grade", "A");
		
		iteminfo.Add("Soline", info);
		
		csMailController.GetMailController().SendLocalMail(iteminfo, LO.UILabelString("Text1346"), LO.UILabelString("Text1347"));
	}
}
