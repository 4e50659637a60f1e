using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Host;
using Xunit;

namespace Game.Tests
{
	/// <summary>The home screen hub, the purchase store and ads.</summary>
	public class HomeHubTests : GameTest
	{
		private const string Product = "com.elrivik.infiniteknights.";

		private static SLPopoutController Popout()
		{
			return UnityEngine.Object.FindObjectsOfType<SLPopoutController>().LastOrDefault(p => p.gameObject.activeInHierarchy);
		}

		private static void TapPopout(string button)
		{
			SLPopoutController popout = Popout();
			Engine.Invoke(() =>
			{
				if (button == "confirm") popout.ConfirmTapped();
				else if (button == "confirm2") popout.Confirm2Tapped();
				else popout.CancelTapped();
			});
			Engine.RunSeconds(1f);
		}

		/// <summary>The store as the top bar's gem button opens it.</summary>
		private RTPurchasePanel OpenStore()
		{
			Run("tap SLPlayerInfoController.inPurchaseStoreBtnTapped");
			return Find<SDHomeScene>().inPurchaseStorePanelOfficial;
		}

		/// <summary>The billing service reports the product paid: only a test's own call may do this (`tap` refuses it).</summary>
		private void Pay(string product)
		{
			Engine.Invoke(() => Find<ShopListener>().PaySuccess(Product + product));
			Engine.RunSeconds(1f);
		}

		private static string Today { get { return DM.getMyCurrTime().ToString("yyyyMMdd"); } }

		/// <summary>
		/// The game started and its time checked against the time service, as any panel that checks it
		/// does earlier in the session; the home screen gives subscriber perks only then.
		/// </summary>
		private void StartGameWithTimeChecked(string channel = "OFFICIAL")
		{
			StartGame(channel);
			Engine.Invoke(() => PersistentSingleton<RTTimeManager>.Instance.checkRealNetTime());
			Engine.RunFrames(2);
		}

		/// <summary>The home screen's panels closed, as the scene starts them.</summary>
		private static void ClosePanels(SDHomeScene home)
		{
			foreach (Transform panel in new[] { home.levelSelectPanel, home.relicUpgradePanel, home.leaguePanel, home.storePanel,
				home.fieldPanel, home.signUpPanel, home.forgePanel, home.dispatchPanel, home.wakePanel.transform, home.inPurchaseStorePanelOfficial.transform })
				panel.gameObject.SetActive(false);
		}

		[Fact]
		public void HomeStartShowsKingdomCastleCooldownDoubleCoinAndCountsTheLogin()
		{
			StartGameWithTimeChecked();
			DM.playerData.kingdomName = "Camelot";
			DM.SetDimension(3);
			DM.settingData.watchVideoFor5Gem = DM.getMyCurrTime().AddHours(-1).ToString("yyyyMMddHHmmss");
			DM.settingData.doubleCoinState = 1;
			DM.settingData.doubleCoinStartTime = DM.getMyCurrTime().AddHours(-1).ToString("yyyyMMddHHmmss");
			int logins = DM.getAchievementDataByType("login");
			Run("tap RTStartScene.startBtnTapped");
			SDHomeScene home = Find<SDHomeScene>();
			Assert.Equal("Camelot", home.kingdomNamePart1.text);
			Assert.Equal("3 Generation", home.kingdomNamePart2.text);
			Assert.Equal("Guild:LV.1", home.mainCastleLvText.text);
			// The video for gems was watched an hour ago: the button waits out the two-hour cooldown.
			Assert.False(home.watchAdsBtn.GetComponent<UnityEngine.UI.Button>().enabled);
			Assert.StartsWith("00:59:", home.watchAdsCDTimeText.text);
			// Double coin bought an hour ago: 23 hours left, no buy button.
			RTDoubleCoinPanel doubleCoin = home.doubleCoinOfficial.GetComponent<RTDoubleCoinPanel>();
			Assert.False(doubleCoin.buyBtn.gameObject.activeSelf);
			Assert.StartsWith("22:59:", doubleCoin.cdTimeText.text);
			Assert.False(home.VIP_FLAG.gameObject.activeSelf);
			Assert.Equal(1f, GM.goldRate);
			Assert.Equal(logins + 1, DM.getAchievementDataByType("login"));
			Assert.Equal(Today, DM.settingData.lastLoginTime);
			Assert.Empty(Engine.Errors);

			// The same day again: the login is not counted twice.
			StartHome();
			Assert.Equal(logins + 1, DM.getAchievementDataByType("login"));
			Assert.False(Logged("Umeng: event ClickEvent (SignUp)"));

			// A new day after the decoration tutorial, sign-up not done: the sign-up panel opens.
			StartGame();
			DM.settingData.lastLoginTime = "20000101";
			DM.settingData.tut_deco = 1;
			Run("tap RTStartScene.startBtnTapped");
			Assert.Equal(logins + 2, DM.getAchievementDataByType("login"));
			Assert.True(Logged("Umeng: event ClickEvent (SignUp)"));
		}

		[Fact]
		public void SubscriberGetsTheVipFlagAndOneDailyRewardADay()
		{
			StartGameWithTimeChecked();
			DM.SetSubscibeState(true);
			DM.saveSubscribeBuyTime();
			int gems = DM.GetGem();
			int materials = DM.playerData.materials.Count;
			Run("tap RTStartScene.startBtnTapped");
			Assert.True(Find<SDHomeScene>().VIP_FLAG.gameObject.activeSelf);
			Assert.True(DM.settingData.isSpeed3ModeEnabled);
			Assert.Equal(2f, GM.goldRate);
			Assert.Equal(gems + 30, DM.GetGem());
			Assert.True(DM.playerData.materials.Count > materials);
			Assert.Equal("PopoutDailyReward", Popout().name.Replace("(Clone)", string.Empty));

			StartGameWithTimeChecked();
			Run("tap RTStartScene.startBtnTapped");
			Assert.True(Find<SDHomeScene>().VIP_FLAG.gameObject.activeSelf);
			Assert.Equal(gems + 30, DM.GetGem());
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void HomeButtonsOpenTheirPanelsAndUnlockForgeAndDispatchWithCoins()
		{
			StartHome();
			SDHomeScene home = Find<SDHomeScene>();
			ClosePanels(home);
			Run("tap SDHomeScene.RelicBtnTapped");
			Assert.True(home.relicUpgradePanel.gameObject.activeSelf);
			Assert.Equal("0/50", home.relicUpgradePanel.GetComponent<SDRelicUpgrade>().relicNumText.text);
			Run("tap SDHomeScene.LeagueBtnTapped");
			Assert.True(home.leaguePanel.gameObject.activeSelf);
			Assert.True(home.leagueBtn.enabled);
			Run("tap SDHomeScene.wakeBtnTapped");
			Assert.True(home.wakePanel.gameObject.activeSelf);

			// The field is locked before floor 20.
			Run("tap SDHomeScene.fieldBtnTappped");
			Assert.False(home.fieldPanel.gameObject.activeSelf);
			Assert.Equal("PassLevelMsg", Popout().messageText.text);
			DM.SetMaxPassLevel(20);
			Run("tap SDHomeScene.refreshFieldBtnState");
			Run("tap SDHomeScene.fieldBtnTappped");
			Assert.True(home.fieldPanel.gameObject.activeSelf);

			// A new player keeps the 1000 coins the start gives.
			Assert.Equal(new Number(1000), DM.GetCoin());
			DM.SetCoin(Number.Zero);
			// The forge costs 500 coins to unlock, the dispatch 200: short of coins nothing unlocks.
			Run("tap SDHomeScene.ForgeBtnTapped");
			TapPopout("confirm");
			Assert.Equal(0, DM.settingData.ForgeLockState);
			Assert.Equal("CoinsNotEnough", Popout().messageText.text);
			TapPopout("confirm");
			DM.AddCoin(700);
			Run("tap SDHomeScene.ForgeBtnTapped");
			TapPopout("confirm");
			Assert.Equal(1, DM.settingData.ForgeLockState);
			Assert.False(home.forgeLockImage.gameObject.activeSelf);
			TapPopout("confirm");
			Assert.True(home.forgePanel.gameObject.activeSelf);
			Run("tap SDHomeScene.dispatchBtnTapped");
			TapPopout("confirm");
			Assert.Equal(1, DM.settingData.JobsLockState);
			Assert.False(home.dispatchLockImage.gameObject.activeSelf);
			Assert.Equal(new Number(0), DM.GetCoin());
			TapPopout("confirm");
			Assert.True(home.dispatchPanel.gameObject.activeSelf);

			Run("tap SDHomeScene.FutureBtn1Tapped");
			Assert.Equal("正在建设中，敬请期待", Popout().messageText.text);
			Run("tap SDHomeScene.CityBtnTapped");
			Assert.Equal("PassLevelMsg", Popout().messageText.text);
			Assert.Empty(Engine.Errors);

			// The level select, store, sign-up and the field's houses open (their contents have their own tests).
			RTFieldPanel field = home.fieldPanel.GetComponent<RTFieldPanel>();
			field.hutPanel.gameObject.SetActive(false);
			Run("tap RTFieldPanel.hutBtnTapped");
			Assert.True(field.hutPanel.gameObject.activeSelf);
			Assert.Equal("HUT", field.hutPanel.GetComponent<RTHousePanel>().HOUSETAG);
			Run("tap SDHomeScene.GameStartBtnTapped");
			Assert.True(home.levelSelectPanel.gameObject.activeSelf);
			SDLevelSelect levelSelect = home.levelSelectPanel.GetComponent<SDLevelSelect>();
			Assert.Equal(91, levelSelect.scrollRect.content.GetChild(0).GetComponent<RTSingleLevelItem>().startLv);
			Run("tap SDHomeScene.storeBtnTappped");
			Assert.True(home.storePanel.gameObject.activeSelf);
			Run("tap SDHomeScene.signUpBtnTappped");
			Assert.True(home.signUpPanel.gameObject.activeSelf);

			// Clearing the data wipes the save: the next start is a new game.
			DM.ChangeGem(5);
			Run("tap SDHomeScene.clearDataBtnTapped");
			StartGame();
			Assert.Equal(0, DM.GetGem());
			Assert.Equal(0, DM.settingData.ForgeLockState);
		}

		[Fact]
		public void StoreShowsCoinPacksByGoldBonusExchangesGemsAndCountsTickets()
		{
			StartHome();
			DM.addGoldPerc(20);
			DM.changeAdsTicketsNum(3);
			RTPurchasePanel store = OpenStore();
			Assert.Equal("<color=#FFFFFF>①</color> x" + new Number(60000), store.gem10ChangeCoinNum.text);
			Assert.Equal("<color=#FFFFFF>①</color> x" + new Number(720000), store.gem100ChangeCoinNum.text);
			Assert.Equal("<color=#FFFFFF>①</color> x" + new Number(9600000), store.gem1000ChangeCoinNum.text);
			Assert.Equal("CURR_TICKET_NUM3\nTICKET_CAL", store.ticketContentText.text);
			Assert.Equal(60, store.singlePurchaseItems[0].gemNum);

			DM.ChangeGem(15);
			Run("tap RTPurchasePanel.exchangeFor1000Coin");
			Assert.Equal(5, DM.GetGem());
			Assert.Equal(new Number(61000), DM.GetCoin());
			// 100 gems are more than the 5 left: refused, nothing changes.
			Run("tap RTPurchasePanel.exchangeFor10000Coin");
			Assert.Equal("DiamondNotEnough", Popout().messageText.text);
			Assert.Equal(5, DM.GetGem());
			Assert.Equal(new Number(61000), DM.GetCoin());
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void EveryBuyStartsAPurchaseThatStaysUnpaid()
		{
			StartHome();
			RTPurchasePanel store = OpenStore();
			int gems = DM.GetGem();
			Run("tap RTPurchasePanel.buyGem300");
			Run("tap RTPurchasePanel.buyGem648");
			Run("tap RTPurchasePanel.VIPBtnTapped");
			TapPopout("confirm");
			Run("tap RTPurchasePanel.buyDoubleCoin");
			Run("tap RTPurchasePanel.buyFond");
			Run("tap RTPurchasePanel.buySummon");
			Run("tap RTPurchasePanel.buyNoviceGift2");
			TapPopout("confirm");
			Run("tap RTPurchasePanel.buyDailyNoviceGift");
			TapPopout("confirm");
			foreach (string product in new[] { "gem300", "gem648", "gift4", "doublecoin", "fond", "summon", "gift2", "giftdaily" })
				Assert.True(Logged("Android: onPay(" + Product + product + ")"), product);
			// A typed delivery is refused: only a payment reaches it.
			Assert.Contains("only a payment", Run("tap ShopListener.PaySuccess " + Product + "gem50"));
			Engine.RunSeconds(3f);
			Assert.Equal(gems, DM.GetGem());
			Assert.Equal(new Number(1000), DM.GetCoin());
			Assert.Equal(0, DM.playerData.firstTimeChargeStates[1]);
			Assert.False(DM.GetSubscibeState());
			Assert.Equal(0, DM.settingData.doubleCoinState);
			Assert.Equal(0, DM.settingData.lastBuySummonNum);
			Assert.Equal(0, DM.settingData.NoviceGift2Finish);
			Assert.NotEqual(Today, DM.settingData.lastGetDailyGiftTime);

			// Restoring finds nothing: the loading overlay closes on its own.
			Run("tap RTPurchasePanel.resumeBtnTapped");
			Assert.True(store.loadingPanel.gameObject.activeSelf);
			Engine.RunSeconds(5f);
			Assert.False(store.loadingPanel.gameObject.activeSelf);
			Assert.False(DM.GetSubscibeState());
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void APaidPurchaseIsGrantedByItsSuccessHandler()
		{
			StartHome();
			RTPurchasePanel store = OpenStore();
			SDHomeScene home = Find<SDHomeScene>();
			// A gem pack bought the first time gives double, later the usual amount; each gem adds a ticket.
			Pay("gem50");
			Assert.Equal(120, DM.GetGem());
			Assert.Equal(120, DM.getAdsTicketsNum());
			Assert.Equal(1, DM.playerData.firstTimeChargeStates[0]);
			Assert.Equal(8, store.singlePurchaseItems[0].gemNum);
			Pay("gem50");
			Assert.Equal(188, DM.GetGem());

			Pay("gift4");
			Assert.True(DM.GetSubscibeState());
			Assert.True(home.VIP_FLAG.gameObject.activeSelf);

			Pay("doublecoin");
			Assert.Equal(2, DM.getDoubleCoinRatio());
			Assert.False(home.doubleCoinOfficial.GetComponent<RTDoubleCoinPanel>().buyBtn.gameObject.activeSelf);

			Pay("summon");
			Assert.Equal(1, DM.settingData.lastBuySummonNum);
			Assert.Equal("doubleCoinTimesLeft_21/3", store.summonTimesText.text);

			int handhelds = DM.playerData.handhelds.Count;
			int gems = DM.GetGem();
			Pay("gift1");
			Assert.Equal(1, DM.settingData.NoviceGift1Finish);
			Assert.Equal(new Number(6000), DM.GetCoin());
			Assert.Equal(gems + 20, DM.GetGem());
			Assert.Equal(handhelds + 1, DM.playerData.handhelds.Count);

			int potions = DM.playerData.potions.Count;
			Pay("giftdaily");
			Assert.Equal(new Number(16000), DM.GetCoin());
			Assert.Equal(potions + 1, DM.playerData.potions.Count);
			Assert.Equal(Today, DM.settingData.lastGetDailyGiftTime);
			Assert.False(store.dailyGiftBtn.enabled);
			Assert.Empty(Engine.Errors);

			// The fund's grant is the sign-up panel's.
			Pay("fond");
			Assert.True(DM.settingData.fondPurchaseState);

			// A first-time bonus stays claimed after a restart.
			Pay("gem300");
			Run("quit");
			StartHome();
			gems = DM.GetGem();
			Pay("gem300");
			Assert.Equal(gems + 338, DM.GetGem());
		}

		[Fact]
		public void WatchedAdsPayTheirRewards()
		{
			StartHome();
			SDHomeScene home = Find<SDHomeScene>();
			Assert.True(Logged("Android: CheckVideoAdsReady()"));
			Run("tap RTAdsController.watchAdsFor5Gem");
			Assert.True(Logged("Android: ShowVideoAds(Gem5)"));
			Assert.Equal(2, DM.GetGem());
			Assert.False(home.watchAdsBtn.GetComponent<UnityEngine.UI.Button>().enabled);
			Assert.StartsWith("01:59:", home.watchAdsCDTimeText.text);
			Run("tap RTAdsController.watchAdsFor10Gem");
			Assert.Equal(4, DM.GetGem());
			Run("tap RTAdsController.watchAdsFor500Coin");
			Assert.Equal(new Number(1500), DM.GetCoin());

			int equipment = DM.playerData.handhelds.Count + DM.playerData.armors.Count + DM.playerData.stones.Count;
			Run("tap RTAdsController.watchAdsForRandomEquip");
			Assert.Equal(equipment + 1, DM.playerData.handhelds.Count + DM.playerData.armors.Count + DM.playerData.stones.Count);
			Assert.Equal(Today, DM.settingData.randomGoodsRefreshTime);
			Assert.False(home.adsManger.equipBtn.gameObject.activeSelf);
			Assert.Equal(4, DM.settingData.WatchAdsSuccessNum);
			Assert.Empty(Engine.Errors);

			// The refreshes redraw the recruits and the store's goods (their lists are the hiring's and store's).
			string recruits = string.Join(",", DM.playerData.employers.Select(e => e.employerId));
			Run("tap RTAdsController.watchAdsForKnightsRefresh");
			Assert.NotEqual(recruits, string.Join(",", DM.playerData.employers.Select(e => e.employerId)));
			Run("tap RTAdsController.watchAdsForGoodsRefresh");
			Assert.Equal(Today, DM.settingData.goodsRefreshTime);
		}

		[Fact]
		public void BackFromALostBattleTheInterstitialShowsAfterTheAdsExplainer()
		{
			StartGame();
			DM.settingData.tut_deco = 1;
			DM.settingData.lastLoginTime = Today;
			GM.isShowInteAds = true;
			Run("tap RTStartScene.startBtnTapped");
			Assert.False(Logged("Android: ShowInsertAds()"));
			TapPopout("confirm");
			Assert.True(Logged("Android: ShowInsertAds()"));
			Assert.Equal(1, DM.settingData.FirstTimeShowAdsExplain);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void ATicketOrTwoGemsPayForTheRewardInsteadOfTheAd()
		{
			StartHome();
			// With a ticket the ad offer spends it, or plays the ad when declined.
			DM.changeAdsTicketsNum(1);
			Run("tap RTAdsController.watchAdsFor500Coin");
			Assert.Equal("PopoutAds1", Popout().name.Replace("(Clone)", string.Empty));
			TapPopout("confirm");
			Assert.Equal(0, DM.getAdsTicketsNum());
			Assert.Equal(new Number(1500), DM.GetCoin());
			Assert.False(Logged("Android: ShowVideoAds"));
			DM.changeAdsTicketsNum(1);
			Run("tap RTAdsController.watchAdsFor500Coin");
			TapPopout("cancel");
			Assert.True(Logged("Android: ShowVideoAds(COIN500)"));
			Assert.Equal(1, DM.getAdsTicketsNum());
			Assert.Equal(new Number(2000), DM.GetCoin());

			// The ad SDK has no ad ready: the ticket still pays.
			Run("tap RTAdsInit.ALI_SetVideoAdsNotReady");
			Run("tap RTAdsController.watchAdsFor500Coin");
			TapPopout("confirm");
			Assert.Equal(0, DM.getAdsTicketsNum());
			Assert.Equal(new Number(2500), DM.GetCoin());
			// No ticket: the ticket choice says so, two gems pay when held.
			Run("tap RTAdsController.watchAdsFor500Coin");
			Assert.Equal("PopoutAds2", Popout().name.Replace("(Clone)", string.Empty));
			TapPopout("confirm");
			Assert.Equal("TicketNotEnough", Popout().messageText.text);
			TapPopout("confirm");
			Run("tap RTAdsController.watchAdsFor500Coin");
			TapPopout("confirm2");
			Assert.Equal("DiamondNotEnough", Popout().messageText.text);
			TapPopout("confirm");
			DM.ChangeGem(2);
			Run("tap RTAdsController.watchAdsFor500Coin");
			TapPopout("confirm2");
			Assert.Equal(0, DM.GetGem());
			Assert.Equal(new Number(3000), DM.GetCoin());
			// Gems cannot buy gems: the gem ad is only not ready.
			Run("tap RTAdsController.watchAdsFor10Gem");
			Assert.Equal("ADS_NOT_READY", Popout().messageText.text);
			Assert.Equal(0, DM.GetGem());
			Assert.False(Logged("Android: ShowVideoAds(Gem10)"));

			// The forge result's upgrade control: a ticket first, else two gems, else the store.
			RTCommonAdsBtn upgrade = Find<RTForgeSuccess>().upgradeBtn.GetComponent<RTCommonAdsBtn>();
			RTPurchasePanel store = Find<SDHomeScene>().inPurchaseStorePanelOfficial;
			int paid = 0;
			upgrade.onSuccessEvent.AddListener(() => paid++);
			DM.changeAdsTicketsNum(1);
			Run("tap RTCommonAdsBtn.initAdsBtn");
			Assert.True(upgrade.adsTicketBtn.gameObject.activeSelf);
			Run("tap RTCommonAdsBtn.adsTicketBtnTapped");
			Assert.Equal(1, paid);
			Assert.Equal(0, DM.getAdsTicketsNum());
			Assert.True(upgrade.gemBtn.gameObject.activeSelf);
			store.gameObject.SetActive(false);
			Run("tap RTCommonAdsBtn.gemBtnTapped");
			Assert.Equal(1, paid);
			Assert.True(store.gameObject.activeSelf);
			DM.ChangeGem(3);
			Run("tap RTCommonAdsBtn.gemBtnTapped");
			Assert.Equal(2, paid);
			Assert.Equal(1, DM.GetGem());
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void AdsOnlyTiersCountWatchesThenPayTheirGemsOnceADay()
		{
			StartHome("ADSONLY");
			RTPurchasePanel store = OpenStore();
			RTSingleAds tier = store.singleAds[0];
			Assert.Equal("0/5", tier.adsTimesText.text);
			for (int i = 0; i < 5; i++)
				Run("tap RTSingleAds.btnTapped");
			Assert.Equal("5/5", tier.adsTimesText.text);
			Assert.Equal("领取", tier.stateText.text);
			Assert.Equal(0, DM.GetGem());
			Run("tap RTSingleAds.btnTapped");
			Assert.Equal(15, DM.GetGem());
			Assert.Equal("今日已领取", tier.stateText.text);
			Assert.False(tier.watchAdsBtn.enabled);
			Assert.Equal("0/10", store.singleAds[1].adsTimesText.text);

			// The coin ad buys the ads-only double coin: ten minutes.
			Run("tap RTAdsController.watchAdsFor500Coin");
			Assert.Equal(new Number(1000), DM.GetCoin());
			Assert.Equal(2, DM.getDoubleCoinRatio());
			Assert.StartsWith("00:09:", Find<SDHomeScene>().doubleCoinAdsOnly.GetComponent<RTDoubleCoinPanel>().cdTimeText.text);

			// After a restart the tier stays claimed for today and the next tier keeps its watch.
			Engine.Invoke(() => store.singleAds[1].btnTapped());
			Engine.RunSeconds(1f);
			Run("quit");
			StartHome("ADSONLY");
			store = OpenStore();
			Assert.Equal("今日已领取", store.singleAds[0].stateText.text);
			Assert.False(store.singleAds[0].watchAdsBtn.enabled);
			Assert.Equal("1/10", store.singleAds[1].adsTimesText.text);

			// Claimed on an earlier day: the tier starts again, and its new watches outlast a restart.
			DM.settingData.AndroidAdsGetTime[0] = "19700101";
			DM.settingData.Set_AndroidAdsGetTime();
			Run("quit");
			StartHome("ADSONLY");
			store = OpenStore();
			Engine.Invoke(() => store.singleAds[0].btnTapped());
			Engine.RunSeconds(1f);
			Run("quit");
			StartHome("ADSONLY");
			Assert.Equal("1/5", OpenStore().singleAds[0].adsTimesText.text);
			Assert.Empty(Engine.Errors);
		}
	}
}
