using System;
using UnityEngine.Host;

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

			HomeWidgets(home);
			Settings(open, home, game);
			Hiring(home);
			KnightGrowth(home);
			BagStoreForge(home, game);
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

		/// <summary>Red dots, reborn info, skins, dialogs and the small helpers of the home screen.</summary>
		private static void HomeWidgets(SceneDefinition home)
		{
			// The red dots the home screen refreshes; index 11 is the novice gift's.
			home.Array<SDHomeScene>("reddotsController", typeof(RTRedDotHire), typeof(RTRedDotStore), typeof(RTRedDotAchievement),
				typeof(RTRedDotSignUp), typeof(RTReddotActivity), typeof(RTReddotForge), typeof(RTRedDotLeague), typeof(RTReddotTrain),
				typeof(RTRedDotDeco), typeof(RTRedDotTarget), typeof(RTReddotChargeConsume), typeof(RTRedDotNoviceGift),
				typeof(RTReddotShare), typeof(RTRedDotExchange), typeof(RTRedDotAltar), typeof(RTRedDotCongress));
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
			// The home scene: push (manager and the settings toggle), rate prompt, debug cheats, the
			// purchase bridge the stores share, and the login callbacks (account switch).
			home.Roots.Add(typeof(RTPushManager));
			home.Roots.Add(typeof(RTAndroidPush));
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
		}

		/// <summary>Hero detail, equipment, training, star-up, awakening, gallery, summon.</summary>
		private static void KnightGrowth(SceneDefinition home)
		{
			home.Array<RTSummonPanel>("logoSps", 3);
		}

		/// <summary>Bag, potions, store and forge results.</summary>
		private static void BagStoreForge(SceneDefinition home, SceneDefinition game)
		{
		}

		/// <summary>Sign-up, activity milestones, achievements, rebate, weekly reward, jobs, redeem.</summary>
		private static void Rewards(SceneDefinition home)
		{
		}

		/// <summary>The home screen hub, the purchase store and ads.</summary>
		private static void HomeHub(SceneDefinition home)
		{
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
				m.scenes[2] = homeScene.levelSelectPanel;
				m.scenes[3] = homeScene.forgePanel;
				m.scenes[5] = UnityEngine.Object.FindObjectOfType<RTTargetPanel>().transform;
			});
			home.Set<RTTutsController>(t => {
				t.levelContent = UnityEngine.Object.FindObjectOfType<SDHomeScene>().levelSelectPanel.GetComponent<SDLevelSelect>().scrollRect.content;
				t.targetRedDot = UnityEngine.Object.FindObjectOfType<RTRedDotTarget>();
			});
			// The tutorial's dialog sets, one line each (the text is the set's term).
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
			});
			// A rebirth reloads "new": the start screen of the new dimension, whose start button
			// enters the home again (the persistent managers carry over).
			return new SceneDefinition("new", typeof(RTStartScene));
		}

		/// <summary>Cloud save, account login, auto-save and invites.</summary>
		private static void CloudSave(SceneDefinition open, SceneDefinition home)
		{
		}

		/// <summary>The battle scene.</summary>
		private static void Battle(SceneDefinition game)
		{
		}
	}
}
