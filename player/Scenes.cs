using System;
using UnityEngine;
using UnityEngine.Host;
using UnityEngine.UI;

namespace GamePlayer
{
	/// <summary>
	/// The scene list, as the build settings and the scenes would hold it: each scene the game loads by
	/// name, with the game components at its root and the few serialized values a job needs that no
	/// code sets. Everything else a scene holds is filled in by the engine stand-in (placeholders).
	/// </summary>
	public static class Scenes
	{
		public const string Splash = "Splash";

		public static void Register(string channel)
		{
			var channelType = (SDConstants.ChannelType)Enum.Parse(typeof(SDConstants.ChannelType), channel);
			var open = new SceneDefinition("Open", typeof(RTStartScene), typeof(SDDataManager), typeof(SDGameManager),
					typeof(UIEffectManager), typeof(SLEffectManager), typeof(RTTimeManager))
				.Set<SDGameManager>(gm => gm.channelType = channelType)
				.Array<SLEffectManager>("equipFrameSps", 5)
				.Array<SLEffectManager>("storeItemBgSps", 2)
				.Array<SLEffectManager>("rarityFrameSps", 5)
				.Array<SLEffectManager>("rarityBigFrameSps", 5)
				.Array<SLEffectManager>("careerIconSps", 9)
				.Array<SLEffectManager>("careerRareTagSps", 4)
				.Array<SLEffectManager>("heroDetailFrameSps", 5)
				.Array<SLEffectManager>("heroStatusSps", 5);
			var home = new SceneDefinition("HomeScene", typeof(SDHomeScene))
				.Array<SDHomeScene>("watchAdsSps", 4);
			var game = new SceneDefinition("GameScene", typeof(SDBattleManager));

			HomeWidgets(open, home);
			Settings(open, home, game);
			Hiring(home);
			KnightGrowth(home);
			BagStoreForge(home);
			Rewards(home);
			HomeHub(home);
			SceneDefinition reborn = Quests(home);
			CloudSave(open, home);
			Battle(game);

			Engine.RegisterScene(new SceneDefinition(Splash, typeof(SplashScene)));
			Engine.RegisterScene(open);
			Engine.RegisterScene(home);
			Engine.RegisterScene(game);
			Engine.RegisterScene(reborn);
		}

		/// <summary>Red dots, reborn info, skins, dialogs and the small helpers of the home and start screens.</summary>
		private static void HomeWidgets(SceneDefinition open, SceneDefinition home)
		{
			// The red dots the home screen refreshes; index 11 is the novice gift's, 16 the team's (a knight could
			// join the battle team), which the level list checks too when it opens, and 17 its copy on the tower button.
			home.Array<SDHomeScene>("reddotsController", typeof(RTRedDotHire), typeof(RTRedDotStore), typeof(RTRedDotAchievement),
				typeof(RTRedDotSignUp), typeof(RTReddotActivity), typeof(RTReddotForge), typeof(RTRedDotLeague), typeof(RTReddotTrain),
				typeof(RTRedDotDeco), typeof(RTRedDotTarget), typeof(RTReddotChargeConsume), typeof(RTRedDotNoviceGift),
				typeof(RTReddotShare), typeof(RTRedDotExchange), typeof(RTRedDotAltar), typeof(RTRedDotCongress),
				typeof(RTRedDotAutoEquipKnight), typeof(RTChildReddot));
			// The level list's team badge is that one; the ads button, with its countdown as its own text, shows or
			// hides by the first online switch (key1).
			home.Set<SDHomeScene>(h => {
				h.levelSelectPanel.GetComponent<SDLevelSelect>().reddotController = h.reddotsController[16];
				((RTChildReddot)h.reddotsController[17]).parentReddot = h.reddotsController[16];
				h.watchAdsCDTimeText.transform.SetParent(h.watchAdsBtn, false);
				h.watchAdsBtn.gameObject.AddComponent<RTOnlineParam>();
			});
			// The field's red dot.
			home.Roots.Add(typeof(RTRedDotField));
			home.Set<RTRedDotField>(f => UnityEngine.Object.FindObjectOfType<SDHomeScene>().fieldRedDotController = f);
			// The target badge switches between its done (0) and count (1) sprites.
			home.Array<RTRedDotTarget>("redDotSprites", 2);
			// The home skin, the top-down menu and the dialog layer with its dialog sets.
			home.Roots.Add(typeof(RTHomeSkin));
			home.Roots.Add(typeof(RTShowTopDownAnim));
			home.Roots.Add(typeof(RTHomeUIController));
			home.Roots.Add(typeof(SLDialogsManager));
			home.Array<RTShowTopDownAnim>("topdownSps", 2);
			home.Array<SLDialogManager>("characterImage", 5);
			// Five decorations, one a group: a dimension shows one group and hides the rest.
			home.Array<RTHomeSkin>("chickens", 5)
				.Set<RTHomeSkin>(s => {
					s.chickensGroup1 = new[] { s.chickens[0] };
					s.chickensGroup2 = new[] { s.chickens[1] };
					s.chickensGroup3 = new[] { s.chickens[2] };
					s.chickensGroup4 = new[] { s.chickens[3] };
					s.chickensGroup5 = new[] { s.chickens[4] };
				});
			// The language helpers: a label sized for English, a logo whose Chinese and English versions start hidden.
			home.Roots.Add(typeof(RTFontSizeHelper));
			home.Roots.Add(typeof(RTFontObjHelper));
			home.Set<RTFontSizeHelper>(h => h.gameObject.AddComponent<Text>())
				.Array<RTFontObjHelper>("cnTrans", 1).Array<RTFontObjHelper>("enTrans", 1)
				.Set<RTFontObjHelper>(h => { h.cnTrans[0].gameObject.SetActive(false); h.enTrans[0].gameObject.SetActive(false); });
			// The narration layer (it fades out, so it has a canvas group), a trigger zone and a dialog zone.
			home.Roots.Add(typeof(SLSpeechScene));
			home.Roots.Add(typeof(SLTriggerManager));
			home.Roots.Add(typeof(SLDialogZone));
			home.Set<SLSpeechScene>(s => s.gameObject.AddComponent<CanvasGroup>());
			// The start screen: its mask camera (clearing depth only), the mask image stepping through its frames, and
			// the channels' login buttons (OBMELIO's shown on that channel only, Google Play's and Game Center's hidden).
			open.Roots.Add(typeof(ChangeMaskCameraSetting));
			open.Roots.Add(typeof(maskController));
			open.Set<ChangeMaskCameraSetting>(c => c.gameObject.AddComponent<Camera>()).Array<maskController>("mask", 8);
			open.Roots.Add(typeof(RTObmeLioHelper));
			open.Roots.Add(typeof(RTGPHelper));
			open.Roots.Add(typeof(RTIOSHelper));
		}

		/// <summary>Settings, language, push, rate, debug, back key, channel login and the pay bridge.</summary>
		private static void Settings(SceneDefinition open, SceneDefinition home, SceneDefinition game)
		{
			// The build: a Chinese-market version that takes its language from the device, with paying on.
			open.Set<SDGameManager>(gm => { gm.DEBUG_CN_VERSION = true; gm.DEBUG_ENBLE_PAY = true; });
			// The start scene: the language set-up, the channel login callbacks, and the persistent back
			// key, role submits and pay bridge.
			open.Roots.Add(typeof(RTSetupLanguage));
			open.Roots.Add(typeof(RTGooglePlayManager));
			open.Roots.Add(typeof(RTAndroidBackController));
			open.Roots.Add(typeof(RTSubmitController));
			open.Roots.Add(typeof(RTObmeLioPay));
			// The home scene: push (manager and the toggle inside the settings panel, closed until opened), rate
			// prompt, debug cheats, the purchase bridge the stores share, and the login callbacks (account switch).
			home.Roots.Add(typeof(RTPushManager));
			home.Roots.Add(typeof(RTAndroidPush));
			home.Set<RTSettingPanel>(p => p.gameObject.SetActive(false))
				.Set<RTAndroidPush>(push => push.transform.SetParent(UnityEngine.Object.FindObjectOfType<SDHomeScene>().settingPanelObmelio.transform, false));
			home.Roots.Add(typeof(RTRateController));
			home.Roots.Add(typeof(RTDebugManager));
			home.Roots.Add(typeof(RTIPAManager));
			home.Roots.Add(typeof(RTGooglePlayManager));
			game.Roots.Add(typeof(RTPushManager));
			game.Roots.Add(typeof(RTGooglePlayManager));
		}

		/// <summary>Hiring, recruit info, the ten-pull and hero skills.</summary>
		private static void Hiring(SceneDefinition home)
		{
			// The home screen's league panel is the guild hall holding the hire panel.
			home.Set<SDHomeScene>(scene => scene.leaguePanel.GetComponent<RTLeague>());
			// The recruit slots (SDConstants.maxHireNumPerTime), the ten-pull's cards and lights.
			home.Array<RTHirePanel>("hireItems", 9)
				.Array<RTHireHalfHour>("hireItems", 9)
				.Array<RTHireTenPanel>("lightsAnim", 10)
				.Array<SDPageController>("items", 10);
			// Three skill slots; one icon a RTBattleSkillManager.SkillType.
			home.Array<SDSkillPanelController>("skillImgs", 3)
				.Array<SDSkillPanelController>("skillNames", 3)
				.Array<SDSkillPanelController>("skillIds", 3)
				.Array<SDSkillPanelController>("allSkillsSprites", 27)
				.Array<SDSkillDetailController>("skillImgs", 3)
				.Array<SDSkillDetailController>("skillNameTexts", 3)
				.Array<SDSkillDetailController>("skillMpConsumeTexts", 3)
				.Array<SDSkillDetailController>("skillTexts", 3)
				.Array<SDSkillDetailController>("allSkillsSprites", 27);
			// Each knight-info panel (recruits, rewards, summons) holds the hero it shows (RTHeroInfo.Awake
			// looks in its children).
			home.Set<RTHeroInfo>(info =>
			{
				if (info.GetComponentInChildren<SDHero>() == null)
				{
					var hero = new GameObject("hero");
					hero.transform.SetParent(info.transform, false);
					hero.AddComponent<SDHero>();
				}
			});
			// The half-hour recruit list: another hire panel on the same recruits, closed until the guild
			// hall opens it.
			home.Roots.Add(typeof(RTHireHalfHour));
			home.Set<RTHireHalfHour>(panel =>
			{
				panel.gameObject.SetActive(false);
				// Its recruit info is the detail panel it opens (closed when the recruits reroll).
				panel.heroInfo = panel.employerDetailPanel.GetComponent<RTHeroInfo>();
				// The guild hall opens this one list (also the hall the filler made for the hire panel).
				foreach (RTLeague league in Engine.FindInstances(typeof(RTLeague)))
					league.hireHalfHourPanel = panel.transform;
			});
		}

		/// <summary>Hero detail, equipment, training, star-up, awakening, gallery, summon.</summary>
		private static void KnightGrowth(SceneDefinition home)
		{
			// The training grounds, the altar (star-up), the gallery and the battle-team picker are panels
			// of the home screen.
			home.Roots.Add(typeof(RTTrainPanel));
			home.Roots.Add(typeof(RTStarUpPanel));
			home.Roots.Add(typeof(RTIllustarionPanel));
			home.Roots.Add(typeof(SDHeroSelect));
			home.Array<RTSummonPanel>("logoSps", 3);
			home.Array<RTIllustarionPanel>("items", 5);
			home.Set<SDHeroDetail>(detail =>
			{
				// Its stat blocks are its own children (Awake finds them there): the hero, the armor,
				// both hands and the two stone slots in order.
				foreach (Type part in new[] { typeof(SDHero), typeof(SDArmor), typeof(SDMasterHand), typeof(SDSlaveHand), typeof(SDStone), typeof(SDStone) })
				{
					var child = new GameObject(part.Name);
					child.transform.SetParent(detail.transform, false);
					child.AddComponent(part);
				}
				// A ten-pull result panel of its own stays hidden until a ten-pull shows it.
				if (detail.hireTenPanel != null && detail.hireTenPanel.transform.IsChildOf(detail.transform))
					detail.hireTenPanel.gameObject.SetActive(false);
			});
		}

		/// <summary>Bag, potions, store and forge results.</summary>
		private static void BagStoreForge(SceneDefinition home)
		{
			// The bag: no code opens it, its home button calls the panel directly. A page lists up to
			// bagMaxNumPerPage slots; the row unlock control sits above the slots (one for the page,
			// so a tap reaches the row showUnlockItem priced).
			home.Roots.Add(typeof(RTBagPanel));
			home.Array<RTPageController>("items", 100)
				.Set<RTPageController>(page => page.GetComponent<RTSingleBagGroup>());

			// The store's 14 daily goods and the ten-forge's ten result slots. The store the home
			// button opens is the one the ads manager holds; the store and the forge results are
			// panels of the screen, not children of what first referred to them.
			home.Array<RTStorePanel>("storeItems", 14)
				.Array<RTForgeTenSuccess>("items", 10)
				.Set<SDHomeScene>(scene => scene.storePanel = scene.adsManger.storePanel.transform)
				.Set<RTStorePanel>(panel => panel.transform.SetParent(null, false))
				.Set<RTForgeSuccess>(panel => panel.transform.SetParent(null, false))
				.Set<RTForgeTenSuccess>(panel => panel.transform.SetParent(null, false));
			// The forge result's upgrade control pays (ad ticket, gems, gold), then upgrades the item.
			home.Set<RTCommonAdsBtn>(btn =>
			{
				RTForgeSuccess forgeSuccess = btn.GetComponentInParent<RTForgeSuccess>();
				if (forgeSuccess != null) btn.onSuccessEvent.AddListener(forgeSuccess.upgradeBtnTapped);
			});
			// The hut lists the materials its run drops, the five rare-knight summon stones (the only
			// ids RTSingleDrop describes); the mountain lists none (its permanent potions have their
			// own description buttons).
			home.Array<RTHousePanel>("drops", 5)
				.Set<RTHousePanel>(house =>
				{
					if (house.name == "hutPanel") house.dropsId = new[] { 10068, 10069, 10070, 10071, 10072 };
					else house.drops = new RTSingleDrop[0];
				});
		}

		/// <summary>Sign-up, activity milestones, achievements, rebate, weekly reward, jobs, redeem.</summary>
		private static void Rewards(SceneDefinition home)
		{
			// Panels the home screen's buttons open directly (no field of SDHomeScene holds them).
			home.Roots.Add(typeof(RTActivityPanel));
			home.Roots.Add(typeof(RTAchievementPanel));
			home.Roots.Add(typeof(RTRebatePanel));
			home.Roots.Add(typeof(RTRedeem));
			// One sign-up panel: the one the store refreshes after a fund purchase is the one the home
			// screen opens.
			home.Set<SDHomeScene>(h =>
			{
				RTSignUpPanel panel = h.inPurchaseStorePanelOfficial != null ? h.inPurchaseStorePanelOfficial.signUpPanel : null;
				if (panel != null)
				{
					panel.transform.SetParent(h.transform, false);
					h.signUpPanel = panel.transform;
				}
			});
			// Sign-up: four tabs (seven-day cycle, daily, fund, daily gems), seven days, ten fund tiers.
			home.Array<RTSignUpPanel>("signUpItems", 7)
				.Array<RTSignUpPanel>("signUp7Items", 7)
				.Array<RTSignUpPanel>("fondItems", 10)
				.Array<RTSignUpPanel>("btnImgs", 4)
				.Array<RTSignUpPanel>("signPanels", 4)
				.Array<RTSignUpPanel>("btnSps", 2)
				.Array<RTSignUpItem>("bgSprites", 2)
				.Array<RTSignUpItem>("contentSprites", 3);
			// The achievement rows are the content of its scroll view (the sort orders them there).
			home.Set<RTAchievementPanel>(p => p.scrollRect.content = (RectTransform)p.achieveParent);
			// Activity: eight floor milestones, each with its progress segment.
			home.Array<RTActivityPanel>("passLvItems", 8)
				.Array<RTActivityPanel>("progressItems", 8)
				.Array<RTPassLvItem>("bgSprites", 2)
				.Array<RTPassLvItem>("contentSprites", 4);
			// Rebate: ten charge and ten spending tiers, two tabs; closed until opened (its countdown
			// runs in Update only once initRebatePanel has set it).
			home.Set<RTRebatePanel>(p => p.gameObject.SetActive(false))
				.Array<RTRebatePanel>("chargeItems", 10)
				.Array<RTRebatePanel>("consumeItems", 10)
				.Array<RTRebatePanel>("btnImgs", 2)
				.Array<RTRebatePanel>("btnSps", 2)
				.Array<RTSingleCharge>("btnBgSps", 2)
				.Array<RTSingleConsumeGem>("btnBgSps", 2);
			// Weekly reward: the open and the waiting background.
			home.Array<RTRewardWeekly>("bgSps", 2);
			// Jobs: six dispatch jobs, one of each type, each with its own full-storage badge.
			home.Array<RTJobsPanel>("jobs", 6)
				.Set<RTJobsPanel>(p =>
				{
					for (int i = 0; i < p.jobs.Length; i++)
					{
						RTSingleJob job = p.jobs[i];
						job.jobsType = (SDConstants.JobsType)i;
						var badge = new GameObject("redDotController").AddComponent<RTRedDotSingleJob>();
						badge.transform.SetParent(job.transform, false);
						badge.redDot = new GameObject("redDot").transform;
						badge.redDot.SetParent(badge.transform, false);
						job.redDotController = badge;
					}
				})
				.Array<RTSingleJob>("bgSps", 6);
		}

		/// <summary>The home screen hub, the purchase store and ads.</summary>
		private static void HomeHub(SceneDefinition home)
		{
			// The purchase store: two tabs (the gem packs' shows or hides by the second online switch, key2), the
			// daily gift's two looks, the three novice gifts, the six gem packs (first purchase doubled) and the
			// four ads-only tiers.
			home.Array<RTPurchasePanel>("btnImgs", 2)
				.Set<RTPurchasePanel>(p => p.btnImgs[0].gameObject.AddComponent<RTOnlineParam>().paramIndex = 1)
				.Array<RTPurchasePanel>("btnSps", 2)
				.Array<RTPurchasePanel>("dailyGiftSps", 2)
				.Array<RTPurchasePanel>("noviceGiftSps", 3)
				.Array<RTPurchasePanel>("singlePurchaseItems", 6)
				.Array<RTSinglePurchase>("bgSps", 2)
				.Array<RTPurchasePanel>("singleAds", 4)
				.Array<RTSingleAds>("sprites", 2);
			// The home screen's double-coin panels are the ones the store's double-coin purchase updates.
			home.Set<SDHomeScene>(scene =>
			{
				scene.doubleCoinOfficial = scene.inPurchaseStorePanelOfficial.doubleCoinPanelOfficial.transform;
				scene.doubleCoinAdsOnly = scene.inPurchaseStorePanelAdsOnly.doubleCoinPanelAdsOnly.transform;
			});
		}

		/// <summary>Main quest, NPC targets, the tutorial, rebirth and the level list; returns the scene a rebirth loads.</summary>
		private static SceneDefinition Quests(SceneDefinition home)
		{
			// The home scene's NPC target list, main quest and tutorial flow; the flow holds the quest
			// and the rebirth door, whose tap opens the rebirth panel.
			home.Roots.Add(typeof(RTTargetPanel));
			home.Roots.Add(typeof(RTMainTarget));
			home.Roots.Add(typeof(RTTutsController));
			// Button sprites: 0 in progress, 1 done; a level entry's 0 open, 1 locked, 2 current.
			home.Array<RTMainTarget>("btnBgSps", 2).Array<RTMainTarget>("hintBgSps", 2).Array<RTMainTarget>("scenes", 6);
			home.Array<RTSingleTarget>("btnBgSps", 2);
			home.Array<RTSingleLevelItem>("bgSprites", 3);
			// The quest's shortcuts (hire, train, level list, forge, decoration, targets) open the home's
			// panels; the tutorial points at the home's level list and target badge.
			home.Set<RTMainTarget>(m => {
				SDHomeScene homeScene = UnityEngine.Object.FindObjectOfType<SDHomeScene>();
				m.scenes[0] = UnityEngine.Object.FindObjectOfType<RTHirePanel>().transform;
				m.scenes[1] = UnityEngine.Object.FindObjectOfType<RTTrainPanel>().transform;
				m.scenes[2] = homeScene.levelSelectPanel;
				m.scenes[3] = homeScene.forgePanel;
				m.scenes[5] = UnityEngine.Object.FindObjectOfType<RTTargetPanel>().transform;
			});
			home.Set<RTTutsController>(t => {
				t.levelContent = UnityEngine.Object.FindObjectOfType<SDHomeScene>().levelSelectPanel.GetComponent<SDLevelSelect>().scrollRect.content;
				t.targetRedDot = UnityEngine.Object.FindObjectOfType<RTRedDotTarget>();
			});
			// The dialog sets (tutorial, houses, congress), one line each (the text is the set's term).
			home.Set<SLDialogsManager>(d => {
				d.dialogs_hire_part1 = d.createADialog("xx1:\"dialogs_hire_part1\"");
				d.dialogs_hire_part1_2 = d.createADialog("xx1:\"dialogs_hire_part1_2\"");
				d.dialogs_hire_part2 = d.createADialog("xx1:\"dialogs_hire_part2\"");
				d.dialogs_hire_part3 = d.createADialog("xx1:\"dialogs_hire_part3\"");
				d.dialogs_game_start = d.createADialog("xx1:\"dialogs_game_start\"");
				d.dialogs_deco_part1 = d.createADialog("xx1:\"dialogs_deco_part1\"");
				d.dialogs_deco_part2 = d.createADialog("xx1:\"dialogs_deco_part2\"");
				d.dialogs_deco_part3 = d.createADialog("xx1:\"dialogs_deco_part3\"");
				d.dialogs_target = d.createADialog("xx1:\"dialogs_target\"");
				d.dialogs_pass100_part1 = d.createADialog("xx1:\"dialogs_pass100_part1\"");
				d.dialogs_pass100_part2 = d.createADialog("xx1:\"dialogs_pass100_part2\"");
				d.dialogs_9reborn_ending = d.createADialog("xx1:\"dialogs_9reborn_ending\"");
				d.dialogs_rebornEnterCongress = d.createADialog("xx1:\"dialogs_rebornEnterCongress\"");
				d.dialogs_hut = d.createADialog("xx1:\"dialogs_hut\"");
				d.dialogs_mountain = d.createADialog("xx1:\"dialogs_mountain\"");
			});
			// A rebirth reloads "new": the start screen of the new dimension, whose start button
			// enters the home again (the persistent managers carry over).
			return new SceneDefinition("new", typeof(RTStartScene));
		}

		/// <summary>Cloud save, account login, auto-save and invites.</summary>
		private static void CloudSave(SceneDefinition open, SceneDefinition home)
		{
			// The start-up sync of the OBMELIO channel, before the game is entered.
			open.Roots.Add(typeof(RTObmeLioLeanCloud));
			// The kingdom-name panel's input field: the name typed there enters the game on a new save.
			open.Set<RTStartScene>(s => s.kingdomNamePanel.GetComponent<InputField>().onEndEdit.AddListener(
				name => UnityEngine.Object.FindObjectOfType<RTObmeLioLeanCloud>().enterGameWithEmptySaveData(name)));
			// The settings panel's phone account, cloud save and invites; the Game Center backup; the
			// auto-save, which uploads through an RTObmeLioLeanCloud of its own scene.
			home.Roots.Add(typeof(RTSaveManager));
			home.Roots.Add(typeof(RTLeanCloudManager));
			home.Roots.Add(typeof(RTObmeLioLeanCloud));
			home.Roots.Add(typeof(RTSaveDataPerMin));
			home.Array<RTSaveManager>("btSprites", 2);
			home.Array<RTInvitePanel>("invites", 6);
			home.Array<RTInvitePanel>("btSprites", 2);
			// The buttons with a cooldown each: the settings panel's upload and download (the save manager's too)
			// and invite (shown or hidden by the third online switch, key3), the phone login's SMS code.
			home.Set<RTSettingPanel>(p => p.downloadCD = CountDown(p.uploadCD, p.transform, "downloadData"))
				.Set<RTSaveManager>(m => {
					m.downloadCD = m.settingPanel.downloadCD;
					m.getCodeCD = CountDown(m.uploadCD, m.loginPanel, "getCode");
					m.inviteBtn = CountDown(m.uploadCD, m.settingPanel.transform, "invite");
					m.inviteBtn.gameObject.AddComponent<RTOnlineParam>().paramIndex = 2;
				});
			// The settings panel's invite badge.
			home.Roots.Add(typeof(RTReddotInvite));
			home.Set<RTReddotInvite>(r => {
				r.saveManager.settingPanel.inviteRedDot1 = r;
				r.transform.SetParent(r.saveManager.settingPanel.transform, false);
			});
		}

		/// <summary>A cooldown button like the given one, counting from the time saved under its own tag.</summary>
		private static RTCountDown CountDown(RTCountDown like, Transform parent, string tag)
		{
			RTCountDown countDown = UnityEngine.Object.Instantiate(like, parent);
			countDown.name = countDown.TAG = tag;
			return countDown;
		}

		/// <summary>The battle scene.</summary>
		private static void Battle(SceneDefinition game)
		{
			// The ads of the battle (revive, double coin, free coin).
			game.Roots.Add(typeof(RTAdsInit));
			game.Roots.Add(typeof(RTAdsController));
			// The 27 skill buttons in SkillType order, as the scene's prefabs hold them: icon, button and the
			// skill. Block raises the user's defence and Bless restores a hero's MP, each for 2 MP a hero level;
			// the others, whose own skill classes are not in src, strike as the basic attack does, for no MP.
			game.Set<SDBattleManager>(bm =>
				{
					bm.allSkillsPrefab = new Transform[Enum.GetValues(typeof(RTBattleSkillManager.SkillType)).Length];
					for (int i = 0; i < bm.allSkillsPrefab.Length; i++)
					{
						var button = new GameObject(((RTBattleSkillManager.SkillType)i).ToString());
						button.transform.SetParent(bm.transform, false);
						button.AddComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/RTSkillIcon_assets/RTSkillIcon_" + i);
						button.AddComponent<Button>();
						SDBasicSkillController skill;
						if (i == (int)RTBattleSkillManager.SkillType.Block)
						{
							skill = button.AddComponent<RTAddDef>();
							skill.isSkillOnlyUseForSelf = true;
							skill.TargetTag = SDConstants.HERO_TAG;
							skill.ConsumeMpPerLevel = 2;
						}
						else if (i == (int)RTBattleSkillManager.SkillType.Bless)
						{
							skill = button.AddComponent<RTAddHpMp>();
							skill.TargetTag = SDConstants.HERO_TAG;
							skill.ConsumeMpPerLevel = 2;
						}
						else
						{
							skill = button.AddComponent<SDAttack>();
							skill.TargetTag = SDConstants.ENERMY_TAG;
						}
						skill.skillIndex = i;
						bm.allSkillsPrefab[i] = button.transform;
					}
				})
				// The bonus chest sprites (closed, open) and the slots of the battle potion panel, whose detail holds
				// no potion until one is tapped.
				.Array<SDBonus>("boxState", 2)
				.Array<RTPageController>("items", 100)
				.Set<RTPotionDetail>(detail =>
				{
					UnityEngine.Object.Destroy(detail.currPotion.gameObject);
					detail.currPotion = null;
				});
		}
	}
}
