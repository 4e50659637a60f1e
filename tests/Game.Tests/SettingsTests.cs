/*
 * Tests drive the game through the GameTest harness and then check saved data (DM), managers (GM),
 * components found in the scene, the popout on top, and logged lines. StartHome and StartGame
 * start the game, optionally on a named channel. Run sends commands such as a tap on a component
 * method, a key press, or a pause or resume. Dispose clears the language variable that some tests
 * set, so no later test starts in a forced language. Most tests end by asserting that the engine
 * logged no errors.
 */
using System;
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.Host;
using Xunit;

namespace Game.Tests
{
	/// <summary>Settings, language, push, rate, debug cheats, the OBMELIO back key and login, and the pay bridge.</summary>
	public class SettingsTests : GameTest
	{
		/// <summary>
		/// Product id that the buy tests expect in the logged onPay calls and in the pay bridge's
		/// product field.
		/// </summary>
		private const string Gem50 = "com.elrivik.infiniteknights.gem50";

		/// <summary>The popout on top (the last one opened that is still shown).</summary>
		private static SLPopoutController Popout()
		{
			// Only popouts whose object is active in the hierarchy count, so a closed popout is
			// skipped. With none active this returns null, which the rate test asserts.
			return UnityEngine.Object.FindObjectsOfType<SLPopoutController>().LastOrDefault(p => p.gameObject.activeInHierarchy);
		}

		private static void TapPopout(bool confirm)
		{
			SLPopoutController popout = Popout();
			// The popout is fetched before Invoke, so the tap goes to the popout that was on top
			// at the time of the call.
			Engine.Invoke(() => { if (confirm) popout.ConfirmTapped(); else popout.CancelTapped(); });
			// One second of game time lets the tapped popout close and any follow-up popout open
			// before the next assertion reads Popout().
			Engine.RunSeconds(1f);
		}

		public override void Dispose()
		{
			Environment.SetEnvironmentVariable("GAME_SYSTEM_LANGUAGE", null);
			base.Dispose();
		}

		[Fact]
		public void MusicAndSoundTogglesMuteTheAudioAndSurviveARestart()
		{
			StartHome();
			Run("tap RTSettingPanel.musicBtnTapped");
			Run("tap RTSettingPanel.soundEffectBtnTapped");
			Assert.False(DM.settingData.isMusicOn);
			Assert.False(DM.settingData.isSoundEffectOn);
			Assert.True(GM.audioManager.musicSource.mute);
			Assert.True(GM.audioManager.soundSource.mute);
			// Alpha 125 is the dimmed icon expected while music is off.
			Assert.Equal(new Color32(255, 255, 255, 125), (Color32)Find<RTSettingPanel>().musicImage.color);

			// Starting home again acts as a restart, so the mute flags must come from the saved
			// settings and not from memory.
			StartHome();
			Assert.False(DM.settingData.isMusicOn);
			Assert.True(GM.audioManager.musicSource.mute);
			Assert.True(GM.audioManager.soundSource.mute);
			// Turning music back on after the restart must both unmute the source and start it
			// playing.
			Run("tap RTSettingPanel.musicBtnTapped");
			Assert.False(GM.audioManager.musicSource.mute);
			Assert.True(GM.audioManager.musicSource.isPlaying);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void SettingsPanelShowsVersionPlayerInfoAndTheCloudSaveCooldown()
		{
			StartHome();
			DM.playerData.kingdomName = "Camelot";
			DM.SetDimension(3);
			DM.ChangePlayerOnlineTime(125);
			DM.settingData.battleTimes = 7;
			// The key is used exactly as spelled. The stored time is 300 s in the past, in the
			// yyyyMMddHHmmss format.
			PlayerPrefs.SetString("upoadDataRefreshTime", DM.getMyCurrTime().AddSeconds(-300).ToString("yyyyMMddHHmmss"));
			RTSettingPanel panel = Find<RTSettingPanel>();
			Run("tap SDGameManager.gotoSettingPanelObmeLio");
			Run("tap RTSettingPanel.showPlayerInfoPanel");
			Assert.Equal("Camelot", panel.kingdomNamePart1.text);
			Assert.Equal("3 Generation", panel.kingdomNamePart2.text);
			Assert.Equal("PlayerGameTime：\nPlayerBattleTimes：\nPlayerMaxPassLevel：\n", panel.playerInfoText.text);
			// 125 s online is shown as 2.08 minutes (125 / 60 ≈ 2.083), and the battle count 7
			// follows on the next line.
			Assert.StartsWith("2.08MINUTE\n7\n", panel.playerInfoText2.text);
			// The upload was 300 s ago: its button waits out the rest of the 1200 s cooldown.
			Assert.False(panel.uploadCD.cdBtn.enabled);
			// 1200 − 300 leaves 900 s, shown as 00:15:00. A few seconds of run time still leave
			// the text starting with "00:1".
			Assert.StartsWith("00:1", panel.uploadCD.cdTimeText.text);
			Assert.False(panel.backHomeBtn.gameObject.activeSelf);

			Run("tap RTSettingPanel.VersionContentBtnTapped");
			Assert.Equal("VERSION_CONTENT", Popout().messageText.text);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void LanguageFollowsTheDeviceAtStartAndSwitches()
		{
			// The environment variable stands in for the device language that the start scene
			// reads.
			Environment.SetEnvironmentVariable("GAME_SYSTEM_LANGUAGE", "ChineseTraditional");
			StartGame();
			// 1.5 s gives the start scene time to apply the language before it is read.
			Engine.RunSeconds(1.5f);
			Assert.Equal("Chinese (Traditional)", LocalizationManager.CurrentLanguage);
			Run("tap RTSetupLanguage.setAsCN");
			Assert.Equal("Chinese (Simplified)", LocalizationManager.CurrentLanguage);
			Run("tap RTSetupLanguage.setAsEN");
			Assert.Equal("English", LocalizationManager.CurrentLanguage);

			// A plain "Chinese" device language maps to Simplified.
			Environment.SetEnvironmentVariable("GAME_SYSTEM_LANGUAGE", "Chinese");
			StartHome();
			Assert.Equal("Chinese (Simplified)", LocalizationManager.CurrentLanguage);
			Assert.True(Logged("Homescene Current Language:Chinese (Simplified)"));

			// With no device language set, the game starts in English.
			Environment.SetEnvironmentVariable("GAME_SYSTEM_LANGUAGE", null);
			StartGame();
			Assert.Equal("English", LocalizationManager.CurrentLanguage);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void PushToggleShowsItsStateAndPausesStepThroughTheNotices()
		{
			StartHome();
			// A new save's hire tutorial turns push on; the settings panel shows it when opened, the toggle flips it.
			Assert.True(DM.settingData.enablePush);
			Run("tap SDGameManager.gotoSettingPanelObmeLio");
			Assert.Equal("ON", Find<RTAndroidPush>().stateText.text);
			Run("tap RTAndroidPush.pushBtnTapped");
			Assert.False(DM.settingData.enablePush);
			Assert.Equal("OFF", Find<RTAndroidPush>().stateText.text);
			Run("tap RTAndroidPush.pushBtnTapped");
			Assert.True(DM.settingData.enablePush);
			Assert.Equal("ON", Find<RTAndroidPush>().stateText.text);

			// Each pause moves one step through the notices. The first asks for permission and
			// schedules the hero notice with 600, leaving the second notice flag at 0.
			Run("pause");
			Assert.Equal(1, DM.settingData.PushPermission);
			Assert.Equal(1, DM.settingData.PushNoti10);
			Assert.Equal(0, DM.settingData.PushNoti20);
			Assert.True(Logged("Android: pushNotification(NOTI_TITLE_HERO, NOTI_1, 600)"));
			// The second pause schedules the next notice with 1200.
			Run("pause");
			Assert.Equal(1, DM.settingData.PushNoti20);
			Assert.True(Logged("Android: pushNotification(NOTI_TITLE, NOTI_2, 1200)"));
			// Resuming clears any scheduled notices.
			Run("resume");
			Assert.True(Logged("Android: clearNotification()"));
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void RatePopoutAsksAtTheNamedBattleCountsOnStoreChannelsAndRemembersTheAnswer()
		{
			// The official channel never asks.
			StartHome();
			// Three battles on the default channel, which never asks.
			DM.settingData.battleTimes = 3;
			Run("tap RTRateController.checkIfShowRate");
			Assert.Null(Popout());

			// On the store channel, 4 battles do not bring up the popout, but 8 do.
			StartHome("TAPTAP");
			DM.settingData.battleTimes = 4;
			Run("tap RTRateController.checkIfShowRate");
			Assert.Null(Popout());
			DM.settingData.battleTimes = 8;
			Run("tap RTRateController.checkIfShowRate");
			Assert.Equal("RATE_CONTENT", Popout().messageText.text);
			// Declining is remembered and offers the feedback mail.
			TapPopout(false);
			Assert.Equal(1, DM.settingData.InfiniteKniightRateState);
			Assert.Equal("RATE_FEEDBACK_CONTENT", Popout().messageText.text);
			TapPopout(true);
			Assert.True(Logged("OpenURL: mailto:"));

			// The answer survives the restart, so 15 battles no longer ask.
			StartHome("TAPTAP");
			DM.settingData.battleTimes = 15;
			Run("tap RTRateController.checkIfShowRate");
			Assert.Null(Popout());
			// Accepting opens the store page and is remembered too.
			DM.settingData.InfiniteKniightRateState = 0;
			Run("tap RTRateController.checkIfShowRate");
			TapPopout(true);
			Assert.True(Logged("OpenURL: https://www.taptap.com/app/144794"));
			Assert.Equal(1, DM.settingData.InfiniteKniightRateState);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void DebugCheatsGrantCurrenciesAndResourcesAndClearTheSave()
		{
			StartHome();
			Number coin = DM.GetCoin();
			int tickets = DM.getAdsTicketsNum();
			Run("tap RTDebugManager.addCoin10");
			Run("tap RTDebugManager.addGem10");
			Run("tap RTDebugManager.addTicket100");
			// Coins are compared as text. addCoin10 adds 1000000 on top of the starting amount.
			Assert.Equal((coin + new Number("1000000")).ToString(), DM.GetCoin().ToString());
			// The gem check is absolute, so it relies on the new save holding no gems.
			Assert.Equal(10000, DM.GetGem());
			Assert.Equal(tickets + 100, DM.getAdsTicketsNum());

			// With no mine open nothing is granted; with the wood and stone mines at level 2 and 1,
			// one minute yields 120 wood and 60 stone.
			Run("tap RTDebugManager.add1minDispatchResource");
			Assert.Equal(0, DM.getWoodNum());
			// The mines are upgraded only after the pass level is raised to 5.
			DM.SetMaxPassLevel(5);
			DM.upgradeWoodMineLv();
			DM.upgradeWoodMineLv();
			DM.upgradeStoneMineLv();
			int online = DM.GetPlayerOnlineTime();
			Run("tap RTDebugManager.add1minDispatchResource");
			Assert.Equal(120, DM.getWoodNum());
			Assert.Equal(60, DM.playerData.dispatch.StoneNum);
			// No copper mine was upgraded, so no copper is granted.
			Assert.Equal(0, DM.playerData.dispatch.CopperNum);
			// The cheat also advances online time by at least the minute it grants.
			Assert.True(DM.GetPlayerOnlineTime() >= online + 60);
			Assert.Equal("YouGetRewards", Popout().titleText.text);

			// Clearing the save is checked by starting the game again from scratch.
			Run("tap RTDebugManager.clearDataBtnTapped");
			StartGame();
			Assert.Equal(0, DM.GetGem());
			Assert.Equal(0, DM.getWoodNum());
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void ObmelioLoginSetsTheUserRoleSubmitsGoToTheActivityAndTheBackKeyAsks()
		{
			StartGame("OBMELIO");
			// Logging in on this channel calls the Android bridge and stores "local-user" as the
			// user id.
			Run("tap RTGooglePlayManager.loginZY");
			Assert.True(Logged("Android: loginBtnTapped()"));
			Assert.Equal("local-user", PersistentSingleton<RTObmeLioPay>.Instance.p_userId);
			Assert.True(GM.isZYLogin);
			Assert.True(Find<RTStartScene>().isDeviceSupportGooglePlay);

			// No role yet: nothing is submitted.
			Run("tap RTSubmitController.enterGameSubmit");
			Assert.False(Logged("Android: enterGameSubmit("));
			// Once the account and kingdom name are set, the role submit logs them along with the
			// save's role creation time.
			DM.playerData.ZYAccount = PersistentSingleton<RTObmeLioPay>.Instance.p_userId;
			DM.playerData.kingdomName = "Camelot";
			Run("tap RTSubmitController.createRoleSubmit");
			Assert.True(Logged("Android: createRoleSubmit(0, local-user, Camelot, " + DM.playerData.roleCreateUnixTime + ")"));

			// Start goes to home, and the settings panel is closed so the Escape test starts with
			// it hidden.
			Run("tap RTStartScene.startBtnTapped");
			Run("tap RTSettingPanel.closeBtnTapped");
			Assert.False(Find<RTSettingPanel>().gameObject.activeSelf);
			// Declining to exit at home opens the settings panel (with its cloud save).
			Run("key Escape");
			Assert.StartsWith("退出游戏前请使用云存档功能上传数据", Popout().messageText.text);
			TapPopout(false);
			Assert.True(Find<RTSettingPanel>().gameObject.activeSelf);
			Assert.False(Logged("Android: exitZY("));
			// The second Escape is confirmed, which calls the channel's exit.
			Run("key Escape");
			TapPopout(true);
			Assert.True(Logged("Android: exitZY()"));
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void ObmelioBuyGetsAnOrderIdAndCallsOnPayButTheUnpaidOrderGrantsNothing()
		{
			StartHome("OBMELIO");
			int gems = DM.GetGem();
			// Buying on this channel first gets an order id, then logs onPay with the product,
			// that order id, 0, the user and the kingdom name.
			Run("tap RTPurchasePanel.buyGem50");
			RTObmeLioPay pay = PersistentSingleton<RTObmeLioPay>.Instance;
			Assert.NotEqual(string.Empty, pay.p_oderId);
			Assert.Equal(Gem50, pay.p_productId);
			Assert.True(Logged("Android: onPay(" + Gem50 + ", " + pay.p_oderId + ", 0, local-user, Camelot)"));

			// The server never answers paid: neither the order nor the list of orders grants anything.
			Run("tap RTObmeLioPay.selectOrderIDState local-user " + pay.p_oderId);
			Assert.False(pay.flagOrderIdPaySuccess);
			Assert.Equal(string.Empty, pay.oderIdState);
			Run("tap RTObmeLioPay.selectAllOrderIDState local-user");
			Assert.Empty(pay.uncompleteOrderIds);
			// Two seconds pass with no payment, and the gem count is unchanged.
			Engine.RunSeconds(2f);
			Assert.Equal(gems, DM.GetGem());
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void OtherChannelsCallOnPayWithTheProductAndGetNoPayment()
		{
			// On other channels onPay gets only the product id, and no order id is requested.
			StartHome("TAPTAP");
			int gems = DM.GetGem();
			Run("tap RTPurchasePanel.buyGem50");
			Assert.True(Logged("Android: onPay(" + Gem50 + ")"));
			Assert.Equal(string.Empty, PersistentSingleton<RTObmeLioPay>.Instance.p_oderId);
			Engine.RunSeconds(2f);
			Assert.Equal(gems, DM.GetGem());
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void ObmelioBuyWithThePayServerDownCallsNoPayment()
		{
			// With the servers off, the order request fails with a logged exception, so onPay is
			// never called and no gems are granted.
			StartHome("OBMELIO", withServers: false);
			int gems = DM.GetGem();
			Run("tap RTPurchasePanel.buyGem50");
			Assert.True(Logged("pelnolix catch exception param"));
			Assert.False(PersistentSingleton<RTObmeLioPay>.Instance.flagRequestOrderId);
			Assert.False(Logged("Android: onPay("));
			Assert.Equal(gems, DM.GetGem());
		}
	}
}
