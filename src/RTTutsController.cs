/*
 * Runs the home-screen tutorial sequence. On Start, checkTutDialoge reads the tutorial flags in
 * settingData and starts the first unfinished stage among hire, start game and decoration. Once
 * those are done, it shows the reborn or ending dialog when the dimension and max-pass-level
 * thresholds are met. Most stage dialogs finish by hiding the shared dialog layer, waiting TIME
 * seconds in a coroutine and starting the matching step-by-step tutorial through popoutIntro.
 * refreshTransformsShowState reveals or hides groups of UI objects to match the stage. Finishing
 * the decoration stage sets up the main target widget and five NPC targets before the target
 * tutorial.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RTTutsController : MonoBehaviour
{
	public RTHomeUIController uiController;
	public SLPopoutIntro popoutIntro;
	public SLTutsManager tutsManager;
	public SLDialogsManager dialogsManager;
	public Transform levelContent;
	public SDReactiveDoor reactiveDoor;
	public RTBasicRedDotController targetRedDot;
	public SDHomeScene homeScene;
	public RTMainTarget mainTarget;

	/// <summary>
	/// Each array lists the objects switched on when its stage flag is passed to
	/// refreshTransformsShowState.
	/// </summary>
	public Transform[] transformsHideHire;
	public Transform[] transformsHideDeco;
	public Transform[] transformsHideTarget;
	public Transform[] transformsHideAll;


	/// <summary>
	/// These groups are dimmed to alpha 0.3 in the decoration stage and restored to 1 in the target
	/// stage.
	/// </summary>
	public CanvasGroup[] leagueHideCg;
	/// <summary>
	/// Delay in seconds between a dialog closing and its tutorial starting.
	/// </summary>
	public float TIME = 0.1f;
	void Start(){
		checkTutDialoge ();
	}

	/// <summary>
	/// 设置hide or show 的transform
	/// </summary>
	/// <param name="stateHire">If set to <c>true</c> 雇佣.</param>
	/// <param name="stateDeco">If set to <c>true</c> 装修.</param>
	/// <param name="stateTarget">If set to <c>true</c> 任务.</param>
	/// <param name="showAll">If set to <c>true</c> 很复杂，自行查看代码.</param>
	public void refreshTransformsShowState(bool stateHire, bool stateDeco, bool stateTarget, bool showAll=false){
		// transformsHideAll is set first and the stage arrays are enabled afterwards, so an object
		// listed in both stays visible when its stage flag is true. If the deco and target flags
		// are both set, the target alpha of 1 wins because it is applied last.
		foreach (Transform item in transformsHideAll) {
			item.gameObject.SetActive (showAll);
		}
		if (stateHire) {
			foreach (Transform item in transformsHideHire) {
				item.gameObject.SetActive (true);
			}
		}
		if (stateDeco) {
			foreach (Transform item in transformsHideDeco) {
				item.gameObject.SetActive (true);
			}
			foreach (CanvasGroup item in leagueHideCg) {
				item.alpha = 0.3f;
			}
		}
		if (stateTarget) {
			foreach (Transform item in transformsHideTarget) {
				item.gameObject.SetActive (true);
			}
			foreach (CanvasGroup item in leagueHideCg) {
				item.alpha = 1.0f;
			}
		}
	}

	public void checkVersion(){
		// Stores the current version in the settings data.
		SDDataManager.Instance.settingData.PlayerVersion = SDDataManager.Instance.getCurrVersion();
	}

	/// <summary>
	/// A flag of 0 means the stage is not done, and only the first unfinished stage runs per call.
	/// The reborn dialog needs dimension 0, max pass level of at least 100 and tut_reborn still 0.
	/// That flag is set only in showDiaRebornPart2, so part 1 shows on every Start until then.
	/// </summary>
	public void checkTutDialoge(){
		if (SDDataManager.Instance.settingData.tut_hire == 0) {
			checkVersion ();
			refreshTransformsShowState (true,false,false);
			SDDataManager.Instance.settingData.enablePush = true;
			showDiaHirePart1 ();
		} else if (SDDataManager.Instance.settingData.tut_start_game == 0) {
			refreshTransformsShowState (true,false,false);
			showDiaStartGame ();
		}else if (SDDataManager.Instance.settingData.tut_deco == 0) {
			refreshTransformsShowState (false,true,false);
			showDiaDecoPart1 ();
		} else {
			if (SDDataManager.Instance.GetDimension () == 0 && SDDataManager.Instance.GetMaxPassLevel () >= 100 && SDDataManager.Instance.settingData.tut_reborn == 0) {
				showDiaRebornPart1 ();
			}
			if (SDDataManager.Instance.GetDimension () == 9 && SDDataManager.Instance.GetMaxPassLevel () >= 500 && SDDataManager.Instance.settingData.tut_ending == 0) {
				// The ending flag is set before the dialog is shown, so the ending appears only
				// once.
				SDDataManager.Instance.settingData.tut_ending = 1;
				showDiaEnding ();
			}
		}
	}

	public void showDiaRebornFirstTimeEnterCongress(){
		uiController.ShowDialogLayer ();
		uiController.dialogLayer.ShowDialogs (dialogsManager.dialogs_rebornEnterCongress, "dialogs_rebornEnterCongress", null, null, (SLDialogManager dia) => {
			uiController.HideDialogLayer();
		});
	}

	public void showDiaHut(){
		uiController.ShowDialogLayer ();
		uiController.dialogLayer.ShowDialogs (dialogsManager.dialogs_hut, "dialogs_hut", null, null, (SLDialogManager dia) => {
			uiController.HideDialogLayer();
		});
	}

	public void showDiaMountain(){
		uiController.ShowDialogLayer ();
		uiController.dialogLayer.ShowDialogs (dialogsManager.dialogs_mountain, "dialogs_mountain", null, null, (SLDialogManager dia) => {
			uiController.HideDialogLayer();
		});
	}

	public void showDiaEnding(){
		uiController.ShowDialogLayer ();
		uiController.dialogLayer.ShowDialogs (dialogsManager.dialogs_9reborn_ending, "dialogs_9reborn_ending", null, null, (SLDialogManager dia) => {
			uiController.HideDialogLayer();
		});
	}

	public void showDiaHirePart1(){
		uiController.ShowDialogLayer ();
		// The OBMELIO channel gets a separate opening dialog and then the same tour.
		if(SDGameManager.Instance.channelType == SDConstants.ChannelType.OBMELIO){
			uiController.dialogLayer.ShowDialogs (dialogsManager.dialogs_hire_part1_2, "dialogs_hire_part1_2", null, null, (SLDialogManager dia) => {
				StartCoroutine(IEShowTutHirePart1());
			});
		}else{
			uiController.dialogLayer.ShowDialogs (dialogsManager.dialogs_hire_part1, "dialogs_hire_part1", null, null, (SLDialogManager dia) => {
				StartCoroutine(IEShowTutHirePart1());
			});
		}
	}

	public IEnumerator IEShowTutHirePart1(){
		uiController.HideDialogLayer();
		// WaitForSeconds uses scaled time, so this delay depends on Time.timeScale.
		yield return new WaitForSeconds(TIME);

		popoutIntro.StartTut (tutsManager.tut_hire_part1);
	}

	public void showDiaHirePart2(){
		uiController.ShowDialogLayer ();
		uiController.dialogLayer.ShowDialogs (dialogsManager.dialogs_hire_part2, "dialogs_hire_part2", null, null, (SLDialogManager dia) => {
			StartCoroutine(IEShowTutHirePart2());
		});
	}

	public IEnumerator IEShowTutHirePart2(){
		uiController.HideDialogLayer();
		yield return new WaitForSeconds(TIME);
		popoutIntro.StartTut (tutsManager.tut_hire_part2);
	}

	public void showDiaHirePart3(){
		uiController.ShowDialogLayer ();
		uiController.dialogLayer.ShowDialogs (dialogsManager.dialogs_hire_part3, "dialogs_hire_part3", null, null, (SLDialogManager dia) => {
			StartCoroutine(IEShowTutHirePart3());
		});
	}

	public IEnumerator IEShowTutHirePart3(){
		uiController.HideDialogLayer();
		yield return new WaitForSeconds(TIME);
		popoutIntro.StartTut (tutsManager.tut_hire_part3);
	}

	public void showDiaStartGame(){
		uiController.ShowDialogLayer ();
		uiController.dialogLayer.ShowDialogs (dialogsManager.dialogs_game_start, "dialogs_game_start", null, null, (SLDialogManager dia) => {
			StartCoroutine(IEShowTutStartGame());
		});
	}

	public IEnumerator IEShowTutStartGame(){
		uiController.HideDialogLayer();
		yield return new WaitForSeconds(TIME);
		// The flag is set when the tutorial starts rather than when it ends, so checkTutDialoge
		// moves past this stage on the next Start.
		SDDataManager.Instance.settingData.tut_start_game = 1;
		popoutIntro.StartTut (tutsManager.tut_start_game);
	}

	public void findLevel1Btn(){
		RTSingleLevelItem[] levels = levelContent.gameObject.GetComponentsInChildren<RTSingleLevelItem> ();
		// Points the third event of the start-game tutorial at the first child of the tenth
		// RTSingleLevelItem under levelContent. This needs at least ten level items and three
		// events.
		tutsManager.tut_start_game.events [2].positionTransform = levels [9].transform.GetChild (0);
	}

	public void showDiaDecoPart1(){
		uiController.ShowDialogLayer ();
		uiController.dialogLayer.ShowDialogs (dialogsManager.dialogs_deco_part1, "dialogs_deco_part1", null, null, (SLDialogManager dia) => {
			StartCoroutine(IEShowTutDecoPart1());
		});
	}

	public IEnumerator IEShowTutDecoPart1(){
		uiController.HideDialogLayer();
		yield return new WaitForSeconds(TIME);
		popoutIntro.StartTut (tutsManager.tut_deco_part1);
	}

	public void showDiaDecoPart2(){
		uiController.ShowDialogLayer ();
		uiController.dialogLayer.ShowDialogs (dialogsManager.dialogs_deco_part2, "dialogs_deco_part2", null, null, (SLDialogManager dia) => {
			StartCoroutine(IEShowTutDecoPart2());
		});
	}

	public IEnumerator IEShowTutDecoPart2(){
		uiController.HideDialogLayer();
		yield return new WaitForSeconds(TIME);
		popoutIntro.StartTut (tutsManager.tut_deco_part2);
	}

	public void showDiaDecoPart3(){
		// Setting tut_deco first lets RTMainTarget stop hiding itself and moves checkTutDialoge
		// past the decoration stage.
		SDDataManager.Instance.settingData.tut_deco = 1;
		uiController.ShowDialogLayer ();
		uiController.dialogLayer.ShowDialogs (dialogsManager.dialogs_deco_part3, "dialogs_deco_part3", null, null, (SLDialogManager dia) => {
			uiController.HideDialogLayer();

			// After the dialog closes, the target-stage UI is shown, the targets are added, the
			// red dot and guide sign are refreshed, and then the target tutorial starts.
			refreshTransformsShowState (false,false,true,false);
			addNewPlayerTagets ();
			targetRedDot.CheckRedDot ();
			homeScene.checkGuideActiveSignState();
			StartCoroutine(IEShowTargetTut());
		});
	}

	public IEnumerator IEShowTargetTut(){
		yield return new WaitForSeconds(TIME);
		popoutIntro.StartTut (tutsManager.tut_target);

	}

	public void showDiaTarget(){
		uiController.ShowDialogLayer ();
		uiController.dialogLayer.ShowDialogs (dialogsManager.dialogs_target, "dialogs_target", null, null, (SLDialogManager dia) => {
			// With showAll true, every object in transformsHideAll is revealed.
			refreshTransformsShowState (false,false,false,true);
			uiController.HideDialogLayer();
		});
	}

	public void showDiaRebornPart1(){
		uiController.ShowDialogLayer ();
		uiController.dialogLayer.ShowDialogs (dialogsManager.dialogs_pass100_part1, "dialogs_pass100_part1", null, null, (SLDialogManager dia) => {
			// The reborn door is activated and redrawn before the reborn tutorial begins.
			reactiveDoor.isDoorActive = true;
			reactiveDoor.refreshDoorState ();
			StartCoroutine(IEShowTutReborn());
		});
	}

	public IEnumerator IEShowTutReborn(){
		uiController.HideDialogLayer();
		yield return new WaitForSeconds(TIME);
		popoutIntro.StartTut (tutsManager.tut_reborn);
	}

	public void showDiaRebornPart2(){
		// Setting tut_reborn here stops checkTutDialoge from showing reborn part 1 again.
		SDDataManager.Instance.settingData.tut_reborn = 1;
		uiController.ShowDialogLayer ();
		uiController.dialogLayer.ShowDialogs (dialogsManager.dialogs_pass100_part2, "dialogs_pass100_part2", null, null, (SLDialogManager dia) => {
			uiController.HideDialogLayer();
		});
	}

	public void addNewPlayerTagets ()
	{
		// The widget is activated before the refresh because initMainTarget may have deactivated
		// it while tut_deco was 0. Five fixed NPC and target pairs are then added.
		if (mainTarget != null) {
			mainTarget.gameObject.SetActive (true);
			mainTarget.initMainTarget ();
		}
		addTarget (3, 11001);
		addTarget (4, 11002);
		addTarget (5, 11003);
		addTarget (6, 11004);
		addTarget (7, 11005);
	}

	/// <summary>
	/// Scans the "target" CSV for the row with this id and passes its mission kind and mission id,
	/// its type and the NPC to addToTargetList. An id with no matching row adds nothing.
	/// </summary>
	public void addTarget (int npcId, int targetId)
	{
		List < Dictionary < string, string >> currenTargetDicts = SDDataManager.Instance.ReadFromCSV ("target");
		for (int i = 0; i < currenTargetDicts.Count; i++) {
			Dictionary<string, string> targetDict = currenTargetDicts [i];
			if (SDDataManager.Instance.getInteger (targetDict ["id"]) == targetId) {
				string targetType = targetDict ["type"];
				string targetMission = targetDict ["mission"];
				string[] targetMissions = targetMission.Split (',');
				SDDataManager.Instance.addToTargetList (targetId, targetMissions [0], SDDataManager.Instance.getInteger (targetMissions [1]), targetType, npcId);
				break;
			}
		}
	}




}
