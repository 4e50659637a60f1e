/*
 * Runs the knight hiring panel, whose list of hireable employers is regenerated once per half-hour
 * slot. The slot of the last roll is saved in settingData.employersRefreshTime as yyyyMMddHH
 * followed by 0000 or 3000. Update calls getTimeDiff every frame to show a countdown, and
 * getTimeDiff rerolls the list as soon as the current slot differs from the saved one.
 * refreshEmployers seeds Unity's Random from the clock and picks each employer's career, level, id
 * and experience. It stores them through setEmployer, and updateEmployersState then redraws every
 * hire item.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;

public class RTHireHalfHour : MonoBehaviour {
    public RTSingleHireItem[] hireItems;
    public Transform HireKnightPanel;
    public Text employersEmptyText;
    public Text cdTimeText;
    public Text mainCastleText;
    public Transform employerDetailPanel;
    public RTHeroInfo heroInfo;

    public int employeesCount;
    /// <summary>
    /// Minute of the next refresh: 30 when the saved slot is the top of the hour, otherwise 0,
    /// which means the top of the next hour.
    /// </summary>
    public int nextRefreshTime;

    public Transform knightInfoPanel;
    public Transform heroesSelectPanel;
    public Transform heroDetailPanel;

    /// <summary>
    /// Base weights per knight level. getNewProb divides them by the sum of the weights up to the
    /// career's max level, so only their ratios matter.
    /// </summary>
    public float hireKnightLv1Prob;
    public float hireKnightLv2Prob;
    public float hireKnightLv3Prob;
    public float hireKnightLv4Prob;
    public float hireKnightLv5Prob;

    /// <summary>
    /// Rebuilt on every level roll in getKnightRandomLevel as a pool of about 100 entries, one per
    /// percent of probability.
    /// </summary>
    public List<int> knightLevelArr;

    public RTKnightManagePanel knightManagePanel;

    public RTLeague leaguePanel;

    public Transform selectEffect;

    public RTBasicRedDotController redDotController;

    public Text clickKnightHintText;

    public SLPlayerInfoController playerInfoController;

    private void Start() {

    }
    /// <summary>
    /// Marks hiring as active until closeBtnTapped clears the flag. showEmployers must run first,
    /// because it may save a new slot that getNextRefreshTime then reads.
    /// </summary>
    public void initHirePanel() {
        redDotController.hideRedDot();
        PersistentSingleton<SDGameManager>.Instance.isHireKnignt = true;
        employerDetailPanel.gameObject.SetActive(false);
        clickKnightHintText.text = SDGameManager.T("clickKnightHintText");

        showHireProb();
        showEmployers();
        nextRefreshTime = getNextRefreshTime();
        updateEmployersState();
        initMainCastleText();
    }

    public void initMainCastleText() {
        int mainCastleLv = PersistentSingleton<SDDataManager>.Instance.getMainCastleLevel();
        string text = string.Format(SDGameManager.T("KnightsLvHintText"), mainCastleLv);
        mainCastleText.text = text;
    }

    /// <summary>
    /// Rerolls the list if the saved slot is not one of the current hour's two slots. Example:
    /// saved slot 10:00 and the time now is 10:45 gives 45 - 0 &gt;= 30, so the 10:30 slot is saved
    /// and the list is rerolled.
    /// </summary>
    public void showEmployers() {
        string refreshTimeStr = PersistentSingleton<SDDataManager>.Instance.settingData.employersRefreshTime;
        string hourStr = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime().ToString("yyyyMMddHH");
        string minuteStr1 = hourStr + "0000";
        string minuteStr2 = hourStr + "3000";

        if (refreshTimeStr != minuteStr1 && refreshTimeStr != minuteStr2) {
            saveCurrentRefreshTime();
            refreshEmployers();
        } else {
            // The two characters before the last two are the slot minute, either 00 or 30.
            int refreshMinute = PersistentSingleton<SDDataManager>.Instance.getInteger(refreshTimeStr.Substring(refreshTimeStr.Length - 4, 2));
            if (PersistentSingleton<SDDataManager>.Instance.getInteger(PersistentSingleton<SDDataManager>.Instance.getMyCurrTime().Minute.ToString()) - refreshMinute >= 30) {
                saveCurrentRefreshTime();
                refreshEmployers();
            }
        }

    }

    public void saveCurrentRefreshTime() {
        PersistentSingleton<SDDataManager>.Instance.settingData.employersRefreshTime = getCurrentRefreshSlot();

    }

    /// <summary>The half hour now, in the form employersRefreshTime is saved in: yyyyMMddHH + 0000 or 3000.</summary>
    private string getCurrentRefreshSlot() {
        string str = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime().ToString("yyyyMMddHH");
        int nowMinute = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime().Minute;
        if (PersistentSingleton<SDDataManager>.Instance.getInteger(nowMinute.ToString()) >= 30) str += "3000";
        else str += "0000";
        return str;
    }
    /// <summary>
    /// The saved slot must already be in the yyyyMMddHH + 0000/3000 form, since its minute digits
    /// are cut from a fixed offset at the end.
    /// </summary>
    public int getNextRefreshTime() {
        int nextTime = 0;
        string refreshTimeStr = PersistentSingleton<SDDataManager>.Instance.settingData.employersRefreshTime;
        int refreshTime = PersistentSingleton<SDDataManager>.Instance.getInteger(refreshTimeStr.Substring(refreshTimeStr.Length - 4, 2));
        if (refreshTime == 0) nextTime = 30;
        else nextTime = 0;
        return nextTime;
    }

    /// <summary>
    /// Builds an mm:ss countdown to nextRefreshTime. Example: at 10:17:20 with a next refresh at
    /// 30, the minutes are 30 - 17 - 1 = 12 and the seconds are 60 - 20 = 40, giving "12:40". At
    /// 10:17:00 it shows "13:00". Because it also performs the slot check, the reroll happens on
    /// the first frame of a new slot while the panel is updating.
    /// </summary>
    public string getTimeDiff() {
        string str = string.Empty;

        int nowMinute = PersistentSingleton<SDDataManager>.Instance.getInteger(PersistentSingleton<SDDataManager>.Instance.getMyCurrTime().Minute.ToString());
        int nowSecond = PersistentSingleton<SDDataManager>.Instance.getInteger(PersistentSingleton<SDDataManager>.Instance.getMyCurrTime().Second.ToString());
        int nextMinuteTime = nextRefreshTime == 0 ? 60 : nextRefreshTime;

        //time print Logic
        if (nowSecond == 0) {
            if (nextMinuteTime - nowMinute < 10) str = "0" + (nextMinuteTime - nowMinute) + ":00";
            else str = (nextMinuteTime - nowMinute) + ":00";
        } else {
            if (nextMinuteTime - nowMinute - 1 < 10) str = str + "0" + (nextMinuteTime - nowMinute - 1);
            else str = str + string.Empty + (nextMinuteTime - nowMinute - 1);
            if (60 - nowSecond < 10) str = str + ":0" + (60 - nowSecond);
            else str = str + ":" + (60 - nowSecond);
        }
        //refresh logic
        if (getCurrentRefreshSlot() != PersistentSingleton<SDDataManager>.Instance.settingData.employersRefreshTime) {
            saveCurrentRefreshTime();
            refreshEmployers();
            if (heroInfo.gameObject.activeSelf) {
                heroInfo.closeBtnTapped();
            }
        }
        return str;

    }

    public void updateEmployersState() {
        // Moves the selection marker far off-screen, which clears any highlighted employer.
        // hireItems needs at least maxHireNumPerTime entries.
        selectEffect.localPosition = new Vector3(-9999, 0, 0);
        for (var i = 0; i < SDConstants.maxHireNumPerTime; i++) {
            hireItems[i].employerIndex = i;
            hireItems[i].updateEmployer();
        }
    }

    public void refreshEmployers() {
        // The seed is based on the time down to the second. Two refreshes in the same second, with
        // the same unlocked careers, therefore yield the same roster.
        var seed = PersistentSingleton<SDDataManager>.Instance.getInteger(PersistentSingleton<SDDataManager>.Instance.getMyCurrTime().ToString("MMddHHmmss"));

        var unlockedList = PersistentSingleton<SDDataManager>.Instance.getUnlockedCareers();
        if (PersistentSingleton<SDGameManager>.Instance.DEBUG_UNLOCK_ALL_CAREER) {
            unlockedList = new List<int> {
                0,1,2,3,4,5,6,7,8
            };
        }
        var unlockedCount = unlockedList.Count;

        for (int i = 0; i < SDConstants.maxHireNumPerTime; i++) {
            // Each slot is reseeded with seed*10+i, so every employer's career, level, id and
            // experience are drawn from their own sequence.
            Random.InitState(seed * 10 + i);
            // unlockedList must hold at least one career.
            var career = unlockedList[Random.Range(0, unlockedCount)];
            var level = getKnightRandomLevel(PersistentSingleton<SDDataManager>.Instance.getMaxCareerLv(career));
            // The id encodes career and level band. Example: career 3 at level 2 gives 300000 plus
            // a value in [20000, 40000), which lands in 320000–339999.
            var employerId = 100000 * career + Random.Range((level - 1) * 20000, level * 20000);

            var levelExp = getRandomExpByLevel(level);
            PersistentSingleton<SDDataManager>.Instance.setEmployer(i, employerId, level, levelExp, false);
        }

        // nextRefreshTime is recomputed from the freshly saved slot before the items redraw.
        nextRefreshTime = getNextRefreshTime();
        updateEmployersState();
    }

    /// <summary>
    /// The experience cap grows with the main castle level. Example: castle level 10 gives
    /// 11*10*5/2 = 275, so a level 1 knight rolls 0–274. Levels outside 1–5 return zero.
    /// </summary>
    public Number getRandomExpByLevel(int lv) {
        Number levelExp = Number.Zero;
        var lvl = PersistentSingleton<SDDataManager>.Instance.getMainCastleLevel();
        var maxExp = (lvl + 1) * lvl * 5 / 2;
        if (lv == 1) {
            levelExp = new Number("" + Random.Range(0, Mathf.Min(300, maxExp)));
        } else if (lv == 2) {
            levelExp = new Number("" + Random.Range(50, Mathf.Min(500, maxExp)));
        } else if (lv == 3) {
            levelExp = new Number("" + Random.Range(300, Mathf.Min(1000, maxExp)));
        } else if (lv == 4) {
            levelExp = new Number("" + Random.Range(500, Mathf.Min(1500, maxExp)));
        } else if (lv == 5) {
            levelExp = new Number("" + Random.Range(1000, Mathf.Min(2400, maxExp)));
        }
        return levelExp;;
    }
    /// <summary>
    /// Only employer slots below index are compared, so a slot is checked against the ones filled
    /// before it.
    /// </summary>
    public bool checkHeroIdInEmployersTeam(int index, int id) {
        bool isInTeam = false;
        for (int i = 0; i < index; i++) {
            if (PersistentSingleton<SDDataManager>.Instance.getEmployer(i).employerId == id) {
                isInTeam = true;
                break;
            }
        }
        return isInTeam;
    }

    /// <summary>
    /// The debug path ignores maxLevel and picks 1–5 uniformly. Otherwise each level adds
    /// ceil(prob*100) entries to the pool. Example: with weights 0.6 and 0.3 and maxLevel 2, that
    /// is 67 ones and 34 twos, and one entry is drawn uniformly. maxLevel must be 1–5 and some
    /// weight must be positive, or the pool is empty.
    /// </summary>
    public int getKnightRandomLevel(int maxLevel) {
        if (PersistentSingleton<SDGameManager>.Instance.DEBUG_UNLOCK_ALL_CAREER) {
            return Random.Range(0, 5) + 1;
        }
        int knightLvl = 0;
        float lv1Pro = getNewProb(1, maxLevel);
        float lv2Pro = getNewProb(2, maxLevel);
        float lv3Pro = getNewProb(3, maxLevel);
        float lv4Pro = getNewProb(4, maxLevel);
        float lv5Pro = getNewProb(5, maxLevel);
        knightLevelArr = new List<int>(100);
        for (int i = 0; i < lv1Pro * 100; i++) {
            knightLevelArr.Add(1);
        }
        for (int i = 0; i < lv2Pro * 100; i++) {
            knightLevelArr.Add(2);
        }
        for (int i = 0; i < lv3Pro * 100; i++) {
            knightLevelArr.Add(3);
        }
        for (int i = 0; i < lv4Pro * 100; i++) {
            knightLevelArr.Add(4);
        }
        for (int i = 0; i < lv5Pro * 100; i++) {
            knightLevelArr.Add(5);
        }
        knightLvl = knightLevelArr[Random.Range(0, knightLevelArr.Count)];
        return knightLvl;
    }

    /// <summary>
    /// Indexes outside 1–5 fall back to the level 1 weight.
    /// </summary>
    public float getOldProb(int index) {
        if (index == 1) {
            return hireKnightLv1Prob;
        } else if (index == 2) {
            return hireKnightLv2Prob;
        } else if (index == 3) {
            return hireKnightLv3Prob;
        } else if (index == 4) {
            return hireKnightLv4Prob;
        } else if (index == 5) {
            return hireKnightLv5Prob;
        }
        return hireKnightLv1Prob;
    }

    /// <summary>
    /// Levels above maxLevel get 0. maxLevel 1 makes level 1 certain. For maxLevel 2–5 the weight
    /// is renormalized over levels 1..maxLevel. Any other maxLevel returns 0 for every level.
    /// </summary>
    public float getNewProb(int index, int maxLevel) {
        float prob = 0;
        var oldProb = getOldProb(index);
        if (index > maxLevel) {
            prob = 0f;
        } else if (maxLevel == 1) {
            prob = 1f;
        } else if (maxLevel == 2) {
            prob = oldProb / (hireKnightLv1Prob + hireKnightLv2Prob);
        } else if (maxLevel == 3) {
            prob = oldProb / (hireKnightLv1Prob + hireKnightLv2Prob + hireKnightLv3Prob);
        } else if (maxLevel == 4) {
            prob = oldProb / (hireKnightLv1Prob + hireKnightLv2Prob + hireKnightLv3Prob + hireKnightLv4Prob);
        } else if (maxLevel == 5) {
            prob = oldProb / (hireKnightLv1Prob + hireKnightLv2Prob + hireKnightLv3Prob + hireKnightLv4Prob + hireKnightLv5Prob);
        }

        return prob;
    }

    public void showHireProb() {
    }

    /// <summary>
    /// The fade-in plays only when the panel is hidden, but the hero info is reinitialised every
    /// time.
    /// </summary>
    public void showHeroDetail() {
        if (!employerDetailPanel.gameObject.activeSelf) {
            PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(employerDetailPanel);
        }
        var heroInfo = employerDetailPanel.GetComponent<RTHeroInfo>();
        heroInfo.initHeroInfoPanel();
    }

    /// <summary>
    /// Undoes the flag set in initHirePanel. The knight management panel is rebuilt only when
    /// hiring was opened from it. The league panel is optional and refreshed only when assigned.
    /// </summary>
    public void closeBtnTapped() {
        PersistentSingleton<SDGameManager>.Instance.isHireKnignt = false;
        if (PersistentSingleton<SDGameManager>.Instance.isFromKnightManagerPanel) {
            knightManagePanel.knightsInit(true);
            PersistentSingleton<SDGameManager>.Instance.isFromKnightManagerPanel = false;
        }
        if (leaguePanel)
            leaguePanel.showEmployers();

        PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(transform);
    }

    // Update is called once per frame
    void Update() {
        cdTimeText.text = getTimeDiff();
    }

    public void refreshKnights() {
        saveCurrentRefreshTime();
        refreshEmployers();
    }

    /// <summary>
    /// Costs 10 gems. The current slot is saved again, so the countdown keeps running toward the
    /// same next refresh.
    /// </summary>
    public void refreshByGemBtnTapped() {
        if (PersistentSingleton<SDDataManager>.Instance.GetGem() >= 10) {
            PersistentSingleton<SDDataManager>.Instance.ChangeGem(-10);
            saveCurrentRefreshTime();
            refreshEmployers();
        } else {
            string showText = SDGameManager.T("DiamondNotEnough");
            SLPopoutController.CreatePopoutMessage(showText, 901, null);
            PersistentSingleton<SDGameManager>.Instance.goToStore(playerInfoController);
        }
    }

    public void knightInfoBtnTapped() {
        PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(knightInfoPanel);
        var roomInfoScript = knightInfoPanel.GetComponent<RTKnightHireInfo>();
        roomInfoScript.InitKnightHireInfoPanel();
    }

    /// <summary>
    /// The scale is reset before the fade-in, and index must be set before heroesInit so the
    /// selection panel builds for the right slot.
    /// </summary>
    public void showHeroesSelectPanel(int index) {
        heroesSelectPanel.localScale = Vector3.one;
        PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(heroesSelectPanel);

        var heroesSelectScript = heroesSelectPanel.GetComponent<SDHeroesSelect>();
        heroesSelectScript.index = index;

        heroesSelectScript.heroesInit();
        heroesSelectScript.resetScollViewPosition();
    }

}
