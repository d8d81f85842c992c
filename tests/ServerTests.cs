/*
 * Drives the game's server calls through csSolrofenHttpManager and checks each reply, plus the
 * server clock kept by csTimerCheckedUtill. Each test queues requests whose callbacks only record
 * what came back. It then runs "wait 0.1" so the replies arrive, and asserts only after that.
 * Signing in supplies the access token that most requests need. The save tests read the server's
 * copy through ServerSave, which also checks that the server and the game agree on the data
 * version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Valvivel.JSON;
using Xunit;

/// <summary>The server services through the game's classes against the stand-in server, and the
/// server clock of csTimerCheckedUtill.</summary>
public class ServerTests : GameTest
{
	/// <summary>
	/// Fetched again on each use instead of cached, so every test talks to whatever instance
	/// GetInstance holds at that moment.
	/// </summary>
	static csSolrofenHttpManager Http { get { return csSolrofenHttpManager.GetInstance(); } }

	[Fact]
	public void SignedInRequestsCarryTheTokenAndSucceed()
	{
		// Signing in stores the token; GetUserInfo below is expected to carry it and to return the
		// same user id the sign-in wrote to PlayerPrefs under "PlayerUID".
		SignIn();
		JSONObject info = null;
		csSolrofenHttpManager.ResponseStatus status = 0;
		// The callback only records; the asserts run after the wait, once the reply has come in.
		Http.GetUserInfo((r, s) => { info = r; status = s; });
		Run("wait 0.1");

		Assert.Equal(csSolrofenHttpManager.ResponseStatus.ResponseStatus_Success, status);
		Assert.Equal(PlayerPrefs.GetString("PlayerUID"), info.GetField("result").GetField("USER_ID").str);
	}

	[Fact]
	public void WithoutAStoredTokenRequestsAreNotSentOrAreRefused()
	{
		// No SignIn here, so no token is stored. The two requests are expected to fail in
		// different ways.
		bool listed = false;
		bool? rewarded = null;
		string status = null;
		// The mail list is never sent without a token, so this callback must not run at all.
		Http.GetMailList((r, s) => listed = true);
		// The login reward is sent and refused: the callback runs with ok false and the reply's
		// status field set to "99".
		Http.LoginReward((r, ok) => { rewarded = ok; status = r.GetField("status").str; });
		Run("wait 0.1");

		Assert.False(listed);
		Assert.False(rewarded);
		Assert.Equal("99", status);
	}

	/// <summary>The server's copy of the save; its version must be the one the game keeps.</summary>
	static string ServerSave(string _key)
	{
		// Reads the whole save back from the server. It waits itself, so callers can assert on the
		// returned value at once.
		JSONObject server = null;
		Http.GetUserDataAll((r, s) => server = r);
		Run("wait 0.1");
		// A mismatch between the server's DATA_VERSION and the game's current version fails every
		// test that reads the save this way.
		Assert.Equal(server.GetField("DATA_VERSION").str, csDataReadWriteManager.GetCurrentUserDataVersion());
		return server.GetField("result").GetField(_key).str;
	}

	[Fact]
	public void TheSaveGoesUpAtSignInAndOnFlushAndANewerServerCopyComesBack()
	{
		// The value is set locally before signing in, so the "1" read back below can only have
		// reached the server through the sign-in upload.
		csPlayerSecure.GetInstance().SetString("TotalResetCount", "1");
		SignIn();
		Assert.Equal("1", ServerSave("TotalResetCount"));

		// Passing FlushState_Default makes this write go up at once: the server copy changes from
		// "1" to "2" with no further sign-in.
		csPlayerSecure.GetInstance().SetString("TotalResetCount", "2", csDataReadWriteManager.FlushState.FlushState_Default);
		Assert.Equal("2", ServerSave("TotalResetCount"));

		// Another device's newer copy is taken at the next sign-in.
		Http.SetUserDataElement((r, s) => { }, new JSONObject("{\"TotalResetCount\":\"7\"}"));
		SignIn();
		Assert.Equal("7", csPlayerSecure.GetInstance().GetString("TotalResetCount"));
		Assert.Equal("7", ServerSave("TotalResetCount"));
	}

	[Fact]
	public void MailSentToTheServerIsListedUntilDeleted()
	{
		SignIn();
		// The mail controller lives in the play scene, so the scene is loaded and given half a
		// second before the controller is looked up.
		Run("scene ScenePlay", "wait 0.5");
		csMailController mail = csMailController.GetMailController();
		// Sending the local mail puts it on the server. GetFromServerMail then reloads the list,
		// so the new mail is the last entry.
		mail.SendLocalMail(new Dictionary<string, string> { { "Type", "Gold" }, { "Key", "Gold" }, { "Count", "500" } }, "Text1462", "Text1461");
		mail.GetFromServerMail();
		Run("wait 0.1");
		int count = mail.GetMailCount();
		Dictionary<string, string> sent = mail.GetServerMailInfo().Last();

		Assert.Equal("500", sent["Count"]);
		Assert.Equal("Text1462", sent["Title"]);
		Assert.Equal("N", sent["Read"]);

		// The deletion is made directly through the HTTP manager. Reloading afterwards must drop
		// the count by exactly one and remove that MailNo from the list.
		Http.DeleteMail((r, s) => { }, sent["MailNo"]);
		mail.GetFromServerMail();
		Run("wait 0.1");
		Assert.Equal(count - 1, mail.GetMailCount());
		Assert.DoesNotContain(mail.GetServerMailInfo(), m => m["MailNo"] == sent["MailNo"]);
	}

	[Fact]
	public void ATimedProductRunsOnTheServer()
	{
		SignIn();
		List<string> got = new List<string>();
		JSONObject list = null;
		// The requests are queued in order and their callbacks fire in the same order, which the
		// ordered list assert below depends on.
		Http.DayItemSet("ShopDevice_1", "24", (st, j, ok) => got.Add("set " + st));
		// Asked about while it runs, the product that was just set answers -3 with a result field.
		// ShopDevice_2, never set, answers 1 like the set call did.
		Http.DayItemGet("ShopDevice_1", (st, j, ok) => got.Add("running " + st + " " + j.HasField("result")));
		Http.DayItemGet("ShopDevice_2", (st, j, ok) => got.Add("other " + st));
		Http.DayItemAllListGet((st, j, ok) => list = j);
		Run("wait 0.1");

		Assert.Equal(new[] { "set 1", "running -3 True", "other 1" }, got);
		Assert.Equal("ShopDevice_1", list.GetField("result")[0].GetField("productKey").str);
	}

	[Fact]
	public void HuntPointsEarnATierOnce()
	{
		SignIn();
		string key = PlayerPrefs.GetString("HuntEventKey");
		List<string> got = new List<string>();
		JSONObject state = null;
		// 150 points clear the 100 tier but not the 300 tier.
		Http.ServerSetHuntCount((j, ok) => got.Add("points"), "150", key);
		// Each callback adds to the list unconditionally. So the refused repeat of tier 100 and
		// the unreached tier 300 must not call back at all, leaving only two entries.
		Http.ServerGetHuntReward((j, ok) => got.Add("tier 100"), "100", key);
		Http.ServerGetHuntReward((j, ok) => got.Add("tier 100 again"), "100", key);
		Http.ServerGetHuntReward((j, ok) => got.Add("tier 300"), "300", key);
		// The event state reports the point sum and one "true"/"false" string per tier index:
		// index 0 is taken and index 1 is not.
		Http.ServerGetEventState((j, ok) => state = j.GetField("result"));
		Run("wait 0.1");

		Assert.Equal(new[] { "points", "tier 100" }, got);
		Assert.Equal("150", state.GetField("USER_SUM_DATA").str);
		Assert.Equal("true", state.GetField("0").str);
		Assert.Equal("false", state.GetField("1").str);
	}

	[Fact]
	public void ANicknameBelongsToOnePlayer()
	{
		SignIn();
		List<bool> got = new List<bool>();
		Http.NickNameCreate((j, ok) => got.Add(ok), "Robo");
		// Signs in as another device and swaps in that token, so the second NickNameCreate comes
		// from a different player. It is refused because "Robo" is already taken.
		Http.CheckPlayerLogin((j, s) => Http.SetPlayerAccessToken(j.GetField("result").GetField("ACCESSTOKEN").str), "guest", "another-device");
		Run("wait 0.1");
		Http.NickNameCreate((j, ok) => got.Add(ok), "Robo");
		Run("wait 0.1");

		Assert.Equal(new[] { true, false }, got);
	}

	[Fact]
	public void ACouponUserIsIssuedButAnUnknownCouponIsRefused()
	{
		List<string> got = new List<string>();
		// No sign-in is needed. Issuing stores the new coupon user id in csPlayerSecure under
		// "CouponUserId", which the check below reads back.
		Http.CouponUserIssue_DAY7("com.example.game", (j, ok) => got.Add("user " + ok));
		Run("wait 0.1");
		string user = csPlayerSecure.GetInstance().GetString("CouponUserId");
		Http.CheckCouponDAY7(user, "com.example.game", "FREE7DAY", (j, ok) => got.Add("coupon " + ok));
		Run("wait 0.1");

		// The issued id must be exactly 32 lowercase hex digits. The unknown "FREE7DAY" coupon is
		// then refused for that user.
		Assert.Matches("^[0-9a-f]{32}$", user);
		Assert.Equal(new[] { "user True", "coupon False" }, got);
	}

	[Fact]
	public void TheChecksPassAndTheServerGivesItsDate()
	{
		List<string> got = new List<string>();
		Http.CheckVersionState((j, s) => got.Add("state " + s));
		Http.ServerVersionCheck((j, ok) => got.Add("version " + ok));
		Http.ServerStateCheck((j, ok) => got.Add("server " + ok));
		// The server's DATE field is compared with the local date, so this assert can fail if the
		// test runs across midnight.
		Http.GetServerDate((j, ok) => got.Add("date " + j.GetField("DATE").str));
		Run("wait 0.1");

		Assert.Equal(new[] { "state ResponseStatus_Success", "version True", "server True", "date " + DateTime.Now.ToString("yyyy-MM-dd") }, got);
	}

	[Fact]
	public void ThePlaySceneTakesTheDayFromTheServer()
	{
		// Only loading the play scene is needed: the scene itself fetches the server date and
		// stores it in PlayerPrefs under "CURRENT_DAY_STRING".
		Run("scene ScenePlay", "wait 0.1");

		Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), PlayerPrefs.GetString("CURRENT_DAY_STRING"));
	}

	[Fact]
	public void ServerClockStartsAtTheServersSecondsAndCountsWholeSeconds()
	{
		csTimerCheckedUtill timer = csTimerCheckedUtill.GetTimerUtill();
		// The first wait lets the timer take the server's seconds, so the start value must fall
		// within the five seconds before now.
		Run("wait 0.1");
		int start = timer.GetTime();
		Run("wait 2.5");

		long now = DateTimeOffset.Now.ToUnixTimeSeconds();
		Assert.InRange(start, now - 5, now);
		// 2.5 seconds later the clock reads exactly start + 2, because it only counts whole
		// seconds; the half second is dropped. It also mirrors each value into PlayerPrefs as
		// "Time_" plus the seconds.
		Assert.Equal(start + 2, timer.GetTime());
		Assert.Equal("Time_" + (start + 2), PlayerPrefs.GetString("ServerTime"));
	}
}
