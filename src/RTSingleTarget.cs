/*
 * Shows one quest row whose data comes from the "target" CSV row matching its id. initTarget reads
 * that row, takes the mission kind, item id and required count from its comma-separated mission
 * column, measures progress from inventory, saved settings or an NPC counter, and saves the NPC
 * state as done or dispatched. The state button then either grants rewards and removes the quest,
 * offers to abandon it, or refuses. Both confirm paths refresh the parent RTTargetPanel found in
 * Start.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections.Generic;

public class RTSingleTarget : MonoBehaviour {

    /// <summary>
    /// The target content.
    /// </summary>
    public Text targetContent;

    /// <summary>
    /// The target progress.
    /// </summary>
    public Text targetProgress;

    /// <summary>
    /// The target gold image text.
    /// </summary>
    public Text targetGoldNum;

    /// <summary>
    /// The target gem image text.
    /// </summary>
    public Text targetGemNum;

    /// <summary>
    /// The target state.
    /// </summary>
    public Text targetState;

    /// <summary>
    /// The identifier.
    /// </summary>
    public int id;

    /// <summary>
    /// The identifier of the npc.
    /// </summary>
    public int npcId;

    // Target Data
    /// <summary>
    /// The target identifier.
    /// </summary>
    public int targetId;

    /// <summary>
    /// The current number of the target.
    /// </summary>
    public int targetCurrentNum;
    /// <summary>
    /// The number of the target require.
    /// </summary>
    public int targetReqNum;
    /// <summary>
    /// The number of the target gold.
    /// </summary>
    public int targetBonusGoldNum;
    /// <summary>
    /// The number of the target gem.
    /// </summary>
    public int targetBonusGemNum;

    /// <summary>
    /// State of the target current.
    /// </summary>
    public SDConstants.NPCState targetCurrState;

    /// <summary>
    /// Determines whether this instance can be cancel the specified canBeCancel.
    /// </summary>
    /// <returns><c>true</c> if this instance can be cancel the specified canBeCancel; otherwise, <c>false</c>.</returns>
    /// <param name="canBeCancel">Can be cancel.</param>
    public bool canBeCancel;

    /// <summary>
    /// Determines whether this instance is main mission.
    /// </summary>
    public bool isMainMission;

    /// <summary>
    /// Raw columns copied from the matched CSV row; targetMission is reused by the helper methods
    /// below.
    /// </summary>
    public string targetName;
    public string targetType;
    public string targetMission;
    public string targetDes;

    /// <summary>
    /// Dialog texts are stored as read, without translation here.
    /// </summary>
    public string targetDialog;
    public string targetDialogComplete;

    /// <summary>
    /// Set in Start; the confirm callbacks use it to redraw the panel, so Start must have run
    /// before the button works.
    /// </summary>
    protected RTTargetPanel targetPanel;
    /// <summary>
    /// Recomputed on every initTarget from current versus required count.
    /// </summary>
    public bool isMissionDone;

    /// <summary>
    /// The guide tag.
    /// </summary>
    public Transform guideTag;

    /// <summary>
    /// Sprite 0 marks a quest in progress and sprite 1 a finished one.
    /// </summary>
    public Image targetStateBtnImg;
    public Sprite[] btnBgSps;

	// Use this for initialization
	void Start () {
        targetPanel = GetComponentInParent<RTTargetPanel>();
	}
    /// <summary>
    /// Inits the target.
    /// 读任务表，识别当前任务类型，并获取任务目标个数
    /// </summary>
    public void initTarget() {
        // Reset first so a stale result cannot persist if the row changed.
        isMissionDone = false;
        // The CSV is re-read on every call; each row maps column names to string values.
        List<Dictionary<string,string>> list = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("target");
        int doubleRatio = PersistentSingleton<SDDataManager>.Instance.getDoubleCoinRatio();
        for (int i = 0; i < list.Count; ++i) {
            Dictionary<string, string> tempLine = list[i];
            // Only the first row with a matching id is used; the loop breaks after it.
            if (PersistentSingleton<SDDataManager>.Instance.getInteger(tempLine["id"]) == id) {
                // Gold reward is scaled by the double-coin ratio, while the gem reward is not.
                targetBonusGoldNum = PersistentSingleton<SDDataManager>.Instance.getInteger(tempLine["rewardGold"])*doubleRatio;
                targetBonusGemNum = PersistentSingleton<SDDataManager>.Instance.getInteger(tempLine["rewardDiamond"]);
                canBeCancel = (PersistentSingleton<SDDataManager>.Instance.getInteger(tempLine["canBeCancel"]) == 1 ? true : false);
                isMainMission = (PersistentSingleton<SDDataManager>.Instance.getInteger(tempLine["isMainMission"]) == 1 ? true : false);
                targetName = tempLine["name"];
                targetType = tempLine["type"];
                // Stored before getTagetReqId and getTagetReqNum, which parse this field.
                targetMission = tempLine["mission"];

                // Mission format is kind, id, required count; for example, a value like
                // "potion,3,5" means five of potion 3.
                var tempMissionArr = tempLine["mission"].Split(',');
                targetDes = SDGameManager.T(tempLine["description"]);

                int reqId = getTagetReqId();
                int reqNum = getTagetReqNum();
                string reqName = getTagetReqName(reqId, tempMissionArr[0]);

                // The translated description's {0} becomes the item or target name and {1} the
                // required count.
                targetDes = targetDes.Replace("{0}", reqName);
                targetDes = targetDes.Replace("{1}", reqNum.ToString());

                targetDialog = tempLine["dialog"];
                targetDialogComplete = tempLine["dialog_complete"];

                // "items" quests count something the player owns or has reached right now; the
                // other kinds use the NPC's recorded progress.
                if (tempLine["type"] == "items") {
                    targetReqNum = PersistentSingleton<SDDataManager>.Instance.getInteger(tempMissionArr[2]);
                    if (tempMissionArr[0] == "material") {
                        targetCurrentNum = PersistentSingleton<SDDataManager>.Instance.getMaterialNum(PersistentSingleton<SDDataManager>.Instance.getInteger(tempMissionArr[1]));
                    }else if (tempMissionArr[0] == "potion") {
                        targetCurrentNum = PersistentSingleton<SDDataManager>.Instance.getPotionNum(PersistentSingleton<SDDataManager>.Instance.getInteger(tempMissionArr[1]));
                    }else if (tempMissionArr[0] == "castleLv") {// 城堡等级
                        targetCurrentNum = PersistentSingleton<SDDataManager>.Instance.getMainCastleLevel();
                    }else if (tempMissionArr[0] == "passLv") {
                        targetCurrentNum = PersistentSingleton<SDDataManager>.Instance.GetMaxPassLevel();
                    }else if (tempMissionArr[0] == "upgradeWood") {
                        targetCurrentNum = PersistentSingleton<SDDataManager>.Instance.getWoodMineLv();
                    }else if (tempMissionArr[0] == "unlockJobs") {
                        // Lock and exchange states in the settings are compared directly with the
                        // required count.
                        targetCurrentNum = PersistentSingleton<SDDataManager>.Instance.settingData.JobsLockState;
                    }else if (tempMissionArr[0] == "unlockForge") {
                        targetCurrentNum = PersistentSingleton<SDDataManager>.Instance.settingData.ForgeLockState;
                    }else if (tempMissionArr[0] == "exchangeMaterial") {
                        targetCurrentNum = PersistentSingleton<SDDataManager>.Instance.settingData.ExchangeMaterialState;
                    }
                } else {
                    targetCurrentNum = PersistentSingleton<SDDataManager>.Instance.getTargetProgressNum(npcId);
                }


                break;
            }
        }
        // Set again from the mission column, so non-items rows also get their required count.
        targetReqNum = getTagetReqNum();
        if (targetCurrentNum >= targetReqNum) {
            isMissionDone = true;
        } else {
            isMissionDone = false;
        }

        targetContent.text = targetDes;
        // Progress is capped for display: 7 owned of 5 needed shows "5/5".
        targetProgress.text = SDGameManager.T("Completeness") + ((targetCurrentNum > targetReqNum) ? targetReqNum : targetCurrentNum) + "/" + targetReqNum;
        targetGoldNum.text = "" + new Number(targetBonusGoldNum);
        targetGemNum.text = "" + targetBonusGemNum;

        if (isMissionDone) {
            targetState.text = SDGameManager.T("GotRewards");
            targetCurrState = SDConstants.NPCState.MissionDone;
            // The state is saved per NPC, so other screens see the quest as done or dispatched.
            PersistentSingleton<SDDataManager>.Instance.setNpcState(npcId, SDConstants.NPCState.MissionDone);
            targetStateBtnImg.sprite = btnBgSps[1];
        } else {
            targetCurrState = SDConstants.NPCState.MissionDispatched;
            targetState.text = SDGameManager.T("CurrentQuests");
            PersistentSingleton<SDDataManager>.Instance.setNpcState(npcId, SDConstants.NPCState.MissionDispatched);
            targetStateBtnImg.sprite = btnBgSps[0];
        }

        // The guide tag shows only for quests that cannot be cancelled, are not main missions, and
        // have an id of 12000 or below.
        if (canBeCancel || isMainMission || id > 12000) {
            guideTag.gameObject.SetActive(false);
        } else {
            guideTag.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Second mission field, parsed as an integer id.
    /// </summary>
    public int getTagetReqId() {
        var tempMissionArr = targetMission.Split(',');
        return PersistentSingleton<SDDataManager>.Instance.getInteger(tempMissionArr[1]);
    }

    public string getTagetReqName(int id, string type) {

        string name = string.Empty;

        if (type == "potion") {
            name = PersistentSingleton<SDDataManager>.Instance.getPotionNameById(id);
        }else if (type == "material") {
            name = PersistentSingleton<SDDataManager>.Instance.getMaterialNameById(id);
        }else if (type.Contains("hire")) {
            name = SDGameManager.T(type.Substring(4));
        }else if (type.Contains("forge")) {
            name = id + "";
        } else if (type == "killBoss") {
            name = id + "";
        }
        return name;
    }

    /// <summary>
    /// Third mission field, the required count.
    /// </summary>
    public int getTagetReqNum() {
        var tempMissionArr = targetMission.Split(',');
        return PersistentSingleton<SDDataManager>.Instance.getInteger(tempMissionArr[2]);
    }

    /// <summary>
    /// Checks if consume item.
    /// </summary>
    public void checkIfConsumeItem() {
        // Only material and potion missions remove items on completion, taking the required count;
        // other item kinds, such as levels or unlock states, are only checked.
        if (targetType == "items") {
            var tempMissionArr = targetMission.Split(',');
            if (tempMissionArr[0] == "material") {
                PersistentSingleton<SDDataManager>.Instance.consumeMaterial(PersistentSingleton<SDDataManager>.Instance.getInteger(tempMissionArr[1]), PersistentSingleton<SDDataManager>.Instance.getInteger(tempMissionArr[2]));
            } else if (tempMissionArr[0] == "potion") {
                PersistentSingleton<SDDataManager>.Instance.consumePotion(PersistentSingleton<SDDataManager>.Instance.getInteger(tempMissionArr[1]), PersistentSingleton<SDDataManager>.Instance.getInteger(tempMissionArr[2]));
            }
        }
    }

    /// <summary>
    /// Targets the state button tapped.
    /// </summary>
    public void TargetStateBtnTapped() {
        // A finished quest asks for confirmation before paying out.
        if (targetCurrState == SDConstants.NPCState.MissionDone) {// 任务已经完成  


            string str = SDGameManager.T("CompleteQuest") + targetDes;

                SLPopoutController.CreatePopoutAlert("", str, 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimOrCancel, (SLPopoutController controller, SLPopoutController.PopoutWindowAlertActionType alertActionType) => {
                    if (alertActionType == SLPopoutController.PopoutWindowAlertActionType.OnConfirm)
                    {
                        // 获得相应的奖励
                        // 知晓成功，金币加进来，宝石加进来               
                        PersistentSingleton<SDDataManager>.Instance.AddCoin(targetBonusGoldNum);
                        // Gems are added through ChangeGem with the positive reward amount.
                        PersistentSingleton<SDDataManager>.Instance.ChangeGem(targetBonusGemNum);

                        // 任务状态改为空闲
                        PersistentSingleton<SDDataManager>.Instance.setNpcState(npcId, SDConstants.NPCState.Idle);

                        // 从主界面删除
                        PersistentSingleton<SDDataManager>.Instance.removeTargetFromTargetList(npcId);


                        // The row is hidden right after the count is incremented, and only then is
                        // inventory consumed and the panel rebuilt.
                        PersistentSingleton<SDDataManager>.Instance.addTargetCoucilTargetCompleteNum();
                        this.gameObject.SetActive(false);

                        checkIfConsumeItem();

                        // 添加成就进度                
                        PersistentSingleton<SDDataManager>.Instance.addAchievementDataByType("finishTarget", 1);

                        // initTargetPanel rebuilds the panel after the list removal above.
                        targetPanel.initTargetPanel();


                        // Main-mission progress advances only if the player has finished the guide
                        // target.
                        if (isMainMission) {
                            if (PersistentSingleton<SDDataManager>.Instance.checkIfPlayerFinishGuideTarget()) {
                                int currMainMissionProgress = PersistentSingleton<SDDataManager>.Instance.settingData.mainMissionProgress + 1;
                                PersistentSingleton<SDDataManager>.Instance.settingData.mainMissionProgress = currMainMissionProgress;
                            }
                        }
                    }
                }, "con");           


        } else if (canBeCancel) {// 如果可以取消     

            // Cancellable quests go back to Idle and leave the list, with no reward and no item
            // consumption.
            string str = SDGameManager.T("AbandonQuest") + targetDes;
                SLPopoutController.CreatePopoutAlert("", str, 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimOrCancel, (SLPopoutController controller, SLPopoutController.PopoutWindowAlertActionType alertActionType) => {
                    if (alertActionType == SLPopoutController.PopoutWindowAlertActionType.OnConfirm)
                    {
                        PersistentSingleton<SDDataManager>.Instance.setNpcState(npcId, SDConstants.NPCState.Idle);
                        PersistentSingleton<SDDataManager>.Instance.removeTargetFromTargetList(npcId);
                        this.gameObject.SetActive(false);
                        // Only the quest count is refreshed here, not a full panel rebuild.
                        targetPanel.refreshTargetNum();
                    }
                }, "con");           
        } else {
            // Quests that are neither done nor cancellable just show a notice.
            string str = SDGameManager.T("QUEST_CANNOT_CANCEL");
            SLPopoutController.CreatePopoutMessage(str, 901, null);
        }
    }

    /// <summary>
    /// DEs the BG s_ finish target button tapped.
    /// </summary>
    public void DEBUG_FinishTargetBtnTapped() {
        // Grants the rewards whatever the quest state is. Unlike the normal path, it consumes no
        // items, advances main-mission progress without the guide check, and removes the quest and
        // idles the NPC after the panel rebuild.
        string str = SDGameManager.T("CompleteQuest")  + targetDes;

        SLPopoutController.CreatePopoutAlert("", str, 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimOrCancel, (SLPopoutController controller, SLPopoutController.PopoutWindowAlertActionType alertActionType) => {
            if (alertActionType == SLPopoutController.PopoutWindowAlertActionType.OnConfirm) {
                // 获得相应的奖励
                // 知晓成功，金币加进来，宝石加进来               
                PersistentSingleton<SDDataManager>.Instance.AddCoin(targetBonusGoldNum);
                PersistentSingleton<SDDataManager>.Instance.ChangeGem(targetBonusGemNum);
                PersistentSingleton<SDDataManager>.Instance.addTargetCoucilTargetCompleteNum();
                this.gameObject.SetActive(false);

                // 添加成就进度                
                PersistentSingleton<SDDataManager>.Instance.addAchievementDataByType("finishTarget", 1);

                targetPanel.initTargetPanel();


                if (isMainMission) {
                    int currMainMissionProgress = PersistentSingleton<SDDataManager>.Instance.settingData.mainMissionProgress + 1;
                    PersistentSingleton<SDDataManager>.Instance.settingData.mainMissionProgress = currMainMissionProgress;
                }

                // 从主界面删除
                PersistentSingleton<SDDataManager>.Instance.removeTargetFromTargetList(npcId);
                // 任务状态改为空闲
                PersistentSingleton<SDDataManager>.Instance.setNpcState(npcId, SDConstants.NPCState.Idle);
            }
        }, "con");
    }
}
