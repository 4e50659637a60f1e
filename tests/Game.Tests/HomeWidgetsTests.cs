/*
 * Tests for the home scene's smaller widgets, driven the way a player would drive them: session
 * commands (`tap`, `wait`, `show`) and direct `Engine` calls change the scene, and the asserts
 * then read components found by type. The red-dot tests set save values on `DM`, call `Refresh` so
 * the dots re-evaluate, and read the result through `Shown`, which also checks that each dot's
 * flag agrees with its badge. The helper-component tests build GameObjects at runtime and advance
 * one frame before reading the result. Most tests end by asserting that the engine logged no
 * errors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Host;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>The home red dots, reborn info, skins, helpers, countdown and dialogs.</summary>
	public class HomeWidgetsTests : GameTest
	{
		/// <summary>
		/// Formats a time the way the save's fourteen-digit timestamp fields store it, to the
		/// second.
		/// </summary>
		private static string Stamp(DateTime t) { return t.ToString("yyyyMMddHHmmss"); }

		/// <summary>
		/// Formats a time the way the save's eight-digit day fields store it, so a value equals
		/// `Today` only on the same calendar day.
		/// </summary>
		private static string Day(DateTime t) { return t.ToString("yyyyMMdd"); }

		/// <summary>
		/// The dots only re-evaluate when this runs, so every test that changes `DM` calls it
		/// before reading `Shown`.
		/// </summary>
		private void Refresh() { Run("tap SDHomeScene.refreshRedDots"); }

		/// <summary>A home red dot is shown: its flag and its badge object.</summary>
		private static bool Shown<T>() where T : RTBasicRedDotController
		{
			// The dot is looked up by type, so each red-dot type must have exactly one instance in
			// the scene for this to read the right one.
			T dot = Find<T>();
			// Fails the test if the flag and the visible badge disagree, so a dot cannot pass with
			// its flag set but its badge hidden.
			Assert.Equal(dot.isShowRedDot, dot.redDot.gameObject.activeSelf);
			return dot.isShowRedDot;
		}

		// ---- jobs ----

		[Fact]
		public void HomeRedDotsShowByTheirRulesAndTheNoviceGiftShowsTheNewbieButton()
		{
			StartHome();
			SDHomeScene home = Find<SDHomeScene>();
			// The later novice-gift checks depend on this dot sitting at index 11 of the
			// controller list.
			Assert.IsType<RTRedDotNoviceGift>(home.reddotsController[11]);
			// A fresh save: the hire and store refreshes and the first sign-up are due, nothing else.
			Assert.True(Shown<RTRedDotHire>());
			Assert.True(Shown<RTRedDotStore>());
			Assert.True(Shown<RTRedDotSignUp>());
			Assert.False(Shown<RTRedDotAchievement>());
			Assert.False(Shown<RTRedDotNoviceGift>());
			Assert.False(home.newbieBtn.gameObject.activeSelf);

			// Level 15 is the first novice-gift threshold, so reaching it turns on both the dot
			// and the newbie button.
			DM.SetMaxPassLevel(15);
			Refresh();
			Assert.True(Shown<RTRedDotNoviceGift>());
			Assert.True(home.newbieBtn.gameObject.activeSelf);
			// A shown novice-gift badge must also have its tween set to repeat.
			Assert.True(Find<RTRedDotNoviceGift>().redDot.GetComponent<DG.Tweening.DOTweenAnimation>().restarts > 0);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void RebornInfoShowsStonesAndDimensionAndOpensItsPanels()
		{
			StartHome();
			RTRebornInfo info = Find<RTRebornInfo>();
			Assert.Equal("0", info.elfStoneNumText.text);
			Assert.False(info.elfStoneStore.gameObject.activeSelf);
			// The stone count updates on the add alone, with no refresh tap in between.
			DM.addElfStoneNum(new Number(12));
			Assert.Equal("12", info.elfStoneNumText.text);

			// After a rebirth: the store shows, the first visit runs the relic-store tutorial, the next the share panel.
			DM.SetDimension(1);
			// With dimension 1 set, re-initialising the panel makes the elf-stone store appear and
			// the rebirth count read 1.
			Run("tap RTRebornInfo.initRebornInfoPanel");
			Assert.True(info.elfStoneStore.gameObject.activeSelf);
			Assert.Equal("RebornTimes1", info.rebornTimesText.text);
			// The relic-store tutorial intro appears after a delay, so the test waits before
			// checking it.
			Run("wait 1.5");
			Assert.True(info.popoutIntro.introLayer.gameObject.activeSelf);
			Assert.Equal("TUT_RELIC_STORE_1", info.popoutIntro.hintText.text);
			// The second initialisation shows the share panel in place of the tutorial and records
			// that the share was shown.
			Run("tap RTRebornInfo.initRebornInfoPanel");
			Assert.Equal("RebornTimes1", info.sharePanel.shareContentText.text);
			Assert.Equal(1, DM.settingData.FirstTimeShowShare);

			Run("tap RTRebornInfo.rebornInfoBtntapped");
			Assert.Contains("rebornTimesText: RebornTimes1", Run("show RTElfInfoPanel"));
			Assert.Contains("elfStoneNumText: 12", Run("show RTElfInfoPanel"));
			Run("tap RTRebornInfo.rebornStorebtnTapped");
			Assert.Contains("RELIC_NAME_10001", Run("show RTElfStorePanel"));
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void HomeSkinPicksTheSetOfTheDimension()
		{
			StartHome();
			RTHomeSkin skin = Find<RTHomeSkin>();
			// At dimension 0 the background is fully opaque and all chickens are shown.
			Run("tap RTHomeSkin.changeSkinByDimension 0");
			Assert.Equal(1f, skin.imgBg.color.a);
			Assert.All(skin.chickens, c => Assert.True(c.gameObject.activeSelf));

			Run("tap RTHomeSkin.changeSkinByDimension 4");
			// Compared to three decimal places, since 60/255 is not exact as a float.
			Assert.Equal(60 / 255f, skin.imgTower.color.a, 3);
			// The expected chicken is worked out with the same `Rand` arguments taken modulo 5, so
			// exactly one of the five chickens must be active, and it must be the one at that
			// index.
			int group = SDDataManager.Rand(0, 5, 4, 0) % 5;
			Assert.Equal(Enumerable.Range(0, 5).Select(i => i == group), skin.chickens.Select(c => c.gameObject.activeSelf));
			// At dimension 20 only one chicken remains active.
			Run("tap RTHomeSkin.changeSkinByDimension 20");
			Assert.Equal(1f, skin.imgWeaponshop.color.a);
			Assert.Single(skin.chickens, c => c.gameObject.activeSelf);
		}

		[Fact]
		public void FontHelpersFollowTheLanguage()
		{
			StartHome();
			// The language is restored in `finally` because tests share the static localization
			// state and run one after another.
			try
			{
				foreach (string language in new[] { "English", "Chinese (Traditional)" })
				{
					LocalizationManager.CurrentLanguage = language;
					var label = new GameObject("label");
					label.AddComponent<Text>().fontSize = 20;
					label.AddComponent<RTFontSizeHelper>();
					var cn = new GameObject("cn");
					var en = new GameObject("en");
					cn.SetActive(false);
					en.SetActive(false);
					var objs = new GameObject("objs").AddComponent<RTFontObjHelper>();
					objs.cnTrans = new[] { cn.transform };
					objs.enTrans = new[] { en.transform };
					// The helpers act once a frame has run, so nothing is checked before this
					// call.
					Engine.RunFrame();
					bool english = language == "English";
					// English shrinks a 20-point label to 15, while Traditional Chinese keeps 20;
					// the cn and en objects follow the same choice.
					Assert.Equal(english ? 15 : 20, label.GetComponent<Text>().fontSize);
					Assert.Equal(english, en.activeSelf);
					Assert.Equal(!english, cn.activeSelf);
				}
			}
			finally { LocalizationManager.CurrentLanguage = "English"; }
			Assert.Empty(Engine.Errors);
		}

		/// <summary>
		/// Builds a channel helper of type `T` on an object that has an `Image`, and lets the
		/// caller wire its target transform through `set`. It returns both objects, so a test can
		/// read the target's active state and the helper's sprite.
		/// </summary>
		private (GameObject helper, GameObject shown) ChannelHelper<T>(Action<T, Transform> set) where T : MonoBehaviour
		{
			var shown = new GameObject("shown");
			var helper = new GameObject(typeof(T).Name);
			helper.AddComponent<Image>();
			set(helper.AddComponent<T>(), shown.transform);
			return (helper, shown);
		}

		[Fact]
		public void ChannelHelpersShowOrHideTheirObjectsByChannel()
		{
			foreach (string channel in new[] { "OBMELIO", "OFFICIAL" })
			{
				// `StartHome` replaces `Session` without stopping the old one, so the previous
				// channel's session is stopped here first.
				Session?.Stop();
				StartHome(channel);
				var sprite = new Sprite();
				// The OBMELIO helper also swaps its `Image` sprite for `replaceSp`, which the test
				// checks by reference.
				var obmelio = ChannelHelper<RTObmeLioHelper>((h, t) => { h.objObmeLioShow = t; h.replaceSp = sprite; });
				var gp = ChannelHelper<RTGPHelper>((h, t) => h.objGPShow = t);
				var ios = ChannelHelper<RTIOSHelper>((h, t) => h.objIOSShow = t);
				Engine.RunFrame();
				bool isObmelio = channel == "OBMELIO";
				Assert.Equal(isObmelio, obmelio.shown.activeSelf);
				Assert.Equal(isObmelio, obmelio.helper.GetComponent<Image>().sprite == sprite);
				// The GP and iOS targets stay hidden on both channels tried.
				Assert.False(gp.shown.activeSelf);
				Assert.False(ios.shown.activeSelf);
			}
			Assert.Empty(Engine.Errors);
		}

		/// <summary>
		/// Builds an object driven by a remote switch. In the asserts below, index 0 follows key1,
		/// index 2 follows key3, and the default applies when no remote value is used.
		/// </summary>
		private GameObject OnlineParam(int paramIndex, bool defaultShowState)
		{
			var go = new GameObject("param" + paramIndex);
			RTOnlineParam param = go.AddComponent<RTOnlineParam>();
			param.paramIndex = paramIndex;
			param.defaultShowState = defaultShowState;
			return go;
		}

		[Fact]
		public void OnlineParamFollowsTheRemoteSwitchOrTheDefault()
		{
			// The switch values come from a file named by `GAME_ONLINE_PARAMS`, under the
			// `official_taptap` section. `Dispose` does not clear this variable, so `finally`
			// does.
			string file = Path.Combine(DataDir, "params.json");
			File.WriteAllText(file, "{\"official_taptap\":{\"key1\":\"OFF\",\"key2\":\"ON\",\"key3\":\"OFF\"}}");
			Environment.SetEnvironmentVariable("GAME_ONLINE_PARAMS", file);
			try
			{
				// The official channel keeps the scene's state.
				StartHome();
				GameObject official = OnlineParam(0, false);
				Engine.RunFrame();
				// On the official channel the object keeps its active state, even with a default
				// of false.
				Assert.True(official.activeSelf);
				Session.Stop();
				StartHome("TAPTAP");
				// Below level 20 the default holds without asking.
				GameObject early = OnlineParam(0, false);
				Engine.RunFrame();
				Assert.False(early.activeSelf);

				DM.SetMaxPassLevel(20);
				// From level 20 the remote values win: key1 and key3 are OFF, so all three objects
				// are hidden whatever their defaults.
				GameObject[] byKey = { OnlineParam(0, true), OnlineParam(2, true), OnlineParam(0, false) };
				Engine.RunFrame();
				Assert.Equal(new[] { false, false, false }, byKey.Select(g => g.activeSelf));
				// The home's own switches ask when it starts: key1 hides the ads button.
				Session.Stop();
				StartHome("TAPTAP");
				// The home scene's own switches are read at start, and key1 OFF hides the ads
				// button.
				Assert.False(Find<SDHomeScene>().watchAdsBtn.gameObject.activeSelf);
				File.WriteAllText(file, "{\"official_taptap\":{\"key1\":\"ON\",\"key2\":\"OFF\",\"key3\":\"ON\"}}");
				// Objects created after the file is rewritten pick up the new ON values.
				byKey = new[] { OnlineParam(0, false), OnlineParam(2, false) };
				Engine.RunFrame();
				Assert.Equal(new[] { true, true }, byKey.Select(g => g.activeSelf));

				// Service down: the default.
				Session.Stop();
				// With the servers off the switches cannot be read, so each object falls back to
				// its default (true, false).
				StartHome("TAPTAP", withServers: false);
				DM.SetMaxPassLevel(20);
				GameObject[] down = { OnlineParam(0, true), OnlineParam(2, false) };
				Engine.RunFrame();
				Assert.Equal(new[] { true, false }, down.Select(g => g.activeSelf));
			}
			finally { Environment.SetEnvironmentVariable("GAME_ONLINE_PARAMS", null); }
		}

		[Fact]
		public void CountDownDisablesTheButtonCountsDownAndReenables()
		{
			StartHome();
			RTCountDown cd = Find<RTSettingPanel>().uploadCD;
			// The stamp is set to now + 2 − `refreshDuration`, so the cooldown ends two seconds
			// from now and the text starts `00:00:0`.
			PlayerPrefs.SetString(cd.TAG + "RefreshTime", Stamp(DM.getMyCurrTime().AddSeconds(2 - cd.refreshDuration)));
			// Opening the settings panel makes the countdown read its stored time.
			Run("tap SDGameManager.gotoSettingPanelObmeLio");
			Assert.False(cd.cdBtn.enabled);
			// While cooling down, the button is disabled and faded to half alpha.
			Assert.Equal(0.5f, cd.cg.alpha);
			Assert.StartsWith("00:00:0", cd.cdTimeText.text);
			// Once the two seconds pass, the button is re-enabled at full alpha and the timer text
			// is cleared.
			Run("wait 2");
			Assert.True(cd.cdBtn.enabled);
			Assert.Equal(1f, cd.cg.alpha);
			Assert.Equal(string.Empty, cd.cdTimeText.text);

			// A new upload starts the full cooldown.
			Run("tap RTCountDown.saveRefreshTime");
			// `saveRefreshTime` stores the current time, and `initState` re-reads it. The
			// `00:19:5` prefix expects close to twenty minutes left.
			Run("tap RTCountDown.initState");
			Assert.False(cd.cdBtn.enabled);
			Assert.StartsWith("00:19:5", cd.cdTimeText.text);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void TopDownPanelToggles()
		{
			StartHome();
			RTShowTopDownAnim anim = Find<RTShowTopDownAnim>();
			// The first tap collapses the panel: `showState` turns false, the viewport height
			// becomes −423, the red dot shows and sprite 0 is used. The second tap reverses each
			// of these.
			Run("tap RTShowTopDownAnim.TopDownBtnTapped");
			Assert.False(anim.showState);
			Assert.Equal(new Vector2(0, -423), anim.viewport.sizeDelta);
			Assert.True(anim.reddot.gameObject.activeSelf);
			Assert.Same(anim.topdownSps[0], anim.topDownImg.sprite);
			Run("tap RTShowTopDownAnim.TopDownBtnTapped");
			Assert.True(anim.showState);
			Assert.Equal(new Vector2(0, 100), anim.viewport.sizeDelta);
			Assert.False(anim.reddot.gameObject.activeSelf);
			Assert.Same(anim.topdownSps[1], anim.topDownImg.sprite);
		}

		[Fact]
		public void DialogLayerShowsParsedLinesOneByOneThenCallsTheEnd()
		{
			StartHome();
			// The parser splits on `|` into `title:"content"` pairs; a `NULL` title becomes an
			// empty string.
			List<SLSceneDialog_Dialog> dialogs = Find<SLDialogsManager>().createADialog("xx2:\"Come here!\"|NULL:\"Yep\"");
			Assert.Equal(new[] { "xx2", "" }, dialogs.Select(d => d.title));
			Assert.Equal(new[] { "Come here!", "Yep" }, dialogs.Select(d => d.content));

			RTHomeUIController ui = Find<RTHomeUIController>();
			SLDialogManager layer = ui.dialogLayer;
			int ended = 0;
			Engine.Invoke(() =>
			{
				ui.ShowDialogLayer();
				// The end callback counts the call and hides the layer, which is what the final
				// alpha and raycast checks observe.
				layer.ShowDialogs(dialogs, "dialogs_test", null, null, d => { ended++; ui.HideDialogLayer(); });
			});
			// The layer fades in, so the test waits a second before reading alpha and text.
			Run("wait 1");
			Assert.Equal(1f, layer.GetComponent<CanvasGroup>().alpha);
			Assert.Equal("xx2", layer.title.text);
			Assert.Equal("Come here!", layer.content.text);
			// The first speaker's portrait goes on the left image, using `characterImage[1]`.
			Assert.Same(layer.characterImage[1], layer.headImageLeft.sprite);
			Run("tap SLDialogManager.DialogButtoTapped");
			Assert.Equal(string.Empty, layer.title.text);
			Assert.Equal("Yep", layer.content.text);
			// The first tap moves to the second line, and the end callback has not run yet.
			Assert.Equal(0, ended);
			Run("tap SLDialogManager.DialogButtoTapped");
			// A tap on the last line runs the end callback exactly once and leaves the layer
			// invisible and not blocking input.
			Assert.Equal(1, ended);
			Assert.Equal(0f, layer.GetComponent<CanvasGroup>().alpha);
			Assert.False(layer.GetComponent<CanvasGroup>().blocksRaycasts);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void SpeechSceneFadesItsLinesThenInvokesItsEventAndHides()
		{
			StartHome();
			var go = new GameObject("speech");
			go.AddComponent<CanvasGroup>();
			SLSpeechScene speech = go.AddComponent<SLSpeechScene>();
			speech.speechText = new GameObject("text").AddComponent<Text>();
			speech.speechText.transform.SetParent(go.transform);
			// The speech scene is built at runtime, so one frame runs before it is used.
			Engine.RunFrame();
			int fired = 0;
			var done = new UnityEvent();
			done.AddListener(() => fired++);
			Engine.Invoke(() => speech.ShowSpeechScene(new List<string> { "Long ago", "a kingdom" }, done));
			Engine.RunSeconds(1f);
			Assert.Equal("Long ago", speech.speechText.text);
			// At one second the first line is mid-fade, with alpha between 0.3 and 0.7.
			Assert.InRange(speech.speechText.color.a, 0.3f, 0.7f);
			Engine.RunSeconds(2.5f);
			Assert.Equal("a kingdom", speech.speechText.text);
			// By about 8.1 s in total (1 + 2.5 + 4.6) the event has fired, but the object is still
			// active while it fades out.
			Engine.RunSeconds(4.6f);
			Assert.Equal(1, fired);
			Assert.True(go.activeSelf);
			Engine.RunSeconds(2f);
			// After two more seconds the object is hidden with alpha 0.
			Assert.False(go.activeSelf);
			Assert.Equal(0f, go.GetComponent<CanvasGroup>().alpha);
		}

		[Fact]
		public void TriggerZoneFiresOnceForItsTagAndBySide()
		{
			StartHome();
			var zone = new GameObject("zone").AddComponent<SLTriggerManager>();
			var events = new List<string>();
			zone.endingTriggerEvent = new UnityEvent();
			zone.endingTriggerEvent.AddListener(() => events.Add("enter"));
			var other = new GameObject("enemy").AddComponent<Collider2D>();
			other.tag = "Enemy";
			var player = new GameObject("player").AddComponent<Collider2D>();
			player.tag = "Player";
			// The trigger is sent directly with `SendMessage` rather than through physics. The
			// Enemy tag is ignored.
			zone.SendMessage("OnTriggerEnter2D", other);
			Assert.Empty(events);
			zone.SendMessage("OnTriggerEnter2D", player);
			// The Player's second entry is ignored, because the zone fires once by default.
			zone.SendMessage("OnTriggerEnter2D", player);
			Assert.Equal(new[] { "enter" }, events);

			zone.triggerOnce = false;
			zone.isTriggerDirectionAffectEvent = true;
			zone.endingTriggerEvent_Left = new UnityEvent();
			zone.endingTriggerEvent_Left.AddListener(() => events.Add("left"));
			zone.endingTriggerEvent_Right = new UnityEvent();
			zone.endingTriggerEvent_Right.AddListener(() => events.Add("right"));
			player.transform.position = new Vector3(5, 0, 0);
			// The zone sits at the origin, so x = 5 fires the right event and x = −5 the left.
			// With sides enabled, the plain event no longer fires.
			zone.SendMessage("OnTriggerEnter2D", player);
			player.transform.position = new Vector3(-5, 0, 0);
			zone.SendMessage("OnTriggerEnter2D", player);
			Assert.Equal(new[] { "enter", "right", "left" }, events);
		}

		// ---- red dot families ----

		[Fact]
		public void RefreshRedDotsFollowTheirClocks()
		{
			StartHome();
			DateTime now = DM.getMyCurrTime();
			// Hire: knightsRefreshSeconds after the last refresh.
			DM.settingData.employersRefreshTime = Stamp(now.AddSeconds(60 - SDConstants.knightsRefreshSeconds));
			Refresh();
			Assert.False(Shown<RTRedDotHire>());
			DM.settingData.employersRefreshTime = Stamp(now.AddSeconds(-SDConstants.knightsRefreshSeconds));
			Refresh();
			Assert.True(Shown<RTRedDotHire>());

			// Store: the random goods not yet refreshed today.
			DM.settingData.randomGoodsRefreshTime = Day(now);
			Refresh();
			Assert.False(Shown<RTRedDotStore>());
			DM.settingData.randomGoodsRefreshTime = Day(now.AddDays(-1));
			Refresh();
			Assert.True(Shown<RTRedDotStore>());

			// Sign-up: three signs in a cycle started two days ago, today's daily item and gem taken: hidden.
			DM.settingData.firstDaySignUpTime = Day(now.AddDays(-2));
			DM.settingData.signUpTimes = 3;
			DM.settingData.lastSignUpTime = Day(now);
			DM.settingData.lastGetDailyGem5Time = Day(now);
			Refresh();
			Assert.False(Shown<RTRedDotSignUp>());
			// The day's sign is due.
			DM.settingData.firstDaySignUpTime = Day(now.AddDays(-3));
			Refresh();
			Assert.True(Shown<RTRedDotSignUp>());
			// A skipped day restarts the cycle from today.
			DM.settingData.firstDaySignUpTime = Day(now.AddDays(-5));
			Refresh();
			Assert.True(Shown<RTRedDotSignUp>());
			Assert.Equal(0, DM.settingData.signUpTimes);
			Assert.Equal(Day(now), DM.settingData.firstDaySignUpTime);
			// Daily gem and a bought fund tier show it too.
			DM.settingData.signUpTimes = 1;
			Refresh();
			Assert.False(Shown<RTRedDotSignUp>());
			DM.settingData.lastGetDailyGem5Time = Day(now.AddDays(-1));
			Refresh();
			Assert.True(Shown<RTRedDotSignUp>());
			DM.settingData.lastGetDailyGem5Time = Day(now);
			DM.settingData.fondPurchaseState = true;
			Refresh();
			Assert.True(Shown<RTRedDotSignUp>());
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void TierRedDotsShowUnclaimedReachedTiers()
		{
			StartHome();
			// Activity: first-pass milestones 20, 50, 100...
			DM.SetNewBestLevel(19);
			Refresh();
			Assert.False(Shown<RTReddotActivity>());
			DM.SetNewBestLevel(60);
			Refresh();
			Assert.True(Shown<RTReddotActivity>());
			DM.playerData.firstTimePassLvReward[0] = 1;
			DM.playerData.firstTimePassLvReward[1] = 1;
			Refresh();
			Assert.False(Shown<RTReddotActivity>());

			// Charge and consume tiers.
			DM.playerData.playerChargeNum = 6;
			Refresh();
			Assert.True(Shown<RTReddotChargeConsume>());
			DM.settingData.chargeGotState[0] = 1;
			Refresh();
			Assert.False(Shown<RTReddotChargeConsume>());
			DM.playerData.playerConsumeGemNum = 100;
			Refresh();
			Assert.True(Shown<RTReddotChargeConsume>());

			// Novice gifts at levels 15, 30 and 50, each shown for a day.
			SDHomeScene home = Find<SDHomeScene>();
			// At level 30 only gift 1 is marked shown; gift 2 waits even though its level is
			// reached.
			DM.SetMaxPassLevel(30);
			Refresh();
			Assert.True(Shown<RTRedDotNoviceGift>());
			Assert.Equal(1, DM.settingData.NoviceGift1Showed);
			Assert.Equal(0, DM.settingData.NoviceGift2Showed);
			// Once gift 1 is a day old it is finished and gift 2 is shown.
			DM.settingData.NoviceGift1StartTTime = Stamp(DM.getMyCurrTime().AddDays(-1));
			Refresh();
			Assert.Equal(1, DM.settingData.NoviceGift1Finish);
			Assert.Equal(1, DM.settingData.NoviceGift2Showed);
			Assert.True(home.newbieBtn.gameObject.activeSelf);
			// Once gift 2 is two days old and level 50 is not reached, no gift is shown and the
			// newbie button hides.
			DM.settingData.NoviceGift2StartTTime = Stamp(DM.getMyCurrTime().AddDays(-2));
			Refresh();
			Assert.False(Shown<RTRedDotNoviceGift>());
			Assert.False(home.newbieBtn.gameObject.activeSelf);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void MaterialRedDotsShowWhenEnoughIsHeld()
		{
			StartHome();
			// Exchange: 10 wood, 50 stone or 500 copper.
			DM.changeStoneNum(49);
			Refresh();
			Assert.False(Shown<RTRedDotExchange>());
			DM.changeStoneNum(1);
			Refresh();
			Assert.True(Shown<RTRedDotExchange>());

			// Altar: star materials 10021..10024 against 20, 80, 150, 300.
			DM.addMaterial(10022, 79);
			Refresh();
			Assert.False(Shown<RTRedDotAltar>());
			DM.addMaterial(10024, 300);
			Refresh();
			Assert.True(Shown<RTRedDotAltar>());

			// Forge: the materials of a type at the forge level (level 1, type 1: 10006:5|10007:10).
			DM.addMaterial(10006, 5);
			DM.addMaterial(10007, 9);
			Refresh();
			Assert.False(Shown<RTReddotForge>());
			DM.addMaterial(10007, 1);
			Refresh();
			Assert.True(Shown<RTReddotForge>());
			Assert.Equal((SDConstants.ForgeType)1, Find<RTReddotForge>().forgeType);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void QuestRedDotsShowFinishedAchievementsNpcOffersAndTargets()
		{
			StartHome();
			// Achievement 1: three logins (the first day counted at the start).
			Assert.False(Shown<RTRedDotAchievement>());
			// The start already counted one login, so adding two reaches the three logins of
			// achievement 1. The league dot follows the achievement, and claiming it hides both.
			DM.addAchievementDataByType("login", 2);
			Refresh();
			Assert.True(Shown<RTRedDotAchievement>());
			Assert.True(Shown<RTRedDotLeague>());
			Assert.False(Shown<RTRedDotCongress>());
			DM.getAchievements().First(a => a.id == 1).isRewardReceived = true;
			Refresh();
			Assert.False(Shown<RTRedDotAchievement>());
			Assert.False(Shown<RTRedDotLeague>());

			// Once the decoration tutorial is done, the congress hall's offers show league and congress.
			DM.settingData.tut_deco = 1;
			Refresh();
			Assert.Equal(SDConstants.NPCState.MissionCanDispatch, DM.getNpcState(2));
			Assert.True(Shown<RTRedDotLeague>());
			Assert.True(Shown<RTRedDotCongress>());
			for (int i = 0; i < 3; i++) DM.setNpcState(i, SDConstants.NPCState.Idle);

			// Target: the count of targets, then the done sprite once one is done.
			RTRedDotTarget target = Find<RTRedDotTarget>();
			// One open target shows a count of 1 with sprite 1. Twenty kills complete it: the
			// sprite switches to 0, the count clears, and congress shows.
			DM.addToTargetList(11004, "enemyAll", 0, "enemyAll", 0);
			Refresh();
			Assert.True(Shown<RTRedDotTarget>());
			Assert.Equal("1", target.targetNumText.text);
			Assert.Same(target.redDotSprites[1], target.redotImg.sprite);
			Assert.False(Shown<RTRedDotCongress>());
			for (int i = 0; i < 20; i++) DM.addTargetkilledMonsterNum(1);
			Refresh();
			Assert.Same(target.redDotSprites[0], target.redotImg.sprite);
			Assert.Equal(string.Empty, target.targetNumText.text);
			Assert.True(Shown<RTRedDotCongress>());
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void FlipRedDotsAlternateAndShareIsAChance()
		{
			StartHome();
			// The train dot flips on each refresh, so two refreshes return it to its first state;
			// the deco dot flips the same way.
			bool train = Shown<RTReddotTrain>();
			Refresh();
			Assert.NotEqual(train, Shown<RTReddotTrain>());
			Refresh();
			Assert.Equal(train, Shown<RTReddotTrain>());

			bool deco = Shown<RTRedDotDeco>();
			Refresh();
			Assert.NotEqual(deco, Shown<RTRedDotDeco>());

			var shares = new List<bool>();
			// The share dot is chosen at random, so over forty checks the test expects to see both
			// outcomes.
			for (int i = 0; i < 40; i++)
			{
				Engine.Invoke(() => Find<RTReddotShare>().CheckRedDot());
				shares.Add(Shown<RTReddotShare>());
			}
			Assert.Contains(true, shares);
			Assert.Contains(false, shares);
			Assert.Empty(Engine.Errors);
		}
	}
}
