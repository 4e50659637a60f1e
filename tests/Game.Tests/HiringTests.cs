/*
 * Exercises the knight hiring screens through the test host. Each test opens a panel with "tap
 * Class.method" commands, changes save data through DM inside Engine.Invoke so the change runs on
 * the game side, and then checks widgets, saved data, the last popout's text and Engine.Errors.
 * Refresh times share the yyyyMMddHHmmss format that Ago produces, so a test can make a refresh
 * look due or recent by moving that stamp. EmployerIds takes a snapshot of the nine recruit slots
 * so a test can tell whether the list was rerolled, and Star reads a knight's star count back from
 * its id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Host;
using Xunit;

namespace Game.Tests
{
	public class HiringTests : GameTest
	{
		/// <summary>
		/// Gives the local time the given number of seconds ago, in the same yyyyMMddHHmmss form
		/// that the refresh fields store, so a test can age a refresh without waiting.
		/// </summary>
		private static string Ago(int seconds) { return DateTime.Now.AddSeconds(-seconds).ToString("yyyyMMddHHmmss"); }

		/// <summary>
		/// Takes the recruit ids of slots 0 to 8 as an array; comparing two snapshots shows whether
		/// a refresh rerolled the list.
		/// </summary>
		private static int[] EmployerIds() { return Enumerable.Range(0, 9).Select(i => DM.getEmployer(i).employerId).ToArray(); }

		/// <summary>
		/// Star count taken from the id's hundred-thousands remainder: 100000 + 4 * 20000 + 7
		/// leaves 80007, which divides to 4, giving 5 stars; 600005 leaves 5, which divides to 0,
		/// giving 1 star.
		/// </summary>
		private static int Star(int heroId) { return heroId % 100000 / 20000 + 1; }

		/// <summary>
		/// Text of the last popout found, or null when there is none.
		/// </summary>
		private static string Popout() { return UnityEngine.Object.FindObjectsOfType<SLPopoutController>().Select(p => p.messageText.text).LastOrDefault(); }

		/// <summary>Home, the hire panel opened once (the tutorial refresh), the tutorial done, with coins and gems.</summary>
		private RTHirePanel OpenHirePanel(int coins = 0, int gems = 0)
		{
			StartHome();
			Run("tap RTHirePanel.initHirePanel");
			// Runs after the first tap, so the tutorial refresh has already happened before the
			// tutorial is marked done and the balances are replaced.
			Engine.Invoke(() =>
			{
				DM.settingData.tut_hire = 1;
				// Overwrites the 1000 coins that the first visit grants, so callers start from
				// exactly the coins they asked for.
				DM.SetCoin(new Number("" + coins));
				// ChangeGem takes a difference, so subtracting the current balance lands on the
				// target; with 2 gems held and 3 asked for, it adds 1.
				DM.ChangeGem(gems - DM.GetGem());
			});
			return Find<RTHirePanel>();
		}

		[Fact]
		public void FirstVisitRefreshesAndTopsCoinsUpLaterVisitsCountDown()
		{
			StartHome();
			Run("tap RTHirePanel.initHirePanel");
			RTHirePanel panel = Find<RTHirePanel>();
			Assert.Empty(Engine.Errors);
			Assert.Equal(new Number("1000"), DM.GetCoin());
			Assert.All(Enumerable.Range(0, 9), i => Assert.True(DM.getEmployer(i).employerId > 0 && !DM.getEmployer(i).isHired));
			Assert.Equal(DM.getEmployer(4).employerId, panel.hireItems[4].employerBtn.GetComponent<SDSingleItem>().itemId);
			// The free refresh waits ten minutes, so a countdown that has just started reads
			// 00:09:5x.
			Assert.StartsWith("00:09:5", panel.cdTimeText.text);
			Assert.False(panel.freeRefreshBtn.gameObject.activeSelf);

			// After the tutorial, a visit four minutes after the last refresh keeps the recruits.
			Engine.Invoke(() => { DM.settingData.tut_hire = 1; DM.SetCoin(Number.Zero); DM.settingData.employersRefreshTime = Ago(240); });
			int[] ids = EmployerIds();
			Run("tap RTHirePanel.closeBtnTapped");
			// Shows the closed panel again before the second visit re-runs its setup.
			Engine.Invoke(() => PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(panel.transform));
			Run("tap RTHirePanel.initHirePanel");
			Assert.Equal(ids, EmployerIds());
			Assert.Equal(Number.Zero, DM.GetCoin());
			Assert.StartsWith("00:05:5", panel.cdTimeText.text);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void RecruitsRefreshFreeWhenDueOrForTwoGems()
		{
			RTHirePanel panel = OpenHirePanel(gems: 3);
			// 700 seconds is past the 600-second wait, so setting the panel up again shows the
			// free refresh button.
			Engine.Invoke(() => DM.settingData.employersRefreshTime = Ago(700));
			Run("tap RTHirePanel.initHirePanel");
			Assert.True(panel.freeRefreshBtn.gameObject.activeSelf);
			int[] ids = EmployerIds();
			Run("tap RTHirePanel.freeRefreshKnightsBtnTapped");
			Assert.NotEqual(ids, EmployerIds());
			Assert.False(panel.freeRefreshBtn.gameObject.activeSelf);
			Assert.True(panel.adsRefreshBtn.gameObject.activeSelf);
			string refreshed = DM.settingData.employersRefreshTime;
			// A free refresh stamps the current time, which restarts the countdown.
			Assert.True((DateTime.Now - DateTime.ParseExact(refreshed, "yyyyMMddHHmmss", null)).TotalSeconds < 5);

			// The paid refresh rerolls and leaves the free countdown running.
			ids = EmployerIds();
			Run("tap RTHirePanel.refreshByGemBtnTapped");
			Assert.NotEqual(ids, EmployerIds());
			// Three gems less the two-gem price leaves 1.
			Assert.Equal(1, DM.GetGem());
			// The paid reroll leaves the free refresh's stamp unchanged.
			Assert.Equal(refreshed, DM.settingData.employersRefreshTime);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void HiringARecruitAddsTheKnightSpendsCoinsAndCountsIt()
		{
			OpenHirePanel(coins: 100000);
			Run("tap RTSingleHireItem.employerBtnTapped");
			RTHeroInfo info = Find<RTHeroInfo>();
			Assert.Equal("employerDetailPanel", info.name);
			Assert.Equal(DM.getEmployer(0).employerId, info.currentSelectHeroId);
			// The price is read before hiring, because the recruit info closes afterwards.
			Number price = info.buyprice_gold;

			Run("tap RTHeroInfo.hireBtnTapped");
			Assert.Empty(Engine.Errors);
			GameDataEditor.GDEHeroData hero = Assert.Single(DM.playerData.heroesOwned);
			Assert.Equal(DM.getEmployer(0).employerId, hero.id);
			Assert.Equal(new Number("100000") - price, DM.GetCoin());
			Assert.Equal(1, DM.playerData.achievementDatas.ownKnight);
			Assert.True(DM.getEmployer(0).isHired);
			// A hired slot's button carries item id 0.
			Assert.Equal(0, Find<RTHirePanel>().hireItems[0].employerBtn.GetComponent<SDSingleItem>().itemId);
			Assert.False(info.gameObject.activeSelf);
			Assert.Equal("YouGot " + hero.name, Popout());

			// A hire from the half-hour list empties its slot there too: a second tap hires nothing.
			Run("tap SDHomeScene.LeagueBtnTapped");
			Run("tap RTLeague.hireHalfHourBtnTapped");
			RTHireHalfHour halfHour = Find<RTHireHalfHour>();
			// Direct calls reach the half-hour list's own hire items and detail panel. The third
			// call taps the slot that was just hired and must not open the detail panel again.
			Engine.Invoke(() => halfHour.hireItems[1].employerBtnTapped());
			Engine.Invoke(() => halfHour.employerDetailPanel.GetComponent<RTHeroInfo>().hireBtnTapped());
			Engine.Invoke(() => halfHour.hireItems[1].employerBtnTapped());
			Assert.False(halfHour.employerDetailPanel.gameObject.activeSelf);
			Assert.Equal(2, DM.playerData.heroesOwned.Count);
			Assert.Equal(0, halfHour.hireItems[1].employerBtn.GetComponent<SDSingleItem>().itemId);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void AutoHireKnightInfoAndTheEmployeePicker()
		{
			OpenHirePanel(coins: 1000000);
			// Auto-hire takes the recruits in order until the guild is full (three places at first).
			Run("tap RTHirePanel.autoHireBtnTapped");
			Assert.Equal(3, DM.playerData.heroesOwned.Count);
			Assert.Equal(new[] { true, true, true, false }, Enumerable.Range(0, 4).Select(i => DM.getEmployer(i).isHired));
			Assert.StartsWith("GuildFull", Popout());

			Run("tap RTHirePanel.knightInfoBtnTapped");
			// The first career shows its level and the second shows as locked.
			Assert.StartsWith(DM.getCareerStr(0) + " LV.1\n" + DM.getCareerStr(1) + " Locked", Find<RTKnightHireInfo>().careersText.text);

			// The picker opened from the hire panel lists idle knights and sends the chosen one to the employee slot.
			Run("tap RTHirePanel.showHeroesSelectPanel 1");
			// Picks a card from the picker that opened for employee slot 1, whose hashcode is
			// stored as employee2Hashcode.
			Run("tap SDHeroCardItem.itemBtnTapped");
			int chosen = DM.getEmployeeTeam().employee2Hashcode;
			Assert.Equal((int)SDConstants.HeroState.StayInTavern, DM.GetHeroOwnedByHashcode(chosen).state);
			Run("tap RTHirePanel.showHeroesSelectPanel 0");
			// Three knights are owned and one now works, so the picker for slot 0 shows two active
			// cards.
			Assert.Equal(2, Find<SDHeroesSelect>().scrollRect.content.Cast<Transform>().Count(t => t.gameObject.activeSelf));
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void DailyCoinHireAndRareGemHires()
		{
			RTHirePanel panel = OpenHirePanel(coins: 25000, gems: 220);
			// Raising the knight limit keeps the guild-full refusal from stopping these hires.
			Engine.Invoke(() => DM.setMaxKnightHireNum(10));
			Run("tap RTHirePanel.showRareKnightHirePanel");
			// A second tap during the animation is ignored: one knight, one charge.
			Run("tap RTHirePanel.getRare3StarKnightBtnTapped");
			Run("tap RTHirePanel.getRare3StarKnightBtnTapped");
			// Waits out the hire animation before reading the result.
			Run("wait 1");
			Assert.Single(DM.playerData.heroesOwned);
			// 25000 less 15000 means the daily three-star hire cost 10000 coins.
			Assert.Equal(new Number("15000"), DM.GetCoin());
			// The day stamp and the greyed price mark the daily hire as used, so the next tap is
			// refused.
			Assert.Equal(DateTime.Now.ToString("yyyyMMdd"), DM.settingData.knightDailyRefreshTime);
			Assert.StartsWith("<color=#C9C9C9>", panel.dailyHirePrice.text);
			Run("tap RTHirePanel.getRare3StarKnightBtnTapped");
			Assert.Equal("DAILY_HIRE_DONE", Popout());

			Run("tap RTHirePanel.getRare345StarKnightBtnTapped");
			Run("wait 1");
			// 220 gems less 20 for the three-to-five-star hire.
			Assert.Equal(200, DM.GetGem());
			Assert.InRange(DM.playerData.heroesOwned[1].lv, 3, 5);
			Run("tap RTHirePanel.getRare5StarKnightBtnTapped");
			Run("wait 1");
			// The remaining 200 gems pay for the five-star hire.
			Assert.Equal(0, DM.GetGem());
			GameDataEditor.GDEHeroData five = DM.playerData.heroesOwned[2];
			Assert.Equal(5, five.lv);
			Assert.Equal(5, Star(five.id));
			Assert.Equal(3, DM.playerData.achievementDatas.ownKnight);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void TenPullShowsTenKnightsWithTheirPower()
		{
			// Exactly the ten-pull price, so the balance ends at zero.
			RTHirePanel panel = OpenHirePanel(gems: 1980);
			Engine.Invoke(() => DM.setMaxKnightHireNum(20));
			Run("tap RTHirePanel.getTenRare5StarKnightBtnTapped");
			Run("wait 2");
			Assert.Empty(Engine.Errors);
			Assert.Equal(0, DM.GetGem());
			Assert.Equal(10, DM.playerData.heroesOwned.Count);
			RTHireTenPanel ten = panel.hireTenPanel.GetComponent<RTHireTenPanel>();
			Assert.True(ten.gameObject.activeSelf);
			// The result pages list the pulled knights in the same order as hireTenIds.
			Assert.Equal(panel.hireTenIds, ten.pageController.items.Select(i => i.itemHashcode).ToList());
			Assert.Contains(DM.playerData.heroesOwned, h => h.lv == 5);
			for (int i = 0; i < 10; i++)
			{
				GameDataEditor.GDEHeroData hero = DM.GetHeroOwnedByHashcode(panel.hireTenIds[i]);
				// The light effect shows only for five-star knights, and each knight's level
				// matches the star count in its id.
				Assert.Equal(hero.lv == 5, ten.lightsAnim[i].gameObject.activeSelf);
				Assert.Equal(hero.lv, Star(hero.id));
			}

			// A pulled knight's power is the one its recruit info gives (its level comes from its exp).
			RTHeroInfo info = panel.rareHeroInfoPanel.GetComponent<RTHeroInfo>();
			foreach (GameDataEditor.GDEHeroData hero in DM.playerData.heroesOwned)
			{
				// Fills the recruit info from the owned knight's id, exp and level and recomputes
				// it, so the displayed power can be compared with the saved one.
				Engine.Invoke(() =>
				{
					info.currentSelectHeroId = hero.id;
					info.currentSelectHeroExp = new Number(hero.n_exp);
					info.currentSelectHeroLv = hero.lv;
					info.initHeroInfoPanel();
				});
				Assert.Equal(info.fightForceVal, new Number(hero.n_fightForce));
			}
		}

		[Fact]
		public void RecruitInfoShowsStatsPriceAndSkillsWithTheirDetail()
		{
			OpenHirePanel();
			// A five-star mage recruit in the first slot.
			Engine.Invoke(() =>
			{
				// Id 100000 + 4 * 20000 + 7 gives 5 stars by Star; the recruit has 10 exp and is
				// not hired.
				DM.setEmployer(0, 100000 + 4 * 20000 + 7, 5, new Number("10"), false);
				// Redraws the slot buttons so the tap below opens the new recruit.
				Find<RTHirePanel>().updateEmployersState();
			});
			Run("tap RTSingleHireItem.employerBtnTapped");
			RTHeroInfo info = Find<RTHeroInfo>();
			Assert.Empty(Engine.Errors);
			Assert.Equal("" + info._hero.HP, info.heroHp.text);
			Assert.Equal("" + info._hero.STR, info.heroAtk.text);
			Assert.Equal("LV." + DM.getLevelByExp(new Number("10")), info.heroLevel.text);
			Assert.Equal(DM.getCareerStr(1), info.heroCareerText.text);
			// Level 5 or below costs 20 a level, plus a million for five stars.
			Assert.Equal(new Number("" + (DM.getLevelByExp(new Number("10")) * 20 + 1000000)), info.buyprice_gold);
			Assert.Equal(info.buyprice_gold + "", info.goldText.text);

			SDSkillPanelController skills = info.skillPanelController;
			Assert.Equal(new[] { "Fireball", "Storm", "EnergyBlast" }, skills.skillNames);
			Assert.Equal(new[] { 3, 4, 5 }, skills.skillIds);
			// Skill sprites are indexed by skill id, so slot 1, which holds skill 4, shows sprite
			// 4.
			Assert.Same(skills.allSkillsSprites[4], skills.skillImgs[1].sprite);
			Assert.True(skills.skillImgs[2].gameObject.activeSelf);

			Run("tap SDSkillPanelController.showSkillsDetailPanel");
			SDSkillDetailController detail = skills.skillDetailController;
			Assert.True(detail.gameObject.activeSelf);
			Assert.Equal("Skill_Name_3", detail.skillNameTexts[0].text);
			// Fireball's shown damage is MGDamage scaled by (100 + MGRate) percent; an MGRate of
			// 50, for example, gives 1.5 times MGDamage.
			Number fireball = info._hero.MGDamage * (float)(100 + info._hero.MGRate) / 100f;
			Assert.Equal("Skill_DES_3(<color=#ff0000>" + fireball + "</color>)", detail.skillTexts[0].text);
			Assert.Same(detail.allSkillsSprites[5], detail.skillImgs[2].sprite);
			Run("tap SDSkillDetailController.closeBtnTapped");
			Assert.False(detail.gameObject.activeSelf);

			// A one-star recruit has its career's first skill only.
			Engine.Invoke(() =>
			{
				// Id 600005 leaves 5 after the hundred-thousands remainder, which is 1 star by
				// Star, so the recruit has only one skill.
				info.currentSelectHeroId = 600000 + 5;
				info.currentSelectHeroLv = 1;
				info.initHeroInfoPanel();
			});
			Assert.Equal(new[] { "Drunk", "", "" }, skills.skillNames);
			// Empty skill slots carry id -1 and an empty name, and their images are hidden.
			Assert.Equal(new[] { 18, -1, -1 }, skills.skillIds);
			Assert.False(skills.skillImgs[1].gameObject.activeSelf);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void HalfHourRecruitListRerollsOnTheHalfHour()
		{
			StartHome();
			RTHireHalfHour panel = Find<RTHireHalfHour>();
			Engine.Invoke(() =>
			{
				// Career unlock level 5 with five equal probabilities of 0.2 that add up to 1, so
				// every level from 1 to 5 can come up.
				DM.playerData.league.unlockLvSoldier = 5;
				panel.hireKnightLv1Prob = panel.hireKnightLv2Prob = panel.hireKnightLv3Prob = panel.hireKnightLv4Prob = panel.hireKnightLv5Prob = 0.2f;
				// A stamp 30 minutes old makes opening the list reroll it.
				DM.settingData.employersRefreshTime = Ago(1800);
			});
			// The guild hall opens the list.
			Run("tap SDHomeScene.LeagueBtnTapped");
			Run("tap RTLeague.hireHalfHourBtnTapped");
			Assert.True(panel.gameObject.activeSelf);
			Assert.Empty(Engine.Errors);
			// The saved stamp is rounded down to the half hour: at 14:42 it ends in 143000 and the
			// next refresh is at minute 0.
			string slot = DateTime.Now.ToString("yyyyMMddHH") + (DateTime.Now.Minute >= 30 ? "3000" : "0000");
			Assert.Equal(slot, DM.settingData.employersRefreshTime);
			Assert.Equal(DateTime.Now.Minute >= 30 ? 0 : 30, panel.nextRefreshTime);
			// Each recruit's id carries its career and the star it was rolled with.
			Assert.All(Enumerable.Range(0, 9), i =>
			{
				Assert.Equal(0, DM.getHeroCareerById(DM.getEmployer(i).employerId));
				Assert.Equal(DM.getEmployer(i).employerLv, Star(DM.getEmployer(i).employerId));
			});
			Assert.Matches(@"^\d\d:\d\d$", panel.cdTimeText.text);

			// Reopened within the half hour, the list stays.
			Engine.Invoke(() => DM.setEmployer(0, 0, 1, Number.Zero, false));
			Run("tap RTHireHalfHour.initHirePanel");
			Assert.Equal(0, DM.getEmployer(0).employerId);

			// The half hour has passed (no frame ran at its minute): the list rerolls and an open recruit info closes.
			Engine.Invoke(() => panel.hireItems[1].employerBtnTapped());
			Assert.True(panel.employerDetailPanel.gameObject.activeSelf);
			Engine.Invoke(() => DM.settingData.employersRefreshTime = Ago(1800));
			// Two frames let the panel's update notice the old stamp without landing on the exact
			// refresh minute.
			Engine.RunFrames(2);
			Assert.NotEqual(0, DM.getEmployer(0).employerId);
			Assert.False(panel.employerDetailPanel.gameObject.activeSelf);

			// The home's hire badge and the hire panel read the time it saved.
			Run("tap RTHireHalfHour.closeBtnTapped");
			// Reloads the home scene so the hire panel reads the stamp that the half-hour list
			// saved; the only check is that no error is logged.
			Engine.Invoke(() => SLLoadingSceneController.LoadScene("HomeScene"));
			Run("wait 1");
			Run("tap RTHirePanel.freeRefreshKnightsBtnTapped");
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void HireLevelProbabilities()
		{
			RTHirePanel panel = OpenHirePanel();
			RTHireHalfHour halfHour = Find<RTHireHalfHour>();
			// A fixed seed makes the counts below repeat from run to run.
			UnityEngine.Random.InitState(7);
			var stars = new Dictionary<string, List<int>>();
			Engine.Invoke(() =>
			{
				stars["low"] = Enumerable.Range(0, 2000).Select(_ => panel.getStarNumByLevel(5, 1)).ToList();
				stars["high"] = Enumerable.Range(0, 500).Select(_ => panel.getStarNumByLevel(21, 1)).ToList();
				stars["bigCastle"] = Enumerable.Range(0, 2000).Select(_ => panel.getStarNumByLevel(5, 30)).ToList();
				halfHour.hireKnightLv1Prob = 0.5f;
				halfHour.hireKnightLv2Prob = 0.3f;
				halfHour.hireKnightLv3Prob = 0.2f;
				stars["halfHour"] = Enumerable.Range(0, 500).Select(_ => halfHour.getKnightRandomLevel(2)).ToList();
			});
			// Up to level 20, one star mostly and two stars 5% plus 1% a 3 castle levels.
			Assert.Equal(new[] { 1, 2 }, stars["low"].Distinct().OrderBy(s => s));
			// With castle level 1 the two-star rate is 5%, about 100 in 2000 draws. With castle
			// level 30 it is 5% + 10% = 15%, about 300 in 2000.
			Assert.InRange(stars["low"].Count(s => s == 2), 60, 180);
			Assert.InRange(stars["bigCastle"].Count(s => s == 3), 50, 160);
			Assert.InRange(stars["bigCastle"].Count(s => s == 2), 230, 390);
			// Past level 20, two stars (three from castle level 3 on).
			Assert.All(stars["high"], s => Assert.Equal(2, s));
			// The half-hour list draws levels up to the career's unlock level, in proportion.
			Assert.Equal(0.625f, halfHour.getNewProb(1, 2), 3);
			Assert.Equal(0f, halfHour.getNewProb(3, 2));
			Assert.Equal(new[] { 1, 2 }, stars["halfHour"].Distinct().OrderBy(s => s));
			// Unlock level 1 leaves only level 1 to draw.
			Assert.Equal(1, halfHour.getKnightRandomLevel(1));
			// Recruit exp follows the career's unlock level.
			Number exp = panel.getRandomExpByLevel(1);
			// Exp for unlock level 1 falls between 0 and 99, and level 0 gives zero exp.
			Assert.InRange(exp.ConvertNumberToInt(exp), 0, 99);
			Assert.Equal(Number.Zero, panel.getRandomExpByLevel(0));
		}

		[Fact]
		public void RefreshTiming()
		{
			RTHirePanel panel = OpenHirePanel();
			RTHireHalfHour halfHour = Find<RTHireHalfHour>();
			Engine.Invoke(() =>
			{
				// 590 seconds leaves 10 before the 600-second wait ends, so the countdown shows
				// instead of the free button.
				DM.settingData.employersRefreshTime = Ago(590);
				panel.showEmployers();
			});
			Assert.False(panel.freeRefreshBtn.gameObject.activeSelf);
			Assert.True(panel.nextRefreshTime.gameObject.activeSelf);
			Engine.Invoke(() =>
			{
				DM.settingData.employersRefreshTime = Ago(600);
				panel.showEmployers();
			});
			Assert.True(panel.freeRefreshBtn.gameObject.activeSelf);
			// The countdown ends by bringing the free refresh back.
			Engine.Invoke(() =>
			{
				// Two seconds left: three seconds of waiting let the countdown reach 00:00:00 and
				// bring the free button back.
				DM.settingData.employersRefreshTime = Ago(598);
				panel.showEmployers();
			});
			Assert.False(panel.freeRefreshBtn.gameObject.activeSelf);
			Run("wait 3");
			Assert.True(panel.freeRefreshBtn.gameObject.activeSelf);
			Assert.Equal("00:00:00", panel.cdTimeText.text);

			// The half-hour list refreshes at :00 and :30.
			Engine.Invoke(() => DM.settingData.employersRefreshTime = "20200101120000");
			Assert.Equal(30, halfHour.getNextRefreshTime());
			Engine.Invoke(() => DM.settingData.employersRefreshTime = "20200101123000");
			Assert.Equal(0, halfHour.getNextRefreshTime());
		}

		[Fact]
		public void RefusalsWhenTheGuildIsFullOrFundsAreShort()
		{
			// Five coins are too few for any hire, and no gems are held.
			RTHirePanel panel = OpenHirePanel(coins: 5);
			// Not enough coins for a recruit.
			Run("tap RTSingleHireItem.employerBtnTapped");
			Run("tap RTHeroInfo.hireBtnTapped");
			Assert.Equal("CoinsNotEnough", Popout());
			Assert.Empty(DM.playerData.heroesOwned);
			Assert.False(DM.getEmployer(0).isHired);
			// Short of coins or gems, the rare hires take nothing (and lead to the store).
			Run("tap RTHirePanel.getRare3StarKnightBtnTapped");
			Run("tap RTHirePanel.getRare345StarKnightBtnTapped");
			Run("tap RTHirePanel.getRare5StarKnightBtnTapped");
			Run("tap RTHirePanel.getTenRare5StarKnightBtnTapped");
			int[] ids = EmployerIds();
			// With no gems the paid reroll leaves the recruits unchanged.
			Run("tap RTHirePanel.refreshByGemBtnTapped");
			Run("wait 2");
			Assert.Empty(DM.playerData.heroesOwned);
			Assert.Equal(ids, EmployerIds());
			Assert.Equal(new Number("5"), DM.GetCoin());

			// The guild is full.
			Engine.Invoke(() =>
			{
				DM.SetCoin(new Number("100000"));
				DM.ChangeGem(5000);
				// A limit of 0 knights makes the guild full for both the recruit hire and the
				// single rare hires.
				DM.setMaxKnightHireNum(0);
			});
			Run("tap RTHeroInfo.hireBtnTapped");
			Assert.Equal("GuildFullUpgradeMainCastleHint", Popout());
			foreach (string tap in new[] { "getRare3StarKnightBtnTapped", "getRare345StarKnightBtnTapped", "getRare5StarKnightBtnTapped" })
			{
				Run("tap RTHirePanel." + tap);
				Assert.Equal("GuildFull", Popout());
			}
			// Nine places cannot hold ten knights, so the ten-pull is refused as well.
			Engine.Invoke(() => DM.setMaxKnightHireNum(9));
			Run("tap RTHirePanel.getTenRare5StarKnightBtnTapped");
			Assert.Equal("GuildFull", Popout());
			Run("wait 2");
			Assert.Empty(DM.playerData.heroesOwned);
			Assert.Equal(new Number("100000"), DM.GetCoin());
			// No refused hire takes coins or gems.
			Assert.Equal(5000, DM.GetGem());
		}
	}
}
