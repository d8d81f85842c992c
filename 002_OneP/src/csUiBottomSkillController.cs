using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The skill bar: slot 0 to 3 are the tap skills of device parts 1_4, 2_4, 3_4 and 6_4.
/// </summary>
public class csUiBottomSkillController : MonoBehaviour
{
	public List<csUiBottomSkillSlot> mListCom = new List<csUiBottomSkillSlot>();

	void Start()
	{
		string[] tKeys = { "Device_1_4", "Device_2_4", "Device_3_4", "Device_6_4" };
		for (int i = 0; i < tKeys.Length; i++)
		{
			mListCom[i].mSkillKey = tKeys[i];
		}
	}
}
