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

	public void Dispose()
	{
		Start.Stop();
		try { Directory.Delete(DataPath, true); } catch (IOException) { }
	}
}
