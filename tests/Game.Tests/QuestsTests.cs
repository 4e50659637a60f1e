using System.Linq;
using UnityEngine;
using UnityEngine.Host;
using Xunit;

namespace Game.Tests
{
	/// <summary>The main quest, NPC targets, the tutorial, rebirth and the level list.</summary>
	public class QuestsTests : GameTest
	{
		/// <summary>The popout on top (the last one opened that is still shown).</summary>
		private static SLPopoutController Popout()
		{
			return Object.FindObjectsOfType<SLPopoutController>().LastOrDefault(p => p.gameObject.activeInHierarchy);
		}

		private static void TapPopout(bool confirm)
		{
			SLPopoutController popout = Popout();
			Engine.Invoke(() => { if (confirm) popout.ConfirmTapped(); else popout.CancelTapped(); });
			Engine.RunSeconds(1f);
		}

		private static void NoErrors() { Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors)); }

		/// <summary>The dialog line shown, or null when the dialog layer is hidden.</summary>
		private static string Dialog()
		{
			SLDialogManager layer = Find<RTHomeUIController>().dialogLayer;
			return layer.GetComponent<CanvasGroup>().blocksRaycasts && layer.content.text.Length > 0 ? layer.content.text : null;
		}

		/// <summary>The tour hint shown, or null when no tour runs.</summary>
		private static string Tour()
		{
			SLPopoutIntro intro = Find<RTTutsController>().popoutIntro;
			return intro.introLayer.gameObject.activeSelf ? intro.hintText.text : null;
		}

		/// <summary>Enters the home again, as the start button or a battle's end does.</summary>
		private void ReenterHome()
		{
			Engine.Invoke(() => SLLoadingSceneController.LoadScene("HomeScene"));
			Run("wait 1");
		}

		private static RTSingleLevelItem[] LevelItems()
		{
			return Find<RTTutsController>().levelContent.GetComponentsInChildren<RTSingleLevelItem>();
		}

		private static RTSingleTarget Row(int id)
		{
			return Find<RTTargetPanel>().targetParent.GetComponentsInChildren<RTSingleTarget>().Single(r => r.id == id);
		}

		/// <summary>A played save: the tutorial and the first sign-up are done, so the home opens with nothing on top.</summary>
		private void StartPlayedHome()
		{
			StartGame();
			DM.settingData.SignUpDone = 1;
			DM.settingData.tut_hire = 1;
			DM.settingData.tut_start_game = 1;
			DM.settingData.tut_deco = 1;
			Run("tap RTStartScene.startBtnTapped");
		}

		// ---- jobs ----

		[Fact]
		public void MainQuestShowsItsTargetPaysItsRewardAndOpensItsPanel()
		{
			StartPlayedHome();
			RTMainTarget quest = Find<RTMainTarget>();
			Assert.True(quest.gameObject.activeSelf);
			Assert.Equal("TARGET_DES_hire", quest.targetContent.text);
			Assert.Equal("Completeness0/1", quest.targetProgress.text);
			Assert.Equal("X700", quest.targetGoldNum.text);
			Assert.Equal("NEWTARGET_GO", quest.targetState.text);
			Assert.Same(quest.btnBgSps[0], quest.targetStateBtnImg.sprite);

			// A hire counts for the quest; the panel polls the save every half second.
			DM.addTargetHireNum();
			Run("wait 1");
			Assert.Equal("Completeness1/1", quest.targetProgress.text);
			Assert.Equal("GotRewards", quest.targetState.text);
			Assert.True(quest.doneAnim.gameObject.activeSelf);

			Number coins = DM.GetCoin();
			Run("tap RTMainTarget.TargetStateBtnTapped");
			Assert.Equal(coins + new Number(700), DM.GetCoin());
			Assert.Equal(2, DM.playerData.mainTargetID);
			Assert.Equal("Completeness0/5", quest.targetProgress.text);
			Run("tap RTMainTarget.TargetStateBtnTapped");
			Assert.Equal(coins + new Number(700), DM.GetCoin());

			// Quest 2 (pass floor 5) names the level list: its shortcut opened it.
			Transform levelPanel = Find<SDHomeScene>().levelSelectPanel;
			Assert.Same(levelPanel, quest.scenes[2]);
			Assert.True(levelPanel.gameObject.activeSelf);
			Assert.Equal(10, LevelItems().Length);

			Run("tap RTMainTarget.mainTargetBtnTapped");
			Assert.True(quest.targetDetailPanel.gameObject.activeSelf);
			Assert.Equal("QuestsTitle 2:TARGET_DES_passLv", quest.targetDetailContent.text);

			// Other quests' shortcuts: train (quest 4), forge (5), decoration (3), the NPC targets (26).
			foreach ((int id, int scene, System.Type panel) in new[] { (4, 1, typeof(RTTrainPanel)), (5, 3, typeof(RTForgePanel)),
				(3, 4, typeof(RTDecorationPanel)), (26, 5, typeof(RTTargetPanel)) })
			{
				quest.debug_input_text.text = id.ToString();
				Run("tap RTMainTarget.DEBUG_GotoXTarget");
				Run("tap RTMainTarget.TargetStateBtnTapped");
				Assert.Equal(scene, quest.sceneIndex);
				Assert.True(quest.scenes[scene].gameObject.activeSelf);
				Assert.Contains(quest.scenes[scene].GetComponents<MonoBehaviour>(), c => c.GetType() == panel);
			}
			Assert.Equal("LV.1", quest.scenes[4].GetComponent<RTDecorationPanel>().castleLvText.text);
			Assert.Equal(coins + new Number(700), DM.GetCoin());

			// Quest 3 (castle level 2) by play: the decoration rows raise their buildings, the wall to 4
			// gives 1+2+3+4 castle exp; a row's button raises its own building.
			RTDecorationPanel deco = quest.scenes[4].GetComponent<RTDecorationPanel>();
			for (int i = 0; i < 4; i++)
				Run("tap RTDecorationPanel.buildingBtnTapped Wall");
			Assert.Equal("LV.2", deco.castleLvText.text);
			Assert.Equal("Guild:LV.2", Find<SDHomeScene>().mainCastleLvText.text);
			UnityEngine.UI.Text garden = deco.buildingParent.GetComponentsInChildren<UnityEngine.UI.Text>()[1];
			Engine.Invoke(() => garden.GetComponent<UnityEngine.UI.Button>().onClick.Invoke());
			Assert.Equal("Garden LV.1", garden.text);
			Assert.Equal("1/20", deco.castleExpText.text);
			quest.debug_input_text.text = "3";
			Run("tap RTMainTarget.DEBUG_GotoXTarget");
			Run("tap RTMainTarget.TargetStateBtnTapped");
			Assert.Equal(coins + new Number(1800), DM.GetCoin());
			NoErrors();
		}

		[Fact]
		public void NpcTargetIsAcceptedProgressedAndFinishedWithItsRewardPaidOnce()
		{
			StartPlayedHome();
			Run("tap RTCongressPanel.initCongressPanel");
			Assert.Equal(SDConstants.NPCState.MissionCanDispatch, DM.getNpcState(0));
			// The offer is drawn at random: pin the first NPC's to "collect 20 of material 10001".
			DM.setNpcTargetId(0, 13001);
			Run("tap RTCongressPanel.acceptTargetBtnTapped 0");
			Assert.Equal(SDConstants.NPCState.MissionDispatched, DM.getNpcState(0));
			Assert.Equal(new[] { 13001 }, DM.getTargets().Select(t => t.id));

			Run("tap RTTargetPanel.initTargetPanel");
			Assert.Equal("1", Find<RTTargetPanel>().targetNumText.text);
			Assert.Equal("Completeness0/20", Row(13001).targetProgress.text);
			DM.addMaterial(10001, 25);
			Run("tap RTTargetPanel.initTargetPanel");
			Assert.Equal("Completeness20/20", Row(13001).targetProgress.text);
			Assert.Equal(SDConstants.NPCState.MissionDone, DM.getNpcState(0));

			Number coins = DM.GetCoin();
			Engine.Invoke(() => Row(13001).TargetStateBtnTapped());
			TapPopout(true);
			Assert.Equal(coins + new Number(800), DM.GetCoin());
			Assert.Equal(5, DM.getMaterialNum(10001));
			Assert.Empty(DM.getTargets());
			Assert.Equal(SDConstants.NPCState.Idle, DM.getNpcState(0));
			Assert.Equal("0", Find<RTTargetPanel>().targetNumText.text);
			Assert.Empty(Find<RTTargetPanel>().targetParent.GetComponentsInChildren<RTSingleTarget>());
			Run("tap RTTargetPanel.initTargetPanel");
			Assert.Equal(coins + new Number(800), DM.GetCoin());
			NoErrors();
		}

		[Fact]
		public void NewSaveRunsTheTutorialStagesInTurnWithTheirDialogs()
		{
			StartHome();
			Assert.Equal("dialogs_hire_part1", Dialog());
			Run("tap SLDialogManager.DialogButtoTapped");
			Assert.Equal("TUT_HIRE_PART1_1", Tour());
			Run("tap SLPopoutIntro.nextBtnTapped");
			Run("tap SLPopoutIntro.nextBtnTapped");
			Assert.Equal("dialogs_hire_part2", Dialog());
			Run("tap SLDialogManager.DialogButtoTapped");
			Assert.Equal("TUT_HIRE_PART2_1", Tour());
			// The knight is hired in this tour (RTHeroInfo.hireBtnTapped marks the stage done).
			DM.settingData.tut_hire = 1;
			Run("tap SLPopoutIntro.nextBtnTapped");
			Assert.Equal("dialogs_hire_part3", Dialog());
			Run("tap SLDialogManager.DialogButtoTapped");
			Run("tap SLPopoutIntro.nextBtnTapped");

			// Start game: the tour points its third hint at the 1-10F entry of the level list.
			Assert.Equal("dialogs_game_start", Dialog());
			Run("tap SLDialogManager.DialogButtoTapped");
			Assert.Equal(1, DM.settingData.tut_start_game);
			Assert.Equal("TUT_START_GAME_1", Tour());
			Run("tap SLPopoutIntro.nextBtnTapped");
			Run("tap SLPopoutIntro.nextBtnTapped");
			Assert.Equal("TUT_START_GAME_3", Tour());
			RTSingleLevelItem level1 = LevelItems()[9];
			Assert.Equal("1-10F", level1.levelText.text);
			Assert.Same(level1.transform.GetChild(0), Find<RTTutsController>().tutsManager.tut_start_game.events[2].positionTransform);

			// Back from the first run: decoration, then the NPC targets and the main quest.
			ReenterHome();
			Assert.Equal("dialogs_deco_part1", Dialog());
			Run("tap SLDialogManager.DialogButtoTapped");
			Run("tap SLPopoutIntro.nextBtnTapped");
			Run("tap SLPopoutIntro.nextBtnTapped");
			Assert.Equal("dialogs_deco_part2", Dialog());
			Run("tap SLDialogManager.DialogButtoTapped");
			Run("tap SLPopoutIntro.nextBtnTapped");
			Assert.Equal("dialogs_deco_part3", Dialog());
			Assert.False(Find<RTMainTarget>().gameObject.activeSelf);
			Run("tap SLDialogManager.DialogButtoTapped");
			Assert.Equal(new[] { 11001, 11002, 11003, 11004, 11005 }, DM.getTargets().Select(t => t.id));
			Assert.True(Find<RTMainTarget>().gameObject.activeSelf);
			Assert.True(Find<RTRedDotTarget>().isShowRedDot);
			Assert.True(Find<SDHomeScene>().guideActiveSign.gameObject.activeSelf);
			Assert.Equal("TUT_TARGET_1", Tour());
			Run("tap SLPopoutIntro.nextBtnTapped");
			Assert.Equal("dialogs_target", Dialog());
			Run("tap SLDialogManager.DialogButtoTapped");
			Assert.Null(Dialog());
			Assert.Null(Tour());

			// Past floor 100 the reborn hint opens the door; in the ninth dimension past 500, the ending.
			// (The novice gifts of floors 15 to 50 are over by then.)
			DM.settingData.NoviceGift1Finish = DM.settingData.NoviceGift2Finish = DM.settingData.NoviceGift3Finish = 1;
			DM.SetMaxPassLevel(100);
			ReenterHome();
			Assert.Equal("dialogs_pass100_part1", Dialog());
			Run("tap SLDialogManager.DialogButtoTapped");
			Assert.True(Find<SDReactiveDoor>().activeDoor.gameObject.activeSelf);
			Assert.Equal("TUT_REBORN_1", Tour());
			Run("tap SLPopoutIntro.nextBtnTapped");
			Assert.Equal("dialogs_pass100_part2", Dialog());
			Run("tap SLDialogManager.DialogButtoTapped");
			DM.SetDimension(9);
			DM.SetMaxPassLevel(500);
			ReenterHome();
			Assert.Equal("dialogs_9reborn_ending", Dialog());
			Run("tap SLDialogManager.DialogButtoTapped");
			ReenterHome();
			Assert.Null(Dialog());
			NoErrors();
		}

		[Fact]
		public void RebirthPaysElfStonesResetsToTheNextDimensionAndReloadsNew()
		{
			StartPlayedHome();
			DM.SetMaxPassLevel(99);
			Run("tap SDReactiveDoor.doorBtnTapped");
			Assert.Equal("PassLevelMsg", Popout().messageText.text);
			Assert.False(Find<RTRelicSelect>().relicConfirmText.text.Length > 0);

			DM.SetMaxPassLevel(120);
			DM.SetCoin(new Number(5000000));
			Run("tap SDReactiveDoor.initReactiveDoor");
			Run("tap SDReactiveDoor.doorBtnTapped");
			RTRelicSelect relic = Find<RTRelicSelect>();
			// Floor 120: 30 stones, 5 for the coins; three tens of floors past 100 give x3.
			Assert.Contains("ElfStoneAvailable:105</color>", relic.relicConfirmText.text);
			Run("tap RTRelicSelect.confirmReactiveBtnTapped");
			Run("wait 5");
			Assert.Equal(new Number(105), DM.getElfStoneNum());
			Assert.Equal(1, DM.GetDimension());
			Assert.Equal(1, DM.GetMaxPassLevel());
			Assert.Equal(Number.Zero, DM.GetCoin());
			Assert.Equal(0, DM.settingData.openSceneAnimPlayed);
			Assert.Equal("new", Engine.ActiveSceneName);

			Run("tap RTStartScene.startBtnTapped");
			Assert.Equal("HomeScene", Engine.ActiveSceneName);
			Assert.Equal("RebornTimes1", Find<RTRebornInfo>().rebornTimesText.text);
			Assert.False(Find<SDReactiveDoor>().activeDoor.gameObject.activeSelf);
			NoErrors();
		}

		[Fact]
		public void LevelListStartsAnUnlockedRangeWithTheRunSet()
		{
			StartPlayedHome();
			DM.SetMaxPassLevel(12);
			Run("tap SDHomeScene.GameStartBtnTapped");
			RTSingleLevelItem[] items = LevelItems();
			Assert.Equal(Enumerable.Range(0, 10).Select(i => (91 - 10 * i) + "-" + (100 - 10 * i) + "F"), items.Select(l => l.levelText.text));
			Assert.Equal(Enumerable.Range(0, 10).Select(i => i < 8), items.Select(l => l.isLevelLocked));
			Assert.Same(items[0].bgSprites[1], items[0].bgImage.sprite);
			Assert.Same(items[8].bgSprites[2], items[8].bgImage.sprite);
			Assert.Same(items[9].bgSprites[0], items[9].bgImage.sprite);

			Engine.Invoke(() => items[7].levelBtnTapped());
			Assert.Equal("PassLevelFirst", Popout().messageText.text);
			Engine.Invoke(() => items[8].levelBtnTapped());
			Assert.Equal("Select1Knight", Popout().messageText.text);
			Assert.Equal("HomeScene", Engine.ActiveSceneName);

			DM.setHeroOwned(1001, 1, new Number(1), 77, "Arthur", new Number(10));
			DM.playerData.heroesTeam[0] = 77;
			DM.SetCoin(new Number(1234));
			GM.freeCoinGetTimes = 3;
			NoErrors();
			// The battle scene has its own tests: only the run and the scene change are checked.
			Engine.Invoke(() => items[8].levelBtnTapped());
			Assert.Equal(SDConstants.GameType.Normal, GM.gameType);
			Assert.Equal(11, GM.startLevel);
			Assert.Equal(11, GM.currentLevel);
			Assert.Equal(12, GM.lastMaxPassLevel);
			Assert.Equal(new Number(1234), GM.gameStartGoldNum);
			Assert.Equal(new int[SDConstants.materialTypeNum], GM.dropMaterials);
			Assert.Equal(0, GM.freeCoinGetTimes);
			Assert.False(GM.isGameFinished);
			Assert.Equal("GameScene", Engine.ActiveSceneName);
		}

		// ---- rules ----

		/// <summary>Sets the tutorial flags and progress of a save, enters the home and answers the dialog it opens.</summary>
		private string StageShown(int hire, int startGame, int deco, int dimension = 0, int maxPass = 0)
		{
			DM.settingData.tut_hire = hire;
			DM.settingData.tut_start_game = startGame;
			DM.settingData.tut_deco = deco;
			DM.SetDimension(dimension);
			DM.SetMaxPassLevel(maxPass);
			ReenterHome();
			return Dialog();
		}

		[Fact]
		public void TutorialRunsTheFirstUnfinishedStageOnceAndTheHintsOnlyAfterAll()
		{
			StartGame("OBMELIO");
			DM.settingData.SignUpDone = 1;
			DM.settingData.NoviceGift1Finish = DM.settingData.NoviceGift2Finish = DM.settingData.NoviceGift3Finish = 1;
			// The hire stage comes first whatever else is done; the OBMELIO channel has its own opening.
			Assert.Equal("dialogs_hire_part1_2", StageShown(0, 1, 1, 0, 100));
			Assert.Equal(DM.getCurrVersion(), DM.settingData.PlayerVersion);
			Assert.True(DM.settingData.enablePush);
			Assert.Equal("dialogs_game_start", StageShown(1, 0, 1, 0, 100));
			// Start game is done as its tour starts: an interrupted tour does not come back.
			Run("tap SLDialogManager.DialogButtoTapped");
			Assert.Equal("dialogs_deco_part1", StageShown(1, 1, 0, 0, 100));
			Assert.Equal("dialogs_deco_part1", StageShown(1, 1, 0, 0, 100));

			// The reborn hint needs floor 100 in the first dimension, and comes back until its tour ends.
			Assert.Null(StageShown(1, 1, 1, 0, 99));
			Assert.Null(StageShown(1, 1, 1, 1, 100));
			Assert.Equal("dialogs_pass100_part1", StageShown(1, 1, 1, 0, 100));
			Assert.Equal("dialogs_pass100_part1", StageShown(1, 1, 1, 0, 100));
			DM.settingData.tut_reborn = 1;
			Assert.Null(StageShown(1, 1, 1, 0, 100));
			// The ending needs floor 500 in the ninth dimension, and shows once even if left unread.
			Assert.Null(StageShown(1, 1, 1, 9, 499));
			Assert.Equal("dialogs_9reborn_ending", StageShown(1, 1, 1, 9, 500));
			Assert.Null(StageShown(1, 1, 1, 9, 500));
			NoErrors();
		}

		[Fact]
		public void RebirthPaysForFloorsKnightsGoldCastlePotionsAndEquipmentAfterTheCompensation()
		{
			StartPlayedHome();
			// Floor 135 (45 stones, x4), three five-star knights (1) with one at the top level (1),
			// 250M coins (capped at 100), castle level 7 (2), 65 potions forged (2), 12 five-star
			// armours and the starting handheld (1): (45 + 1 + 1 + 100 + 2 + 2 + 1) x 4 = 608.
			DM.SetMaxPassLevel(135);
			DM.setHeroOwned(1001, 5, new Number("999999999999"), 11, "A", new Number(10));
			DM.setHeroOwned(1002, 5, new Number(1), 12, "B", new Number(10));
			DM.setHeroOwned(1003, 4, new Number(1), 13, "C", new Number(10), 1);
			DM.setHeroOwned(1004, 4, new Number(1), 14, "D", new Number(10));
			DM.SetCoin(new Number(250000000));
			DM.playerData.decorations.MainCastleExp = 210;
			DM.addAchievementDataByType("forgePotion", 65);
			for (int lv = 1; lv <= 12; lv++) DM.addArmor(1005, lv, 0, 0);
			// A reborn player from before the compensation: rebirth waits for it (floor x dimension^2).
			DM.SetDimension(2);
			DM.settingData.GetElfStoneCompensation = 0;

			Run("tap SDReactiveDoor.initReactiveDoor");
			Run("tap SDReactiveDoor.doorBtnTapped");
			Assert.Contains("ElfStoneAvailable:608</color>", Find<RTRelicSelect>().relicConfirmText.text);
			Assert.Equal("ElfStoneCompensation", Popout().messageText.text);
			TapPopout(false);
			Run("tap RTRelicSelect.confirmReactiveBtnTapped");
			Run("wait 5");
			Assert.Equal(2, DM.GetDimension());
			Assert.Equal(Number.Zero, DM.getElfStoneNum());
			TapPopout(true);
			Assert.Equal(new Number(540), DM.getElfStoneNum());

			Run("tap RTRelicSelect.confirmReactiveBtnTapped");
			Run("wait 5");
			Assert.Equal(3, DM.GetDimension());
			Assert.Equal(new Number(540 + 608), DM.getElfStoneNum());
			NoErrors();
		}
	}
}
