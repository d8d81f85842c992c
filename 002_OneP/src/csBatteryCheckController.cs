/*
 * Every ten seconds reads the battery capacity file and, when the value is below 4, quits the
 * application once the data manager's WaitForQuit calls back.
 */
using UnityEngine;
using System.IO;
using System;

public class csBatteryCheckController : MonoBehaviour {
	// Use this for initialization
	void Start () {
		if(!IsInvoking("InvokeBatteryCheck"))
		{
			InvokeRepeating("InvokeBatteryCheck",0f,10f);
		}
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void InvokeBatteryCheck()
	{
		try
		{
			string _batteryValue=File.ReadAllText("/sys/class/power_supply/battery/capacity"); 
			// Read or parse failures are swallowed, and the next tick retries.
			if(int.Parse(_batteryValue)<4)
			{		
				ReadyForExit();
			}
		}
		catch(Exception)
		{
		}
	}


	public void ReadyForExit()
	{
		csDataReadWriteManager.GetInstance().WaitForQuit(()=>
		                              {
			
			ExitGame(); 
		});
	}
	
	public void ExitGame()
	{
		Application.Quit(); 
	}
}
