/*
 * Drives the entry screen for two challenge modes chosen by HOUSETAG. It shows recommended and
 * current team power, the drop items, and today's entry count out of enterSumTime. Daily counts
 * and tutorial flags live in SDDataManager's settingData, and the count resets whenever the stored
 * day differs from today. Entering checks the remaining tries, the mountain potion condition and
 * an empty team. It then records the try, resets SDGameManager's per-run fields and loads
 * GameScene.
 */
using UnityEngine;
using UnityEngine.UI;
public class RTHousePanel : MonoBehaviour
{
    /// <summary>
    /// Must be exactly "HUT" or "MOUNTAIN"; any other value leaves reqPower unchanged, reads an
    /// entry count of 0 and skips the daily reset, tutorial and game type.
    /// </summary>
    public string HOUSETAG = string.Empty;
    
    public Text reqPowerText;
    public Text currPowerText;
    public Number reqPower;
    public Number currPower;

    public int[] dropsId;
    public RTSingleDrop[] drops;

    public Text enterTimeText;
    public int enterSumTime = 3;

    public RTTutsController tutsController;

    /// <summary>
    /// Order matters: initChallengeTimes runs the daily reset before it reads the count, so the
    /// count shown is already today's.
    /// </summary>
    public void initHouse()
    {
        this.initEnterCondition();
        this.initDrops();
        this.initChallengeTimes();
        this.checkDia();
    }

    public void checkDia()
    {
        // Each intro dialog appears once, because its flag is set to 1 before the dialog opens and
        // later calls then skip it.
        if(HOUSETAG == "HUT")
        {
            if(PersistentSingleton<SDDataManager>.Instance.settingData.tut_introHUT == 0)
            {
                PersistentSingleton<SDDataManager>.Instance.settingData.tut_introHUT = 1;
                this.tutsController.showDiaHut();
            }
        }
        else if (HOUSETAG == "MOUNTAIN")
        {
            if (PersistentSingleton<SDDataManager>.Instance.settingData.tut_introMOUNTAIN == 0)
            {
                PersistentSingleton<SDDataManager>.Instance.settingData.tut_introMOUNTAIN = 1;
                this.tutsController.showDiaMountain();
            }
        }
    }

    public void initEnterCondition()
    {
        if (HOUSETAG == "HUT")
        {
            this.reqPower = new Number(200000);
        }
        else if (HOUSETAG == "MOUNTAIN")
        {
            this.reqPower = new Number(2000000);
        }

        // Both texts are built by concatenating the Number values, so what they show depends on
        // Number's string conversion.
        currPower = GetHeroTeamPower();

        this.reqPowerText.text = SDGameManager.T("推荐战力：") + this.reqPower;
        this.currPowerText.text = SDGameManager.T("CurrPowerText") + this.currPower;
    }

    public void initDrops()
    {
        // The loop runs over drops, so dropsId needs at least as many entries. Each slot gets its
        // id before InitDropMaterial runs.
        for (int i=0; i< this.drops.Length; i++)
        {
            this.drops[i].itemId = this.dropsId[i];
            drops[i].InitDropMaterial();
        }
    }

    public void initChallengeTimes()
    {
        this.checkLastRefreshTime();

        int enterTime = 0;
        if (HOUSETAG == "HUT")
        {
            enterTime = PersistentSingleton<SDDataManager>.Instance.settingData.EnterTimeHUT;
        }
        else if (HOUSETAG == "MOUNTAIN")
        {
            enterTime = PersistentSingleton<SDDataManager>.Instance.settingData.EnterTimeMOUNTAIN;
        }
        this.enterTimeText.text = enterTime+"/"+this.enterSumTime;
    }

    public void checkLastRefreshTime()
    {
        // Days are compared as yyyyMMdd strings, so the first call on a new day from getMyCurrTime
        // resets the count. Any change of day triggers it, including the clock moving backwards.
        string currDateStr = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime().ToString("yyyyMMdd");
        if (HOUSETAG == "HUT")
        {
            string lastDateStr = PersistentSingleton<SDDataManager>.Instance.settingData.lastRefreshTimeHUT;
            if (lastDateStr != currDateStr)
            {
                PersistentSingleton<SDDataManager>.Instance.settingData.lastRefreshTimeHUT = currDateStr;
                PersistentSingleton<SDDataManager>.Instance.settingData.EnterTimeHUT = 0;
            }
        }
        else if (HOUSETAG == "MOUNTAIN")
        {
            string lastDateStr = PersistentSingleton<SDDataManager>.Instance.settingData.lastRefreshTimeMOUNTAIN;
            if (lastDateStr != currDateStr)
            {
                PersistentSingleton<SDDataManager>.Instance.settingData.lastRefreshTimeMOUNTAIN = currDateStr;
                PersistentSingleton<SDDataManager>.Instance.settingData.EnterTimeMOUNTAIN = 0;
            }
        }
    }

    public Number GetHeroTeamPower()
    {
        return PersistentSingleton<SDDataManager>.Instance.GetHeroTeamFightForce();
    }

    public void closeBtnTapped()
    {
        PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(transform);
    }

    /// <summary>
    /// No daily reset runs here; the method relies on initChallengeTimes having run when the panel
    /// opened. With enterSumTime 3, counts 0, 1 and 2 allow entry, and 3 shows the ChallengeFinish
    /// popup.
    /// </summary>
    public void enterBtnTapped()
    {
        int enterTime = 0;
        if (HOUSETAG == "HUT")
        {
            enterTime = PersistentSingleton<SDDataManager>.Instance.settingData.EnterTimeHUT;
        }
        else if (HOUSETAG == "MOUNTAIN")
        {
            enterTime = PersistentSingleton<SDDataManager>.Instance.settingData.EnterTimeMOUNTAIN;
        }

        if(enterTime < this.enterSumTime)
        {
            this.enterGame();
        }
        else
        {
            string tipsStr = SDGameManager.T("ChallengeFinish");
            SLPopoutController.CreatePopoutMessage(tipsStr, 901, null);
        }
    }

    public void enterGame()
    {
        if (HOUSETAG == "HUT")
        {
            PersistentSingleton<SDGameManager>.Instance.gameType = SDConstants.GameType.Hut;
            PersistentSingleton<SDGameManager>.Instance.hutDropsId = this.dropsId;
        }
        else if (HOUSETAG == "MOUNTAIN")
        {
            PersistentSingleton<SDGameManager>.Instance.gameType = SDConstants.GameType.Mountain;
            //爬山需要判断持有药水
            if(PersistentSingleton<SDDataManager>.Instance.checkPotionUpToMaxNum(true))
            {
                string tipsStr = SDGameManager.T("Mountain_Condition");
                SLPopoutController.CreatePopoutMessage(tipsStr, 901, null);
                return;
            }
        }

        if (PersistentSingleton<SDDataManager>.Instance.checkIFHeroTeamEmpty())
        {
            string tipsStr = SDGameManager.T("Select1Knight");
            SLPopoutController.CreatePopoutMessage(tipsStr, 901, null);
            return;
        }

        // The try is counted only after the potion and team checks pass, so a rejected attempt
        // uses none of the daily entries.
        if(HOUSETAG == "HUT")
        {
            PersistentSingleton<SDDataManager>.Instance.settingData.EnterTimeHUT++;
        }
        else if(HOUSETAG == "MOUNTAIN")
        {
            PersistentSingleton<SDDataManager>.Instance.settingData.EnterTimeMOUNTAIN++;
        }

        // Records the coin count at run start and clears per-run state: a zeroed material array
        // sized by materialTypeNum, a free-coin counter of 0, and start and current level both set
        // to 1.
        PersistentSingleton<SDGameManager>.Instance.gameStartGoldNum = PersistentSingleton<SDDataManager>.Instance.GetCoin();
        PersistentSingleton<SDGameManager>.Instance.isGameFinished = false;
        PersistentSingleton<SDGameManager>.Instance.dropMaterials = new int[SDConstants.materialTypeNum];
        for(int i=0; i<SDConstants.materialTypeNum; i++)
            PersistentSingleton<SDGameManager>.Instance.dropMaterials[i] = 0;
        PersistentSingleton<SDGameManager>.Instance.freeCoinGetTimes = 0;
        PersistentSingleton<SDGameManager>.Instance.startLevel = 1;
        PersistentSingleton<SDGameManager>.Instance.currentLevel = 1;

        SLLoadingSceneController.loadingScenePreAnimationName = string.Empty;
        SLLoadingSceneController.LoadScene("GameScene");
    }

}
