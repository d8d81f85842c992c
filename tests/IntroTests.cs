/*
 * Drives the first scenes through Start.Execute commands: scene loads, waits, presses of named
 * buttons and animation events. Each test then reads PlayerPrefs, the secure save, the scene name
 * and the logged lines. Sign-in goes to the local game server, whose state file can be written
 * before a reboot to force an outdated-app or maintenance answer. Together the tests follow the
 * path logo, intro, sign-in, loading, then prologue or play scene.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The first scenes from the start: logo, intro and sign-in, loading.
/// The intro's loading of the tables is in TableTests.</summary>
public class IntroTests : GameTest
{
	/// <summary>
	/// Loads the intro and waits a tenth of a second so its controller exists before Start.Find
	/// looks it up by type name.
	/// </summary>
	static csLoginController EnterIntro()
	{
		Run("scene SceneIntro", "wait 0.1");
		return (csLoginController)Start.Find("csLoginController");
	}

	[Fact]
	public void LogoSetsTheScreenAndStartsTheAdsAndAccounts()
	{
		// These start values are the opposite of the expected ones, so the asserts show that the
		// logo scene set them during the wait.
		Application.targetFrameRate = -1;
		Screen.sleepTimeout = 0;
		Run("wait 0.1");

		Assert.Equal(60, Application.targetFrameRate);
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		Assert.Equal(ScreenOrientation.AutoRotation, Screen.orientation);
		Assert.False(Screen.autorotateToPortrait);
		Assert.NotNull(Start.Find("csMovieAdController"));
	}

	[Fact]
	public void OnlyTheLogoEventLeavesForTheIntro()
	{
		// An AnimEnd event on the logo is ignored; only the Logo event changes the scene.
		Run("press csLanguageController.Listener AnimEnd");
		Assert.Equal("SceneLogo", PlayerLoop.SceneName);

		Run("press csLanguageController.Listener Logo");
		Assert.Equal("SceneIntro", PlayerLoop.SceneName);
		// The offerwall and analytics manager the logo started lives on.
		Assert.NotNull(Start.Find("csSolrofenOfferwallManager"));
	}

	[Fact]
	public void AnUnlistedLanguagePicksTheKoreanTable()
	{
		// Unknown is not a listed language, so the Korean table is chosen and the loading tip uses
		// its prefix. The finally block puts English back for the other tests.
		Application.systemLanguage = SystemLanguage.Unknown;
		LO.SetStaticInfo(null);
		try
		{
			Run("scene SceneLoading", "wait 0.1");

			Assert.Equal("ko", csLanguageController.GetLanguageString());
			Assert.Contains("LoadingController/loadingText: \"팁: ", Run("show"));
		}
		finally
		{
			Application.systemLanguage = SystemLanguage.English;
			LO.SetStaticInfo(null);
		}
	}

	[Fact]
	public void StoredLoginTakesTheSoundSettingsFromTheSave()
	{
		// A stored guest login plus a BGM state of N: the intro must mute BGM and raise effects,
		// the reverse of the volumes set here.
		csSolrofenAccountManager.GetInstance().SetUserLoginInfo("guest", "device-1");
		csPlayerSecure.GetInstance().SetString("BgmState", "N");
		AudioController.SetCategoryVolume("BGM", 1);
		AudioController.SetCategoryVolume("EFFECT", 0);
		csSoundDelegater.StopBGM("Intro&End");
		csLoginController login = EnterIntro();

		Assert.Equal(0f, AudioController.GetCategoryVolume("BGM"));
		Assert.Equal(1f, AudioController.GetCategoryVolume("EFFECT"));
		Assert.True(AudioController.IsPlaying("Intro&End"));
		// Only the second of the four intro text images is on.
		Assert.Equal(new[] { false, true, false, false }, login.mIntroTextImage.Select(g => g.activeSelf));
	}

	[Fact]
	public void SkipPlaysTheSkipAndShowsTheTouchArea()
	{
		csLoginController login = EnterIntro();
		Run("press csLoginController.ButtonActionSkip");

		Assert.Equal(new[] { "Skip" }, login.mIntroAnim.triggers);
		Assert.True(login.mTouchObj.activeSelf);
	}

	[Fact]
	public void OfflineTheTouchAreaNeverShows()
	{
		// With no network, neither AnimEnd nor Skip shows the touch area or fires an animation
		// trigger; the finally block restores a LAN connection.
		Application.internetReachability = NetworkReachability.NotReachable;
		try
		{
			csLoginController login = EnterIntro();
			Run("press csLoginController.Listener AnimEnd", "press csLoginController.ButtonActionSkip");

			Assert.False(login.mTouchObj.activeSelf);
			Assert.Empty(login.mIntroAnim.triggers);
		}
		finally
		{
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}
	}

	[Fact]
	public void StartWithoutAStoredLoginShowsTheProviders()
	{
		csLoginController login = EnterIntro();
		// With no stored login, Start shows the provider buttons and takes no token.
		Run("press csLoginController.ButtonActionStart", "wait 1");

		Assert.True(login.mAndroidObj.activeSelf);
		Assert.Equal("", PlayerPrefs.GetString("PlayerAccessToken"));
		Assert.Equal("SceneIntro", PlayerLoop.SceneName);
	}

	[Fact]
	public void StartWithAStoredLoginSignsInAgainWithoutTheDaysReward()
	{
		EnterIntro();
		// The first sign-in stores a token and login info; deleting only the token makes Start
		// sign in again. It gets the same token back, and LoginRewardState is N on this second
		// sign-in.
		Run("press csLoginController.ButtonActoinLoginGuest", "wait 1");
		string token = PlayerPrefs.GetString("PlayerAccessToken");
		PlayerPrefs.DeleteKey("PlayerAccessToken");

		EnterIntro();
		Run("press csLoginController.ButtonActionStart", "wait 1");

		Assert.Equal(token, PlayerPrefs.GetString("PlayerAccessToken"));
		Assert.Equal("N", PlayerPrefs.GetString("LoginRewardState"));
		Assert.Equal("SceneLoading", PlayerLoop.SceneName);
	}

	[Fact]
	public void ProviderSignInKeepsTheProviderLogin()
	{
		EnterIntro();
		// The provider sign-in records its type as google and uses the device UID as the login
		// UID.
		Run("press csLoginController.ButtonActionGooglePlus", "wait 1");

		Assert.Equal("google", PlayerPrefs.GetString("LoginType"));
		Assert.Equal(PlayerPrefs.GetString("DeviceUID"), PlayerPrefs.GetString("LoginUID"));
		Assert.NotEqual("", PlayerPrefs.GetString("PlayerAccessToken"));
		Assert.Equal("SceneLoading", PlayerLoop.SceneName);
	}

	[Fact]
	public void RefusedLoginKeepsNoSessionAndStaysOnTheIntro()
	{
		csLoginController login = EnterIntro();
		// Empty login values make the server refuse: the failure is logged, no token or login type
		// is kept and the loading overlay stays hidden.
		login.LoginDoneListener("guest", "", "");
		Run("wait 1");

		Assert.Contains("AccToken Error ResponseStatus_Fail", PlayerLoop.Log);
		Assert.Equal("", PlayerPrefs.GetString("PlayerAccessToken"));
		Assert.Equal("", PlayerPrefs.GetString("LoginType"));
		Assert.False(login.mLoadingObj.activeSelf);
		Assert.Equal("SceneIntro", PlayerLoop.SceneName);
	}

	[Fact]
	public void GuestSignInThenTheDailyDataEnterTheLoading()
	{
		EnterIntro();
		Run("press csLoginController.ButtonActoinLoginGuest", "wait 1");

		DateTime now = DateTime.Now;
		Assert.Matches("^[0-9a-f]{32}$", PlayerPrefs.GetString("PlayerAccessToken"));
		Assert.Equal("1001", PlayerPrefs.GetString("PlayerUID"));
		Assert.Equal("", PlayerPrefs.GetString("PlayerNickName"));	// a new account has no nickname until the prologue sets one
		Assert.Equal("guest", PlayerPrefs.GetString("LoginType"));
		Assert.Equal(now.ToString("yyyy-MM-dd"), PlayerPrefs.GetString("ServerDate"));
		Assert.NotEqual("", PlayerPrefs.GetString("DailyDungeonType"));
		Assert.Equal("1", PlayerPrefs.GetString("ExEventKey"));
		Assert.Equal("HUNT_" + now.ToString("yyyyMM"), PlayerPrefs.GetString("HuntEventKey"));
		Assert.Equal("500", PlayerPrefs.GetString("HuntEventPoint_2"));
		Assert.Equal("Y", PlayerPrefs.GetString("LoginRewardState"));
		// The day timer runs to the next half hour of the server's clock (and has counted down since).
		int halfHour = ((now.Minute < 30 ? 30 : 60) - now.Minute) * 60;
		// Example: at 10:12 the day state is true and about (30 − 12) × 60 = 1080 s remain; at
		// 10:45 it is false and (60 − 45) × 60 = 900 s remain. The 2 s slack covers the time since
		// sign-in.
		Assert.Equal(now.Minute < 30, csTimerCheckedUtill.GetTimerUtill().GetDayState());
		Assert.InRange(csTimerCheckedUtill.GetTimerUtill().GetDayRemainingTime(), halfHour - 2, halfHour);
		Assert.Equal("SceneLoading", PlayerLoop.SceneName);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	/// <summary>Restarts on a server state file holding the given setting, then signs in as a guest on the intro.</summary>
	csLoginController SignInWithServerState(string _setting)
	{
		Directory.CreateDirectory(Path.Combine(DataPath, "server"));
		// The state file holds the given field, an empty user table and counters, and the reboot
		// below makes the guest sign-in run against it.
		File.WriteAllText(Path.Combine(DataPath, "server", "gameserver.json"), "{" + _setting + ",\"nextUserId\":1000,\"nextMailNo\":0,\"users\":{}}");
		Start.Boot(DataPath);
		csLoginController login = EnterIntro();
		Run("press csLoginController.ButtonActoinLoginGuest", "wait 1");
		return login;
	}

	[Fact]
	public void OutdatedAppShowsTheNoticeAndExitOpensTheStore()
	{
		// An android field of "2" makes the sign-in answer that the app is outdated. The notice
		// replaces the loading, and Exit opens the store page and requests a quit.
		csLoginController login = SignInWithServerState("\"android\":\"2\"");

		Assert.Equal("SceneIntro", PlayerLoop.SceneName);
		Assert.True(login.mNoticePopup.activeSelf);
		Assert.False(login.mLoadingObj.activeSelf);
		Assert.Equal("Please update the game.", login.mBodyText.text);

		Run("press csLoginController.ButtonActionExit");
		Assert.Contains("MoveOtherProcess https://play.google.com/store/apps/details?id=com.solrofen.irobo", PlayerLoop.Log);
		Assert.True(PlayerLoop.QuitRequested);
	}

	[Fact]
	public void ServerUnderMaintenanceShowsTheNotice()
	{
		// A server field of "0" gives the maintenance notice instead.
		csLoginController login = SignInWithServerState("\"server\":\"0\"");

		Assert.Equal("SceneIntro", PlayerLoop.SceneName);
		Assert.Equal("The server is under maintenance.", login.mBodyText.text);
	}

	[Fact]
	public void TestButtonsSwitchTheTutorial()
	{
		EnterIntro();
		Run("press csLoginController.ButtonActionTestTutorialN");
		Assert.Equal("N", PlayerPrefs.GetString("TutorialState"));

		Run("press csLoginController.ButtonActionTestTutorialY");
		Assert.Equal("Y", PlayerPrefs.GetString("TutorialState"));
	}

	[Fact]
	public void FirstRunShowsATipThenThePrologue()
	{
		// After 2.9 s a first run is still loading and shows an English tip. Another 0.2 s moves
		// it, with no prologue seen, to the story scene at Scene0 index 1.
		Run("scene SceneLoading", "wait 2.9");
		Assert.Equal("SceneLoading", PlayerLoop.SceneName);
		Assert.Contains("LoadingController/loadingText: \"Tip: ", Run("show"));

		Run("wait 0.2");
		Assert.Equal("SceneStorymode", PlayerLoop.SceneName);
		Assert.Equal("Scene0", PlayerPrefs.GetString("StoryType"));
		Assert.Equal("1", PlayerPrefs.GetString("StoryIndex"));
	}

	[Fact]
	public void AfterThePrologueTheLoadingOpensThePlayScene()
	{
		// With the prologue marked seen, the same loading goes to the play scene and leaves no
		// story type.
		csPlayerSecure.GetInstance().SetString("PrologueState", "Y");
		Run("scene SceneLoading", "wait 3.1");

		Assert.Equal("ScenePlay", PlayerLoop.SceneName);
		Assert.Equal("", PlayerPrefs.GetString("StoryType"));
	}
}
