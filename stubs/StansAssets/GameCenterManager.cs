// Stand-in for Stan's Assets' iOS Game Center sign-in and native popup: not a real provider; Init signs
// in a fixed local test player at once, and popups show nothing.
using System;
using SA.Common.Models;

public static class GameCenterManager
{
	public static event Action<Result> OnAuthFinished;

	public static GameCenterPlayer Player;

	public static void Init()
	{
		Player = new GameCenterPlayer { Id = "local-test-user", Alias = "LocalTester" };
		if (OnAuthFinished != null)
			OnAuthFinished(new Result(true));
	}
}

public class GameCenterPlayer
{
	public string Id;
	public string Alias;
}

public static class IOSNativePopUpManager
{
	public static void showMessage(string title, string message)
	{
	}
}
