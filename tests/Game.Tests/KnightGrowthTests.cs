/*
 * Drives the knight-growth screens through the running game and checks both the save and the shown
 * text after each tap: hero detail and gear, training, star-up, awakening, the gallery, the summon
 * and the team picker. Each test starts the home and seeds knights and items straight into the
 * save with Own and DM calls. It then taps handlers, either as a command string through Run or by
 * invoking the handler through Engine.Invoke, and reads results back through Hero and the panels'
 * texts. Refusals are matched by message key: Popout compares the popout controllers present
 * before and after a tap. Each test ends by asserting that the engine logged no errors.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using GameDataEditor;
using UnityEngine;
using UnityEngine.Host;
using Xunit;

namespace Game.Tests
{
	/// <summary>Hero detail, equipment, training, star-up, awakening, the gallery and the summon.</summary>
	public class KnightGrowthTests : GameTest
	{
		// Soldier ids: one star below 20000, five stars from 80000 (id % 100000 / 20000 + 1).
		private const int OneStar = 10, FiveStar = 80010;

		/// <summary>
		/// Puts a knight into the save under the given hashcode, with the soldier id, lv value and
		/// experience text. Later steps refer to the knight only by that hashcode.
		/// </summary>
		private static void Own(int hashcode, int id, int lv, string exp)
		{
			Engine.Invoke(() => DM.setHeroOwned(id, lv, new Number(exp), hashcode, "KNIGHT_" + hashcode, Number.Zero));
		}

		/// <summary>
		/// The tests expect null here once a knight has been fed to training or dismissed.
		/// </summary>
		private static GDEHeroData Hero(int hashcode) { return DM.GetHeroOwnedByHashcode(hashcode); }

		/// <summary>Taps a knight's card in a list (the knights panel or a picker).</summary>
		private static void TapCard(Component list, int hashcode)
		{
			// First throws when no card carries the hashcode, so a knight missing from the list
			// fails the test here rather than at a later assertion.
			SDHeroCardItem card = list.GetComponentsInChildren<SDHeroCardItem>().First(c => c.itemHashcode == hashcode);
			Engine.Invoke(card.itemBtnTapped);
			// One second of game time lets whatever the tap opened settle before the caller reads
			// it.
			Engine.RunSeconds(1f);
		}

		private static SDHeroesSelect Picker(Transform panel) { return panel.GetComponent<SDHeroesSelect>(); }

		/// <summary>Calls a handler as a tap does and returns the messages of the popouts it opened.</summary>
		private static SLPopoutController[] Opened(Action tap)
		{
			// Snapshot of every popout present before the tap; the Except below subtracts it,
			// leaving only the popouts this tap created.
			var before = UnityEngine.Object.FindObjectsOfType<SLPopoutController>().ToList();
			Engine.Invoke(tap);
			SLPopoutController[] opened = UnityEngine.Object.FindObjectsOfType<SLPopoutController>().Except(before).ToArray();
			// Time runs only after the new popouts are collected, so a short-lived toast is still
			// counted.
			Engine.RunSeconds(1f);
			return opened;
		}

		/// <summary>The popout with this message that the tap opened.</summary>
		private static SLPopoutController Popout(Action tap, string message)
		{
			SLPopoutController[] opened = Opened(tap);
			SLPopoutController popout = opened.FirstOrDefault(p => p._message == message);
			// A toast is gone a second later, so it is compared as a reference.
			Assert.True(!ReferenceEquals(popout, null), message + " not shown; shown: " + string.Join(", ", opened.Select(p => p._message)));
			return popout;
		}

		private static bool LevelUpShown()
		{
			// The level-up popup is found by its object-name prefix rather than by a message, and
			// any live instance counts.
			return UnityEngine.Object.FindObjectsOfType<SLPopoutController>().Any(p => p.name.StartsWith("PopoutTrainConfirmCon"));
		}

		private SDHeroDetail OpenDetail(int hashcode)
		{
			// Opens the knights panel with its init argument true, then taps the knight's card;
			// the detail view that this opens is returned.
			Run("tap RTKnightManagePanel.knightsInit true");
			TapCard(Find<RTKnightManagePanel>(), hashcode);
			return Find<SDHeroDetail>();
		}

		[Fact]
		public void HeroDetailShowsTheKnightAndItsGearChangesTheFightForce()
		{
			StartHome();
			Own(501, OneStar, 1, "100");
			// Two handhelds of one type fill the master and slave hands; two stones of different
			// types let the stone picker be checked for filtering.
			DM.addArmor(1050, 1, 0, (int)SDConstants.ArmorType.LightArmor);
			DM.addHandheld(2021, 1, 0, (int)SDConstants.HandheldType.MagicBall);
			DM.addHandheld(2014, 1, 0, (int)SDConstants.HandheldType.MagicBall);
			DM.addStone(3020, 1, 0, (int)SDConstants.StoneType.Stone1);
			DM.addStone(3001, 1, 0, (int)SDConstants.StoneType.Stone3);
			SDHeroDetail detail = OpenDetail(501);
			Assert.Equal(DM.GetHeroDataByID(OneStar, 0).name, detail.heroName.text);
			Assert.Equal("Lv." + DM.getLevelByExp(new Number("100")), detail.heroLevel.text);
			Assert.Equal("Idle", detail.currentStatus.text);
			Assert.Equal(new[] { "Taunt" }, detail.skills);
			// Base fight force and hp are read before any gear is worn, so the later checks are
			// deltas from these values.
			int force = int.Parse(detail.fightForce.text);
			int hp = int.Parse(detail.heroHp.text);

			// Armor 1050 (hp 1500, mp 250), then the master and slave hands (mp 75 and 40, mgDamage
			// 120 and 64): the gear adds (1500 + 184 / 2 + 365) / 10 = 195.
			Run("tap SDHeroDetail.armorBtnTapped");
			// Each slot button opens the equip picker, and index 0 equips the first row it offers.
			Run("tap SDEquipSelect.equipBtnTapped 0");
			Run("tap SDHeroDetail.masterHandBtnTapped");
			Run("tap SDEquipSelect.equipBtnTapped 0");
			Run("tap SDHeroDetail.slaveHandBtnTapped");
			Run("tap SDEquipSelect.equipBtnTapped 0");
			Assert.Equal(2021, Hero(501).equipedMasterHand.equipId);
			Assert.Equal(2014, Hero(501).equipedSlaveHand.equipId);
			// The hp text grows by the armor's 1500 alone.
			Assert.Equal(hp + 1500, int.Parse(detail.heroHp.text));
			// Worked: half of 184 is 92, and 250 + 75 + 40 = 365 mp, so 1500 + 92 + 365 = 1957,
			// which integer division by 10 turns into 195.
			Assert.Equal(force + 195, int.Parse(detail.fightForce.text));

			// A stone is offered by its own type: the soldier's ring, not the a-class stone.
			Run("tap SDHeroDetail.stone1BtnTapped");
			// Only the Stone1-type item is listed; the Stone3 item added at the start is left out.
			Assert.Equal(new[] { 3020 }, Find<SDEquipSelect>().GetComponentsInChildren<SDEquipSelect.EquipRow>().Select(r => r.itemId));

			// Without the master hand: (1500 + 64 / 2 + 290) / 10 = 182.
			Run("tap SDHeroDetail.masterHandBtnTapped");
			Run("tap SDEquipSelect.unequipBtnTapped");
			Assert.Equal(0, Hero(501).equipedMasterHand.equipId);
			// Worked: 250 + 40 = 290 mp and half of 64 is 32, so 1500 + 32 + 290 = 1822, which
			// gives 182.
			Assert.Equal(force + 182, int.Parse(detail.fightForce.text));

			// Auto-equip fills the empty slots: the master hand again and the first stone (ring 3020,
			// hp 200, str 60): (1700 + 120 + 92 + 365) / 10 = 227.
			Run("tap SDHeroDetail.autoEquipBtnTapped");
			Assert.Equal(2021, Hero(501).equipedMasterHand.equipId);
			Assert.Equal(3020, Hero(501).equipedStone1.equipId);
			// 1700 + 120 + 92 + 365 = 2277, which truncates to 227.
			Assert.Equal(force + 227, int.Parse(detail.fightForce.text));
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void HeroDetailRemovesAKnightFromItsTeamAndDismissesIt()
		{
			StartHome();
			Own(601, OneStar, 1, "20");
			Own(602, OneStar, 1, "200");
			// Seats knight 601 in team slot 0, which is why the detail shows it as Selected.
			DM.SetHeroTeam(0, 601);
			SDHeroDetail detail = OpenDetail(601);
			Assert.Equal("Selected", detail.currentStatus.text);

			// From the team picker (select type Battle) the picker's team count follows.
			GM.knightSelectType = SDConstants.KnightSelectType.Battle;
			detail.heroSelect.HeroPanelInit();
			Assert.StartsWith("1/", detail.heroSelect.teamNumText.text);
			Run("tap SDHeroDetail.removeFromTeamBtnTapped false");
			Assert.Equal(0, Hero(601).state);
			Assert.False(DM.checkHeroInTeam(601));
			Assert.Equal("Idle", detail.currentStatus.text);
			Assert.False(detail.removeFromTeamBtn.gameObject.activeSelf);
			Assert.StartsWith("0/", detail.heroSelect.teamNumText.text);

			Run("tap RTKnightManagePanel.showHeroDetail 601");
			// Knight 601 has only 20 exp, low enough that it is dismissed without a confirmation.
			Run("tap SDHeroDetail.fireBtnTapped");
			Assert.Null(Hero(601));
			// Only 602 is still owned, so the panel's count starts with 1.
			Assert.StartsWith("1/", Find<RTKnightManagePanel>().knightNumText.text);

			// A knight from level 4 up is dismissed only after a confirmation.
			Run("tap RTKnightManagePanel.showHeroDetail 602");
			// With 200 exp the knight needs the confirmation, and it stays owned until
			// ConfirmTapped runs.
			SLPopoutController confirm = Popout(detail.fireBtnTapped, "FIRE_HIGH_RARITY_KNIGHT");
			Assert.NotNull(Hero(602));
			Engine.Invoke(confirm.ConfirmTapped);
			Assert.Null(Hero(602));
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void TrainingFeedsKnightsForCoinsAndLevelsTheKnightUp()
		{
			StartHome();
			// Knight 701 (exp 14, level 2) is the one trained; 702 and 703 are the two fed to it.
			Own(701, OneStar, 1, "14");
			Own(702, OneStar, 1, "100");
			Own(703, OneStar, 1, "30");
			DM.AddCoin(1000);
			RTTrainPanel train = Find<RTTrainPanel>();
			Run("tap RTTrainPanel.chooseKnightToTrainBtnTapped");
			TapCard(Picker(train.pageController.heroesSelectPanel), 701);
			Assert.Equal(701, train.traiKnightHashcode);

			Run("tap RTTrainPageController.addBtnTapped");
			SDHeroesSelect picker = Picker(train.pageController.heroesSelectPanel);
			// The knight being trained is not offered in the feed picker.
			Assert.DoesNotContain(701, picker.GetComponentsInChildren<SDHeroCardItem>().Select(c => c.itemHashcode));
			TapCard(picker, 702);
			Run("tap RTTrainPageController.addBtnTapped");
			TapCard(picker, 703);

			// Level 2: 5 coins a level for each fed knight. Each gives max(exp / 10, 5) * 2 + 6.
			Assert.Equal(2, DM.getLevelByExp(new Number("14")));
			// Two fed knights at 5 coins a level, at level 2: 2 x 2 x 5 = 20.
			Assert.Equal("20", train.trainPriceText.text);
			Number coins = DM.GetCoin();
			Run("tap RTTrainPanel.startTrainBtnTapped");
			// Three seconds of game time pass before the save is read.
			Engine.RunSeconds(3f);
			Assert.Equal((coins - new Number(20)).ToString(), DM.GetCoin().ToString());
			// Worked: 702 gives max(100 / 10, 5) x 2 + 6 = 26, and 703 gives max(30 / 10, 5) x 2 +
			// 6 = 16; 14 + 26 + 16 = 56.
			Assert.Equal("56", Hero(701).n_exp);
			Assert.Null(Hero(702));
			Assert.Null(Hero(703));
			// The feed slots are emptied once the fed knights are consumed.
			Assert.Equal(0, train.pageController.getAllTraiNum());
			Assert.True(LevelUpShown());
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void TrainingRefusals()
		{
			StartHome();
			Own(711, OneStar, 1, "14");
			Own(712, OneStar, 1, "100");
			Own(713, OneStar, 1, "2660");
			RTTrainPanel train = Find<RTTrainPanel>();
			RTTrainPageController page = train.pageController;
			Run("tap RTTrainPanel.initTrainPanel");
			// A fed knight with no knight chosen for training is refused with SelectTrainKnight.
			Engine.Invoke(() => page.addTrainKnight(712));
			Popout(train.startTrainBtnTapped, "SelectTrainKnight");

			// A chosen knight with no feed, after the page is rebuilt and the totals refreshed, is
			// refused with SelectHelpTrainKnight.
			Engine.Invoke(() => { train.chooseKnightToTrain(711); page.ItemsInit(); train.refreshTrainNumAndExp(); });
			Popout(train.startTrainBtnTapped, "SelectHelpTrainKnight");

			Engine.Invoke(() => train.addKnightToTrain(712));
			// Subtracting the whole balance leaves zero coins for the CoinsNotEnough check.
			DM.SubCoin(DM.GetCoin());
			Popout(train.startTrainBtnTapped, "CoinsNotEnough");
			DM.AddCoin(10000);

			// A fed knight in the battle team asks first; cancelling keeps everything.
			DM.SetHeroTeam(0, 712);
			Engine.Invoke(Popout(train.startTrainBtnTapped, "KnightsInBattle").CancelTapped);
			Assert.NotNull(Hero(712));
			Assert.Equal("14", Hero(711).n_exp);

			// Level 20 is a one-star knight's cap.
			Engine.Invoke(() => { train.chooseKnightToTrain(713); page.ItemsInit(); train.addKnightToTrain(712); });
			Popout(train.startTrainBtnTapped, "MAXLevel");
			Assert.NotNull(Hero(712));
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void StarUpSpendsTheBadgesOfTheStarAndRaisesIt()
		{
			StartHome();
			Own(801, OneStar, 1, "100");
			// 25 badges against the 20 required leave 5 after one star-up.
			DM.addMaterial(10021, 25);
			OpenDetail(801);
			Run("tap SDHeroDetail.altarBtnTapped");
			RTStarUpPanel starUp = Find<RTStarUpPanel>();
			Assert.Equal(801, starUp.traiKnightHashcode);
			Assert.Equal("X20", starUp.badgeReqNumText.text);
			Assert.True(int.Parse(starUp.hp2.text) > int.Parse(starUp.hp1.text));
			// The next star's hp is kept so that, after the upgrade, it can be compared with the
			// panel's current hp.
			string nextHp = starUp.hp2.text;

			Run("tap RTStarUpPanel.startTrainBtnTapped");
			Assert.Equal(1, Hero(801).starNumUpgradeTimes);
			Assert.Equal(5, DM.getMaterialNum(10021));
			Assert.Equal(nextHp, starUp.hp1.text);
			// After one upgrade the panel asks for the next badge id, 10022, and 80 of it.
			Assert.Equal(10022, starUp.badgeId);
			Assert.Equal("X80", starUp.badgeReqNumText.text);
			Assert.True(LevelUpShown());
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void StarUpRefusals()
		{
			StartHome();
			Own(811, OneStar, 1, "100");
			Own(812, FiveStar, 5, "100");
			// 19 badges are one short of the 20 that the first star-up needs.
			DM.addMaterial(10021, 19);
			RTStarUpPanel starUp = Find<RTStarUpPanel>();
			Run("tap RTStarUpPanel.initStarUpPanel");
			Popout(starUp.startTrainBtnTapped, "SelectTrainKnight");

			Run("tap RTStarUpPanel.chooseKnightToTrainBtnTapped");
			TapCard(Picker(starUp.heroesSelectPanel), 811);
			Popout(starUp.startTrainBtnTapped, "ResourcesNotEnough");
			Assert.Equal(19, DM.getMaterialNum(10021));
			Assert.Equal(0, Hero(811).starNumUpgradeTimes);

			Run("tap RTStarUpPanel.chooseKnightToTrainBtnTapped");
			TapCard(Picker(starUp.heroesSelectPanel), 812);
			// The five-star knight is refused with MAXLevel, and its upgrade count stays 0.
			Popout(starUp.startTrainBtnTapped, "MAXLevel");
			Assert.Equal(0, Hero(812).starNumUpgradeTimes);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void AwakeningSpendsStonesAndRaisesTheWakeNumber()
		{
			StartHome();
			// Exp 25620 gives a level that the awakening accepts, and the 250 stones of 10073 and
			// 2100 elf stones cover the first wake's 200 and 2000.
			Own(901, FiveStar, 5, "25620");
			DM.addMaterial(10073, 250);
			DM.playerData.n_elfStone = "2100";
			RTWakePanel wake = Find<RTWakePanel>();
			Run("tap RTWakePanel.chooseKnightToTrainBtnTapped");
			TapCard(Picker(wake.heroesSelectPanel), 901);
			Assert.Equal("X200", wake.badgeReqNumText.text);
			Assert.Equal("X2000", wake.badgeReqNum2Text.text);
			Assert.True(int.Parse(wake.hp2.text) > int.Parse(wake.hp1.text));
			Number force = DM.getFightForceByHashcode(901);
			string hpBefore = wake.hp1.text, hpAfter = wake.hp2.text;

			Run("tap RTWakePanel.startTrainBtnTapped");
			Engine.RunSeconds(2f);
			// The popup compares this awakening's before and after.
			SLPopoutController shown = UnityEngine.Object.FindObjectsOfType<SLPopoutController>().First(p => p.name.StartsWith("PopoutTrainConfirmCon"));
			// The popup's texts hold a before line and an after line separated by a newline, with
			// the old fight force at the end; the after hp is wrapped in a color tag.
			Assert.StartsWith(hpBefore + "\n", shown.woodNumText.text);
			Assert.EndsWith("\n" + force, shown.woodNumText.text);
			Assert.StartsWith("<color=#68C26CFF>" + hpAfter + "</color>\n", shown._message);
			Assert.Equal(1, Hero(901).wakeNum);
			// 250 - 200 = 50 stones and 2100 - 2000 = 100 elf stones remain.
			Assert.Equal(50, DM.getMaterialNum(10073));
			Assert.Equal("100", DM.getElfStoneNum().ToString());
			Assert.True(DM.getFightForceByHashcode(901) > force);
			// The second wake asks for 301 and 2150.
			Assert.Equal("X301", wake.badgeReqNumText.text);
			Assert.Equal("X2150", wake.badgeReqNum2Text.text);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void AwakeningRefusals()
		{
			StartHome();
			Own(911, FiveStar, 5, "25620");
			Own(912, FiveStar, 5, "100");
			DM.addMaterial(10073, 200);
			// 200 stones meet the stone cost, but 1999 elf stones are one short of 2000, so
			// ResourcesNotEnough is shown and nothing is spent.
			DM.playerData.n_elfStone = "1999";
			RTWakePanel wake = Find<RTWakePanel>();
			Run("tap RTWakePanel.initStarUpPanel");
			Popout(wake.startTrainBtnTapped, "SelectTrainKnight");

			// Below level 60 the hint stays and the tap does nothing.
			Run("tap RTWakePanel.chooseKnightToTrainBtnTapped");
			TapCard(Picker(wake.heroesSelectPanel), 912);
			Assert.True(wake.hintText.gameObject.activeSelf);
			// Opened returns no popouts: for a knight below level 60 the tap is silent.
			Assert.Empty(Opened(wake.startTrainBtnTapped));

			Run("tap RTWakePanel.chooseKnightToTrainBtnTapped");
			TapCard(Picker(wake.heroesSelectPanel), 911);
			Popout(wake.startTrainBtnTapped, "ResourcesNotEnough");
			Assert.Equal(0, Hero(911).wakeNum);
			Assert.Equal(200, DM.getMaterialNum(10073));
			Assert.Equal("1999", DM.getElfStoneNum().ToString());
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void GalleryShowsTheFiveRareKnightsLockedUntilOwned()
		{
			StartHome();
			// Only the third rare knight is marked owned, so only the third item drops its lock.
			DM.playerData.rareKnight3Owned = true;
			Run("tap RTIllustarionPanel.illustrationBtnTapped");
			RTSingleIllustration[] items = Find<RTIllustarionPanel>().items;
			Assert.Equal(new[] { "Brave Keith", "Vampire Tagore", "Knight Guru", "Aya The Ranger", "Mage Beca" }, items.Select(i => i.nameText.text));
			Assert.Equal(new[] { true, true, false, true, true }, items.Select(i => i.lockImg.gameObject.activeSelf));
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void SummonChecksGemsAndSpaceAndShowsTheResultOfAPaidSummon()
		{
			StartHome();
			RTSummonPanel summon = Find<RTSummonPanel>();
			// ChangeGem with the negated balance brings the gems to zero.
			DM.ChangeGem(-DM.GetGem());
			Popout(summon.summonBtnTapped, "DiamondNotEnough");
			DM.ChangeGem(50);
			// With 50 gems and free inventory, the tap opens no popout.
			Assert.Empty(Opened(summon.summonBtnTapped));
			for (int i = 0; i < DM.getArmorUnlockedNum(); i++)
			{
				// Adds as many armors as are unlocked, cycling ids 1001 to 1050 and raising the
				// level every 50, to fill the inventory.
				DM.addArmor(1001 + i % 50, 1 + i / 50, 0, 0);
			}
			Popout(summon.summonBtnTapped, "Inventory_Full_Buy");

			// A paid summon (the store's purchase answer) shows ten of one rare knight's summon stones.
			Engine.Invoke(() => Find<RTPurchasePanel>().buySummonSuccess());
			Engine.RunSeconds(2.5f);
			RTSummonResult result = summon.summonPanel.GetComponent<RTSummonResult>();
			Assert.Equal("X10", result.itemNumText.text);
			// The ten stones land on one of the five ids 10068 to 10072, so only their sum is
			// fixed.
			Assert.Equal(10, Enumerable.Range(10068, 5).Sum(id => DM.getMaterialNum(id)));
			Assert.NotEqual(string.Empty, result.itemDes.text);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void TeamPickerSeatsKnightsInTheUnlockedSeats()
		{
			StartHome();
			Own(501, OneStar, 1, "0");
			Own(502, FiveStar, 5, "0");
			Run("tap SDHeroSelect.HeroPanelInit");
			// The first row tap seats 502, the five-star knight, so that row is listed first.
			Run("tap HeroRow.rowBtnTapped");
			Assert.Equal(new List<int> { 502 }, DM.GetHeroTeam().Where(h => h != 0).ToList());
			Assert.Equal(1, Hero(502).state);
			// One seat on a new save: the other knight stays out.
			Run("tap HeroRow[1].rowBtnTapped");
			Assert.Equal(1, DM.GetHeroInBattleTeamNum());
			Assert.Equal("1/1", Find<SDHeroSelect>().teamNumText.text);

			// Unlocking the second seat lets auto-fill place 501 after 502.
			DM.settingData.seatUnlocked[1] = 1;
			Run("tap SDHeroSelect.autoBtnTapped");
			Assert.Equal(new List<int> { 502, 501 }, DM.GetHeroTeam().Take(2).ToList());
			Assert.Empty(Engine.Errors);
		}
	}
}
