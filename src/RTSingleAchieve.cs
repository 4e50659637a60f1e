/*
 * Drives one achievement row. initAchieve finds the CSV row whose id matches, fills in the title,
 * description and rewards, reads current progress by achieveType, and then sets the button, the
 * received mark and the red dot. achieveBtnTapped adds the coins and gems, records the claim with
 * setAchievementReceived, and calls initAchieve again to redraw. initAchieve takes
 * isAchieveReceived as it finds it; in this class the field becomes true only in achieveBtnTapped.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RTSingleAchieve : MonoBehaviour
{
    public Text achieveTitle;
    public Text achieveContent;
    public Text achieveProgress;
    public Text achieveGoldNum;
    public Text achieveGemNum;
    public Button achieveReceiveBtn;
    public Text achiveNotFinishText;
    public Text achieveState;
    public Image imgRewardReceived;

    /// <summary>
    /// Matched against the integer value of each CSV row's "id" column.
    /// </summary>
    public int id;
    public string achieveType;
    public int achieveReqNum;
    public int achieveCurrNum;

    public int achieveBonusGoldNum;
    public int achieveBonusGemNum;

    public bool isAchieveFinished;
    public bool isAchieveReceived;

    protected RTAchievementPanel achievePanel;
    public RTBasicRedDotController redDotAchieve;
    // Use this for initialization
    void Start()
    {

    }

    public void initAchieve()
    {
        // The red dot is hidden first and shown again only for a finished, unclaimed achievement.
        redDotAchieve.hideRedDot();
        PersistentSingleton<RTTimeManager>.Instance.checkRealNetTime(false);
        int AchievementBonusRatio = PersistentSingleton<SDDataManager>.Instance.getDoubleCoinRatio();
        List<Dictionary<string, string>> achievementListData = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("achievement");
        // Linear scan that stops at the first match. If no row matches, the fields keep their
        // previous values.
        for (int i = 0; i < achievementListData.Count; i++)
        {
            Dictionary<string, string> achievementDataDic = achievementListData[i];
            if (PersistentSingleton<SDDataManager>.Instance.getInteger(achievementDataDic["id"]) == this.id)
            {
                achieveTitle.text = SDGameManager.T("ACHI_NAME_" + this.id);
                // The "des" column is a localization key whose format placeholder is filled with
                // the raw achieveNum text.
                string tempInfoStr = string.Format(SDGameManager.T(achievementDataDic["des"]), achievementDataDic["achieveNum"]);
                achieveContent.text = tempInfoStr;
                achieveType = achievementDataDic["achieveType"];
                achieveReqNum = PersistentSingleton<SDDataManager>.Instance.getInteger(achievementDataDic["achieveNum"]);
                // Gold is scaled by the double-coin ratio; for example, rewardGold 100 with ratio
                // 2 gives 200. Gems are not scaled.
                achieveBonusGoldNum = PersistentSingleton<SDDataManager>.Instance.getInteger(achievementDataDic["rewardGold"]) * AchievementBonusRatio;
                achieveBonusGemNum = PersistentSingleton<SDDataManager>.Instance.getInteger(achievementDataDic["rewardDiamond"]);

                achieveCurrNum = getAchieveCurrNum(achieveType);
                break;
            }
        }

        achieveProgress.text = SDGameManager.T("Completeness") + achieveCurrNum + "/" + achieveReqNum;

        // Progress text is cleared once the requirement is met, so a row at 10/10 shows no count.
        if (achieveCurrNum >= achieveReqNum)
        {
            achieveProgress.text = string.Empty;
        }
        achieveGoldNum.text = string.Empty + new Number(achieveBonusGoldNum);
        achieveGemNum.text = string.Empty + achieveBonusGemNum;
        // 成就领取标志初始化	
        if (isAchieveReceived)
        {
            achieveReceiveBtn.gameObject.SetActive(false);
            imgRewardReceived.gameObject.SetActive(true);
            achiveNotFinishText.gameObject.SetActive(false);
        }
        else
        {
            achieveReceiveBtn.gameObject.SetActive(true);
            imgRewardReceived.gameObject.SetActive(false);
            if (achieveCurrNum >= achieveReqNum)
            {
                achieveReceiveBtn.interactable=true;
                isAchieveFinished = true;
                // The button object must carry a CanvasGroup; full alpha marks it as claimable.
                achieveReceiveBtn.gameObject.GetComponent<CanvasGroup>().alpha = 1.0f;
                achieveState.text = SDGameManager.T("GotRewards");
                achiveNotFinishText.gameObject.SetActive(false);
                redDotAchieve.showRedDot();
            }
            else
            {
                isAchieveFinished = false;
                achieveReceiveBtn.interactable = false;
                // Half alpha, together with the disabled button, shows that the achievement is not
                // yet finished.
                achieveReceiveBtn.gameObject.GetComponent<CanvasGroup>().alpha = 0.5f;
                achieveState.text = string.Empty;
                achiveNotFinishText.gameObject.SetActive(true);
            }
        }

    }

    public int getAchieveCurrNum(string type)
    {
        int value = PersistentSingleton<SDDataManager>.Instance.getAchievementDataByType(type);
        return value;
    }

    /// <summary>
    /// This method does not check isAchieveFinished itself; the interactable and active state set
    /// in initAchieve is what controls whether it can be reached.
    /// </summary>
    public void achieveBtnTapped()
    {
        PersistentSingleton<SDDataManager>.Instance.AddCoin(achieveBonusGoldNum);
        PersistentSingleton<SDDataManager>.Instance.ChangeGem(achieveBonusGemNum);
        isAchieveReceived = true;

        string alertString = SDGameManager.T("YouGetRewards") + " " + achieveBonusGoldNum + SDGameManager.T("Coins") + "," + achieveBonusGemNum + SDGameManager.T("Diamonds");
        SLPopoutController.CreatePopoutMessage(alertString, 901, null);
        // The claim is stored before initAchieve runs, and initAchieve then takes the received
        // branch.
        PersistentSingleton<SDDataManager>.Instance.setAchievementReceived(id);
        initAchieve();
        redDotAchieve.hideRedDot();
    }
}
