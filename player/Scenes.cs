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
