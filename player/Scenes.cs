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
		}

		/// <summary>Hiring, recruit info, the ten-pull and hero skills.</summary>
		private static void Hiring(SceneDefinition home)
		{
		}

		/// <summary>Hero detail, equipment, training, star-up, awakening, gallery, summon.</summary>
		private static void KnightGrowth(SceneDefinition home)
		{
			// The training grounds, the altar (star-up) and the gallery are panels of the home screen.
			home.Roots.Add(typeof(RTTrainPanel));
			home.Roots.Add(typeof(RTStarUpPanel));
			home.Roots.Add(typeof(RTIllustarionPanel));
			home.Array<RTSummonPanel>("logoSps", 3);
			home.Array<RTIllustarionPanel>("items", 5);
			// A skill panel has three skill slots and an icon for each of the 27 skills.
			home.Array<SDSkillPanelController>("skillImgs", 3)
				.Array<SDSkillPanelController>("skillNames", 3)
				.Array<SDSkillPanelController>("skillIds", 3)
				.Array<SDSkillPanelController>("allSkillsSprites", 27);
			home.Set<SDHeroDetail>(detail =>
			{
				// Its stat blocks are its own children (Awake finds them there): the hero, the armor,
				// both hands and the two stone slots in order.
				foreach (Type part in new[] { typeof(SDHero), typeof(SDArmor), typeof(SDMasterHand), typeof(SDSlaveHand), typeof(SDStone), typeof(SDStone) })
				{
					var child = new UnityEngine.GameObject(part.Name);
					child.transform.SetParent(detail.transform, false);
					child.AddComponent(part);
				}
				// A ten-pull result panel of its own stays hidden until a ten-pull shows it.
				if (detail.hireTenPanel != null && detail.hireTenPanel.transform.IsChildOf(detail.transform))
					detail.hireTenPanel.gameObject.SetActive(false);
			});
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
