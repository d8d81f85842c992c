using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test boots the start on a fresh data folder, as a first run of the game.</summary>
public abstract class GameTest : IDisposable
{
	protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "onep-test-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		UnityEngine.Random.InitState(1);
		Start.Boot(DataPath);
	}

	protected static string Run(params string[] commands)
	{
		string output = "";
		foreach (string c in commands) output += Start.Execute(c);
		return output;
	}

	/// <summary>Signs in as a guest on the intro, as a player does; the daily data then open the loading scene.</summary>
	protected static void SignIn()
	{
		Run("scene SceneIntro", "wait 0.1", "press csLoginController.ButtonActoinLoginGuest", "wait 1");
	}

	/// <summary>For this test only: the store takes payment and the billing server verifies it.</summary>
	protected static void StorePays(bool _verifies = true)
	{
		AndroidInAppPurchaseManager.TestPays = true;
		GameServer.StandInServer.TestVerifies = _verifies;
	}

	/// <summary>A device the operator mails, for hours on the server's clock, taken from the open mailbox.</summary>
	protected static void MailDevice(string _key, string _hours = "720")
	{
		csMailController.GetMailController().SendLocalMail(new System.Collections.Generic.Dictionary<string, string>() { { "Type", "Machine" },
			{ "Bonus", "N" }, { "Key", _key }, { "Count", "1" }, { "Grade", "A" }, { "Type2", _hours } }, "Text1331", "Text1496");
		Run("press csPlayGameController.ButtonActionMenu", "press csMenuPopup.ButtonActionMail", "wait 1", "press csMailPopupController.ButtonActionAllRead", "wait 1");
	}

	public void Dispose()
	{
		AndroidInAppPurchaseManager.TestPays = false;
		GameServer.StandInServer.TestVerifies = false;
		Start.Stop();
		try { Directory.Delete(DataPath, true); } catch (IOException) { }
	}
}
