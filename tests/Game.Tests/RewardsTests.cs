/*
 * Drives the game's reward features end to end through the GameTest harness. Each test starts the
 * home scene, works the UI through scripted "tap", "type" and "wait" commands or through Tap, then
 * checks balances and save fields on DM. Several tests write save fields first and then
 * reinitialise a panel, so that the panel reads the new values. ClaimAll runs the claims in one
 * fixed sequence, and comparing Balances snapshots across repeated runs and a quit-and-restart
 * checks that a second claim changes nothing.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Host;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class RewardsTests : GameTest
	{
		/// <summary>
		/// Formats a local date as yyyyMMdd, the format the sign-up date fields are compared in;
		/// Day(1) is yesterday's date and Day(0) is today's.
		/// </summary>
		private static string Day(int daysAgo) { return DateTime.Now.AddDays(-daysAgo).ToString("yyyyMMdd"); }

		/// <summary>A handler a button of one row calls, as the player's tap does.</summary>
		private static void Tap(Action handler)
		{
			// The handler runs through the engine, then one second of game time passes, so delayed
			// work it starts can finish before the caller asserts.
			Engine.Invoke(handler);
			Engine.RunSeconds(1f);
		}

		private static bool Shown(string text)
		{
			// Matches on a substring of any Text component that FindObjectsOfType returns, which
			// by default skips inactive objects.
			return UnityEngine.Object.FindObjectsOfType<Text>().Any(t => t.text.Contains(text));
		}

		private static bool HasSuit(int lv)
		{
			// True when each of the three lists holds some item at level lv; the three items are
			// matched independently, not as one set.
			return DM.playerData.handhelds.Any(h => h.lv == lv) && DM.playerData.armors.Any(a => a.lv == lv) && DM.playerData.stones.Any(s => s.lv == lv);
		}

		[Fact]
		public void SignUpRewardsAreClaimedAfterTheTimeCheckWithAKnightOnDaySeven()
		{
			StartHome();
			Run("tap SDHomeScene.signUpBtnTappped");
			// With servers available the time check passes and sets the flag; the offline test
			// expects it false.
			Assert.True(PersistentSingleton<RTTimeManager>.Instance.flag);
			Number coins = DM.GetCoin();
			// The first claim counts toward allSignUpTimes and records today's date.
			Run("tap RTSignUpPanel.getSignUpReward");
			Assert.Equal(1, DM.settingData.allSignUpTimes);
			Assert.Equal(Day(0), DM.settingData.lastSignUpTime);
			Run("tap RTSignUpPanel.btnTappedByIndex 1");
			Run("tap RTSignUpPanel.getSignUpReward");
			Assert.Equal(1, DM.settingData.signUpTimes);
			// coins was read before both claims, so the 20000 is two claims of 10000: the first
			// tab's first day and tab 1's first day, which pays 10000 on its own in the milestone
			// test.
			Assert.Equal((coins + 20000).ToString(), DM.GetCoin().ToString());
			int gems = DM.GetGem();
			Run("tap RTSignUpPanel.btnTappedByIndex 3");
			Run("tap RTSignUpPanel.getSignUpReward");
			// Tab 3 pays 5 gems.
			Assert.Equal(gems + 5, DM.GetGem());

			// After its seventh claim the seven-day cycle starts again from its first day.
			DM.settingData.allSignUpTimes = 7;
			// Yesterday's date lets today's claim through, and 10000 coins matches the first day's
			// reward.
			DM.settingData.lastSignUpTime = Day(1);
			Run("tap RTSignUpPanel.initSignUpPanel");
			coins = DM.GetCoin();
			Run("tap RTSignUpPanel.getSignUpReward");
			Assert.Equal((coins + 10000).ToString(), DM.GetCoin().ToString());
			Assert.Equal(8, DM.settingData.allSignUpTimes);

			// Day 7 of the daily scheme: six days claimed, the first six days ago.
			DM.settingData.firstDaySignUpTime = Day(6);
			DM.settingData.signUpTimes = 6;
			int knights = DM.getCurrentHireNum();
			Run("tap RTSignUpPanel.initSignUpPanel");
			Run("tap RTSignUpPanel.btnTappedByIndex 1");
			var panel = Find<RTSignUpPanel>();
			Assert.True(panel.signUpItems[6].isCurrGetRewardDay);
			// A full guild keeps the hero and the day for later.
			int maxKnights = DM.getMaxKnightHireNum();
			// Setting the maximum to the current count leaves no free slot for the day-seven
			// knight.
			DM.setMaxKnightHireNum(knights);
			Run("tap RTSignUpPanel.getSignUpReward");
			Assert.Equal(6, DM.settingData.signUpTimes);
			Assert.False(panel.signUpItems[6].isRewardReceived);
			DM.setMaxKnightHireNum(maxKnights);
			Run("tap RTSignUpPanel.getSignUpReward");
			// The hire completes after the claim, so a second passes before the count is read.
			Run("wait 1");
			Assert.Equal(knights + 1, DM.getCurrentHireNum());
			Assert.Equal(5, DM.playerData.heroesOwned.Last().lv);
			// Counted once: seven days, and the badge's seven-day cycle restarts the next day.
			Assert.Equal(7, DM.settingData.signUpTimes);
			Assert.Equal(1, DM.settingData.SignUpDone);
			// A first day seven days back lies outside the cycle, so CheckRedDot resets
			// signUpTimes to 0.
			DM.settingData.firstDaySignUpTime = Day(7);
			Find<RTRedDotSignUp>().CheckRedDot();
			Assert.Equal(0, DM.settingData.signUpTimes);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void FundRowsOpenByFloorAndThePurchaseGoesToThePayBridgeUnpaid()
		{
			StartHome();
			// Without this flag the buy button does not reach the pay bridge.
			GM.DEBUG_ENBLE_PAY = true;
			Run("tap SDHomeScene.signUpBtnTappped");
			Run("tap RTSignUpPanel.btnTappedByIndex 2");
			var panel = Find<RTSignUpPanel>();
			Assert.Equal("100F", panel.fondItems[1].lvText.text);
			Assert.True(panel.fondBuyBtn.gameObject.activeSelf);
			// Before the fund is bought, even the first tier's button stays disabled.
			Assert.False(panel.fondItems[0].rewardBtn.enabled);
			Run("tap RTSignUpPanel.buyFondBtnTapped");
			Run("wait 2");
			// The pay call is only logged; no payment result comes back, so the purchase state
			// stays false.
			Assert.True(Logged("onPay(" + SDConstants.product_11));
			Assert.False(DM.settingData.fondPurchaseState);

			// Paid (only a test may say so): the buy button hides and the tiers up to the best floor open.
			DM.playerData.newBestLevel = 150;
			// buyFondSuccess is called directly, as a completed payment would call it.
			Tap(() => panel.buyFondSuccess());
			Assert.False(panel.fondBuyBtn.gameObject.activeSelf);
			// With a best floor of 150, the 100F tier opens and the next tier stays closed.
			Assert.True(panel.fondItems[1].rewardBtn.enabled);
			Assert.False(panel.fondItems[2].rewardBtn.enabled);
			Tap(() => panel.fondItems[1].getRewardBtnTapped());
			// The 100F tier pays a level-2 suit, and its state entry becomes 1.
			Assert.True(HasSuit(2));
			Assert.Equal(1, DM.settingData.fondGotState[1]);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void ActivityMilestonesPayWhenTheBestFloorReachesThemAndTheBarFollows()
		{
			StartHome();
			DM.playerData.newBestLevel = 600;
			Run("tap RTActivityPanel.ActivityBtnTapped");
			Run("tap RTActivityPanel.VersionContentBtnTapped");
			Assert.True(Shown("VERSION_CONTENT"));
			Run("tap RTActivityPanel.passLvRewardBtnTapped");
			var panel = Find<RTActivityPanel>();
			// Best floor 600 fills the first six bar segments, half of the seventh and none of the
			// eighth.
			Assert.Equal(new[] { 1f, 1f, 1f, 1f, 1f, 1f, 0.5f, 0f }, panel.progressItems.Select(p => p.localScale.x));

			int gems = DM.GetGem(), knights = DM.getCurrentHireNum();
			Number coins = DM.GetCoin(), elf = DM.getElfStoneNum();
			// Rows 2 and 4 are skipped, so their entries stay 0 below, next to row 6.
			foreach (int i in new[] { 0, 1, 3, 5, 6 })
				Tap(() => panel.passLvItems[i].getReawrd());
			Run("wait 1");
			// These are totals for the five claims together, not per-row amounts.
			Assert.Equal(gems + 20, DM.GetGem());
			Assert.Equal((coins + 100000).ToString(), DM.GetCoin().ToString());
			Assert.Equal(knights + 1, DM.getCurrentHireNum());
			Assert.Equal((elf + 20000).ToString(), DM.getElfStoneNum().ToString());
			// 700F is not reached yet.
			Assert.Equal(new[] { 1, 1, 0, 1, 0, 1, 0, 0 }, DM.playerData.firstTimePassLvReward.Take(8));

			// The milestones leave the daily sign-up to be claimed.
			Run("tap SDHomeScene.signUpBtnTappped");
			Run("tap RTSignUpPanel.btnTappedByIndex 1");
			coins = DM.GetCoin();
			Run("tap RTSignUpPanel.getSignUpReward");
			Assert.Equal((coins + 10000).ToString(), DM.GetCoin().ToString());
			Assert.Equal(1, DM.settingData.signUpTimes);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void AchievementsShowProgressByTypeAndAFinishedOnePays()
		{
			StartHome();
			// Five boss kills finish achievement 9 and fill achievement 10 to 5 of 20.
			DM.addAchievementDataByType("killBoss", 5);
			Run("tap RTAchievementPanel.initAchievePanel");
			// Only rows with an id above 0 are counted, and their number must equal the
			// achievement list's count.
			var rows = Find<RTAchievementPanel>().achieveParent.GetComponentsInChildren<RTSingleAchieve>().Where(r => r.id > 0).ToList();
			Assert.Equal(DM.getAchievements().Count, rows.Count);
			RTSingleAchieve done = rows.Single(r => r.id == 9), open = rows.Single(r => r.id == 10);
			Assert.Equal("Completeness5/20", open.achieveProgress.text);
			Assert.False(open.isAchieveFinished);
			Assert.True(done.isAchieveFinished);
			// A finished achievement is placed first among its siblings.
			Assert.Equal(0, done.transform.GetSiblingIndex());

			Number coins = DM.GetCoin();
			int gems = DM.GetGem();
			Tap(() => done.achieveBtnTapped());
			// The coin reward is 2000 scaled by the double-coin ratio; with a ratio of 2 it would
			// be 4000.
			Assert.Equal((coins + 2000 * DM.getDoubleCoinRatio()).ToString(), DM.GetCoin().ToString());
			Assert.Equal(gems + 10, DM.GetGem());
			Assert.True(DM.getAchievements().Single(a => a.id == 9).isRewardReceived);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void RebateTiersFollowChargeAndSpendingAndTheCountdownEndsSpending()
		{
			StartHome();
			// Purchases never pay here: the charged total is written as a paid one would leave it.
			DM.playerData.playerChargeNum = 30;
			DM.ChangeGem(200);
			// Spending +200 and then -150 leaves a spent total of 150, which the panel shows.
			DM.ChangeGem(-150);
			Run("tap RTRebatePanel.rebateBtnTapped");
			var panel = Find<RTRebatePanel>();
			Assert.Equal("30", panel.chargeNumText.text);
			Assert.Equal("150", panel.consumeNumText.text);
			// At a charge of 30, tiers 0 and 1 are open; at 150 spent, only the first spending
			// tier is.
			Assert.Equal(new[] { true, true, false }, panel.chargeItems.Take(3).Select(c => c.rewardBtn.enabled));
			Assert.Equal(new[] { true, false }, panel.consumeItems.Take(2).Select(c => c.rewardBtn.enabled));

			Number coins = DM.GetCoin(), elf = DM.getElfStoneNum();
			Tap(() => panel.chargeItems[1].getRewardBtnTapped());
			Run("tap RTRebatePanel.consumeBtnTapped");
			Tap(() => panel.consumeItems[0].getRewardBtnTapped());
			// The coin total, the level-3 suit and the 50 elf stones come from the two claims
			// together.
			Assert.Equal((coins + 60000).ToString(), DM.GetCoin().ToString());
			Assert.True(HasSuit(3));
			Assert.Equal((elf + 50).ToString(), DM.getElfStoneNum().ToString());
			Assert.Equal("已领取", panel.chargeItems[1].getText.text);

			// The event ends three seconds after the panel opens: the countdown runs out, then the
			// spending total and its tiers reset. The countdown runs on frame time and starts again
			// from the clock until the clock has passed the end, so the test waits for the clock too.
			DM.playerData.gemConsumEndTime = DateTime.Now.AddSeconds(3).ToString("yyyyMMddHHmmss");
			Run("tap RTRebatePanel.initRebatePanel");
			System.Threading.Thread.Sleep(3000);
			Run("wait 3");
			Assert.Equal("活动已到期", panel.cdTimeText.text);
			// The spending total resets when the countdown ends.
			Assert.Equal(0, DM.playerData.playerConsumeGemNum);
			Assert.Equal("0", panel.consumeNumText.text);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void WeeklyRewardGivesSubscribersAKnightAndIsHiddenFromOthers()
		{
			StartHome();
			Run("tap RTPurchasePanel.initInPurchaseStore");
			var weekly = Find<RTRewardWeekly>();
			// For a player without a subscription the weekly row stays hidden.
			Assert.False(weekly.gameObject.activeSelf);

			DM.SetSubscibeState(true);
			// The store reads the subscription state on init, so it is opened again.
			Run("tap RTPurchasePanel.initInPurchaseStore");
			Assert.True(weekly.gameObject.activeSelf);
			Assert.True(weekly.GetRewardBtn.enabled);
			int knights = DM.getCurrentHireNum();
			Run("tap RTRewardWeekly.getRewardBtnTapped");
			Run("wait 1");
			Assert.Equal(knights + 1, DM.getCurrentHireNum());
			// The claim date is stored so that the row can refuse another claim.
			Assert.Equal(Day(0), DM.settingData.lastSubscribedWeeklyRewardTime);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void JobsUnlockAndUpgradeForCoinsAndTheirGoldAccruesAndIsCollected()
		{
			StartHome();
			// The extra coins cover the unlock and both upgrades.
			DM.AddCoin(1000);
			Run("tap SDHomeScene.dispatchBtnTapped");
			Run("tap SLPopoutController.ConfirmTapped");
			// The first confirm unlocks the jobs feature and sets the lock state to 1.
			Assert.Equal(1, DM.settingData.JobsLockState);
			Run("tap SLPopoutController.ConfirmTapped");
			var jobs = Find<RTJobsPanel>().jobs;
			Assert.Equal(new[] { 20, 100, 250, 2000, 10000, 100000 }, jobs.Select(j => j.unlockPrice));
			Assert.Equal(0, jobs[0].jobUnlockLv);

			Number coins = DM.GetCoin();
			Tap(() => jobs[0].upgradeBtnTapped());
			Tap(() => jobs[0].upgradeBtnTapped());
			Assert.Equal(2, DM.getJobsUnlockLv(0));
			// The two upgrades together cost 60 coins and leave the job at level 2.
			Assert.Equal((coins - 60).ToString(), DM.GetCoin().ToString());

			// 1000 s since the job started: fifty periods of 20 s at 3 gold a level, kept up to the
			// storage of 50 a level, and the job's badge shows it full.
			DM.setJobsStartTime(0, DateTime.Now.AddSeconds(-1000).ToString("yyyyMMddHHmmss"));
			Run("tap SDHomeScene.dispatchBtnTapped");
			// At level 2 this is 50 periods × 3 × 2 = 300 gold, capped at a storage of 50 × 2 =
			// 100.
			Assert.Equal("100", jobs[0].goldCurrNum.ToString());
			Assert.True(jobs[0].redDotController.isShowRedDot);
			coins = DM.GetCoin();
			Tap(() => jobs[0].collectBtnTapped());
			Assert.Equal((coins + 100).ToString(), DM.GetCoin().ToString());
			Assert.False(jobs[0].redDotController.isShowRedDot);
			// Collecting clears the stored gold as well as the badge.
			Assert.Equal("0", DM.getJobsCurrGoldNum(0).ToString());
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void RedeemPaysAKnownCodeAndSendsAnUnknownOneToTheActivityWhichRefusesIt()
		{
			StartHome();
			var redeem = Find<RTRedeem>();
			Run("tap RTRedeem.showRedeemPanel");
			int gems = DM.GetGem();
			// The typed text goes into the redeem input field before the button reads it.
			Run("type RTRedeem.inputField zalrelix2019111");
			Run("tap RTRedeem.redeemBtnTapped");
			Assert.Equal(gems + 50, DM.GetGem());
			Assert.Equal("兑换成功", redeem.text.text);

			Run("type RTRedeem.inputField nosuchcode");
			Run("tap RTRedeem.redeemBtnTapped");
			// A code not known locally goes to the remote check, which is logged with the app id
			// and the code.
			Assert.True(Logged("checkRedeem(infiniteknight, nosuchcode)"));
			Assert.Equal("兑换失败", redeem.text.text);
			Assert.Equal(gems + 50, DM.GetGem());
			Assert.Empty(Engine.Errors);
		}

		/// <summary>Balances a claim would change.</summary>
		private static string Balances()
		{
			// The handheld count is included so that suit rewards show up in the comparison; any
			// change in any balance changes the string.
			return DM.GetCoin() + " " + DM.GetGem() + " " + DM.getElfStoneNum() + " " + DM.getCurrentHireNum() + " " + DM.playerData.handhelds.Sum(h => h.num);
		}

		/// <summary>
		/// Opens every reward panel and taps each claim. The milestone and rebate claims come last:
		/// nothing after them saves the whole save (a gem change would).
		/// </summary>
		private void ClaimAll()
		{
			Run("tap SDHomeScene.signUpBtnTappped");
			var signUp = Find<RTSignUpPanel>();
			// Tab 2 is the fund, claimed separately below.
			foreach (int tab in new[] { 0, 1, 3 })
			{
				Run("tap RTSignUpPanel.btnTappedByIndex " + tab);
				Run("tap RTSignUpPanel.getSignUpReward");
			}
			Run("tap RTSignUpPanel.btnTappedByIndex 2");
			Tap(() => signUp.fondItems[0].getRewardBtnTapped());
			Run("tap RTAchievementPanel.initAchievePanel");
			RTSingleAchieve row = Find<RTAchievementPanel>().achieveParent.GetComponentsInChildren<RTSingleAchieve>().First(r => r.id == 1);
			// The button is checked first so that a run over already-claimed rewards does not tap
			// a hidden control.
			if (row.achieveReceiveBtn.gameObject.activeSelf) Tap(() => row.achieveBtnTapped());
			// The text is set directly on the field instead of using a "type" command.
			Find<RTRedeem>().inputField.text = "taptaphappynewyear";
			Run("tap RTRedeem.redeemBtnTapped");
			Run("tap RTPurchasePanel.initInPurchaseStore");
			if (Find<RTRewardWeekly>().GetRewardBtn.enabled) Run("tap RTRewardWeekly.getRewardBtnTapped");
			Run("tap RTActivityPanel.passLvRewardBtnTapped");
			Tap(() => Find<RTActivityPanel>().passLvItems[1].getReawrd());
			Run("tap RTRebatePanel.rebateBtnTapped");
			var rebate = Find<RTRebatePanel>();
			if (rebate.chargeItems[0].rewardBtn.enabled) Tap(() => rebate.chargeItems[0].getRewardBtnTapped());
			if (rebate.consumeItems[0].rewardBtn.enabled) Tap(() => rebate.consumeItems[0].getRewardBtnTapped());
			// Two seconds let delayed grants, such as hires, finish before Balances is read.
			Run("wait 2");
		}

		[Fact]
		public void EveryRewardIsClaimedOnceAndASecondClaimIsRefusedAlsoAfterARestart()
		{
			StartHome();
			// These values make one reward of each kind claimable: a milestone, charge and
			// spending tiers, the fund, the weekly reward and an achievement.
			DM.playerData.newBestLevel = 60;
			DM.playerData.playerChargeNum = 10;
			DM.ChangeGem(100);
			// Spending 100 gems opens the first spending tier.
			DM.ChangeGem(-100);
			DM.settingData.fondPurchaseState = true;
			DM.SetSubscibeState(true);
			DM.addAchievementDataByType("login", 2);
			ClaimAll();
			string claimed = Balances();
			Assert.Equal(1, DM.settingData.allSignUpTimes);
			Assert.Equal(1, DM.playerData.firstTimePassLvReward[1]);
			Assert.Equal(1, DM.settingData.fondGotState[0]);
			Assert.Equal(1, DM.settingData.chargeGotState[0]);
			Assert.Equal(1, DM.settingData.consumeGotState[0]);
			Assert.Equal(1, DM.settingData.Redeemtaptaphappynewyear);

			ClaimAll();
			// The second pass must leave every balance unchanged.
			Assert.Equal(claimed, Balances());
			Assert.Equal("该兑换码已经兑换过", Find<RTRedeem>().text.text);
			// Exactly one failure with result code 2: the repeated redeem code in the second pass.
			Assert.Equal(1, Engine.Log.Count(l => l.Contains("CheckRedeemFailWithResultCode:2")));

			// Quitting and starting again reloads the save, so the claimed states must have been
			// saved.
			Run("quit");
			StartHome();
			Assert.Equal(claimed, Balances());
			ClaimAll();
			Assert.Equal(claimed, Balances());
			Assert.False(Find<RTRebatePanel>().chargeItems[0].rewardBtn.enabled);
			Assert.False(Find<RTRebatePanel>().consumeItems[0].rewardBtn.enabled);
			Assert.False(Find<RTRewardWeekly>().GetRewardBtn.enabled);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void ClaimsThatCheckTheNetworkTimeAreRefusedOffline()
		{
			// Without servers the network time check fails, so the claims that depend on it are
			// refused.
			StartHome(withServers: false);
			DM.ChangeGem(100);
			DM.ChangeGem(-100);
			DM.SetSubscibeState(true);
			GM.DEBUG_ENBLE_PAY = true;
			DM.settingData.JobsLockState = 1;
			DM.addJobsUnlockLv(0);
			// 100 s at level 1 is 5 periods × 3 = 15 gold, below that level's storage of 50.
			DM.setJobsStartTime(0, DateTime.Now.AddSeconds(-100).ToString("yyyyMMddHHmmss"));
			string before = Balances();
			Run("tap SDHomeScene.signUpBtnTappped");
			Assert.False(PersistentSingleton<RTTimeManager>.Instance.flag);
			foreach (int tab in new[] { 0, 1, 3 })
			{
				Run("tap RTSignUpPanel.btnTappedByIndex " + tab);
				Run("tap RTSignUpPanel.getSignUpReward");
			}
			// With pay enabled, the buy button still must not reach the pay bridge while offline.
			Run("tap RTSignUpPanel.buyFondBtnTapped");
			Run("tap RTRebatePanel.rebateBtnTapped");
			Tap(() => Find<RTRebatePanel>().consumeItems[0].getRewardBtnTapped());
			Run("tap RTPurchasePanel.initInPurchaseStore");
			Run("tap RTRewardWeekly.getRewardBtnTapped");
			Run("tap SDHomeScene.dispatchBtnTapped");
			var job = Find<RTJobsPanel>().jobs[0];
			Assert.Equal("15", job.goldCurrNum.ToString());
			Tap(() => job.collectBtnTapped());

			// No claim changed any balance.
			Assert.Equal(before, Balances());
			Assert.Equal(0, DM.settingData.allSignUpTimes + DM.settingData.signUpTimes + DM.settingData.consumeGotState[0]);
			// The daily gem date keeps its default value of 19700101.
			Assert.Equal("19700101", DM.settingData.lastGetDailyGem5Time);
			Assert.False(Logged("onPay("));
			// The collect tap leaves the job's 15 gold in place.
			Assert.Equal("15", DM.getJobsCurrGoldNum(0).ToString());
			// The clock warning is matched in its localized form, as SDGameManager.T returns it.
			Assert.True(Shown(SDGameManager.T("检测到本地时间异常，可能会对游戏造成问题。")));
		}
	}
}
