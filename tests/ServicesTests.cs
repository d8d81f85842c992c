/*
 * Checks the service wrappers around the game: rewarded video ads, store purchases with receipt
 * checks, the offerwall, Twitter sign-in, background music, and the scripts of the test scene.
 * Most tests drive buttons through Run and then read the log and exception list collected by
 * PlayerLoop. Several of them require that no exception was logged along the way. Purchase tests
 * set the store's answer with StorePays before buying, and they share BuyGemPack to reach the same
 * shop button.
 */
using System.Collections.Generic;
using SA.Common.Pattern;
using UnityEngine;
using Xunit;

/// <summary>Ads, purchases, offerwall, Twitter, sound and the test-scene scripts.</summary>
public class ServicesTests : GameTest
{
	/// <summary>
	/// A listener that only records the tag of each call, in order, so a test can see whether and
	/// how often an ad reported back.
	/// </summary>
	class AdListener : csEventListener
	{
		public readonly List<string> tags = new List<string>();
		public override void Listener(string _tag, Dictionary<string, string> _info = null) { tags.Add(_tag); }
	}

	[Fact]
	public void FinishedRewardedVideoCallsTheListener()
	{
		csMovieAdController ads = csMovieAdController.GetInstance();
		Run("wait 0.1");
		AdListener listener = new GameObject("Listener").AddComponent<AdListener>();

		Assert.True(ads.IsReady());
		// Nothing runs between this call and the assert, so the finished-video tag must reach the
		// listener before ShowAD returns.
		ads.ShowAD("UnityAdsEnd", listener);

		Assert.Equal(new[] { "UnityAdsEnd" }, listener.tags);
	}

	/// <summary>
	/// Reads the Soline (gem) balance fresh on each use. Tests start from 20.
	/// </summary>
	static int Gem { get { return csCashItemInfoManager.GetInstance().GetItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GEM); } }

	/// <summary>Buys the 60-Soline pack (first-purchase bonus) with the Soline tab's buy button.</summary>
	static void BuyGemPack()
	{
		// Tab 1 is the Soline tab. The wait after the buy press gives the store and its
		// verification time to answer.
		Run("scene ScenePlay", "wait 1", "press csPlayGameController.ButtonActionShop 1", "press csShopSoline.ButtonActionBuy quaretra_inapp_3000_bonus", "wait 0.5");
	}

	[Fact]
	public void PaidAndVerifiedGemPackIsGrantedOnce()
	{
		StorePays();
		BuyGemPack();

		// The player starts with 20 Soline and the pack adds 60, giving 80. Its bonus flag is set
		// to "Y" and the bonus marker at index 4 is hidden, so the bonus is not offered again.
		Assert.Equal(20 + 60, Gem);
		Assert.Equal("Y", PlayerPrefs.GetString("Soline_Bonus_State_4"));
		Assert.False(((csShopSoline)Start.Find("csShopSoline")).mBonusObj[4].activeSelf);
		Assert.Contains("CheckPurchaseAdBrix ANDROID:quaretra_inapp_3000_bonus", PlayerLoop.Log);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void RefusedVerificationConsumesAndGrantsNothing()
	{
		// The store is set to refuse verification. The extra iOS verify press below must not grant
		// the pack either.
		StorePays(false);
		BuyGemPack();
		Run("press csBecomeInappVerifyDelegater.VerifyBecomeIOS receipt quaretra_inapp_3000_bonus", "wait 0.5");

		// The log must show the refusal with 20001 and never reach the "_itemKey:" line that a
		// grant would write. The balance stays at 20 and the bonus flag stays empty.
		Assert.Contains(PlayerLoop.Log, l => l.StartsWith("resultAND:") && l.Contains("20001"));
		Assert.DoesNotContain(PlayerLoop.Log, l => l.StartsWith("_itemKey:"));
		Assert.Equal(20, Gem);
		Assert.Equal("", PlayerPrefs.GetString("Soline_Bonus_State_4"));
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void OfferwallStartsAndStoresTheCpiState()
	{
		csSolrofenOfferwallManager offerwall = csSolrofenOfferwallManager.GetInstance();
		offerwall.CheckCPIState("com.example.game", "1");
		offerwall.CheckPurchaseAdBrix("quaretra_inapp_3000");
		// 3.5 seconds give the CPI check time to finish. It is expected to store "N" as the show
		// state, and the purchase report is expected to appear in the log.
		Run("wait 3.5");

		Assert.Equal("N", csPlayerSecure.GetInstance().GetString("CURRENT_CPI_SHOW_STATE"));
		Assert.Contains("CheckPurchaseAdBrix ANDROID:quaretra_inapp_3000", PlayerLoop.Log);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void TwitterConnectSignsInThenOut()
	{
		// The connect button toggles: the first press signs in and loads the user info, and the
		// second press below signs out and clears both.
		Run("scene SceneTest", "wait 0.1", "press csTestSocial.ButtonActionTwitterConnect");
		Assert.True(Singleton<AndroidTwitterManager>.Instance.IsAuthed);
		Assert.True(csSolrofenSocialManager.GetInstance().IsUserInfoLoaded);

		Run("press csTestSocial.ButtonActionTwitterConnect");
		Assert.False(Singleton<AndroidTwitterManager>.Instance.IsAuthed);
		Assert.False(csSolrofenSocialManager.GetInstance().IsUserInfoLoaded);
	}

	[Fact]
	public void NewBgmReplacesThePlayingOneAndStops()
	{
		csSoundDelegater.PlayBGM("Intro&End");
		// Starting a second track must stop the first, so only one background track plays at a
		// time.
		csSoundDelegater.PlayBGM("Main");
		Assert.False(AudioController.IsPlaying("Intro&End"));
		Assert.True(AudioController.IsPlaying("Main"));

		// Stopping the current track also clears mCurrentBGM to an empty string.
		csSoundDelegater.StopBGM("Main");
		Assert.False(AudioController.IsPlaying("Main"));
		Assert.Equal(string.Empty, csSoundDelegater.mCurrentBGM);
	}

	[Fact]
	public void TestAdmobSignsInToGameCenterAndShowsAnAd()
	{
		// One press of the show button signs in to the game-center player the test setup provides
		// and has an ad ready.
		Run("scene SceneTest", "wait 0.1", "press csTestAdmob.ButtonActionShow");

		Assert.Equal("local-test-user", GameCenterManager.Player.Id);
		Assert.True(csMovieAdController.GetInstance().IsReady());
		Assert.Contains("ButtonActionShow", PlayerLoop.Log);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void TestHttpConnectionPrintsLetterUnits()
	{
		// 1234567 is printed in its short form with two decimals as "1.23b". The scene is not
		// given a wait because the press itself writes the log line.
		Run("scene SceneTest", "press csTestHttpConnection.PrintData 1234567");

		Assert.Contains("result:1.23b", PlayerLoop.Log);
	}

	[Fact]
	public void TestLabelSizeCyclesItsSixStrings()
	{
		// After eight seconds the label test still holds its six strings and keeps its repeating
		// invoke running.
		Run("scene SceneTest", "wait 8");

		csTestLabelSize labels = (csTestLabelSize)Start.Find("csTestLabelSize");
		Assert.Equal(6, labels.mItemContainer.Count);
		Assert.True(labels.IsInvoking("TestRepeating"));
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void TestNguiAnimationAlternatesWorkAndIdle()
	{
		// 5.5 seconds are enough for the animator to receive three triggers that alternate,
		// beginning with "work".
		Run("scene SceneTest", "wait 5.5");

		csTestNguiAnimation anim = (csTestNguiAnimation)Start.Find("csTestNguiAnimation");
		Assert.Equal(new[] { "work", "idle", "work" }, anim.mAnimator.triggers);
	}

	[Fact]
	public void TestNumberDigitLogsParsedNumberAndEnergyRate()
	{
		Run("scene SceneTest", "wait 0.1");

		Assert.Contains("1", PlayerLoop.Log);
		// The log line must match exactly, including the two spaces between the rate and its
		// percentage.
		Assert.Contains("0.82  82", PlayerLoop.Log);
	}

	[Fact]
	public void TestSocialCreatesTheManagerAndSendPostsNothing()
	{
		// Send is pressed without signing in, so nothing may be posted and the Twitter manager
		// stays signed out.
		Run("scene SceneTest", "wait 0.1", "press csTestSocial.ButtonActionTwitterSend");

		Assert.NotNull(Start.Find("csSolrofenSocialManager"));
		Assert.False(Singleton<AndroidTwitterManager>.Instance.IsAuthed);
		Assert.DoesNotContain("OnPostingCompleteAction", PlayerLoop.Log);
		Assert.Empty(PlayerLoop.Exceptions);
	}
}
