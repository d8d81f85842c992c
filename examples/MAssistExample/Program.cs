// MAssist example: builds a log entry with an attached object, draws its row on the engine stand-in's
// GUI, clicks the row's window button, changes one field in the inspector and prints what was drawn.
using System;
using System.IO;
using MAssist;
using UnityEngine;

class Player
{
	public string playerName = "Kim";
	public int hp = 100;
}

class LogRowHost : MonoBehaviour
{
	public MLogDataScrollViewItem row;

	void OnGUI()
	{
		row.OnGUI(false, true);
	}
}

static class Program
{
	static void Frame(string title = null)
	{
		PlayerLoop.Frame();
		if (title == null) return;
		Console.WriteLine("-- " + title);
		foreach (GUI.Control c in GUI.Drawn) Console.WriteLine("   " + c);
	}

	static void Main()
	{
		PlayerLoop.Reset(Path.Combine(Path.GetTempPath(), "massist-example"));
		Player player = new Player();
		MLogData log = new MLogData();
		log.level = MLogLevel.INFO;
		log.category = "Game";
		log.message = "player spawned";
		log.dateStr = "12:00";
		log.instance = player;
		log.stackDataList.Add(new MLogStackData { shortMethodName = "Spawn" });
		new GameObject("log").AddComponent<LogRowHost>().row = new MLogDataScrollViewItem(log);

		Frame("log row");
		GUI.QueueClick(MAssistSkinManager.windowOnTex.name);
		Frame();
		Frame("window button clicked: the inspector window");
		GUI.QueueClick("hp");
		Frame();
		Frame("member hp clicked: its editor");
		GUI.QueueText("250");
		GUI.QueueClick("Change");
		Frame();
		Frame("typed 250 and clicked Change: the member list again");
		Console.WriteLine("player.hp = " + player.hp);
	}
}
