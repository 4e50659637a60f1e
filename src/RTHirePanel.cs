/*
 * Runs the knight-hiring screen. It keeps a row of employer slots, rerolled from the player's
 * unlocked careers, with a countdown that decides whether the free refresh button or the paid one
 * is shown. It also runs the paid rare pulls: a once-a-day coin pull, two gem pulls and a
 * ten-knight gem pull. Each pull plays a 1.1 s animation in a coroutine guarded by hireInProgress,
 * and only then charges the cost and produces the knight. Persistent state lives in the
 * SDDataManager singleton (coins, gems, employers, settingData timestamps). This panel reads it,
 * writes it and redraws from it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RTHirePanel : MonoBehaviour
{
    public RTSingleHireItem[] hireItems;
    public Transform HireKnightPanel;
    public Text employersEmptyText;
    public Text cdTimeText;
    public Text mainCastleText;

    public Transform employerDetailPanel;
    public RTHeroInfo heroInfo;
    public int employeesCount;

    public Transform knightInfoPanel;
    public Transform heroesSelectPanel;
    public Transform heroDetailPanel;

    public float hireKnightLv1Prob;
    public float hireKnightLv2Prob;
    public float hireKnightLv3Prob;
    public float hireKnightLv4Prob;
    public float hireKnightLv5Prob;
    public List<int> knightLevelArr;

    public RTKnightManagePanel knightManagePanel;
    public RTLeague leaguePanel;

    /// <summary>
    /// Length in seconds of one employer refresh cycle, used in the countdown math; the default is
    /// 600 s.
    /// </summary>
    public int knightRefreshDuration = 600;

    public Transform selectEffect;

    public RTBasicRedDotController redDotController;
    public Text clickKnightHintText;
    public SLPlayerInfoController playerInfoController;

    private float t;
    /// <summary>
    /// Seconds left on the refresh countdown shown in cdTimeText. Update stops ticking once it is
    /// negative.
    /// </summary>
    private float remainT = 0;
    /// <summary>
    /// Set while a pull coroutine is running so that repeated taps on any pull button are ignored
    /// until the result has been produced.
    /// </summary>
    private bool hireInProgress = false;

    public Transform rareHeroInfoPanel;


    public Transform getKnightPanel;
    public Text availableKnightText;
    public Transform getKnightAnim;

    public Transform freeRefreshBtn;
    public Transform adsRefreshBtn;
    public Transform nextRefreshTime;
    public _2dxFX_GrayScale grayScale;
    public Text dailyHirePrice;

    public Transform hireTenPanel;
    public List<int> hireTenIds;
    void Start()
    {
    }

    /// <summary>
    /// Coroutines stop when the GameObject is deactivated, so a pull cut off mid-animation would
    /// leave the flag set and block every later pull; clearing it here prevents that.
    /// </summary>
    void OnDisable()
    {
        hireInProgress = false;
    }


    /// <summary>
    /// Entry point when the panel is opened: it syncs network time, rerolls the slots if needed,
    /// then redraws. showEmployers must run before updateEmployersState so the button state and
    /// countdown match the stored refresh time.
    /// </summary>
    public void initHirePanel()
    {
        PersistentSingleton<RTTimeManager>.Instance.checkRealNetTime(true);

        // Rerolls happen only before the hire tutorial (tut_hire == 0) or when
        // RefreshEmployersOnce is set to 1. The flag is cleared afterwards, so that forced reroll
        // happens once.
        if (
            PersistentSingleton<SDDataManager>.Instance.settingData.tut_hire == 0
            || PersistentSingleton<SDDataManager>.Instance.settingData.RefreshEmployersOnce == 1
            )
        {
            // Tops the coin balance up to 1000 only when it is below that; a larger balance is
            // left alone.
            if (PersistentSingleton<SDDataManager>.Instance.GetCoin() < 1000)
            {
                PersistentSingleton<SDDataManager>.Instance.SetCoin(new Number ("1000"));
            }
            refreshKnights();
            saveCurrentRefreshTime();
            PersistentSingleton<SDDataManager>.Instance.settingData.RefreshEmployersOnce = 0;
        }
        redDotController.hideRedDot();
        PersistentSingleton<SDGameManager>.Instance.isHireKnignt = true;
        employerDetailPanel.gameObject.SetActive(false);

        clickKnightHintText.text = SDGameManager.T(SDGameDesign.ID.clickKnightHintText.ToString());

        showHireProb();
        showEmployers();
        updateEmployersState();
        initMainCastleText();
    }

    public void initMainCastleText()
    {
        int mainCastleLevel = PersistentSingleton<SDDataManager>.Instance.getMainCastleLevel();
        string txt = string.Format(SDGameManager.T(SDGameDesign.ID.KnightsLvHintText.ToString()), mainCastleLevel);
        txt = SDGameManager.T(SDGameDesign.ID.KnightsLvHintText2.ToString());
        mainCastleText.text = txt;
    }

    /// <summary>
    /// Compares now with the stored employersRefreshTime. If a full cycle has passed it shows the
    /// free refresh button; otherwise it shows the paid button and starts the countdown. Example:
    /// 150 s elapsed with knightRefreshDuration 600 gives remainT 450.
    /// </summary>
    public void showEmployers()
    {
        string refreshTime = PersistentSingleton<SDDataManager>.Instance.settingData.employersRefreshTime;
        DateTime refreshDate = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime();
        // An empty stored string leaves refreshDate equal to now, so the elapsed span is about
        // zero and the countdown starts almost full.
        if (refreshTime.Length > 0)
        {
            // If TryParseExact fails, refreshDate becomes DateTime.MinValue. The span is then huge
            // and the free button is shown.
            DateTime.TryParseExact(refreshTime, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out refreshDate);
        }
        DateTime currDate = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime();

        TimeSpan span = currDate.Subtract(refreshDate);


        if (span.TotalSeconds >= SDConstants.knightsRefreshSeconds)
        {
            refreshBtnState(true);

        }
        else
        {
            refreshBtnState(false);

            int remainSec = knightRefreshDuration - (int)span.TotalSeconds;
            remainT = remainSec;
        }
    }

    /// <summary>
    /// Stamps the current time as the last employer refresh and restarts the countdown at
    /// SDConstants.knightsRefreshSeconds.
    /// </summary>
    public void saveCurrentRefreshTime()
    {
        string currTime = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime().ToString("yyyyMMddHHmmss");

        string refreshTime = PersistentSingleton<SDDataManager>.Instance.settingData.employersRefreshTime;
        // ParseExact throws FormatException unless employersRefreshTime holds a yyyyMMddHHmmss
        // string.
        DateTime refreshLastDate = DateTime.ParseExact(refreshTime, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);
        DateTime currDate = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime();

        TimeSpan span = currDate.Subtract(refreshLastDate);
        int remainder = (int)span.TotalSeconds % knightRefreshDuration;
        int devider = (int)span.TotalSeconds / knightRefreshDuration;
        if (remainder < 0)
        {
            remainder = 0;
        }
        int remainSec = knightRefreshDuration - remainder;

        remainT = remainSec;

        // The stored value uses the same yyyyMMddHHmmss format that showEmployers parses on the
        // next open.
        PersistentSingleton<SDDataManager>.Instance.settingData.employersRefreshTime = currTime;
        remainT = SDConstants.knightsRefreshSeconds;
    }

    /// <summary>
    /// Redraws every employer slot from stored data and hides the selection highlight.
    /// </summary>
    public void updateEmployersState()
    {
        // Moving the highlight far off-screen hides it without deactivating it.
        selectEffect.localPosition = new Vector3(-9999,0,0);
        // hireItems must hold at least SDConstants.maxHireNumPerTime entries. Each item is told
        // its slot index before it reads that slot's employer.
        for (int i = 0; i < SDConstants.maxHireNumPerTime; i++)
        {
            hireItems[i].employerIndex = i;
            hireItems[i].updateEmployer();
        }
    }

    /// <summary>
    /// Rerolls every employer slot. For each slot it picks a random unlocked career, rolls
    /// experience within that career's unlocked tier, derives the level, then rolls a star count
    /// from that level and the main castle level. It writes the result with setEmployer and finally
    /// redraws the slots.
    /// </summary>
    public void refreshEmployers()
    {
        Debug.Log ("refreshEmployers");
        List<int> currentUnlockedCareers = PersistentSingleton<SDDataManager>.Instance.getUnlockedCareers();
        // The debug switch replaces the unlocked list with careers 0 through 8.
        if (PersistentSingleton<SDGameManager>.Instance.DEBUG_UNLOCK_ALL_CAREER)
        {
            currentUnlockedCareers = new List<int>();
            for (int i = 0; i < 9; ++i)
            {
                currentUnlockedCareers.Add(i);
            }
        }

        int careerNum = currentUnlockedCareers.Count;

        int castleLv = PersistentSingleton<SDDataManager>.Instance.getMainCastleLevel();

        for (int i = 0; i < SDConstants.maxHireNumPerTime; i++)
        {
            // Unity's integer Random.Range excludes the upper bound, so every listed career can be
            // picked. An empty list gives Range(0,0) = 0, and indexing it throws.
            int rndCareerIndex = currentUnlockedCareers[UnityEngine.Random.Range(0, careerNum)];
            Number randomExp = getRandomExpByLevel(PersistentSingleton<SDDataManager>.Instance.getMaxCareerLv(rndCareerIndex));
            int level = PersistentSingleton<SDDataManager>.Instance.getLevelByExp(randomExp);

            int starNum = getStarNumByLevel(level, castleLv);

            // Hero ids encode the career in the hundred-thousands and the star count in 20000-wide
            // bands. Example: career 2 with 3 stars gives 200000 + [40000, 60000), that is 240000
            // to 259999.
            int heroId = 100000 * rndCareerIndex + UnityEngine.Random.Range((starNum - 1) * 20000, starNum * 20000);

            PersistentSingleton<SDDataManager>.Instance.setEmployer(i, heroId, starNum, randomExp, false);
        }
        updateEmployersState();
    }

    /// <summary>
    /// Returns a star count from probability weights passed to getRandomRarityByProb. The castle
    /// level is integer-divided by 3, so castle levels 0 to 2 add nothing and each further group of
    /// three raises the weights in steps.
    /// </summary>
    public int getStarNumByLevel(int level, int mainCastleLevel)
    {
        int starNum = 1;
        if (level > 20)
        {
            // Knights above level 20 use only two nonzero weights. Example: castle level 7 gives
            // 7/3 = 2, so the weights are 0.01, with 0.99 for the other.
            float starProb_5 = 0.005f * (mainCastleLevel / 3);
            float starProb_4 = 1 - starProb_5;            
            starNum = PersistentSingleton<SDDataManager>.Instance.getRandomRarityByProb(0, starProb_4, starProb_5,0,0);
        }
        else
        {
            // At level 20 or below, three weights are used. Example: castle level 7 gives 0.01 and
            // 0.05 + 0.02 = 0.07, leaving 1 - 0.01 - 0.07 = 0.92 for the first argument.
            float starProb_3 = 0.005f * (mainCastleLevel / 3);
            float starProb_4 = 0.05f + 0.01f * (mainCastleLevel / 3);
            float starProb_2 = 1 - starProb_3 - starProb_4;


            starNum = PersistentSingleton<SDDataManager>.Instance.getRandomRarityByProb(starProb_2, starProb_4, starProb_3, 0,0);
            
        }
        return starNum;
    }


    /// <summary>
    /// Maps a career's maximum unlocked tier (1 to 5) to a random experience value in that tier's
    /// band. Upper bounds are exclusive, so tier 1 yields 0 to 99. Any other tier value returns
    /// Number.Zero.
    /// </summary>
    public Number getRandomExpByLevel(int maxUnlockLv)
    {
        Number randomExp = Number.Zero;
        if (maxUnlockLv == 1)
        {
            // Concatenating with string.Empty turns the int into the string form the Number
            // constructor takes.
            randomExp = new Number(string.Empty + UnityEngine.Random.Range(0, 100));
        }
        else if (maxUnlockLv == 2)
        {
            randomExp = new Number(string.Empty + UnityEngine.Random.Range(71, 325));
        }
        else if (maxUnlockLv == 3)
        {
            randomExp = new Number(string.Empty + UnityEngine.Random.Range(596, 675));
        }
        else if (maxUnlockLv == 4)
        {
            randomExp = new Number(string.Empty + UnityEngine.Random.Range(676, 3050));
        }
        else if (maxUnlockLv == 5)
        {
            randomExp = new Number(string.Empty + UnityEngine.Random.Range(3051, 5950));
        }
        return randomExp;
    }

    /// <summary>
    /// Reports whether any slot before index, not including index itself, already holds the given
    /// employer id. The scan stops at the first match.
    /// </summary>
    public bool checkHeroIdInEmployersTeam(int index, int id)
    {
        bool isSamePlayer = false;
        for (int i = 0; i < index; i++)
        {
            if (PersistentSingleton<SDDataManager>.Instance.getEmployer(i).employerId == id)
            {
                isSamePlayer = true;
                break;
            }
        }
        return isSamePlayer;
    }




    /// <summary>
    /// Draws a level by filling knightLevelArr with one entry per percentage point of each level's
    /// probability and picking an entry at random.
    /// </summary>
    public int getKnightRandomLevel(int maxLevel, int knightIndex)
    {
        // In debug mode any level from 1 to 5 is equally likely, since the integer Range(0,5)
        // yields 0 to 4.
        if (PersistentSingleton<SDGameManager>.Instance.DEBUG_UNLOCK_ALL_CAREER)
        {
                return UnityEngine.Random.Range(0, 5) + 1;
        }


        int level = 0;

        float starLv1Prob = getNewProb(1, maxLevel);
        float starLv2Prob = getNewProb(2, maxLevel);
        float starLv3Prob = getNewProb(3, maxLevel);
        float starLv4Prob = getNewProb(4, maxLevel);
        float starLv5Prob = getNewProb(5, maxLevel);

        // Zeroing these weights means only levels 1 to 3 can be drawn outside debug mode.
        starLv4Prob = 0;
        starLv5Prob = 0;


        knightLevelArr = new List<int>(100);
        // The loop condition rounds fractional percentages up. Example: 0.355 × 100 = 35.5 adds 36
        // entries, because i runs 0 to 35. If every weight is zero the list stays empty and the
        // final index throws.
        for (int i = 0; i < starLv1Prob * 100; i++)
        {
            knightLevelArr.Add(1);
        }
        for (int i = 0; i < starLv2Prob * 100; i++)
        {
            knightLevelArr.Add(2);
        }
        for (int i = 0; i < starLv3Prob * 100; i++)
        {
            knightLevelArr.Add(3);
        }
        for (int i = 0; i < starLv4Prob * 100; i++)
        {
            knightLevelArr.Add(4);
        }
        for (int i = 0; i < starLv5Prob * 100; i++)
        {
            knightLevelArr.Add(5);
        }
        level = knightLevelArr[UnityEngine.Random.Range(0, knightLevelArr.Count)];
        return level;
    }

    /// <summary>
    /// Thin wrapper over SDDataManager.getKnightHireProb with the same arguments.
    /// </summary>
    public float getNewProb(int lv, int maxLevel)
    {
        return PersistentSingleton<SDDataManager>.Instance.getKnightHireProb(lv, maxLevel);
    }

    public void showHireProb()
    {
    }

    /// <summary>
    /// Fades the employer detail panel in only when it is hidden, so an open panel is refreshed in
    /// place. The RTHeroInfo used here is read from employerDetailPanel, not from the heroInfo
    /// field.
    /// </summary>
    public void showHeroDetail()
    {
        if (!employerDetailPanel.gameObject.activeSelf)
        {
            employerDetailPanel.localScale = Vector3.one;
            PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(employerDetailPanel);
        }


        RTHeroInfo heroInfo = employerDetailPanel.GetComponent<RTHeroInfo>();
        heroInfo.initHeroInfoPanel();
    }




    /// <summary>
    /// Hires from each non-empty slot in turn through the detail panel's own hire flow. It sets
    /// currentEmployerIndex and the selected hero fields before calling hireBtnTapped.
    /// </summary>
    public void autoHireBtnTapped()
    {
        for (int i = 0; i < SDConstants.maxHireNumPerTime; i++)
        {
            SDSingleItem reqHireItem = hireItems[i].employerBtn.transform.GetComponent<SDSingleItem>();
            // An itemId of 0 marks an empty slot, which is skipped.
            if (reqHireItem.itemId != 0)
            {
                PersistentSingleton<SDGameManager>.Instance.currentEmployerIndex = i;
                RTHeroInfo heroInfo = employerDetailPanel.GetComponent<RTHeroInfo>();

                Debug.Log("JORDANHIRE+++++++++" + reqHireItem.itemId + "," + reqHireItem.itemExp + "," + reqHireItem.itemLevel);
                heroInfo.currentSelectHeroId = reqHireItem.itemId;
                heroInfo.currentSelectHeroExp = reqHireItem.itemExp;
                heroInfo.currentSelectHeroLv = reqHireItem.itemLevel;
                heroInfo.initHeroInfoPanel();
                heroInfo.hireBtnTapped();
                // The loop stops at the first slot where heroInfo.flag is false after hiring, so
                // the later slots are not attempted.
                if (!heroInfo.flag)
                    return;
            }
        }
    }

    /// <summary>
    /// When the panel was opened from the knight management panel, that panel is reinitialised and
    /// the flag is cleared before this panel fades out.
    /// </summary>
    public void closeBtnTapped()
    {
        PersistentSingleton<SDGameManager>.Instance.isHireKnignt = false;
        if (PersistentSingleton<SDGameManager>.Instance.isFromKnightManagerPanel)
        {
            knightManagePanel.knightsInit(true);
            PersistentSingleton<SDGameManager>.Instance.isFromKnightManagerPanel = false;
        }
        PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(this.transform);
    }

    /// <summary>
    /// Ticks the countdown and formats it as HH:MM:SS. Example: remainT 3725.4 gives hour 1, min
    /// 125/60 = 2 and sec 5, shown as "01:02:05". When it reaches zero the free button is shown;
    /// the next frame takes remainT below zero, which stops the ticking.
    /// </summary>
    void Update()
    {
        if (remainT < 0)
        {
            return;
        }
        remainT -= Time.deltaTime;

        int hour = ((int)remainT) / 3600;
        int min = ((int)remainT % 3600) / 60;
        int sec = ((int)remainT % 60);
        string txt = (hour < 10 ? "0" : string.Empty) + hour + ":" + (min < 10 ? "0" : string.Empty) + min + ":" + (sec < 10 ? "0" : string.Empty) + sec;
        cdTimeText.text = txt;
        if (remainT <= 0)
        {
            refreshBtnState(true);
        }
    }

    /// <summary>
    /// The free button is always shown on its own. The paid button and the next-refresh timer are
    /// shown together in its place.
    /// </summary>
    public void refreshBtnState(bool showFreeRefreshBtn)
    {
        if (showFreeRefreshBtn)
        {
            freeRefreshBtn.gameObject.SetActive(true);
            adsRefreshBtn.gameObject.SetActive(false);
            nextRefreshTime.gameObject.SetActive(false);
        }
        else
        {
            freeRefreshBtn.gameObject.SetActive(false);
            adsRefreshBtn.gameObject.SetActive(true);
            nextRefreshTime.gameObject.SetActive(true);
        }
    }

    public void refreshKnights()
    {
        refreshEmployers();
    }

    /// <summary>
    /// During the hire tutorial (tut_hire 1), if RTTimeManager's flag is false, only that manager's
    /// message is shown and nothing is rerolled. Otherwise the time is stamped first, so the new
    /// countdown starts from this tap, and then the slots are rerolled.
    /// </summary>
    public void freeRefreshKnightsBtnTapped()
    {
        if(PersistentSingleton<SDDataManager>.Instance.settingData.tut_hire ==1 && !PersistentSingleton<RTTimeManager>.Instance.flag)
        {
            PersistentSingleton<RTTimeManager>.Instance.popMsg();
            return;
        }
        saveCurrentRefreshTime();
        refreshEmployers();
        refreshBtnState(false);
    }

    /// <summary>
    /// Costs 2 gems and rerolls the slots. The refresh timestamp and countdown are left unchanged.
    /// Short of gems, it shows a message and opens the store.
    /// </summary>
    public void refreshByGemBtnTapped()
    {
        if(PersistentSingleton<SDDataManager>.Instance.GetGem() >= 2)
        {
            PersistentSingleton<SDDataManager>.Instance.ChangeGem(-2);
            refreshEmployers();
        } else
        {
            string requestText = SDGameManager.T("DiamondNotEnough");
            SLPopoutController.CreatePopoutMessage(requestText, 901, null);
            PersistentSingleton<SDGameManager>.Instance.goToStore(playerInfoController);
        }
        
    }

    public void knightInfoBtnTapped()
    {
        PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(knightInfoPanel);
        RTKnightHireInfo hireInfo = knightInfoPanel.GetComponent<RTKnightHireInfo>();
        hireInfo.InitKnightHireInfoPanel();
    }

    public void showHeroesSelectPanel(int index)
    {
        heroesSelectPanel.localScale = Vector3.one;
        PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(heroesSelectPanel);
        SDHeroesSelect herosSelect = heroesSelectPanel.GetComponent<SDHeroesSelect>();
        herosSelect.index = index;
        herosSelect.heroesInit();
        herosSelect.resetScollViewPosition();
    }

    /// <summary>
    /// The daily pull is allowed once per calendar day. knightDailyRefreshTime holds the yyyyMMdd
    /// of the last use, and a match with today blocks it.
    /// </summary>
    public void getRare3StarKnightBtnTapped()
    {
        if (hireInProgress)
        {
            return;
        }
        string refreshTime = PersistentSingleton<SDDataManager>.Instance.settingData.knightDailyRefreshTime;
        string currTime = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime().ToString("yyyyMMdd");

        if(refreshTime == currTime)
        {
            string requestText = SDGameManager.T("DAILY_HIRE_DONE");
            SLPopoutController.CreatePopoutMessage(requestText, 901, null);
            return;
        }

        // Checks run in order: daily use, then coins, then roster space. The coroutine deducts the
        // coins only after the 1.1 s animation, and taps in between are ignored.
        if (PersistentSingleton<SDDataManager>.Instance.GetCoin() >= SDConstants.hire3StarKnightCoin)
        {
            if (PersistentSingleton<SDDataManager>.Instance.checkIfCanHireKnight())
            {
                StartCoroutine(IEGet3StarKnight());
            } else
            {
                string requestText = SDGameManager.T("GuildFull");
                SLPopoutController.CreatePopoutMessage(requestText, 901, null);
            }
            
        } else
        {
            string requestText = SDGameManager.T("CoinsNotEnough");
            playerInfoController.inPurchaseStoreBtnTapped();
            SLPopoutController.CreatePopoutMessage(requestText, 901, null);
        }
    }

    /// <summary>
    /// The gem price is SDConstants.hire4_5StarKnightGem, or 200 on the OBMELIO channel.
    /// IEGet345StarKnight repeats the same choice when it charges, so the checked and charged
    /// amounts match.
    /// </summary>
    public void getRare345StarKnightBtnTapped()
    {
        if (hireInProgress)
        {
            return;
        }
        int reqGemNum = SDConstants.hire4_5StarKnightGem;
        if (PersistentSingleton<SDGameManager>.Instance.channelType == SDConstants.ChannelType.OBMELIO)
        {
            reqGemNum = 200;
        }

        if (PersistentSingleton<SDDataManager>.Instance.GetGem() >= reqGemNum)
        {
            if (PersistentSingleton<SDDataManager>.Instance.checkIfCanHireKnight())
            {
                StartCoroutine(IEGet345StarKnight());
            } else
            {
                string requestText = SDGameManager.T("GuildFull");
                SLPopoutController.CreatePopoutMessage(requestText, 901, null);
            }

        }
        else
        {
            string requestText = SDGameManager.T("DiamondNotEnough");
            PersistentSingleton<SDGameManager>.Instance.goToStore(playerInfoController);
            SLPopoutController.CreatePopoutMessage(requestText, 901, null);
        }
    }

    public void getRare5StarKnightBtnTapped()
    {
        if (hireInProgress)
        {
            return;
        }
        if (PersistentSingleton<SDDataManager>.Instance.GetGem() >= SDConstants.hire5StarKnightGem)
        {
            if (PersistentSingleton<SDDataManager>.Instance.checkIfCanHireKnight())
            {
                StartCoroutine(IEGet5StarKnight());
            }
            else
            {
                string requestText = SDGameManager.T("GuildFull");
                SLPopoutController.CreatePopoutMessage(requestText, 901, null);
            }
        } else
        {
            string requestText = SDGameManager.T("DiamondNotEnough");
            PersistentSingleton<SDGameManager>.Instance.goToStore(playerInfoController);
            SLPopoutController.CreatePopoutMessage(requestText, 901, null);
        }
    }


    /// <summary>
    /// Rolls one rare knight from a random unlocked career and loads it into the rare hero panel's
    /// RTHeroInfo. The rarity argument selects the weights: 3 uses the daily-pull table, 5 fixes
    /// five stars, and any other value uses the gem-pull table.
    /// </summary>
    public void getRandomRareKnight(int rarity)
    {
        List<int> currentUnlockedCareers = PersistentSingleton<SDDataManager>.Instance.getUnlockedCareers();
        if (PersistentSingleton<SDGameManager>.Instance.DEBUG_UNLOCK_ALL_CAREER)
        {
            currentUnlockedCareers = new List<int>();
            for (int i = 0; i < 9; ++i)
            {
                currentUnlockedCareers.Add(i);
            }
        }

        int careerNum = currentUnlockedCareers.Count;

        int rndCareerIndex = currentUnlockedCareers[UnityEngine.Random.Range(0, careerNum)];

        List<Dictionary<string, string>> rows = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("knight" + rndCareerIndex);

        int starNum = 3;
        if (rarity == 3)
        {
            // Weights passed to getRandomRarityByProb for the daily pull, in argument order: 0,
            // 0.95, 0.025, 0.005, 0.01.
            starNum = PersistentSingleton<SDDataManager>.Instance.getRandomRarityByProb(0, 0.95f, 0.025f, 0.005f, 0.01f);
        } else if (rarity == 5)
        {
            starNum = 5;
        } else
        {
            starNum = PersistentSingleton<SDDataManager>.Instance.getRandomRarityByProb(0, 0, 0.9f, 0.075f, 0.025f);
        }

        // The same id banding as refreshEmployers, so the star count and the id range agree.
        int heroId = rndCareerIndex * 100000 + UnityEngine.Random.Range(20000 * (starNum - 1), 20000 * starNum);
        Number randomExp = getRandomExpByLevel(PersistentSingleton<SDDataManager>.Instance.getMaxCareerLv(rndCareerIndex));

        RTHeroInfo info = rareHeroInfoPanel.GetComponent<RTHeroInfo>();
        info.currentSelectHeroId = heroId;
        info.currentSelectHeroExp = randomExp;
        // The panel's level field is filled with the star count, not with a level derived from
        // experience.
        info.currentSelectHeroLv = starNum;

        info.initHeroInfoPanel();
    }

    /// <summary>
    /// The daily coin pull. During the animation the flag blocks re-entry. After it, coins are
    /// charged, the knight is rolled and shown, and today's date is stored so the daily button
    /// greys out.
    /// </summary>
    public IEnumerator IEGet3StarKnight()
    {
        hireInProgress = true;
        getKnightAnim.localScale = Vector3.one;
        PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(getKnightAnim);
        PersistentSingleton<SDGameManager>.Instance.audioManager.PlayButtonSound((int)AudioManager.btnSE.GET);

        yield return new WaitForSeconds(1.1f);

        PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(getKnightAnim);

        PersistentSingleton<SDDataManager>.Instance.SubCoin(SDConstants.hire3StarKnightCoin);
        PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(rareHeroInfoPanel);

        getRandomRareKnight(3);

        string currTime = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime().ToString("yyyyMMdd");

        // This stamp is written after the coin charge and the roll. That lets a second tap during
        // the wait fall through to the hireInProgress check rather than the daily check.
        PersistentSingleton<SDDataManager>.Instance.settingData.knightDailyRefreshTime = currTime;

        RTHeroInfo info = rareHeroInfoPanel.GetComponent<RTHeroInfo>();
        info.initHeroInfoPanel();
        // After initHeroInfoPanel, getRareKnigts is called on the rolled selection.
        info.getRareKnigts();

        refreshDailyHireBtn();
        hireInProgress = false;
    }

    /// <summary>
    /// The mid-tier gem pull, which passes rarity 4 and so uses the 0.9/0.075/0.025 weight table in
    /// getRandomRareKnight.
    /// </summary>
    public IEnumerator IEGet345StarKnight()
    {
        hireInProgress = true;
        getKnightAnim.localScale = Vector3.one;
        PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(getKnightAnim);
        PersistentSingleton<SDGameManager>.Instance.audioManager.PlayButtonSound((int)AudioManager.btnSE.GET);

        yield return new WaitForSeconds(1.1f);

        PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(getKnightAnim);

        int reqNum = SDConstants.hire4_5StarKnightGem;

        if (PersistentSingleton<SDGameManager>.Instance.channelType == SDConstants.ChannelType.OBMELIO)
        {
            reqNum = 200;
        }

        // The gem charge happens after the wait. Taps during the animation are ignored while
        // hireInProgress is set.
        PersistentSingleton<SDDataManager>.Instance.ChangeGem(-reqNum);
        PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(rareHeroInfoPanel);

        getRandomRareKnight(4);

        RTHeroInfo info = rareHeroInfoPanel.GetComponent<RTHeroInfo>();
        info.initHeroInfoPanel();
        info.getRareKnigts();
        hireInProgress = false;
    }

    /// <summary>
    /// The five-star gem pull. It charges hire5StarKnightGem after the animation and always yields
    /// five stars.
    /// </summary>
    public IEnumerator IEGet5StarKnight()
    {
        hireInProgress = true;
        getKnightAnim.localScale = Vector3.one;
        PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(getKnightAnim);
        PersistentSingleton<SDGameManager>.Instance.audioManager.PlayButtonSound((int)AudioManager.btnSE.GET);

        yield return new WaitForSeconds(1.1f);

        PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(getKnightAnim);

        PersistentSingleton<SDDataManager>.Instance.ChangeGem(-SDConstants.hire5StarKnightGem);
        PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(rareHeroInfoPanel);

        getRandomRareKnight(5);

        RTHeroInfo info = rareHeroInfoPanel.GetComponent<RTHeroInfo>();
        info.initHeroInfoPanel();
        info.getRareKnigts();
        hireInProgress = false;
    }

    /// <summary>
    /// Resets the scale before fading in, as the other panels do, and redraws the daily button
    /// state.
    /// </summary>
    public void showRareKnightHirePanel()
    {
        getKnightPanel.localScale = Vector3.one;
        PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(getKnightPanel);
        refreshDailyHireBtn();
    }

    /// <summary>
    /// Greys the daily pull button and dims its price when today's date matches the stored daily
    /// stamp. It also lists the unlocked careers when that text field is assigned.
    /// </summary>
    public void refreshDailyHireBtn()
    {

        string refreshTime = PersistentSingleton<SDDataManager>.Instance.settingData.knightDailyRefreshTime;
        string currTime = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime().ToString("yyyyMMdd");
        if (refreshTime == currTime)
        {
            grayScale.enabled = true;
            dailyHirePrice.text = "<color=#C9C9C9>① 10000</color>";
        }
        else
        {
            grayScale.enabled = false;
            dailyHirePrice.text = "<color=#FFFFFF>①</color> 10000";
        }

        if(availableKnightText != null)
        {
            availableKnightText.text = SDGameManager.T(SDGameDesign.ID.CareerAvailable.ToString()) + "\n" + getUnlockedCareerText();
        }
        
    }
    /// <summary>
    /// Builds the list of unlocked careers, each one in blue. A line break follows each third
    /// career listed: checkNum starts at 3 and grows by 3 after each break. Example: with Soldier
    /// and Mage unlocked but not Priest, no break comes after the first group. Archer then makes
    /// the count 3, and the break comes after Archer. The text always ends with a line break and
    /// the rare hire hint.
    /// </summary>
    public string getUnlockedCareerText()
    {
        string text = string.Empty;

        int unlockNum = 0;
        int checkNum = 3;
        if (PersistentSingleton<SDDataManager>.Instance.getUnlockedSoldierLv() != 0)
        {
            unlockNum += 1;
            text += getTextColor("blue", SDGameManager.T(SDGameDesign.ID.Soldier.ToString())) + " ";

        }
        if (PersistentSingleton<SDDataManager>.Instance.getUnlockedMageLv() != 0)
        {
            unlockNum += 1;
            text += getTextColor("blue", SDGameManager.T(SDGameDesign.ID.Mage.ToString())) + " ";
        }
        if (PersistentSingleton<SDDataManager>.Instance.getUnlockedPriestLv() != 0)
        {
            unlockNum += 1;
            text += getTextColor("blue", SDGameManager.T(SDGameDesign.ID.Priest.ToString())) + " ";

        }

        // The break check runs after Priest and then after each career through Elf. Angel is last,
        // and its line break comes from the fixed one that follows.
        if (unlockNum != 0 && unlockNum % checkNum == 0)
        {
            text += "\n";
            checkNum += 3;
        }

        if (PersistentSingleton<SDDataManager>.Instance.getUnlockedArcherLv() != 0)
        {
            unlockNum += 1;
            text += getTextColor("blue", SDGameManager.T(SDGameDesign.ID.Archer.ToString())) + " ";
        }
        if (unlockNum != 0 && unlockNum % checkNum == 0)
        {
            text += "\n";
            checkNum += 3;
        }

        if (PersistentSingleton<SDDataManager>.Instance.getUnlockedPaladinLv() != 0)
        {
            unlockNum += 1;
            text += getTextColor("blue", SDGameManager.T(SDGameDesign.ID.Paladin.ToString())) + " ";
        }
        if (unlockNum != 0 && unlockNum % checkNum == 0)
        {
            text += "\n";
            checkNum += 3;
        }

        if (PersistentSingleton<SDDataManager>.Instance.getUnlockedThiefLv() != 0)
        {
            unlockNum += 1;
            text += getTextColor("blue", SDGameManager.T(SDGameDesign.ID.Theft.ToString())) + " ";
        }
        if (unlockNum != 0 && unlockNum % checkNum == 0)
        {
            text += "\n";
            checkNum += 3;
        }

        if (PersistentSingleton<SDDataManager>.Instance.getUnlockedTrampLv() != 0)
        {
            unlockNum += 1;
            text += getTextColor("blue", SDGameManager.T(SDGameDesign.ID.Vagrant.ToString())) + " ";
        }
        if (unlockNum != 0 && unlockNum % checkNum == 0)
        {
            text += "\n";
            checkNum += 3;
        }

        if (PersistentSingleton<SDDataManager>.Instance.getUnlockedElfLv() != 0)
        {
            unlockNum += 1;
            text += getTextColor("blue", SDGameManager.T(SDGameDesign.ID.Elf.ToString())) + " ";
        }
        if (unlockNum != 0 && unlockNum % checkNum == 0)
        {
            text += "\n";
            checkNum += 3;
        }

        if (PersistentSingleton<SDDataManager>.Instance.getUnlockedAngelLv() != 0)
        {
            unlockNum += 1;
            text += getTextColor("blue", SDGameManager.T(SDGameDesign.ID.Angel.ToString())) + " ";
        }

        text += "\n";
        text += SDGameManager.T(SDGameDesign.ID.rareHireHint.ToString());
        return text;
    }

    /// <summary>
    /// Wraps text in a rich-text color tag for "red", "green" or "blue". Any other color name
    /// returns an empty string, so the text is dropped.
    /// </summary>
    public string getTextColor(string color, string txt)
    {
        string htmlTxt = string.Empty;
        if (color == "red")
        {
            htmlTxt = string.Format("{0}{1}{2}", "<color=#FF0000FF>", txt, "</color>");
        }
        else if (color == "green")
        {
            htmlTxt = string.Format("{0}{1}{2}", "<color=#68C26CFF>", txt, "</color>");

        }
        else if (color == "blue")
        {
            htmlTxt = string.Format("{0}{1}{2}", "<color=#3485FFFF>", txt, "</color>");
        }

        return htmlTxt;
    }

    public void closeRareKnightHirePanel()
    {
        PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(getKnightPanel);
    }



    /// <summary>
    /// The ten-knight pull costs a fixed 1980 gems. It needs room for ten knights
    /// (checkIfCanHireTenKnight), not just one.
    /// </summary>
    public void getTenRare5StarKnightBtnTapped()
    {
        if (hireInProgress)
        {
            return;
        }
        if (PersistentSingleton<SDDataManager>.Instance.GetGem() >= 1980)
        {
            if (PersistentSingleton<SDDataManager>.Instance.checkIfCanHireTenKnight())
            {
                StartCoroutine(IEGetTen5StarKnight());
            }
            else
            {
                string requestText = SDGameManager.T("GuildFull");
                SLPopoutController.CreatePopoutMessage(requestText, 901, null);
            }
        }
        else
        {
            string requestText = SDGameManager.T("DiamondNotEnough");
            PersistentSingleton<SDGameManager>.Instance.goToStore(playerInfoController);
            SLPopoutController.CreatePopoutMessage(requestText, 901, null);
        }
    }

    /// <summary>
    /// Rolls ten knights and adds each one to the owned roster straight away, unlike the single
    /// pulls, which only fill a preview panel. Each knight's generated hash is recorded in
    /// hireTenIds for the results panel.
    /// </summary>
    public void getTenRandomRareKnight()
    {

        List<int> currentUnlockedCareers = PersistentSingleton<SDDataManager>.Instance.getUnlockedCareers();
        if (PersistentSingleton<SDGameManager>.Instance.DEBUG_UNLOCK_ALL_CAREER)
        {
            currentUnlockedCareers = new List<int>();
            for (int i = 0; i < 9; ++i)
            {
                currentUnlockedCareers.Add(i);
            }
        }

        int careerNum = currentUnlockedCareers.Count;

        // One of the ten positions, chosen uniformly, is forced to five stars, so every ten-pull
        // contains at least one.
        int tenRareHeroPos = UnityEngine.Random.Range(0, 10);

        hireTenIds = new List<int>(10);

        for (int i = 0; i < 10; ++i)
        {
            int rndCareerIndex = currentUnlockedCareers[UnityEngine.Random.Range(0, careerNum)];

            List<Dictionary<string, string>> rows = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("knight" + rndCareerIndex);

            int starNum = 3;

       
            starNum = PersistentSingleton<SDDataManager>.Instance.getRandomRarityByProb(0, 0, 0.9f, 0.075f, 0.025f);
            

            if (i == tenRareHeroPos)
            {
                starNum = 5;
            }

            int heroId = rndCareerIndex * 100000 + UnityEngine.Random.Range(20000 * (starNum - 1), 20000 * starNum);
            Number randomExp = getRandomExpByLevel(PersistentSingleton<SDDataManager>.Instance.getMaxCareerLv(rndCareerIndex));
     
            // The hash input is the current time text followed by the hero id. Knights with the
            // same id rolled in the same second share that input.
            string hashString = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime().ToString() + heroId.ToString();
            int rndHash = PersistentSingleton<SDDataManager>.Instance.getKnightUniqHashcode(hashString);


            // Base stats come from the hero table row for the rolled id. The hero is built and
            // given relic effects before its power is computed, so the stored power includes those
            // effects.
            SDDataManager.ROHeroData heroInfo = PersistentSingleton<SDDataManager>.Instance.GetHeroDataByID(heroId, 0);
            SDHero heroObj = new SDHero();
            heroObj.initHeroData(
            (SDConstants.CareerType)rndCareerIndex,
            PersistentSingleton<SDDataManager>.Instance.getLevelByExp(randomExp),
            heroInfo.starNum,
            heroInfo.hp,
            heroInfo.str,
            heroInfo.def,
            heroInfo.speed,
            heroInfo.cri,
            heroInfo.criDmg,
            heroInfo.dodge,
            heroInfo.dmgReduction,
            heroInfo.dmgReflection,
            heroInfo.goldRate,
            heroInfo.mgDamage,
            heroInfo.mgRate,
            heroInfo.mp,
            heroInfo.hpRegenPerTurn,
            heroInfo.heroid,
            heroInfo.name,
            0);

            heroObj.addRelicEffect();


            Number power = PersistentSingleton<SDDataManager>.Instance.getKnightPower(heroObj.HP, heroObj.STR, heroObj.MGDamage, heroObj.MP, PersistentSingleton<SDDataManager>.Instance.getLevelByExp(randomExp));



            // The owned entry keeps the rolled star count, which can differ from the table's
            // heroInfo.starNum used for the stats.
            PersistentSingleton<SDDataManager>.Instance.setHeroOwned(heroId, starNum, randomExp, rndHash,  heroInfo.name, power);

            hireTenIds.Add(rndHash);

            // Each knight updates the hire counters, the per-career count and the ownKnight
            // achievement. The rarity-3 counter is raised for three stars or more, which covers
            // every knight in this pull, since the table gives no weight below three stars.
            PersistentSingleton<SDDataManager>.Instance.addTargetHireNum();
            PersistentSingleton<SDDataManager>.Instance.addCareerHireNum(PersistentSingleton<SDDataManager>.Instance.getCareerHireType((SDConstants.CareerType)rndCareerIndex));
			if (starNum >= 3)
			{
                PersistentSingleton<SDDataManager>.Instance.addRarity3HireNum();
            }
            PersistentSingleton<SDDataManager>.Instance.addAchievementDataByType("ownKnight");
        }

    }

    /// <summary>
    /// Charges the 1980 gems after the animation, rolls and stores all ten knights, then hands
    /// their hashes to RTHireTenPanel. getTenRandomRareKnight must run before initTenKnights
    /// because it rebuilds hireTenIds.
    /// </summary>
    public IEnumerator IEGetTen5StarKnight()
    {
        hireInProgress = true;
        getKnightAnim.localScale = Vector3.one;
        PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(getKnightAnim);
        PersistentSingleton<SDGameManager>.Instance.audioManager.PlayButtonSound((int)AudioManager.btnSE.GET);

        yield return new WaitForSeconds(1.1f);

        PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(getKnightAnim);

        PersistentSingleton<SDDataManager>.Instance.ChangeGem(-1980);
        PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(hireTenPanel);



        getTenRandomRareKnight();

        RTHireTenPanel info = hireTenPanel.GetComponent<RTHireTenPanel>();
        info.initTenKnights(hireTenIds);
        hireInProgress = false;

    }
}
