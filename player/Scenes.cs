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
			home.Array<RTSummonPanel>("logoSps", 3);
		}

		/// <summary>Bag, potions, store and forge results.</summary>
		private static void BagStoreForge(SceneDefinition home, SceneDefinition game)
		{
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
			home.Set<RTAchievementPanel>(p => p.scrollRect.content = (UnityEngine.RectTransform)p.achieveParent);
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
			// The rare-knight panels the rewards open (RTHeroInfo): the hero they show (Awake looks in
			// its children) and three skill slots; the same entries as the hiring area's.
			home.Array<SDSkillPanelController>("skillImgs", 3)
				.Array<SDSkillPanelController>("skillNames", 3)
				.Array<SDSkillPanelController>("skillIds", 3)
				.Array<SDSkillPanelController>("allSkillsSprites", 27);
			home.Set<RTHeroInfo>(info =>
			{
				if (info.GetComponentInChildren<SDHero>() == null)
				{
					var hero = new UnityEngine.GameObject("hero");
					hero.transform.SetParent(info.transform, false);
					hero.AddComponent<SDHero>();
				}
			});
			// Jobs: six dispatch jobs, one of each type, each with its own full-storage badge.
			home.Array<RTJobsPanel>("jobs", 6)
				.Set<RTJobsPanel>(p =>
				{
					for (int i = 0; i < p.jobs.Length; i++)
					{
						RTSingleJob job = p.jobs[i];
						job.jobsType = (SDConstants.JobsType)i;
						var badge = new UnityEngine.GameObject("redDotController").AddComponent<RTRedDotSingleJob>();
						badge.transform.SetParent(job.transform, false);
						badge.redDot = new UnityEngine.GameObject("redDot").transform;
						badge.redDot.SetParent(badge.transform, false);
						job.redDotController = badge;
					}
				})
				.Array<RTSingleJob>("bgSps", 6);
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
