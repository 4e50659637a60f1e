using System;
using System.Linq;
using GameDataEditor;
using UnityEngine;
using UnityEngine.Host;
using Xunit;

namespace Game.Tests
{
	public class BattleTests : GameTest
	{
		private static SDBattleManager BM { get { return Find<SDBattleManager>(); } }

		/// <summary>Hires a hero into a team place, as the hiring does (setHeroOwned, the team list).</summary>
		private static GDEHeroData Hire(int heroId, int slot)
		{
			DM.setHeroOwned(heroId, 1, Number.Zero, 5000 + slot, string.Empty, new Number(100));
			DM.SetHeroTeam(slot, 5000 + slot);
			return DM.GetHeroOwnedByHashcode(5000 + slot);
		}

		/// <summary>Starts the floors from startLv with the level list entry's start handler.</summary>
		private static void StartLevel(int startLv)
		{
			var item = new GameObject("LevelItem").AddComponent<RTSingleLevelItem>();
			item.startLv = startLv;
			Engine.Invoke(item.levelBtnTapped);
			Engine.RunFrames(2);
			Assert.Equal("GameScene", Engine.ActiveSceneName);
		}

		private static void RunUntil(Func<bool> done, float maxSeconds = 30f)
		{
			for (int i = 0; i < maxSeconds * 30 && !done(); i++) Engine.RunFrame();
			Assert.True(done());
		}

		/// <summary>Runs until a hero waits for the player; the turns of other heroes attack.</summary>
		private SDBattleUnit TurnOf(SDBattleUnit hero = null)
		{
			while (true)
			{
				RunUntil(() => BM.isWaitingPlayerAction);
				if (hero == null || BM.currentActionUnit == hero) return BM.currentActionUnit;
				AttackAnEnemy();
			}
		}

		private void AttackAnEnemy()
		{
			Run("tap SDBattleManager.enemyTapped " + BM.allEnemyUnits.IndexOf(BM.remainingEnemyUnits[0]));
		}

		private static void SetHp(SDBattleUnit unit, int hp, int maxHp = 0)
		{
			if (maxHp > 0) unit._hpController.MaxHp = new Number(maxHp);
			unit._hpController.CurrentHp = new Number(hp);
		}

		private static string Hp(SDBattleUnit unit) { return unit._hpController.CurrentHp.ToString(); }

		private static string Mp(SDBattleUnit unit) { return unit._mpController.CurrentMp.ToString(); }

		/// <summary>The message of the toast a tap shows.</summary>
		private static string Toast(Action tap)
		{
			Engine.Invoke(tap);
			Engine.RunFrames(2);
			return UnityEngine.Object.FindObjectsOfType<SLPopoutController>().Last().messageText.text;
		}

		/// <summary>A player who has passed floor 20, so the field with the houses is open.</summary>
		private void StartHomeWithFieldOpen()
		{
			StartHome();
			DM.SetMaxPassLevel(20);
			Run("tap SDHomeScene.refreshFieldBtnState");
		}

		private static void AssertNoErrors()
		{
			Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
		}

		private RTHousePanel OpenHouse(string house)
		{
			Run("tap SDHomeScene.fieldBtnTappped");
			Run("tap RTFieldPanel." + house + "BtnTapped");
			RTFieldPanel field = Find<RTFieldPanel>();
			return (house == "hut" ? field.hutPanel : field.mountainPanel).GetComponent<RTHousePanel>();
		}

		[Fact]
		public void TheActionPanelShowsTheHerosSkillsAndASkillUsedOnATargetRuns()
		{
			StartHome();
			GDEHeroData knightData = Hire(45000, 0);
			knightData.n_defPotionAdd = "10";
			knightData.n_hpPotionAdd = "1000";
			knightData.n_mpPotionAdd = "100";
			GDEHeroData priestData = Hire(405000, 1);
			priestData.n_strPotionAdd = "20";
			priestData.n_hpPotionAdd = "1000";
			StartLevel(1);
			SDBattleUnit knight = BM.allHeroUnits[0], priest = BM.allHeroUnits[1];
			// A three-star knight has the attack and two knight skills, a one-star priest the attack and Bless.
			Assert.Equal(new[] { "Attack", "Taunt(Clone)", "Block(Clone)" }, knight._apController.skillGroups.Select(s => s.name));
			Assert.Equal(new[] { "Attack", "Bless(Clone)" }, priest._apController.skillGroups.Select(s => s.name));

			// Block raises the knight's own defence for three turns and costs 2 MP a level; an enemy is no target.
			TurnOf(knight);
			Assert.Equal("Skill_Name_99", BM.skillNameText.text);
			string mp = Mp(knight);
			Run("tap SDBattleManager.skillTapped 2");
			Assert.Equal("Skill_Name_1", BM.skillNameText.text);
			Assert.Equal("MpConsumeText2", BM.skillMpText.text);
			Assert.True(knight.isOptionTarget);
			Run("tap SDBattleManager.enemyTapped 0");
			Assert.True(BM.isWaitingPlayerAction);
			Run("tap SDBattleManager.heroTapped 0");
			RunUntil(() => knight._currentDefenseState == SDConstants.DefenseType.Defense);
			Assert.Equal(11, knight.getUnitDEF());
			Assert.Equal(3, knight.defenseStateLastTimes);
			Assert.Equal((int.Parse(mp) - 2).ToString(), Mp(knight));

			// Bless gives a hero half the priest's STR in MP.
			knight._mpController.consumeMp(100000);
			TurnOf(priest);
			mp = Mp(priest);
			Run("tap SDBattleManager.skillTapped 1");
			Assert.Equal("Skill_Name_12", BM.skillNameText.text);
			Run("tap SDBattleManager.heroTapped 0");
			RunUntil(() => Mp(knight) != "0");
			Assert.Equal((priest.getUnitSTR() / 2f).ToString(), Mp(knight));
			Assert.Equal((int.Parse(mp) - 2).ToString(), Mp(priest));

			// Without the MP for it Block is refused; the attack hits an enemy for the knight's STR and costs nothing.
			knight._mpController.consumeMp(int.Parse(Mp(knight)) - 1);
			TurnOf(knight);
			Run("tap SDBattleManager.skillTapped 2");
			Assert.Equal("Skill_Name_99", BM.skillNameText.text);
			knight.unitProperty.CRI = 0;
			SDBattleUnit foe = BM.remainingEnemyUnits[0];
			SetHp(foe, 100, 100);
			foe.setUnitDEF(0);
			foe.unitProperty.DODGE = 0;
			AttackAnEnemy();
			RunUntil(() => Hp(foe) != "100");
			Assert.Equal((new Number(100) - knight.getUnitSTR()).ToString(), Hp(foe));
			Assert.Equal("1", Mp(knight));
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void EachPotionEffectAppliesToItsTargets()
		{
			StartHome();
			Hire(45000, 0).n_hpPotionAdd = "2000";
			Hire(405000, 1).n_hpPotionAdd = "2000";
			foreach (GDEHeroData hero in DM.GetHeroOwned()) hero.n_mpPotionAdd = "100";
			Assert.Equal(0, DM.getMgDmgPerc());
			StartLevel(30);
			SDBattleUnit boss = BM.allEnemyUnits[0];
			Assert.True(boss.isBoss);
			foreach (SDBattleUnit enemy in BM.allEnemyUnits) SetHp(enemy, 100000, 100000);
			foreach (SDBattleUnit hero in BM.allHeroUnits) hero.unitProperty.DmgReflection = 0;

			SDBattleUnit performer = null;
			// Each potion is used on a turn of a hero (hurt first: 500 HP, no MP), on that hero or the given target.
			Action<int, SDBattleUnit, Func<bool>> use = (potionId, target, done) =>
			{
				DM.addPotion(potionId, true, 1);
				performer = TurnOf();
				SetHp(performer, 500);
				performer._mpController.consumeMp(100000);
				Run("tap SDGameUIController.potionBtnTapped");
				Run("tap RTSingleBagItem.BtnTapped");
				Run("tap RTPotionDetail.useBtnTapped");
				Assert.Equal(0, DM.getPotionNum(potionId));
				Engine.Invoke(() => BM.unitTapped(target ?? performer));
				RunUntil(done);
			};
			use(10001, null, () => Hp(performer) != "500");
			Assert.Equal("550", Hp(performer));
			use(10003, null, () => Mp(performer) != "0");
			Assert.Equal("20", Mp(performer));
			use(10009, null, () => Mp(performer) != "0");
			Assert.Equal("700", Hp(performer));
			Assert.Equal("50", Mp(performer));
			// Both percentage heals are one heal of that part of max HP.
			use(10015, null, () => Hp(performer) != "500");
			Assert.Equal((performer._hpController.MaxHp * 0.1f + new Number(500)).ToString(), Hp(performer));
			use(10017, null, () => Hp(performer) != "500");
			Assert.Equal((performer._hpController.MaxHp * 0.5f + new Number(500)).ToString(), Hp(performer));
			use(10005, null, () => performer._currentHpAddState == SDConstants.HpAddType.AddHp);
			Assert.Equal("20", performer.hpAddPerTurn.ToString());
			Assert.Equal(3, performer.hpAddStateLastTimes);
			use(10007, null, () => performer._currentMpAddState == SDConstants.MpAddType.AddMp);
			Assert.Equal(10, performer.mpAddPerTurn);
			use(10011, null, () => performer._currentRageState == SDConstants.RageType.Rage);
			Assert.Equal((performer.unitProperty.STR + new Number(30)).ToString(), performer.getUnitSTR().ToString());
			use(10013, null, () => performer._currentDefenseState == SDConstants.DefenseType.Defense);
			Assert.Equal(performer.originalDEF + 20, performer.getUnitDEF());

			use(10002, boss, () => Hp(boss) != "100000");
			Assert.Equal("99970", Hp(boss));
			// Poison strikes once (a hit of 1) and then hurts every turn.
			SetHp(boss, 100000);
			use(10004, boss, () => boss._currentHealthState == SDConstants.HealthType.Poisoning);
			Assert.Equal("99999", Hp(boss));
			Assert.Equal("10", boss.poisonDamagePerTurn.ToString());
			foreach (SDBattleUnit enemy in BM.remainingEnemyUnits)
			{
				enemy.clearStates();
				SetHp(enemy, 100000);
			}
			use(10006, boss, () => Hp(boss) != "100000");
			Assert.All(BM.remainingEnemyUnits, e => Assert.Equal("99970", Hp(e)));
			use(10008, boss, () => boss.poisonDamagePerTurn.ToString() == "15");
			Assert.All(BM.remainingEnemyUnits, e => Assert.Equal(3, e.poisonStateLastTimes));
			use(10010, boss, () => boss._currentBlindState == SDConstants.BlindType.Blind);
			Assert.Equal(9999, boss.blindDegree);

			// The self-sacrifices: poison all and fall, then a blast on a random enemy that hurts the user too.
			use(10016, boss, () => performer.isDead);
			Assert.All(BM.remainingEnemyUnits, e => Assert.Equal("100", e.poisonDamagePerTurn.ToString()));
			SDBattleUnit fallen = performer;
			Assert.Single(BM.remainingHeroUnits);
			use(10040, fallen, () => !fallen.isDead);
			Assert.Equal((fallen._hpController.MaxHp * 0.3f).ToString(), Hp(fallen));
			Assert.Equal(2, BM.remainingHeroUnits.Count);
			foreach (SDBattleUnit enemy in BM.remainingEnemyUnits)
			{
				enemy.clearStates();
				SetHp(enemy, 100000);
			}
			use(10014, boss, () => Hp(performer) != "500");
			Assert.Equal("400", Hp(performer));
			Assert.Single(BM.remainingEnemyUnits, e => Hp(e) == "99500");
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void AfterABossThreeChestsHoldOnePrizeThatOpeningPays()
		{
			StartHome();
			GDEHeroData data = Hire(45000, 0);
			data.n_strPotionAdd = "1000";
			data.n_hpPotionAdd = "1000";
			StartLevel(10);
			TurnOf();
			AttackAnEnemy();
			SDBonus bonus = BM.gameManager.bonusLayer;
			RunUntil(() => bonus.gameObject.activeSelf);
			Assert.Equal(bonus.bonus1Type, bonus.bonus2Type);
			Assert.Equal(bonus.bonus1Type, bonus.bonus3Type);
			Assert.Equal(bonus.bonus1Id, bonus.bonus3Id);
			Func<string> wealth = () => DM.GetCoin() + "/" + DM.GetGem() + "/" + DM.GetAllUnequipArmors().Count + "/"
				+ DM.GetAllUnequipHandheld().Count + "/" + DM.GetAllUnequipStones().Count + "/" + DM.getPotionNum(bonus.bonus1Id) + "/" + Time.timeScale;
			string before = wealth();
			Run("tap SDBonus.bonus2BtnTapped");
			Run("tap SDBonus.bonus1BtnTapped");
			RunUntil(() => BM.gameSuccess.gameObject.activeSelf);
			Assert.True(bonus.light2.gameObject.activeSelf);
			Assert.False(bonus.light1.gameObject.activeSelf);
			Assert.NotEqual(before, wealth());
			string[] was = before.Split('/'), now = wealth().Split('/');
			switch (bonus.bonus1Type)
			{
			case SDConstants.BonusType.Gold: Assert.Equal((new Number(was[0]) + new Number(bonus.bonus1Id)).ToString(), now[0]); break;
			case SDConstants.BonusType.Gem: Assert.Equal(int.Parse(was[1]) + 1, int.Parse(now[1])); break;
			case SDConstants.BonusType.Armor: Assert.Equal(int.Parse(was[2]) + 1, int.Parse(now[2])); break;
			case SDConstants.BonusType.Handheld: Assert.Equal(int.Parse(was[3]) + 1, int.Parse(now[3])); break;
			case SDConstants.BonusType.Stone: Assert.Equal(int.Parse(was[4]) + 1, int.Parse(now[4])); break;
			case SDConstants.BonusType.Potion: Assert.Equal(int.Parse(was[5]) + 1, int.Parse(now[5])); break;
			case SDConstants.BonusType.SpeedX5: Assert.Equal("3", now[6]); break;
			}
			Assert.Equal("10F", BM.gameSuccess.levelText.text);

			// In auto battle a chest opens by itself.
			DM.settingData.isAutoBattle = true;
			StartLevel(10);
			RunUntil(() => BM.gameSuccess.gameObject.activeSelf);
			bonus = BM.gameManager.bonusLayer;
			Assert.Single(new[] { bonus.light1, bonus.light2, bonus.light3 }, l => l.gameObject.activeSelf);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void AFallenTeamIsRevivedOnceThenTheRunIsLostAndRetriedOrLeft()
		{
			StartHome();
			Hire(45000, 0);
			DM.ChangeGem(2);
			StartLevel(10);
			Action fall = () =>
			{
				SDBattleUnit hero = TurnOf();
				hero.unitProperty.DODGE = 0;
				SetHp(hero, 1);
				AttackAnEnemy();
			};

			// The revive ad (paid with 2 gems) raises the team with full HP and the floor goes on.
			fall();
			RunUntil(() => BM.revivePanel.gameObject.activeSelf);
			Run("tap RTAdsController.watchAdsForRevive");
			Run("tap RTAdsController.getRewardByGem");
			SDBattleUnit knight = BM.allHeroUnits[0];
			Assert.False(knight.isDead);
			Assert.Equal(knight._hpController.MaxHp.ToString(), Hp(knight));
			Assert.Equal(0, DM.GetGem());
			Assert.False(BM.revivePanel.gameObject.activeSelf);

			// Once revived, the next fall loses the run; retry starts the level again.
			fall();
			RunUntil(() => BM.gameFail.gameObject.activeSelf);
			Assert.True(GM.isGameFinished);
			Run("tap SDGameFail.replayBtnTapped");
			Assert.Equal("GameScene", Engine.ActiveSceneName);
			Assert.Equal(10, GM.currentLevel);
			Assert.False(BM.allHeroUnits[0].isDead);

			// Giving up on the revive loses the run too; home leaves the battle.
			fall();
			RunUntil(() => BM.revivePanel.gameObject.activeSelf);
			Run("tap RTGameRevive.closeBtnTapped");
			Assert.True(BM.gameFail.gameObject.activeSelf);
			Run("tap SDGameFail.homeBtnTapped");
			Assert.Equal("HomeScene", Engine.ActiveSceneName);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void HutAndMountainRunsClimbUntilTheTeamFallsAndBringTheirDrops()
		{
			StartHomeWithFieldOpen();
			GDEHeroData data = Hire(45000, 0);
			data.n_strPotionAdd = "1000";
			data.n_hpPotionAdd = "100000";
			DM.settingData.isAutoBattle = true;
			foreach (string house in new[] { "hut", "mountain" })
			{
				OpenHouse(house);
				Run("tap RTHousePanel.enterBtnTapped");
				Assert.Equal("GameScene", Engine.ActiveSceneName);
				Assert.Equal(house == "hut" ? SDConstants.GameType.Hut : SDConstants.GameType.Mountain, GM.gameType);
				Assert.Equal(1, GM.currentLevel);
				// A house run climbs past the boss floor (its chest opens by itself in auto battle).
				RunUntil(() => GM.currentLevel == 11, 200f);
				// Then the team falls.
				SDBattleUnit hero = BM.allHeroUnits[0];
				hero.unitProperty.STR = Number.Zero;
				hero.unitProperty.DODGE = 0;
				SetHp(hero, 1);
				RunUntil(() => BM.revivePanel.gameObject.activeSelf);
				int potions = DM.getPotions().Sum(p => p.num);
				Run("tap RTGameRevive.closeBtnTapped");
				Assert.True(BM.gameSuccessHut.gameObject.activeSelf);
				Assert.Equal("11F", BM.gameSuccessHut.levelText.text);
				Assert.Equal(10, DM.GetMaxPassLevel());
				if (house == "mountain")
				{
					// One permanent potion for every ten floors passed.
					Assert.Equal(potions + 1, DM.getPotions().Sum(p => p.num));
					Assert.Contains(" X1", BM.gameSuccessHut.dropText.text);
				}
				else
				{
					// The hut's run draws from the hut's list, the summon stones, whatever the floor.
					int[] dropped = Enumerable.Range(10001, GM.dropMaterials.Length).Where(id => GM.dropMaterials[id - 10001] > 0).ToArray();
					Assert.NotEmpty(dropped);
					Assert.All(dropped, id => Assert.InRange(id, 10068, 10072));
				}
				Run("tap SDGameSuccess.homeBtnTapped");
				Assert.Equal("HomeScene", Engine.ActiveSceneName);
			}
			Assert.Equal(1, DM.settingData.EnterTimeHUT);
			Assert.Equal(1, DM.settingData.EnterTimeMOUNTAIN);
			AssertNoErrors();
		}

		[Fact]
		public void AHouseTakesThreeEntriesADay()
		{
			StartHomeWithFieldOpen();
			Hire(45000, 0);
			for (int i = 0; i < 3; i++)
			{
				RTHousePanel hut = OpenHouse("hut");
				Assert.Equal(i + "/3", hut.enterTimeText.text);
				Run("tap RTHousePanel.enterBtnTapped");
				Assert.Equal("GameScene", Engine.ActiveSceneName);
				Run("tap SDGameSuccess.homeBtnTapped");
			}
			RTHousePanel full = OpenHouse("hut");
			Assert.Equal("3/3", full.enterTimeText.text);
			Assert.Equal(SDGameManager.T("ChallengeFinish"), Toast(full.enterBtnTapped));
			Assert.Equal("HomeScene", Engine.ActiveSceneName);
			Assert.Equal(3, DM.settingData.EnterTimeHUT);

			// The mountain wants ten free potion places; a refused start takes no entry.
			Run("tap RTHousePanel.closeBtnTapped");
			for (int id = 10001; id < 10001 + DM.getPotionUnlockedNum() - 9; id++) DM.addPotion(id, true, 1);
			RTHousePanel mountain = OpenHouse("mountain");
			Assert.Equal(SDGameManager.T("Mountain_Condition"), Toast(mountain.enterBtnTapped));
			Assert.Equal(0, DM.settingData.EnterTimeMOUNTAIN);

			// On a new day the hut's entries come back.
			DM.settingData.lastRefreshTimeHUT = "20000101";
			Assert.Equal("0/3", OpenHouse("hut").enterTimeText.text);
			Run("tap RTHousePanel.enterBtnTapped");
			Assert.Equal("GameScene", Engine.ActiveSceneName);
			AssertNoErrors();
		}

		[Fact]
		public void DamageRule()
		{
			StartHome();
			Hire(45000, 0).n_hpPotionAdd = "1000";
			StartLevel(1);
			SDBattleUnit hero = BM.allHeroUnits[0], foe = BM.allEnemyUnits[0];
			var attack = (SDAttack)hero._apController._defalutSkill;
			SDBasicProperty stats = hero.unitProperty;

			// The attack is the STR, raised by CRIDmg percent on a critical, at least 1, none on the invisible.
			stats.STR = new Number(100);
			stats.CRI = 0;
			Assert.Equal("100", attack.damageCaused(hero, foe).ToString());
			Assert.False(attack.isCausedCriDmg);
			stats.CRI = 100;
			stats.CRIDmg = 50;
			Assert.Equal("150", attack.damageCaused(hero, foe).ToString());
			Assert.True(attack.isCausedCriDmg);
			stats.STR = Number.Zero;
			stats.CRI = 0;
			Assert.Equal("1", attack.damageCaused(hero, foe).ToString());
			foe.isInvisibleToEnemy = true;
			Assert.Equal("0", attack.damageCaused(hero, foe).ToString());
			foe.isInvisibleToEnemy = false;

			// A hit loses the DEF, then DmgReduction percent, leaving at least 1; a dodged or empty hit is a miss;
			// extra damage is taken whole.
			SetHp(foe, 1000, 1000);
			foe.setUnitDEF(40);
			foe.unitProperty.DmgReduction = 50;
			foe.unitProperty.DODGE = 0;
			Engine.Invoke(() => foe._hpController.getDamaged(new Number(150), true));
			Assert.Equal("945", Hp(foe));
			Assert.Equal("-55", foe._hpController.dmgText.text);
			Engine.Invoke(() => foe._hpController.getDamaged(new Number(10), true));
			Assert.Equal("944", Hp(foe));
			foe.unitProperty.DODGE = 100;
			Engine.Invoke(() => foe._hpController.getDamaged(new Number(150), true));
			Assert.Equal("944", Hp(foe));
			Assert.Equal("MISS", foe._hpController.dmgText.text);
			foe.unitProperty.DODGE = 0;
			Engine.Invoke(() => foe._hpController.getDamaged(Number.Zero, true));
			Assert.Equal("MISS", foe._hpController.dmgText.text);
			Engine.Invoke(() => foe._hpController.getExtraDamaged(new Number(30), true));
			Assert.Equal("914", Hp(foe));

			// A player's critical attack shows as one and the target sends DmgReflection percent back.
			foe.setUnitDEF(0);
			foe.unitProperty.DmgReduction = 0;
			foe.unitProperty.DmgReflection = 20;
			SetHp(foe, 1000);
			TurnOf(hero);
			stats.STR = new Number(100);
			stats.CRI = 100;
			string heroHp = Hp(hero);
			AttackAnEnemy();
			RunUntil(() => Hp(foe) != "1000");
			Assert.Equal("850", Hp(foe));
			Assert.Equal("-150!", foe._hpController.dmgText.text);
			Assert.Equal((new Number(heroHp) - new Number(30)).ToString(), Hp(hero));

			// A blind attacker (degree 9999) always misses, and a miss sends nothing back.
			TurnOf(hero);
			hero.addBlindState(9999, 2);
			heroHp = Hp(hero);
			Engine.Log.Clear();
			AttackAnEnemy();
			RunUntil(() => Logged(" cause "));
			Assert.Equal("850", Hp(foe));
			Assert.Equal("MISS", foe._hpController.dmgText.text);
			Assert.Equal(heroHp, Hp(hero));
			Assert.Empty(Engine.Errors);
		}
	}
}
