using System.Collections.Generic;
using System.Linq;
using GameDataEditor;
using UnityEngine;
using UnityEngine.Host;
using Xunit;

namespace Game.Tests
{
	/// <summary>Bag, item detail, potions, the daily store, the forge and its results, the house drops.</summary>
	public class BagStoreForgeTests : GameTest
	{
		/// <summary>A toast or dialog with this text was shown.</summary>
		private static bool Popped(string text)
		{
			return Object.FindObjectsOfType<SLPopoutController>().Any(p => p.messageText.text == text);
		}

		private static RTPageController BagPage { get { return Find<RTBagPanel>().pageController; } }

		private static int CsvInt(string table, int id, string column)
		{
			Dictionary<string, string> row = DM.ReadFromCSV(table).First(r => DM.getInteger(r["id"]) == id);
			return DM.getInteger(row[column]);
		}

		/// <summary>The home with the field open (floor 30 passed, the tutorials and the hut's intro seen).</summary>
		private void StartHut()
		{
			StartGame();
			DM.playerData.maxPassLevel = 30;
			DM.settingData.tut_hire = DM.settingData.tut_start_game = DM.settingData.tut_deco = DM.settingData.tut_introHUT = 1;
			Run("tap RTStartScene.startBtnTapped");
		}

		/// <summary>The forge panel as the home forge button opens it, the forge being unlocked.</summary>
		private RTForgePanel OpenForge()
		{
			DM.settingData.ForgeLockState = 1;
			Run("tap SDHomeScene.ForgeBtnTapped");
			return Find<RTForgePanel>();
		}

		[Fact]
		public void BagPagesListTheOwnedItemsAndAPaidUnlockAddsARow()
		{
			StartHome();
			DM.addArmor(1002, 1, 0, 0, 3);
			DM.addStone(3001, 1, 0, 0, 1);
			DM.addPotion(10001, true, 4);
			DM.addMaterial(10006, 7);

			Run("tap RTBagPanel.bagTypeBtnTapped 1");
			Assert.Equal(1002, BagPage.items[0].itemId);
			Assert.Equal(3, BagPage.items[0].itemNum);
			Assert.Equal("X3", BagPage.items[0].numText.text);
			Assert.Equal(0, BagPage.items[1].itemId);
			Run("tap RTBagPanel.bagTypeBtnTapped 2");
			Assert.Equal(9999, BagPage.items[0].itemId);
			Run("tap RTBagPanel.bagTypeBtnTapped 5");
			Assert.Equal(3001, BagPage.items[0].itemId);
			Run("tap RTBagPanel.bagTypeBtnTapped 6");
			Assert.Equal(new[] { 10001, 4 }, new[] { BagPage.items[0].itemId, BagPage.items[0].itemNum });
			Run("tap RTBagPanel.bagTypeBtnTapped 7");
			Assert.Equal(new[] { 10006, 7 }, new[] { BagPage.items[0].itemId, BagPage.items[0].itemNum });

			// The armor page offers the row after the 12 starting slots for 40000 coins.
			Run("tap RTBagPanel.bagTypeBtnTapped 1");
			Run("tap RTSingleBagGroup.unlockBtnTapped");
			Assert.True(Popped("CoinsNotEnough"));
			Assert.Equal(12, DM.getArmorUnlockedNum());
			DM.AddCoin(new Number(50000));
			Run("tap RTSingleBagGroup.unlockBtnTapped");
			Assert.True(Popped("UnlockSuccess"));
			Assert.Equal(16, DM.getArmorUnlockedNum());
			Assert.Equal(new Number(11000), DM.GetCoin());
			Assert.Equal("80000", Find<RTSingleBagGroup>().priceText.text);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void ItemDetailSellsUsesAPotionSummonsAKnightAndResolvesMaterials()
		{
			StartHome();
			DM.addArmor(1002, 1, 0, 0, 3);
			Run("tap RTBagPanel.bagTypeBtnTapped 1");
			Run("tap RTSingleBagItem.BtnTapped");
			RTBagItemDetail detail = Find<RTBagItemDetail>();
			Assert.Equal("40", detail.sellOneText.text);
			Assert.Equal("120", detail.sellAllText.text);
			Run("tap RTBagItemDetail.sellOneBtnTapped");
			Assert.Equal(new Number(1040), DM.GetCoin());
			Assert.Equal(2, DM.GetAllUnequipArmors().Sum(a => a.num));
			Run("tap RTBagItemDetail.sellAllBtnTapped");
			Assert.Equal(new Number(1120), DM.GetCoin());
			Assert.Empty(DM.GetAllUnequipArmors());

			// The starting handheld 9999 has no price: selling it does nothing.
			Run("tap RTBagPanel.bagTypeBtnTapped 2");
			Run("tap RTSingleBagItem.BtnTapped");
			Run("tap RTBagItemDetail.sellOneBtnTapped");
			Assert.Single(DM.GetAllUnequipHandheld());

			// Summon stones: 49 are refused, 50 bring the rare knight.
			DM.addMaterial(10068, 49);
			Run("tap RTBagPanel.bagTypeBtnTapped 7");
			Run("tap RTSingleBagItem.BtnTapped");
			Assert.True(detail.summonBtn.gameObject.activeSelf);
			Run("tap RTBagItemDetail.summonBtnTapped");
			Assert.True(Popped("NeedSummonStoneNum"));
			Assert.Equal(49, DM.getMaterialNum(10068));
			DM.addMaterial(10068, 1);
			Run("tap RTBagPanel.bagTypeBtnTapped 7");
			Run("tap RTSingleBagItem.BtnTapped");
			Run("tap RTBagItemDetail.summonBtnTapped");
			// The open panel sells no stone that the summon took.
			Assert.False(detail.sellAllBtn.gameObject.activeSelf);
			Number coins = DM.GetCoin();
			Run("tap RTBagItemDetail.sellOneBtnTapped");
			Assert.Equal(coins, DM.GetCoin());
			Run("wait 2");
			Assert.Equal(0, DM.getMaterialNum(10068));
			Assert.True(DM.checkHeroOwned(10000001));
			Assert.True(DM.playerData.rareKnight1Owned);

			// A permanent potion, given to that knight after the confirmation.
			GDEHeroData knight = DM.playerData.heroesOwned.Single();
			DM.addPotion(10078, false, 2);
			Run("tap RTBagPanel.bagTypeBtnTapped 6");
			Run("tap RTSingleBagItem.BtnTapped");
			Assert.True(detail.useBtn.gameObject.activeSelf);
			Run("tap RTBagItemDetail.useBtnTapped");
			Run("tap SDHeroesSelect.chooseKnight " + knight.hashCode);
			Assert.True(Popped("UsePotionHint"));
			Run("tap SLPopoutController.ConfirmTapped");
			Assert.Equal("100", knight.n_hpPotionAdd);
			Assert.Equal(1, DM.getPotionNum(10078));

			// Awakening materials 10025..10035 resolve into 1..11 awakening stones a copy.
			DM.addMaterial(10035, 2);
			Run("tap RTBagPanel.bagTypeBtnTapped 7");
			Run("tap RTSingleBagItem.BtnTapped");
			Assert.True(detail.resolveBtn.gameObject.activeSelf);
			Run("tap RTBagItemDetail.resolveBtnTapped");
			Assert.Equal(0, DM.getMaterialNum(10035));
			Assert.Equal(22, DM.getMaterialNum(10073));
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void PotionPageAndBattlePotionDetailShowThePotions()
		{
			StartHut();
			DM.addPotion(10001, true, 3);
			DM.addPotion(10078, false, 1);
			Run("tap RTBagPanel.bagTypeBtnTapped 6");
			Run("tap RTSingleBagItem.BtnTapped");
			RTBagItemDetail detail = Find<RTBagItemDetail>();
			Assert.Equal("POTION_NAME_10001", detail.itemName.text);
			// Potions usable in battle are not used from the bag.
			Assert.False(detail.useBtn.gameObject.activeSelf);

			// In a battle (a hut run) the potion list holds only the battle potions.
			DM.setHeroOwned(10000001, 1, new Number(1), 4242, "Keith", new Number(100));
			DM.SetHeroTeam(0, 4242);
			Run("tap SDHomeScene.fieldBtnTappped");
			Run("tap RTFieldPanel.hutBtnTapped");
			Run("tap RTHousePanel.enterBtnTapped");
			for (int i = 0; i < 20 && (Find<SDBattleManager>() == null || !Find<SDBattleManager>().isWaitingPlayerAction); i++)
			{
				Run("wait 1");
			}
			Run("tap SDGameUIController.potionBtnTapped");
			RTPotionPanel panel = Find<RTPotionPanel>();
			Assert.Equal(10001, panel.pageController.items[0].itemId);
			Assert.Equal(0, panel.pageController.items[1].itemId);
			Assert.Equal(string.Empty, panel.potionEmptyHintText.text);
			Run("tap RTSingleBagItem.BtnTapped");
			Assert.Equal("POTION_NAME_10001", panel.potionDetail.itemName.text);
			Assert.Equal("X3", panel.potionDetail.itemNum.text);
			Assert.True(panel.potionDetail.useBtn.gameObject.activeSelf);
		}

		[Fact]
		public void StoreSellsItsDailyGoodsForCoinsOrGems()
		{
			StartHome();
			DM.addElfStoneNum(new Number(250000));
			Run("tap SDHomeScene.storeBtnTappped");
			RTStorePanel store = Find<RTStorePanel>();
			Assert.Equal(14, store.storeItems.Length);
			Assert.Equal(SDConstants.ForgeType.Potion, store.storeItems[4].type);

			// Equipment costs gems: refused with none, and the purchase store opens.
			Run("tap SDSingleEquipItem.StoreItemDetailBtnTapped");
			Assert.Equal(store.storeItems[0].buyGemPrice.ToString(), store.storeItemDetail.buyGemPriceText.text);
			Run("tap RTStoreItemDetail.buyBtnTapped");
			Assert.True(Popped("DiamondNotEnough"));
			Assert.True(GM.isGamePaused);
			Assert.False(DM.getGood(0).isSold);
			DM.ChangeGem(50);
			int gemPrice = store.storeItems[0].buyGemPrice;
			Run("tap RTStoreItemDetail.buyBtnTapped");
			Assert.True(DM.getGood(0).isSold);
			Assert.Equal(50 - gemPrice, DM.GetGem());
			Assert.Contains(store.storeItems[0].itemId, DM.playerData.armors.Select(a => a.id).Concat(DM.playerData.handhelds.Select(h => h.id)).Concat(DM.playerData.stones.Select(st => st.id)));
			Assert.Equal("Sold", store.storeItems[0].buyPriceText.text);

			// A potion costs coins: refused when short, then bought.
			SDSingleEquipItem potion = store.storeItems[4];
			Engine.Invoke(() => potion.buyBtnTapped());
			Assert.True(Popped("CoinsNotEnough"));
			Assert.Equal(0, DM.getPotionNum(potion.itemId));
			DM.AddCoin(potion.buyPrice);
			Engine.Invoke(() => potion.buyBtnTapped());
			Assert.Equal(1, DM.getPotionNum(potion.itemId));
			Assert.Equal(new Number(1000), DM.GetCoin());

			// Wake stones are paid in elf stones: 5 awakening stones for 200000.
			Engine.Invoke(() => store.storeItems[13].buyBtnTapped());
			Assert.Equal(new Number(50000), DM.getElfStoneNum());
			Assert.Equal(0, DM.getStoneNum());
			Assert.Equal(5, DM.getMaterialNum(10073));
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void StoreRefreshesFreeOnceADayAndForTenGems()
		{
			StartHome();
			Run("tap SDHomeScene.storeBtnTappped");
			RTStorePanel store = Find<RTStorePanel>();
			string today = DM.getMyCurrTime().ToString("yyyyMMdd");
			Assert.Equal(today, DM.settingData.goodsRefreshTime);
			// Slots 0-3 equipment within forge level -1..+2, 4-7 potions, 8-11 materials, 12 gems, 13 wake stones.
			for (int i = 0; i < 14; i++)
			{
				int expected = i < 4 ? -1 : i < 8 ? 3 : i < 12 ? 4 : i == 12 ? 5 : 6;
				GDEGoodData good = DM.getGood(i);
				if (expected < 0)
				{
					Assert.InRange(good.goodType, 0, 2);
					Assert.InRange(store.storeItems[i].itemLevel, 1, 3);
				}
				else Assert.Equal(expected, good.goodType);
				Assert.False(good.isSold);
			}

			// Not due again today: the goods and their sold state stay.
			DM.setGoodSold(5);
			Run("tap RTStorePanel.closeBtnTapped");
			Run("tap SDHomeScene.storeBtnTappped");
			Assert.True(DM.getGood(5).isSold);
			// Due on a new day: everything is drawn again, unsold.
			DM.settingData.goodsRefreshTime = "19700101";
			Run("tap SDHomeScene.storeBtnTappped");
			Assert.False(DM.getGood(5).isSold);
			Assert.Equal(today, DM.settingData.goodsRefreshTime);

			// The paid refresh: refused under 10 gems, else 10 gems for a new draw.
			DM.setGoodSold(5);
			Run("tap RTStorePanel.refreshByGemBtnTapped");
			Assert.True(Popped("DiamondNotEnough"));
			Assert.True(DM.getGood(5).isSold);
			DM.ChangeGem(12);
			Run("tap RTStorePanel.refreshByGemBtnTapped");
			Assert.Equal(2, DM.GetGem());
			Assert.False(DM.getGood(5).isSold);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void ForgeMakesOneOrTenItemsForTheLevelsMaterials()
		{
			StartHome();
			// Handhelds at forge level 1 cost 5 of 10006 and 10 of 10007.
			DM.addMaterial(10006, 59);
			DM.addMaterial(10007, 200);
			RTForgePanel forge = OpenForge();
			Assert.Equal(SDConstants.ForgeType.Handheld, forge.forgeType);
			Assert.Equal("LV.1", forge.forgeLevelText.text);
			int handhelds = DM.playerData.handhelds.Sum(h => h.num);

			Run("tap RTForgePanel.forgeBtnTapped");
			Assert.Equal(new[] { 54, 190 }, new[] { DM.getMaterialNum(10006), DM.getMaterialNum(10007) });
			Assert.Equal(handhelds + 1, DM.playerData.handhelds.Sum(h => h.num));
			Assert.Equal(10, DM.playerData.forge.forgeExp);
			Assert.Equal(1, DM.playerData.achievementDatas.forgeEquip);
			RTForgeSuccess success = Find<RTForgeSuccess>();
			Assert.True(success.gameObject.activeInHierarchy);
			Assert.Equal("LV.1", success.levelText.text);

			Run("tap RTForgePanel.forgeTenBtnTapped");
			Assert.Equal(new[] { 4, 90 }, new[] { DM.getMaterialNum(10006), DM.getMaterialNum(10007) });
			Assert.Equal(handhelds + 11, DM.playerData.handhelds.Sum(h => h.num));
			Assert.Equal(110, DM.playerData.forge.forgeExp);
			Assert.Equal(11, DM.playerData.achievementDatas.forgeEquip);
			RTForgeTenSuccess ten = Find<RTForgeTenSuccess>();
			Assert.All(ten.items, item => Assert.Equal(1, item.itemLevel));

			// The rarity-1 results are sold for the price shown.
			int rarity1 = ten.items.Count(item => item.itemRarity == 1);
			Number price = new Number(ten.quickSellPrice.text);
			Number coins = DM.GetCoin();
			Run("tap RTForgeTenSuccess.quickSellRarity1Items");
			Assert.Equal(coins + price, DM.GetCoin());
			Assert.Equal(handhelds + 11 - rarity1, DM.playerData.handhelds.Sum(h => h.num));
			Assert.False(ten.quickSellBtn.gameObject.activeSelf);

			// Forge level 2 needs other materials: refused, nothing taken.
			Run("tap RTForgePanel.forgeBtnTapped");
			Assert.True(Popped("ResourcesNotEnough"));
			Assert.Equal(new[] { 4, 90 }, new[] { DM.getMaterialNum(10006), DM.getMaterialNum(10007) });
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void ForgeRaritiesFollowTheOddsAndTheUpgradeRaisesOne()
		{
			StartHome();
			DM.playerData.forge.forgeExp = 1000;
			DM.playerData.handheldUnlockedNum = 1000;
			RTForgePanel forge = OpenForge();
			Assert.Equal(5, DM.getForgeLevel());
			Random.InitState(9);

			// Ten-forge pool at level 5: two rarity-1 rows x5, two rarity-2 x2, one rarity-3 x2, one
			// rarity-4 and one rarity-5 (the special 9999 left out): 10 of 18 entries are rarity 1.
			RTForgeTenSuccess ten = Find<RTForgeTenSuccess>();
			var rarities = new List<int>();
			for (int n = 0; n < 30; n++)
			{
				GiveForgeMaterials(10);
				Run("tap RTForgePanel.forgeTenBtnTapped");
				Assert.All(ten.items, item => Assert.NotEqual(9999, item.itemId));
				Assert.All(ten.items, item => Assert.Equal(5, item.itemLevel));
				rarities.AddRange(ten.items.Select(item => item.itemRarity));
				DM.playerData.forge.forgeExp = 1000;
			}
			Assert.InRange(rarities.Count(r => r == 1) / 300f, 0.45f, 0.65f);
			Assert.InRange(rarities.Count(r => r == 5) / 300f, 0.01f, 0.12f);

			// A single forge draws the rarity first, 50:20:20:5:5.
			var single = new List<int>();
			int last = 0;
			for (int n = 0; n < 200; n++)
			{
				GiveForgeMaterials(1);
				last = Forged(() => Engine.Invoke(() => forge.forgeBtnTapped()));
				single.Add(CsvInt("handheld", last, "rarity"));
				DM.playerData.forge.forgeExp = 1000;
			}
			Assert.InRange(single.Count(r => r == 1) / 200f, 0.38f, 0.62f);
			Assert.InRange(single.Count(r => r >= 4) / 200f, 0.03f, 0.2f);

			// The result's upgrade control (2 gems) swaps the item for one a rarity higher, same level.
			while (CsvInt("handheld", last, "rarity") == 5)
			{
				GiveForgeMaterials(1);
				last = Forged(() => Engine.Invoke(() => forge.forgeBtnTapped()));
			}
			DM.ChangeGem(2);
			RTCommonAdsBtn upgrade = Find<RTForgeSuccess>().upgradeBtn.GetComponent<RTCommonAdsBtn>();
			int upgraded = Forged(() => Engine.Invoke(() => upgrade.gemBtnTapped()));
			Assert.Equal(CsvInt("handheld", last, "rarity") + 1, CsvInt("handheld", upgraded, "rarity"));
			Assert.Equal(5, CsvInt("handheld", upgraded, "level"));
			Assert.Equal(0, DM.GetGem());
			Assert.Empty(Engine.Errors);
		}

		/// <summary>The handheld forge materials of the current forge level, for times forges.</summary>
		private static void GiveForgeMaterials(int times)
		{
			Dictionary<string, string> row = DM.ReadFromCSV("forgeMaterial").First(r => DM.getInteger(r["level"]) == DM.getForgeLevel() && r["type"] == "1");
			foreach (string entry in row["materials"].Split('|'))
				DM.addMaterial(int.Parse(entry.Split(':')[0]), int.Parse(entry.Split(':')[1]) * times);
		}

		/// <summary>The handheld id whose count rose by the action (the item forged or upgraded into).</summary>
		private static int Forged(System.Action action)
		{
			Dictionary<int, int> before = DM.playerData.handhelds.GroupBy(h => h.id).ToDictionary(g => g.Key, g => g.Sum(h => h.num));
			action();
			return DM.playerData.handhelds.GroupBy(h => h.id).First(g => g.Sum(h => h.num) > (before.TryGetValue(g.Key, out int n) ? n : 0)).Key;
		}

		[Fact]
		public void HutShowsTheMaterialsItsRunDrops()
		{
			StartHut();
			Run("tap SDHomeScene.fieldBtnTappped");
			Run("tap RTFieldPanel.hutBtnTapped");
			RTHousePanel hut = Find<RTHousePanel>();
			Assert.Equal(new[] { "MATERIAL_NAME_10068", "MATERIAL_NAME_10069", "MATERIAL_NAME_10070", "MATERIAL_NAME_10071", "MATERIAL_NAME_10072" },
				hut.drops.Select(d => d.itemName.text));
			Run("tap RTSingleDrop.SummonStoneBtnTapped");
			Assert.True(Popped("战士凯斯召唤石说明"));
			Assert.Empty(Engine.Errors);
		}
	}
}
