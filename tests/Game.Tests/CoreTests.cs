/*
 * Drives a started game through its data manager and a few screens: save creation and reload,
 * currency changes and the notifications they post, inventory stacking and capacity, hero
 * equipment, the network time check, popouts and the start scene. Each test calls StartGame
 * itself, and the save folder chosen by GameTest stays the same for the whole test, so a second
 * StartGame reads back what the first wrote. NotificationCounter is added as an observer under
 * method names and counts what arrives.
 */
using System.Linq;
using GameDataEditor;
using UnityEngine;
using UnityEngine.Host;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	/// <summary>Counts the notifications the data manager posts, by their method names.</summary>
	public class NotificationCounter : MonoBehaviour
	{
		/// <summary>
		/// Each field counts calls of its matching method, so an observed name must equal the
		/// method name exactly.
		/// </summary>
		public int coins, gems, knights, elfStones;
		public void CoinsNumberChanged() { coins++; }
		public void GemsNumberChanged() { gems++; }
		public void KnightsNumberChanged() { knights++; }
		public void ElfStoneNumberChanged() { elfStones++; }
	}

	public class CoreTests : GameTest
	{
		[Fact]
		public void FirstStartBuildsANewSaveLoadsEveryTableAndASecondStartReadsItBack()
		{
			// The counts below are read after four seconds of frames have run past start-up.
			StartGame();
			Engine.RunSeconds(4f);
			Assert.Empty(Engine.Errors);
			Assert.Equal(9, DM.playerData.employers.Count);
			Assert.Equal(14, DM.playerData.goods.Count);
			Assert.Equal(8, DM.playerData.npcs.Count);
			Assert.Equal(50, DM.playerData.relics.Count);
			Assert.Equal(6, DM.playerData.jobs.Count);
			Assert.Contains(DM.playerData.handhelds, h => h.id == 9999);
			Assert.Equal(DM.ReadFromCSV("achievement").Count, DM.playerData.achievements.Count);
			// A thirty-digit amount checks that Number goes past the range of long; it is compared
			// as a string after the reload.
			DM.AddCoin(new Number("123456789012345678901234567890"));
			DM.ChangeGem(42);
			DM.setHeroOwned(145123, 3, new Number("0"), 777, "MALE_NAME_1", new Number("50"));
			string coins = DM.GetCoin().ToString();

			// Same folder as the first start, so this start loads the save rather than building a
			// new one.
			StartGame();
			Assert.Equal(coins, DM.GetCoin().ToString());
			Assert.Equal(42, DM.GetGem());
			Assert.Equal(145123, DM.GetHeroOwnedByHashcode(777).id);
			Assert.Equal(9, DM.playerData.employers.Count);
		}

		[Fact]
		public void CurrenciesChangeAndPostTheirNotifications()
		{
			StartGame();
			var counter = new GameObject("counter").AddComponent<NotificationCounter>();
			foreach (string n in new[] { "CoinsNumberChanged", "GemsNumberChanged", "KnightsNumberChanged", "ElfStoneNumberChanged" })
				NotificationCenter.DefaultCenter.AddObserver(counter, n);

			// 99999999999999999999 + 1 = 100000000000000000000, minus 50000000000000000000 leaves
			// 50000000000000000000.
			DM.SetCoin(new Number("99999999999999999999"));
			DM.AddCoin(1);
			DM.SubCoin(new Number("50000000000000000000"));
			Assert.Equal("50000000000000000000", DM.GetCoin().ToString());
			// Spending more than owned is the caller's check; the balance itself goes below zero.
			DM.SubCoin(new Number("60000000000000000000"));
			Assert.True(DM.GetCoin() < 0);
			// Four coin calls above give three notifications here.
			Assert.Equal(3, counter.coins);

			// playerConsumeGemNum tallies gems spent: the -30 adds 30, the +100 adds nothing.
			int spent = DM.playerData.playerConsumeGemNum;
			DM.ChangeGem(100);
			DM.ChangeGem(-30);
			Assert.Equal(70, DM.GetGem());
			Assert.Equal(spent + 30, DM.playerData.playerConsumeGemNum);
			// With gemConsumEndTime set to this value, the later spend of 10 is not added to the
			// tally, though the balance drops to 60.
			DM.playerData.gemConsumEndTime = "20000101000000";
			DM.ChangeGem(-10);
			Assert.Equal(spent + 30, DM.playerData.playerConsumeGemNum);
			Assert.Equal(3, counter.gems);

			// 25 - 5 = 20, with one notification per call.
			DM.addElfStoneNum(new Number("25"));
			DM.subElfStoneNum(new Number("5"));
			Assert.Equal("20", DM.getElfStoneNum().ToString());
			Assert.Equal(2, counter.elfStones);

			// 3 - 5 would be -2, but the count stops at 0.
			DM.changeAdsTicketsNum(3);
			DM.changeAdsTicketsNum(-5);
			Assert.Equal(0, DM.getAdsTicketsNum());
		}

		[Fact]
		public void InventoryStacksSellsAndRespectsCapacity()
		{
			StartGame();
			// The first call adds one and the second adds two to the same id, giving one stack of
			// 3.
			DM.addArmor(20001, 1, 0, 0);
			DM.addArmor(20001, 1, 0, 0, 2);
			GDEArmorData stack = DM.playerData.armors.Single(a => a.id == 20001);
			Assert.Equal(3, stack.num);
			DM.sellArmor(20001, 0, 2);
			Assert.Equal(1, stack.num);
			// Selling 5 from a stack of 1 removes the stack entirely.
			DM.sellArmor(20001, 0, 5);
			Assert.DoesNotContain(DM.playerData.armors, a => a.id == 20001);

			Assert.False(DM.checkArmorUnequipedUpToMaxNum());
			int slots = DM.getArmorUnlockedNum();
			// Adds one armor per unlocked place, taking the first rows of the armor table, until
			// the bag reports it is full.
			foreach (var row in DM.ReadFromCSV("armor").Take(slots))
				DM.addArmor(DM.getInteger(row["id"]), DM.getInteger(row["level"]), 0, 0);
			Assert.True(DM.checkArmorUnequipedUpToMaxNum());
			// Unlocking grows the capacity by SDConstants.bagItemUnlockedNumPerTime.
			DM.addArmorUnlockedNum();
			Assert.Equal(slots + SDConstants.bagItemUnlockedNumPerTime, DM.getArmorUnlockedNum());

			// Materials stack by id: 3 + 2 = 5 in one entry.
			DM.addMaterial(10001, 3);
			DM.addMaterial(10001, 2);
			Assert.Equal(5, DM.playerData.materials.Single(m => m.id == 10001).num);
		}

		[Fact]
		public void HeroesAreCreatedEquippedAndGivenAFightForce()
		{
			StartGame();
			var counter = new GameObject("counter").AddComponent<NotificationCounter>();
			NotificationCenter.DefaultCenter.AddObserver(counter, "KnightsNumberChanged");
			DM.setHeroOwned(145123, 3, new Number("0"), 4242, "MALE_NAME_1", new Number("0"));
			Assert.Equal(1, counter.knights);
			// A hero with no equipment still has a fight force above zero; the rarity-5 armor must
			// raise it.
			Number bare = DM.getHeroWithEquipFightForce(4242);
			Assert.True(bare > 0);

			var armor = DM.ReadFromCSV("armor").First(r => r["rarity"] == "5");
			int armorId = DM.getInteger(armor["id"]);
			DM.addArmor(armorId, DM.getInteger(armor["level"]), 0, 0);
			DM.equipArmor(4242, armorId, DM.getInteger(armor["level"]), 0, 0, DM.getArmorFightForce(armorId, 0));
			Assert.Equal(armorId, DM.GetHeroEquipArmor(4242).equipId);
			Assert.True(DM.getHeroWithEquipFightForce(4242) > bare);
		}

		[Fact]
		public void NetworkTimeCheckSetsTheFlagWhenTheTimeServiceAnswers()
		{
			StartGame();
			// With servers running, the check sets the flag and shows no popout.
			Engine.Invoke(() => PersistentSingleton<RTTimeManager>.Instance.checkRealNetTime(true));
			Engine.RunFrames(2);
			Assert.True(PersistentSingleton<RTTimeManager>.Instance.flag);
			Assert.Null(Object.FindObjectOfType<SLPopoutController>());
		}

		[Fact]
		public void WithoutTheTimeServiceTheFlagStaysOffAndTheGameWarns()
		{
			StartGame(withServers: false);
			// Without servers, Test leaves the flag off and shows a popout whose text is the
			// warning key passed through SDGameManager.T.
			Engine.Invoke(() => PersistentSingleton<RTTimeManager>.Instance.Test());
			Engine.RunFrames(2);
			Assert.False(PersistentSingleton<RTTimeManager>.Instance.flag);
			SLPopoutController popout = Object.FindObjectOfType<SLPopoutController>();
			Assert.NotNull(popout);
			Assert.Equal(SDGameManager.T("检测到本地时间异常，可能会对游戏造成问题。"), popout.messageText.text);
		}

		[Fact]
		public void ToastDismissesItselfAndAlertsReportTheTappedButton()
		{
			StartGame();
			SLPopoutController toast = SLPopoutController.CreatePopoutMessage("Saved", 901);
			Engine.RunFrames(2);
			Assert.True(toast.gameObject.activeInHierarchy);
			Assert.Equal("Saved", toast.messageText.text);
			Engine.RunSeconds(2f);
			// Unity's overloaded == makes a destroyed object equal null, so this checks the toast
			// destroyed itself.
			Assert.True(toast == null);

			SLPopoutController.PopoutWindowAlertActionType? tapped = null;
			SLPopoutController alert = SLPopoutController.CreatePopoutAlert("", "Sure?", 901, true,
				SLPopoutController.PopoutWindowAlertType.ConfrimOrCancel, (c, type) => tapped = type);
			Engine.RunSeconds(0.5f);
			// A confirm-or-cancel alert keeps its okay button hidden.
			Assert.False(alert.okayButton.gameObject.activeSelf);
			Run("tap SLPopoutController.CancelTapped");
			Assert.Equal(SLPopoutController.PopoutWindowAlertActionType.OnCancel, tapped);
			// The cancel tap reports OnCancel to the callback and destroys the alert.
			Assert.True(alert == null);
		}

		[Fact]
		public void StartSceneLeadsToTheHomeScene()
		{
			StartGame();
			Assert.Equal("Open", SceneManager.GetActiveScene().name);
			Run("tap RTStartScene.startBtnTapped");
			Assert.Equal("HomeScene", SceneManager.GetActiveScene().name);
			// The data manager still exists after the scene change to HomeScene.
			Assert.NotNull(Object.FindObjectOfType<SDDataManager>());
			Assert.Empty(Engine.Errors);
		}
	}
}
