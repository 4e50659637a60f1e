/*
 * Drives the main-quest widget: every half second of unscaled time it re-reads the player's
 * current main target id. It hides the widget when that id exceeds MaxTargetNum or the decoration
 * tutorial flag is still 0; otherwise it rebuilds the quest from the matching "mainTarget" CSV
 * row. The row's comma-separated mission field ("kind,id,count") supplies the description
 * placeholders, the source of the current progress and the required count. Comparing progress with
 * that count sets isMissionDone, which picks the button label and art. Tapping the state button
 * then either claims the reward and advances mainTargetID, or opens the scene panel chosen by the
 * row's scene column.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RTMainTarget : MonoBehaviour
{
	public Text targetContent;
	public Text targetProgress;
	public Text targetGoldNum;
	public Text targetGemNum;
	public Text targetState;
	public int targetId;
	public int targetCurrentNum;
	public int targetReqNum;
	public int targetBonusGoldNum;
	public int targetBonusGemNum;
	public bool isMissionDone;
	public string targetType;
	public string targetMission;
	public string targetDes;
	public Sprite[] btnBgSps;
	public Sprite[] hintBgSps;
	public Transform doneAnim;
	public Image targetHintImg;
	public Image targetStateBtnImg;

	public Transform targetDetailPanel;
	public Text targetDetailContent;
	public Transform rewardGemPanel;

	public string targetDialogComplete;
	public RTHomeUIController uiController;
	public SLDialogsManager dialogsManager;

	public Transform[] scenes;
	public int sceneIndex;
	/// <summary>
	/// Target ids above this make initMainTarget hide the whole widget instead of loading a row.
	/// </summary>
	int MaxTargetNum = 395;

	void Start ()
	{
		// The first refresh runs at once; Update then repeats it every 0.5 seconds.
		refreshTime = 0.5f;
		initMainTarget ();
	}

	float refreshTime;
	void Update ()
	{
		// Unscaled time keeps the polling going even while Time.timeScale is 0.
		refreshTime -= Time.unscaledDeltaTime;
		if (refreshTime < 0) {
			refreshTime = 0.5f;
			initMainTarget ();
		}

	}

	/// <summary>
	/// A stored id of 0 or less is normalised to 1 and written back to player data. addNewTarget is
	/// only forwarded to initTarget, where it forces the saved mainTarget record to be reset.
	/// </summary>
	public void initMainTarget(bool addNewTarget = false)
	{		
		targetId = SDDataManager.Instance.playerData.mainTargetID;
		if (targetId <= 0) {
			targetId = 1;
			SDDataManager.Instance.playerData.mainTargetID = 1;
		}
		if(targetId>MaxTargetNum || SDDataManager.Instance.settingData.tut_deco == 0){
			// Once this object is inactive its Update no longer runs, so it only comes back when
			// another caller such as RTTutsController.addNewPlayerTagets activates it and calls
			// initMainTarget.
			this.transform.gameObject.SetActive(false);

		}else{
			this.transform.gameObject.SetActive(true);
			initTarget (addNewTarget);
		}
	}

	public void initTarget(bool addNewTarget = false)
	{
		// This one-shot player-data flag forces the saved record reset and is cleared right away,
		// so the reset happens on one refresh only.
		if (SDDataManager.Instance.playerData.refreshMainTarget) {
			addNewTarget = true;
			
			SDDataManager.Instance.playerData.refreshMainTarget = false;
		}
		isMissionDone = false;
		// 1. get current targetId key value
		List < Dictionary < string, string >> currenTargetDicts = SDDataManager.Instance.ReadFromCSV ("mainTarget");

        // Only the gold reward is multiplied by the ratio: rewardGold 100 with ratio 2 gives 200,
        // while rewardDiamond is used unchanged.
        int ratios = SDDataManager.Instance.getDoubleCoinRatio();
		// The first row whose id matches wins. If no row matches, every field except isMissionDone
		// keeps its value from the previous refresh.
		for (int i = 0; i < currenTargetDicts.Count; i++) {            
			Dictionary<string, string> targetDict = currenTargetDicts [i];
			if (SDDataManager.Instance.getInteger (targetDict ["id"]) == targetId) {
				// 2. init targetContent value
				targetBonusGoldNum = SDDataManager.Instance.getInteger (targetDict ["rewardGold"])*ratios;
				targetBonusGemNum = SDDataManager.Instance.getInteger (targetDict ["rewardDiamond"]);
				targetType = targetDict ["type"];
				sceneIndex = SDDataManager.Instance.getInteger (targetDict ["scene"]);
				targetMission = targetDict ["mission"];
				// The mission field is split as kind, id and required count; for example,
				// "material,12,30" gives kind "material", item 12 and 30 needed.
				string[] targetMissions = targetDict ["mission"].Split (',');
				targetDes = SDGameManager.T (targetDict ["description"]);
				// These helpers re-split targetMission, so they must run after it is assigned from
				// this row.
				int reqId = getTagetReqId ();
				int reqNum = getTagetReqNum ();
				string reqName = getTagetReqName (reqId, targetMissions [0]);
				// In the description, {0} becomes the requirement name and {1} becomes the
				// required count.
				targetDes = targetDes.Replace ("{0}", reqName);
				targetDes = targetDes.Replace ("{1}", reqNum.ToString ());
				// A completion dialog of one character or less is stored as empty, and
				// showDialogComplete then skips it.
				if (targetDict ["dialog_complete"] != null && targetDict ["dialog_complete"].Length > 1) {
					targetDialogComplete = SDGameManager.T (targetDict ["dialog_complete"]);
					targetDialogComplete = targetDialogComplete.Replace ("{0}", reqName);
					targetDialogComplete = targetDialogComplete.Replace ("{1}", reqNum.ToString ());

				} else {
					targetDialogComplete = string.Empty;
				}

				// 3. init target current progress num
				if (targetDict ["type"] == "items") {
					targetReqNum = SDDataManager.Instance.getInteger (targetMissions [2]);
					if (targetMissions [0] == "material") {
						targetCurrentNum = SDDataManager.Instance.getMaterialNum (SDDataManager.Instance.getInteger (targetMissions [1]));
					} else if (targetMissions [0] == "potion") {
						targetCurrentNum = SDDataManager.Instance.getPotionNum (SDDataManager.Instance.getInteger (targetMissions [1]));
                        } else if (targetMissions [0] == "castleLv") {
						targetCurrentNum = SDDataManager.Instance.getMainCastleLevel ();
                        } else if (targetMissions [0] == "passLv") {
						targetCurrentNum = SDDataManager.Instance.GetMaxPassLevel ();
					} else if (targetMissions [0] == "upgradeWood") {
						targetCurrentNum = SDDataManager.Instance.getWoodMineLv ();
					} else if (targetMissions [0] == "unlockJobs") {
						targetCurrentNum = SDDataManager.Instance.settingData.JobsLockState;
					} else if (targetMissions [0] == "unlockForge") {
						targetCurrentNum = SDDataManager.Instance.settingData.ForgeLockState;
					} else if (targetMissions [0] == "exchangeMaterial") {
						targetCurrentNum = SDDataManager.Instance.settingData.ExchangeMaterialState;
					} else if (targetMissions [0] == "ownKnightPower") {
						targetCurrentNum = getKnightPowerOverXNum (SDDataManager.Instance.getInteger (targetMissions [1]));
					} else if (targetMissions [0] == "ownKnightLevel") {
						targetCurrentNum = getKnightLevelOverXNum (SDDataManager.Instance.getInteger (targetMissions [1]));
					} else if (targetMissions [0] == "ownKnightStarNum") {
						targetCurrentNum = getKnightStarNumOverXNum (SDDataManager.Instance.getInteger (targetMissions [1]));
					}
				} else {
					targetCurrentNum = SDDataManager.Instance.getMainTargetProgressNum ();
				}		

				// The saved record is rebuilt when none exists yet (id 0) or a reset was
				// requested. It receives the mission kind and the mission id from this row.
				if (SDDataManager.Instance.playerData.mainTarget.id == 0 || addNewTarget) {
					addNewMainTarget (targetId, targetMissions [0], SDDataManager.Instance.getInteger (targetMissions [1]), targetType);
				}

				break;
			}
		}
		// The required count is read again from the mission's third field.
		targetReqNum = getTagetReqNum ();
		if (targetCurrentNum >= targetReqNum) {
			isMissionDone = true;
		} else {
			isMissionDone = false;
		}
		targetContent.text = targetDes;
		// Descriptions of 20 or more characters are cut to 17 characters plus "...", so a
		// 25-character text shows 20 characters. Texts of 17 to 19 characters are shown whole.
		if (targetDes.Length >= 20) {
			targetContent.text = targetDes.Substring (0, 17) + "...";
		}
		targetDetailContent.text = SDGameManager.T("QuestsTitle") + " " + targetId + ":" + targetDes;
		// Displayed progress is clamped at the requirement, so 45 of 30 shows "30/30".
		targetProgress.text = SDGameManager.T("Completeness") + (targetCurrentNum > targetReqNum ? targetReqNum : targetCurrentNum) + "/" + targetReqNum;
		targetGoldNum.text = "X" + new Number (targetBonusGoldNum);
		targetGemNum.text = "X" + targetBonusGemNum;
		rewardGemPanel.gameObject.SetActive (targetBonusGemNum > 0);
		// Index 1 of both sprite arrays is the finished look and index 0 is the pending look, so
		// each array needs at least two entries.
		if (isMissionDone) {
			targetState.text = SDGameManager.T ("GotRewards");
			targetStateBtnImg.sprite = btnBgSps [1];
			targetHintImg.sprite = hintBgSps [1];
			doneAnim.gameObject.SetActive (true);
		} else {
			targetState.text = SDGameManager.T ("NEWTARGET_GO");
			targetStateBtnImg.sprite = btnBgSps [0];
			targetHintImg.sprite = hintBgSps [0];
			doneAnim.gameObject.SetActive (false);
		}		
	}



	/// <summary>
	/// Counts owned heroes whose fight force, compared as a Number, is at least the given power.
	/// </summary>
	public int getKnightPowerOverXNum (int power)
	{
		int num = 0;
		foreach (GameDataEditor.GDEHeroData hero in SDDataManager.Instance.playerData.heroesOwned) {
			if (SDDataManager.Instance.getFightForceByHashcode (hero.hashCode) >= new Number (power)) {
				num++;
			}
		}
		return num;
	}

	public int getKnightLevelOverXNum (int level)
	{
		int num = 0;
		foreach (GameDataEditor.GDEHeroData hero in SDDataManager.Instance.playerData.heroesOwned) {
			// Each hero's level is derived from its stored experience before it is compared.
			if (SDDataManager.Instance.getLevelByExp (new Number (hero.n_exp)) >= level) {
				num++;
			}
		}
		return num;
	}

	public int getKnightStarNumOverXNum (int stars)
	{
		int num = 0;
		foreach (GameDataEditor.GDEHeroData hero in SDDataManager.Instance.playerData.heroesOwned) {
			// A hero's star count is taken as lv plus starNumUpgradeTimes.
			if (hero.lv + hero.starNumUpgradeTimes >= stars) {
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Overwrites the saved mainTarget record in place, zeroing its progress and NPCID.
	/// </summary>
	public void addNewMainTarget (int id, string targetType, int targetId, string missionType)
	{
		GameDataEditor.GDETargetData data = SDDataManager.Instance.playerData.mainTarget;
		data.id = id;
		data.targetNum = 0;
		data.targetID = targetId;
		data.targetType = targetType;
		data.missionType = missionType;
		data.NPCID = 0;
	}

	/// <summary>
	/// Returns the mission's second field as an integer.
	/// </summary>
	public int getTagetReqId ()
	{
		string[] tmp = targetMission.Split (',');
		return SDDataManager.Instance.getInteger (tmp [1]);
	}

	/// <summary>
	/// Builds the {0} text. Potions and materials are looked up by id. A kind containing "hire" is
	/// translated from the text after its first four characters, so "hireAbc" uses the key "Abc".
	/// Forge, killBoss and ownKnight kinds show the id itself, and any other kind yields an empty
	/// string.
	/// </summary>
	public string getTagetReqName (int id, string type)
	{
		string name = string.Empty;
		if (type == "potion") {
			name = SDDataManager.Instance.getPotionNameById (id);
		} else if (type == "material") {
			name = SDDataManager.Instance.getMaterialNameById (id);
		} else if (type.Contains ("hire")) {
			name = SDGameManager.T (type.Substring (4));
		} else if (type.Contains ("forge")) {
			name = id + string.Empty;
		} else if (type == "killBoss") {
			name = id + string.Empty;
		} else if (type == "ownKnightPower" || type == "ownKnightLevel" || type == "ownKnightStarNum") {
			name = id + string.Empty;
		}
		return name;
	}

	/// <summary>
	/// Returns the mission's third field as an integer.
	/// </summary>
	public int getTagetReqNum ()
	{
		string[] tmp = targetMission.Split (',');
		return SDDataManager.Instance.getInteger (tmp [2]);
	}

	/// <summary>
	/// Only "items" missions of kind material or potion take the required count out of the
	/// inventory on claim. Other kinds keep what the player owns.
	/// </summary>
	public void checkIfConsumeItem ()
	{
		if (targetType == "items") {
			string[] tmp = targetMission.Split (',');
			if (tmp [0] == "material") {
				SDDataManager.Instance.consumeMaterial (SDDataManager.Instance.getInteger (tmp [1]), SDDataManager.Instance.getInteger (tmp [2]));
			} else if (tmp [0] == "potion") {
				SDDataManager.Instance.consumePotion (SDDataManager.Instance.getInteger (tmp [1]), SDDataManager.Instance.getInteger (tmp [2]));
			}
		}
	}

	public void TargetStateBtnTapped ()
	{
		// showDialogComplete must run before initMainTarget, because the refresh overwrites
		// targetDialogComplete with the next target's text. Passing true to the refresh resets the
		// saved record for the new target.
		if (isMissionDone) {
			SDDataManager.Instance.AddCoin (targetBonusGoldNum);
			SDDataManager.Instance.ChangeGem (targetBonusGemNum);
			checkIfConsumeItem ();
			SDDataManager.Instance.playerData.mainTargetID = SDDataManager.Instance.playerData.mainTargetID + 1;
			//=========== dialog ====================
			mainTargetCloseBtnTapped ();
			showDialogComplete ();
			initMainTarget (true);
		} else {
			mainTargetCloseBtnTapped ();
			// An out-of-range sceneIndex only closes the detail panel. Each index expects its own
			// panel component on the matching scenes entry.
			if(sceneIndex >= 0 && sceneIndex<scenes.Length){
				PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn (scenes[sceneIndex]);
				if (sceneIndex == 0) {
					RTHirePanel hirePanel = scenes[sceneIndex].GetComponent<RTHirePanel> ();
					hirePanel.initHirePanel ();
				} else if (sceneIndex == 1) {
					RTTrainPanel trainPanel = scenes[sceneIndex].GetComponent<RTTrainPanel> ();
					trainPanel.initTrainPanel ();
				} else if (sceneIndex == 2) {
					SDLevelSelect levelSelect = scenes [sceneIndex].GetComponent<SDLevelSelect> ();
					levelSelect.initLevelSelect ();
					levelSelect.resetScollViewPosition (0.1f);
				} else if (sceneIndex == 3) {
					RTForgePanel forgePanel = scenes [sceneIndex].GetComponent<RTForgePanel> ();
					forgePanel.initForgePanel ();
					forgePanel.forgeHandheldBtnTapped();
				} else if (sceneIndex == 4) {
					RTDecorationPanel decorationPanel =  scenes [sceneIndex].GetComponent<RTDecorationPanel> ();
					decorationPanel.initDecoration();
				}else if (sceneIndex == 5) {
					RTTargetPanel targetPanel =  scenes [sceneIndex].GetComponent<RTTargetPanel> ();
					targetPanel.initTargetPanel ();
				}   
			}
		}
	}

	/// <summary>
	/// Opens the detail panel and refreshes its contents straight away.
	/// </summary>
	public void mainTargetBtnTapped ()
	{
		PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn (targetDetailPanel);
		initMainTarget();
	}

	public void mainTargetCloseBtnTapped ()
	{
		PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut (targetDetailPanel);
	}

	//================TEST============
	public Text debug_input_text;
	/// <summary>
	/// Grants the reward and advances exactly like a claim, but skips the completion check and
	/// consumes no items.
	/// </summary>
	public void DEBUG_FinishTargetBtnTapped(){
		SDDataManager.Instance.AddCoin (targetBonusGoldNum);
		SDDataManager.Instance.ChangeGem (targetBonusGemNum);
		SDDataManager.Instance.playerData.mainTargetID = SDDataManager.Instance.playerData.mainTargetID + 1;
		//=========== dialog ====================
		showDialogComplete ();
		initMainTarget (true);
		mainTargetCloseBtnTapped ();
	}
	public void DEBUG_GotoXTarget(){
		// Jumps straight to the typed id. Values of 0 or less become 1 in initMainTarget, and the
		// saved record is reset for the new target.
		SDDataManager.Instance.playerData.mainTargetID = int.Parse (debug_input_text.text);
		initMainTarget (true);
		mainTargetCloseBtnTapped ();
	}

	public void showDialogComplete(){
		// Shows the dialog layer only for a real completion text and hides it again from the
		// dialogs' finish callback.
		if (targetDialogComplete != null && targetDialogComplete.Length > 1) {
			uiController.ShowDialogLayer ();
			List<SLSceneDialog_Dialog> dialogs = dialogsManager.createADialog (targetDialogComplete, true);
			uiController.dialogLayer.ShowDialogs (dialogs, "dialogs_complete", null, null, (SLDialogManager dia) => {
				uiController.HideDialogLayer ();
			});
		}
	}
}
