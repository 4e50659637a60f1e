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
			Quests(home);
			CloudSave(open, home);
			Battle(game);

			Engine.RegisterScene(new SceneDefinition(Splash, typeof(SplashScene)));
			Engine.RegisterScene(open);
			Engine.RegisterScene(home);
			Engine.RegisterScene(game);
		}

		/// <summary>Red dots, reborn info, skins, dialogs and the small helpers of the home screen.</summary>
		private static void HomeWidgets(SceneDefinition home)
		{
			// The red dots the home screen refreshes; index 11 is the novice gift's.
			home.Array<SDHomeScene>("reddotsController", typeof(RTRedDotHire), typeof(RTRedDotStore), typeof(RTRedDotAchievement),
				typeof(RTRedDotSignUp), typeof(RTReddotActivity), typeof(RTReddotForge), typeof(RTRedDotLeague), typeof(RTReddotTrain),
				typeof(RTRedDotDeco), typeof(RTRedDotTarget), typeof(RTReddotChargeConsume), typeof(RTRedDotNoviceGift),
				typeof(RTReddotShare), typeof(RTRedDotExchange), typeof(RTRedDotAltar), typeof(RTRedDotCongress));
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
			// The purchase store: two tabs, the daily gift's two looks, the three novice gifts, the six
			// gem packs (first purchase doubled) and the four ads-only tiers.
			home.Array<RTPurchasePanel>("btnImgs", 2)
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

		/// <summary>Main quest, NPC targets, the tutorial, rebirth and the level list.</summary>
		private static void Quests(SceneDefinition home)
		{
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
