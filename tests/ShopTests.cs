/*
 * Covers the shop tabs, paid and free boxes, the Soline investment, the hunting event, tongs, the
 * device shelf, CCTV, buffs, area rewards and the small popups, all inside the play scene. Tests
 * enter through Play, optionally with save keys preset. They drive the UI with "press" commands,
 * and read results back through Save, Cash, Find and SystemText. Time-based features are moved
 * forward by rewriting the stored start times in PlayerPrefs instead of waiting. Most tests end by
 * requiring that PlayerLoop logged no exception.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Valvivel.JSON;
using Xunit;

/// <summary>Shop, box opening, tongs, devices, CCTV, buffs, area rewards and the small popups.</summary>
public class ShopTests : PopupSceneTest
{
	[Fact]
	public void ShopOpensOnTheTabAskedFor()
	{
		Play();
		// The number after ButtonActionShop selects the tab to open. Tab 1 shows the Soline title
		// and the starting balance of 20.
		Run("press csPlayGameController.ButtonActionShop 1");
		csShopController shop = Find<csShopController>();
		Assert.Equal("Soline", shop.mSubTitle.text);
		Assert.Equal("20", shop.mSolineText.text);
		Assert.True(shop.mBaseObj[1].activeSelf);

		// Switching tabs replaces the subtitle and hides the previous tab's base object; only the
		// chosen tab stays active.
		Run("press csShopController.ButtonActionTap 4");
		Assert.Equal("Soline Investment", shop.mSubTitle.text);
		Assert.False(shop.mBaseObj[1].activeSelf);
		Assert.True(shop.mBaseObj[4].activeSelf);

		Run("press csShopController.ButtonActionClose");
		Assert.False(shop.gameObject.activeSelf);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void FreeBoxOpensAfterItsAd()
	{
		Play();
		Run("press csPlayGameController.ButtonActionShop 5");
		// Opening tab 5 deals the free boxes, so slot 0 has a non-empty box key before any box is
		// opened.
		string box = Save("ShopSpecialBoxKey_0");
		Assert.NotEqual("", box);

		// The first open of slot 0 marks it "Y". The popup title is the box's Name from the box
		// table, looked up under "Box" plus the stored key.
		Run("press csShopSpecial.ButtonActionBoxOpen 0");

		Assert.Equal("Y", Save("ShopBoxOpenState_0"));
		csShopBoxOpen opened = Find<csShopBoxOpen>();
		Assert.Equal(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Box, "Box" + box, "Name"), opened.mTitleText.text);
		// Opening the same slot a second time is refused with the system message instead of a
		// second popup.
		Run("press csShopBoxOpen.ButtonActionClose", "press csShopSpecial.ButtonActionBoxOpen 0");
		Assert.Equal("Not achieved yet.", SystemText());
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void FreeBoxesAreNewAfterFifteenMinutesOrForTwentySoline()
	{
		Play();
		Run("press csPlayGameController.ButtonActionShop 5", "press csShopSpecial.ButtonActionBoxOpen 0", "press csShopBoxOpen.ButtonActionClose");

		// Twenty Soline: new boxes at once.
		Run("press csShopSpecial.ButtonActionGemRefresh true", "press csShopSpecial.ButtonActionGemRefreshOk");
		Assert.Equal(0, Cash(GEM));
		Assert.Equal("N", Save("ShopBoxOpenState_0"));

		// Without the Soline: the way to the Soline tab.
		Run("press csShopSpecial.ButtonActionBoxOpen 1", "press csShopBoxOpen.ButtonActionClose");
		// With no Soline left the refresh cannot be paid, so confirming leads to the Soline tab.
		// Slot 1, opened just before, stays "Y".
		Run("press csShopSpecial.ButtonActionGemRefreshOk", "press csPopupController.ButtonActionNoticeOk");
		Assert.Equal("Y", Save("ShopBoxOpenState_1"));
		Assert.True(Find<csShopController>().mBaseObj[1].activeSelf);

		// Back after fifteen minutes: the tab shows new boxes.
		PlayerPrefs.SetString("ShopSpecialBox_StartTime", (csTimerCheckedUtill.GetTimerUtill().GetTime() - 900).ToString());
		Run("press csShopController.ButtonActionTap 5");
		Assert.Equal("N", Save("ShopBoxOpenState_1"));
		Assert.Equal("15 : 00", Find<csShopSpecial>().mTimeText.text);
	}

	[Fact]
	public void BoxAndEnergyAreBoughtAfterTheConfirmation()
	{
		Play();
		// Energy is preset to 50, so the half charge bought below shows up as an exact 150.
		PlayerPrefs.SetString("CurrentEnergy", "Energy_50");
		Run("press csPlayGameController.ButtonActionShop 0");
		// A purchase only happens after the notice's OK. The 10 Soline come off the 20 and leave
		// 10.
		Run("press csShopItem.Listener Energy Price=10,PriceType=Gem,INFO=Half");
		Assert.Equal("Purchase", Find<csPopupController>().mNoticeTitle.text);
		Run("press csPopupController.ButtonActionNoticeOk");
		Assert.Equal(10, Cash(GEM));
		Assert.Equal("150", csPlayGameController.GetPlayGameController().GetCurrentEnergy());

		// The gold box costs 1000 of the starting 3000, leaving 2000. Its popup replaces the shop,
		// so the shop is no longer found.
		Run("press csShopItem.Listener BoxOpen Price=1000,PriceType=Gold,INFO=6_1");
		Run("press csPopupController.ButtonActionNoticeOk");
		Assert.Equal(2000, Cash(GOLD));
		Assert.Equal("Material Box", Find<csShopBoxOpen>().mTitleText.text);
		Assert.Null(Find<csShopController>());
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void ShortOfSolineTheShopTurnsToTheSolineTab()
	{
		Play();
		Run("press csPlayGameController.ButtonActionShop 2");
		// The 50-Soline box is more than the 20 held. The notice offers the shop, and OK opens the
		// Soline tab (index 1).
		Run("press csShopItem.Listener BoxOpen Price=50,PriceType=Gem,INFO=1_1");
		Assert.Equal("Not enough Soline. Go to the shop?", Find<csPopupController>().mNoticeDec.text);
		Run("press csPopupController.ButtonActionNoticeOk");
		Assert.True(Find<csShopController>().mBaseObj[1].activeSelf);

		Run("press csShopController.ButtonActionTap 0");
		// Short of gold, the game only shows a system message with no route to a shop. Both
		// balances stay at their starting 3000 gold and 20 Soline.
		Run("press csShopItem.Listener BoxOpen Price=5000,PriceType=Gold,INFO=6_1");
		Assert.Equal("Not enough gold.", SystemText());
		Assert.Equal(3000, Cash(GOLD));
		Assert.Equal(20, Cash(GEM));
	}

	[Fact]
	public void SolineInvestmentPaysBackWhenItsTimeIsUp()
	{
		Play();
		// Starting the investment costs 10 Soline (20 down to 10). The start time is saved as
		// "Time_" plus seconds, and the end time is one hour, 3600 seconds, later.
		Run("press csPlayGameController.ButtonActionShop 4", "press csShopSolineMake.ButtonActionStart", "press csPopupController.ButtonActionNoticeOk");

		int start = int.Parse(Save("Soline_Work_StartTime").Replace("Time_", ""));
		Assert.Equal(10, Cash(GEM));
		Assert.Equal("Y", Save("Soline_Work_State"));
		Assert.Equal("Time_" + (start + 3600), Save("Soline_Work_EndTime"));

		// Back an hour later.
		PlayerPrefs.SetString("Soline_Work_StartTime", "Time_" + (start - 3600));
		Run("press csShopController.ButtonActionTap 0", "press csShopController.ButtonActionTap 4", "wait 1.1");
		Assert.Equal("End", Save("Soline_Work_State"));
		// Collecting the finished investment adds 15 Soline (10 up to 25), raises the level to
		// "Level_2" and resets the state to "N" for the next start.
		Run("press csShopSolineMake.ButtonActionStart");

		Assert.Equal(25, Cash(GEM));
		Assert.Equal("Level_2", Save("Soline_Work_Level"));
		Assert.Equal("N", Save("Soline_Work_State"));
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void SolineInvestmentStopsAtLevelSeven()
	{
		// At "Level_7" the start press is refused with a message, the button reads "Max", and no
		// cost notice opens.
		Play("Soline_Work_Level", "Level_7");
		Run("press csPlayGameController.ButtonActionShop 4", "press csShopSolineMake.ButtonActionStart");

		Assert.Equal("Investment is at the maximum level.", SystemText());
		Assert.Equal("Max", Find<csShopSolineMake>().mStartObj.GetComponent<UnityEngine.UI.Text>().text);
		Assert.False(Find<csPopupController>().mNoticeObj.activeSelf);
	}

	[Fact]
	public void HuntingEventRewardComesByMail()
	{
		Play();
		string eventKey = null;
		csSolrofenHttpManager.GetInstance().ServerGetEventState((result, ok) => eventKey = result.GetField("result").GetField("EVENT_KEY").str);
		Run("wait 0.1");
		// 99 points hunted before; the junk broken on the field adds the 100th for the key the sign-in saved.
		csSolrofenHttpManager.GetInstance().ServerSetHuntCount((result, ok) => { }, "99", eventKey);
		PlayerPrefs.SetString("HuntEventKey", eventKey);
		// Waits up to sixty seconds, one at a time, until the field has spawned at least one junk
		// object to break.
		for (int i = 0; i < 60 && csJunkController.GetJunkController().GetJunkList().Count == 0; i++) Run("wait 1");
		// The damage is far above any junk's health, so a single hit breaks it and adds the
		// hunting point.
		csJunkController.GetJunkController().GetJunkList()[0].GetComponent<csJunkBase>().HitDamage(null, 100000);
		Run("press csPlayGameController.ButtonActionShop 6", "wait 0.1");
		csShopIncentive hunt = Find<csShopIncentive>();
		// 100 of 500 points: tier 0 is reachable, so its cover is hidden, while tier 1 is still
		// covered.
		Assert.Equal("100 / 500", hunt.mCountText.text);
		Assert.False(hunt.mGetCoverList[0].activeSelf);
		Assert.True(hunt.mGetCoverList[1].activeSelf);
		// The first reward is a material: its name comes from the material table.
		Assert.Equal("Iron C", hunt.mItemName.text);

		// Taking the reward does not grant it directly. It sends a server mail of type "Mat" with
		// 10 of "Mat_C_01" and hides that tier's get button.
		Run("press csShopIncentive.ButtonActionGetItem 0", "wait 0.1");

		Assert.Equal("Sent to your mailbox.", SystemText());
		Assert.False(hunt.mGetButton[0].activeSelf);
		Dictionary<string, string> mail = ServerMails().Single(m => m["Type"] == "Mat");
		Assert.Equal("Mat_C_01", mail["Key"]);
		Assert.Equal("10", mail["Count"]);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void UnpaidPacksGrantNothing()
	{
		Play();
		// StorePays is not called here, so the purchase is never paid. Neither the Soline pack nor
		// the package may grant anything, and both stay offered.
		Run("press csPlayGameController.ButtonActionShop 1", "press csShopSoline.ButtonActionBuy quaretra_inapp_3000_bonus", "wait 0.1");
		Assert.Equal(20, Cash(GEM));
		Assert.Equal("", Save("Soline_Bonus_State_4"));
		Assert.True(Find<csShopSoline>().mBonusObj[4].activeSelf);

		Run("press csShopController.ButtonActionTap 0", "press csShopPackage.ButtonActionBuy quaretra_package_product", "wait 0.1");
		Assert.Equal("", Save("Shop_Product_Buy_State"));
		Assert.False(Find<csShopPackage>().mSoldOutObj[0].activeSelf);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void BannerTurnsItsPagesAndTakesASwipe()
	{
		Play();
		Run("press csPlayGameController.ButtonActionShop 0", "wait 0.1");
		csShopBannerController banner = Find<csShopBannerController>();
		Assert.True(banner.mOnIndex[0].activeSelf);

		// Two seconds on a page, then 790 units at 300 a second to the next.
		Run("wait 5");
		Assert.Equal(-790, banner.mBaseMoveObj.anchoredPosition.x);
		Assert.True(banner.mOnIndex[1].activeSelf);
		Assert.False(banner.mOnIndex[0].activeSelf);

		// A swipe to the right goes back a page.
		Run("drag 610 360 670 360", "wait 1.5");
		Assert.Equal(0, banner.mBaseMoveObj.anchoredPosition.x);
		Assert.True(banner.mOnIndex[0].activeSelf);

		// Jumping to page 2 puts the strip at 2 × -790 = -1580.
		Run("press csShopBannerController.ButtonActionMoveTarget 2", "wait 6");
		Assert.Equal(-1580, banner.mBaseMoveObj.anchoredPosition.x);
		Assert.True(banner.mOnIndex[2].activeSelf);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void OpenedBoxListsItsRewardAndMailsIt()
	{
		Play();
		Run("press csPlayGameController.ButtonActionShop 2");
		Run("press csShopItem.Listener BoxOpen Price=1000,PriceType=Gold,INFO=0_1");
		Run("press csPopupController.ButtonActionNoticeOk");

		csShopBoxOpen opened = Find<csShopBoxOpen>();
		Dictionary<string, string> reward = opened.GetBoxInfo(false).Single();
		Assert.Equal("Robot", reward["Type"]);
		csShopBoxOpenItem row = opened.mScroll.GetItemList().Single().GetComponent<csShopBoxOpenItem>();
		Assert.Equal(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Robot, reward["Key"].Insert(4, "_C"), "SlotIcon"), row.mItemImage.sprite.name);
		Assert.Equal("x1", row.mItemCount.text);
		Assert.Contains(ServerMails(), mail => mail["Type"] == "Robot" && mail["Key"] == reward["Key"]);

		Run("press csShopBoxOpen.ButtonActionClose");
		Assert.True(Find<csShopController>().mBaseObj[2].activeSelf);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void TongsLevelUpCostsGoldByLevel()
	{
		Play();
		Run("press csUiRightController.ButtonActionFirstTongsInfo");
		csTongsInfoPopup info = Find<csTongsInfoPopup>();
		Assert.Equal("Lv.1Basic Tongs", info.mItemName.text);
		Assert.Equal("200 Gold", info.mUpgradePrice.text);

		Run("press csTongsInfoPopup.ButtonActionLevelUp", "press csPopupController.ButtonActionNoticeOk");

		Assert.Equal(2800, Cash(GOLD));
		Assert.Equal("2", Save("Tongs_1_Level"));
		Assert.Equal("400 Gold", info.mUpgradePrice.text);
		Assert.Equal("22", info.mRaValue.text);
		Assert.Equal("1.10", info.mSpeedValue.text);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void TongsLevelUpWaitsForTheGold()
	{
		Play("Tongs_1_Level", "16");
		Run("press csUiRightController.ButtonActionFirstTongsInfo", "press csTongsInfoPopup.ButtonActionLevelUp");

		Assert.Equal("3200 Gold", Find<csTongsInfoPopup>().mUpgradePrice.text);
		Assert.False(Find<csPopupController>().mNoticeObj.activeSelf);
		Assert.Equal("16", Save("Tongs_1_Level"));
	}

	[Fact]
	public void SecondTongsAreBoughtWithSolineAndEquipped()
	{
		Play();
		csCashItemInfoManager.GetInstance().AddItemCountCash(GEM, 80);
		Run("press csUiRightController.ButtonActionSecondTongsBuy");
		csTongsBuyPopup buy = Find<csTongsBuyPopup>();
		Assert.Equal("50", buy.mBuyPrice[0].text);

		Run("press csTongsBuyPopup.Listener BuyButton INFO=2");
		Run("press csPopupController.ButtonActionNoticeOk");
		Assert.Equal(50, Cash(GEM));
		Assert.Equal("Y", Save("Tongs_2_BuyState"));
		Assert.True(buy.mEquipObj[0].activeSelf);

		Run("press csTongsBuyPopup.Listener Equip INFO=2");
		Assert.Equal("Tongs_2", Save("SecondTongs"));
		Assert.True(buy.mUnEquipObj[0].activeSelf);
		Run("press csTongsBuyPopup.Listener UnEquip INFO=2");
		Assert.Equal("", Save("SecondTongs"));
		Assert.True(buy.mEquipObj[0].activeSelf);
		Run("press csTongsBuyPopup.Listener Info INFO=2");
		Assert.Equal("Lv.1Iron Tongs", Find<csTongsInfoPopup>().mItemName.text);
		Run("press csTongsInfoPopup.ButtonActionClose");

		// Short of Soline (Tongs_4 costs 200): on to the Soline tab of the shop.
		Run("press csTongsBuyPopup.Listener BuyButton INFO=4");
		Run("press csPopupController.ButtonActionNoticeOk");
		Assert.False(buy.gameObject.activeSelf);
		Assert.True(Find<csShopController>().mBaseObj[1].activeSelf);
		Assert.Equal("", Save("Tongs_4_BuyState"));
		Assert.Empty(PlayerLoop.Exceptions);
	}

	/// <summary>The house view, where the device shelf stands.</summary>
	static csShelfController House()
	{
		// The house, which holds the device shelf, is reached by turning the camera left and then
		// sending the HouseMove event.
		Run("press csPlayGameController.ButtonActionCameraViewLeft", "press csPlayGameController.Listener HouseMove");
		return Find<csShelfController>();
	}

	[Fact]
	public void ShelfTurnsPagesAndOpensADevice()
	{
		// Only Device_2_3 is preset as in play, at "Level_1". Every other slot on the shelf is
		// locked.
		Play("Device_2_3", "Play", "Device_2_3_Level", "Level_1");
		csShelfController shelf = House();
		Assert.Equal("1", shelf.mListCountText.text);
		// On page 1 the up button is covered because there is no earlier page.
		Assert.True(shelf.mUpButtonCover.activeSelf);

		Run("press csShelfController.ButtonActionDown");
		Assert.Equal("2", shelf.mListCountText.text);
		// Page 2 on the second list: slot 3 is in play, the others locked.
		Assert.Equal("Item_2_3_1", shelf.mItemList_2[2].sprite.name);
		Assert.Equal("Item_2_1_3", shelf.mItemList_2[0].sprite.name);

		// A device in play opens csDeviceInfo, while a locked one opens csDeviceDisable instead.
		Run("press csShelfController.Listener DeviceClick INFO=3");
		Assert.Equal("Light Show", Find<csDeviceInfo>().mItemName.text);
		Run("press csDeviceInfo.ButtonActionClose");
		Run("press csShelfController.Listener DeviceClick INFO=1");
		Assert.Equal("Night Lamp", Find<csDeviceDisable>().mNameText.text);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void DeviceDevelopSpendsGoldAndMaterials()
	{
		Play("Device_1_1", "Play", "Device_1_1_Level", "Level_1");
		House();
		Run("press csShelfController.Listener DeviceClick INFO=1");
		Run("press csDeviceInfo.ButtonActionDevelopPoupp");
		csDeviceInfo device = Find<csDeviceInfo>();
		Assert.True(device.mDevelopObj.activeSelf);
		Assert.Equal("1000", device.mDevPrice.text);

		// Developing from level 1 costs 1000 gold (3000 down to 2000) plus materials, leaves 35
		// "Mat_C_01", and raises the device to "Level_2". The description then states the faster
		// interval of 57 s.
		Run("press csDeviceInfo.ButtonActionDevelop");

		// Price × (level + 1) gold and 5 of each material × level.
		Assert.Equal(2000, Cash(GOLD));
		Assert.Equal(35, csGameInfoController.GetGameInfoController().GetMaterialCount("Mat_C_01"));
		Assert.Equal("Level_2", Save("Device_1_1_Level"));
		Assert.Equal("Empties a full robot every 57 s.", device.mItemDec.text);
		Assert.False(device.mDevelopObj.activeSelf);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void DeviceDevelopShortOfGoldOrMaterials()
	{
		// At "Level_8" the gold price exceeds the starting 3000, so development is refused and the
		// level stays put.
		Play("Device_1_1", "Play", "Device_1_1_Level", "Level_8");
		House();
		Run("press csShelfController.Listener DeviceClick INFO=1");
		Run("press csDeviceInfo.ButtonActionDevelopPoupp", "press csDeviceInfo.ButtonActionDevelop");
		Assert.Equal("Not enough gold.", SystemText());
		Assert.Equal("Level_8", Save("Device_1_1_Level"));

		// Gold enough, 45 of each material short by 5: the offer to buy them in the shop.
		PlayerPrefs.SetString("Device_1_1_Level", "Level_9");
		// The extra 10000 gold makes the balance 13000. The material shortfall then stops
		// development before any gold is spent, so 13000 remains.
		csCashItemInfoManager.GetInstance().AddItemCountCash(GOLD, 10000);
		Run("press csDeviceInfo.ButtonActionDevelopPoupp", "press csDeviceInfo.ButtonActionDevelop");
		csDeviceInfo device = Find<csDeviceInfo>();
		Assert.True(device.mPopupMatBuy.gameObject.activeSelf);
		Assert.Equal("x5", device.mPopupMatBuy.mItemCount[0].text);
		Assert.Equal(13000, Cash(GOLD));
		// The material offer's shop button opens tab 0 of the shop.
		Run("press csOperateMatSale.ButtonActionShop");
		Assert.True(Find<csShopController>().mBaseObj[0].activeSelf);
	}

	[Theory]
	[InlineData("Device_1_1", "1", "Drops here now!")]
	[InlineData("Device_1_2", "1", "Drops on this map at another ounce.")]
	[InlineData("Device_2_1", "2", "Drops on another map.")]
	public void LockedDeviceTellsWhereItDrops(string device, string page, string where)
	{
		Play();
		House();
		// Page 1 holds the Device_1_* slots and page 2 holds the Device_2_* slots.
		if (page == "2") Run("press csShelfController.ButtonActionDown");
		// The slot number is the text after "Device_1_" or "Device_2_". For example, Substring(9)
		// of "Device_2_1" is "1".
		Run("press csShelfController.Listener DeviceClick INFO=" + device.Substring(9));

		Assert.Equal(where, Find<csDeviceDisable>().mMapInfoText.text);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void CctvOfferLeadsToTheDeviceTab()
	{
		Play();
		Run("press csPlayGameController.ButtonActionCCTV");
		Assert.Equal("Buy a CCTV to rescue broken robots?", Find<csPopupController>().mNoticeDec.text);
		Run("press csPopupController.ButtonActionNoticeOk");

		csShopController shop = Find<csShopController>();
		Assert.True(shop.mBaseObj[3].activeSelf);
		Assert.Equal("Devices", shop.mSubTitle.text);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void CctvOfferIsNotMadeInADungeonOrWhenBought()
	{
		Play();
		// Once the CCTV device has been mailed, pressing the CCTV button no longer makes the buy
		// offer.
		MailDevice("1");
		Run("key Escape", "press csPlayGameController.ButtonActionCCTV");
		Assert.False(Find<csPopupController>().mNoticeObj.activeSelf);

		// Inside a dungeon the button instead asks to leave the dungeon and shows no notice.
		PlayerPrefs.SetString("DungeonState", "Y");
		Run("press csPlayGameController.ButtonActionCCTV");
		Assert.Equal("Leave the dungeon?", SystemText());
		Assert.False(Find<csPopupController>().mNoticeObj.activeSelf);
	}

	[Fact]
	public void BuffStartsFromItsPopup()
	{
		Play();
		Run("press csPlayGameController.ButtonActionBuff 0");
		csPopupController popups = Find<csPopupController>();
		Assert.True(popups.mBuffObj.activeSelf);
		// The buff popup shows its duration as "180:00" before it starts.
		Assert.Equal("180:00", popups.mBuffText.text);

		// Starting the buff closes the popup, switches the timer's buff 0 on, swaps the button
		// icon and stores the start as "Time_" plus seconds.
		Run("press csPopupController.ButtonActionBuffStart");

		Assert.False(popups.mBuffObj.activeSelf);
		Assert.True(csTimerCheckedUtill.GetTimerUtill().GetBuffState("0"));
		Assert.Equal("Ui_Icon_Buff2_On", csPlayGameController.GetPlayGameController().mBuff_0_Image.sprite.name);
		Assert.StartsWith("Time_", Save("Buff_StartTime_0"));
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void AreaPackMailsEachOpenedMapOnce()
	{
		Play();
		StorePays();
		// Buying the area pack at once marks the first map, Map01, as rewarded and shows the pack
		// as sold out at index 10.
		Run("press csPlayGameController.ButtonActionShop 0", "press csShopPackage.ButtonActionBuy quaretra_package_area", "wait 0.1");
		Assert.Equal("Y", Save("AreaReward_Map01"));
		Assert.True(Find<csShopPackage>().mSoldOutObj[10].activeSelf);
		Run("wait 1.5", "press csShopAreaReward.ButtonActionOk", "press csShopController.ButtonActionClose");

		// Ten ounces open the next map; the next map entry shows its reward before the map-open message.
		csGameInfoController.GetGameInfoController().SetCurrentOunce(10, true);
		Run("press csMapObjController.MainUiOn");
		csShopAreaReward area = Find<csShopAreaReward>();
		Assert.Null(SystemText());
		Assert.Equal("N", Save("AreaRewardState"));
		Assert.Equal("Y", Save("AreaReward_Map02"));
		Assert.True(area.mStampList[1].activeSelf);
		Assert.False(area.mStampList[2].activeSelf);
		List<Dictionary<string, string>> mails = ServerMails();
		// Each newly rewarded map mails one energy and one gold reward. Assert.Single would fail
		// if Map01's reward had been mailed twice.
		Assert.Single(mails, mail => mail["Type"] == "Energy" && mail["Count"] == "200");
		Assert.Single(mails, mail => mail["Type"] == "Gold" && mail["Count"] == "100000");

		// OK works once the new stamp is down.
		Run("press csShopAreaReward.ButtonActionOk");
		Assert.NotNull(Find<csShopAreaReward>());
		Run("wait 1.5", "press csShopAreaReward.ButtonActionOk");
		Assert.True(area.mStampList[2].activeSelf);
		Assert.Null(Find<csShopAreaReward>());
		Assert.Equal("Old Factory is now open!", SystemText());
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void SmallPopupsAnswerTheirListenerAndCloseThemselves()
	{
		Play();
		csPopupController popups = Find<csPopupController>();
		popups.ShowPopupGuide(2);
		Assert.Equal("Guide_2", popups.mGuideImage.sprite.name);
		Run("press csPopupController.ButtonActionGuideClose");
		Assert.False(popups.mGuideObj.activeSelf);

		// A picked-up device goes into play.
		popups.ShowPopupDiviceGet("Device_1_2", "Text1279");
		// Showing the device popup already puts the device into play at level 1, before the close
		// button is pressed.
		Assert.Equal("Play", Save("Device_1_2"));
		Assert.Equal("Level_1", Save("Device_1_2_Level"));
		Run("press csPopupController.ButtonActionDeviceGetClose");

		// What a robot brought home.
		popups.ShowPopupMatReward(new List<Dictionary<string, string>>() { new Dictionary<string, string>() { { "Key", "Mat_C_02" }, { "Count", "3" } } }, "Robo_C_01");
		Assert.Equal("x3", popups.mMatRewardPopup.mItemCount[0].text);
		// One material entry fills only the first reward slot, so the second stays hidden.
		Assert.False(popups.mMatRewardPopup.mItemObj[1].activeSelf);
		Run("press csPopupMaterialReward.ButtonActionClose");
		Assert.False(popups.mMatRewardPopup.gameObject.activeSelf);

		// A notice answers its listener's tag, or "Cancel".
		Run("press csPlayGameController.ButtonActionCCTV", "press csPopupController.ButtonActionNoticeCancel");
		Assert.Null(Find<csShopController>());

		// A message goes away after its time, even with time stopped.
		Time.timeScale = 0;
		popups.ShowPopupSystem("Hello", 3f);
		Run("wait 2.9");
		Assert.Equal("Hello", SystemText());
		Run("wait 0.2");
		Assert.Null(SystemText());
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void EnergyChargeCostsOneSolineForTenEnergy()
	{
		Play();
		PlayerPrefs.SetString("CurrentEnergy", "Energy_10");
		csPopupController popups = Find<csPopupController>();
		// One Soline buys ten energy: 30 energy cost 3, taking Soline from 20 to 17 and energy
		// from 10 to 40.
		popups.ShowPopupEnergyCharge(30);
		Assert.Equal("3", popups.mEnergyPriceText.text);
		Run("press csPopupController.ButtonActionEnergyBuy");
		Assert.Equal(17, Cash(GEM));
		Assert.Equal("40", csPlayGameController.GetPlayGameController().GetCurrentEnergy());

		// 200 energy would cost 20 Soline against the 17 held. The buy turns into the shop offer
		// and spends nothing.
		popups.ShowPopupEnergyCharge(200);
		Run("press csPopupController.ButtonActionEnergyBuy", "press csPopupController.ButtonActionNoticeOk");
		Assert.Equal(17, Cash(GEM));
		Assert.True(Find<csShopController>().mBaseObj[1].activeSelf);
	}

	[Fact]
	public void DungeonClearPaysChipsAndOpensTheNextStageAndFailDoesNot()
	{
		Play();
		Run("press csPlayGameController.ButtonActionMap", "press csMapPopup.Listener AnimEnd",
			"press csMapPopup.ButtonActionTap Dun", "press csMapPopup.Listener AnimEnd",
			"press csMapDungeon.ShowPoup 2", "press csMapDungeon.ButtonActionMoveMap 1");
		Find<csPopupController>().ShowPopupDungeonClear();
		// A clear pays one "Mat_R_2", raises the open level of dungeon 2 to "2", leaves the
		// dungeon and returns to Map01.
		Run("press csPopupController.ButtonActionDungeonClearOk");

		Assert.Equal(1, csGameInfoController.GetGameInfoController().GetEtcMaterialCount("Mat_R_2"));
		Assert.Equal("2", Save("Dun_2_OpenLevel"));
		Assert.Equal("N", Save("DungeonState"));
		Assert.Equal("Map01", csGameInfoController.GetGameInfoController().GetCurrentMapKey());

		// A failed stage pays nothing and opens nothing.
		Run("press csPlayGameController.ButtonActionMap", "press csMapPopup.Listener AnimEnd",
			"press csMapPopup.ButtonActionTap Dun", "press csMapPopup.Listener AnimEnd",
			"press csMapDungeon.ShowPoup 2", "press csMapDungeon.ButtonActionMoveMap 2");
		// The failed stage 2 leaves the chip count at 1 and the open level at "2", and still exits
		// the dungeon.
		Find<csPopupController>().ShowPopupDungeonFail();
		Run("press csPopupController.ButtonActionDungeonFailOk");
		Assert.Equal(1, csGameInfoController.GetGameInfoController().GetEtcMaterialCount("Mat_R_2"));
		Assert.Equal("2", Save("Dun_2_OpenLevel"));
		Assert.Equal("N", Save("DungeonState"));
	}

	[Fact]
	public void RobotListTestPopupAddsATestItemEachRefresh()
	{
		Play();
		csPopupController popups = Find<csPopupController>();
		// The play scene's developer test button opens it.
		Run("press csPlayGameController.ButtonActionShowPopup");
		csPopupRobotList list = Find<csPopupRobotList>();
		Assert.Same(list.gameObject, popups.mCurrentPopup);
		// The list starts with a total of 2 items but only one row in its scroll view.
		Assert.Equal(2, list.GetTotalItemCount());
		Assert.Single(list.mInfinityScrollView.GetItemList());

		// Each "ClosePopup" call adds one test item. The three calls bring the rows shown to only
		// 2, so the scroll view shows fewer rows than were added.
		for (int i = 0; i < 3; i++) list.ButtonListener("ClosePopup", null);
		Assert.Equal(2, list.mInfinityScrollView.GetItemList().Count);

		// Escape closes the list and clears the popup controller's current popup.
		Run("key Escape");
		Assert.False(list.gameObject.activeSelf);
		Assert.Null(popups.mCurrentPopup);
		Assert.Empty(PlayerLoop.Exceptions);
	}
}
