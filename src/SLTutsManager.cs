using UnityEngine;

/// <summary>
/// The tutorial tours of the home scene. Each tour is defined here with its hint keys; the objects
/// to highlight are the scene's (findLevel1Btn points the start-game tour at the level button).
/// At Start the tours are chained to the tutorial flow (RTTutsController) as the scene's events
/// were: the end of a tour's last event opens the flow's next stage dialog, e.g. the end of
/// tut_hire_part1 shows dialogs_hire_part2. tut_hire_part3 ends by resuming the first unfinished
/// stage (the start-game stage once the knight is hired), and tut_start_game's second event, which
/// opens the level list, looks up the level button its third event points at. The start-game and
/// relic-store tours end with the player's own action.
/// </summary>
public class SLTutsManager : MonoBehaviour
{
	public SLTutorial tut_hire_part1 = new SLTutorial("tut_hire_part1", "TUT_HIRE_PART1_1", "TUT_HIRE_PART1_2");
	public SLTutorial tut_hire_part2 = new SLTutorial("tut_hire_part2", "TUT_HIRE_PART2_1");
	public SLTutorial tut_hire_part3 = new SLTutorial("tut_hire_part3", "TUT_HIRE_PART3_1");
	public SLTutorial tut_start_game = new SLTutorial("tut_start_game", "TUT_START_GAME_1", "TUT_START_GAME_2", "TUT_START_GAME_3");
	public SLTutorial tut_deco_part1 = new SLTutorial("tut_deco_part1", "TUT_DECO_PART1_1", "TUT_DECO_PART1_2");
	public SLTutorial tut_deco_part2 = new SLTutorial("tut_deco_part2", "TUT_DECO_PART2_1");
	public SLTutorial tut_target = new SLTutorial("tut_target", "TUT_TARGET_1");
	public SLTutorial tut_reborn = new SLTutorial("tut_reborn", "TUT_REBORN_1");
	public SLTutorial tut_relic_store = new SLTutorial("tut_relic_store", "TUT_RELIC_STORE_1");

	void Start()
	{
		RTTutsController tutsController = FindObjectOfType<RTTutsController>();
		if (tutsController == null) {
			return;
		}
		tut_hire_part1.lastEvent.onEventEnd.AddListener(tutsController.showDiaHirePart2);
		tut_hire_part2.lastEvent.onEventEnd.AddListener(tutsController.showDiaHirePart3);
		tut_hire_part3.lastEvent.onEventEnd.AddListener(tutsController.checkTutDialoge);
		tut_start_game.events[1].onEventEnd.AddListener(tutsController.homeScene.GameStartBtnTapped);
		tut_start_game.events[1].onEventEnd.AddListener(tutsController.findLevel1Btn);
		tut_deco_part1.lastEvent.onEventEnd.AddListener(tutsController.showDiaDecoPart2);
		tut_deco_part2.lastEvent.onEventEnd.AddListener(tutsController.showDiaDecoPart3);
		tut_target.lastEvent.onEventEnd.AddListener(tutsController.showDiaTarget);
		tut_reborn.lastEvent.onEventEnd.AddListener(tutsController.showDiaRebornPart2);
	}
}
