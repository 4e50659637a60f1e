/*
 * Drives one day slot of a sign-in reward grid, with two independent schemes sharing the same
 * widgets. initSignUp7Item and getSignUpDays7Reawrd run a repeating 7-day cycle keyed on
 * allSignUpTimes and the date of the last claim; initSignUpItem and getReawrd run a one-time 7-day
 * run keyed on the days since firstDaySignUpTime and on signUpTimes. Each init sets the reward
 * type and amount from dayIndex, then marks whether the slot is today's and whether it is already
 * claimed. A claim checks those flags and RTTimeManager.flag, updates counters in
 * SDDataManager.settingData, grants gold, gems or a random 5-star hero, and re-runs the same init
 * so the slot redraws.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using DG.Tweening;
using LeanCloud;
using System.Globalization;

public class RTSignUpItem : MonoBehaviour {
    /// <summary>
    /// Zero-based slot position from 0 to 6; it selects the reward and is compared with the sign-in
    /// count or the day difference.
    /// </summary>
    public int dayIndex;
    SDConstants.SignUpType type;
    public bool isCurrGetRewardDay = false;

    public int rewardNum;
    public Text rewardNumText;
    public Image bgImg;
    public Image contentImg;
    public Image receivedImg;
    public bool isRewardReceived = false;

    public Text dayText;

    public Sprite[] bgSprites;
    public Sprite[] contentSprites;

    /// <summary>
    /// Looked up lazily in getKnight and read by the hero reveal coroutine.
    /// </summary>
    protected RTSignUpPanel signUpPanel;
    void Start () {
        
	}

    public void initSignUp7Item() {
        // An empty stored value is first replaced with a fixed yyyyMMdd string, so the equality
        // test below always compares formatted dates.
        if (PersistentSingleton<SDDataManager>.Instance.settingData.lastSignUpTime == string.Empty)
        {
            PersistentSingleton<SDDataManager>.Instance.settingData.lastSignUpTime = "19700101";
        }
        string firstSignUpTime = PersistentSingleton<SDDataManager>.Instance.settingData.lastSignUpTime;
        DateTime currTime = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime();
        int currSignUpTimes = PersistentSingleton<SDDataManager>.Instance.settingData.allSignUpTimes;
        // Every slot starts on the normal background, and only the current slot switches to the
        // second sprite below. A dayIndex outside 0 to 6 keeps the previous type and amount.
        bgImg.sprite = bgSprites[0];
        if (dayIndex == 0) {
            type = SDConstants.SignUpType.Gold;
            rewardNum = 10000;
            rewardNumText.text = "X" + rewardNum;
            contentImg.sprite = contentSprites[0];
        }
        else if (dayIndex == 1) {
            type = SDConstants.SignUpType.Gem;
            rewardNum = 10;
            rewardNumText.text = "X" + rewardNum;
            contentImg.sprite = contentSprites[1];
        }
        else if (dayIndex == 2) {
            type = SDConstants.SignUpType.Gold;
            rewardNum = 50000;
            rewardNumText.text = "X" + rewardNum;
            contentImg.sprite = contentSprites[0];
        }
        else if (dayIndex == 3) {
            type = SDConstants.SignUpType.Gem;
            rewardNum = 10;
            rewardNumText.text = "X" + rewardNum;
            contentImg.sprite = contentSprites[1];
        }
        else if (dayIndex == 4) {
            type = SDConstants.SignUpType.Gold;
            rewardNum = 50000;
            rewardNumText.text = "X" + rewardNum;
            contentImg.sprite = contentSprites[0];
        } else if (dayIndex == 5) {
            type = SDConstants.SignUpType.Gem;
            rewardNum = 10;
            rewardNumText.text = "X" + rewardNum;
            contentImg.sprite = contentSprites[1];
        }
        else if (dayIndex == 6) {
            type = SDConstants.SignUpType.Gem;
            rewardNum = 20;
            rewardNumText.text = "X" + rewardNum;
            contentImg.sprite = contentSprites[1];
        }
        dayText.text = string.Format(SDGameManager.T("SIGN_UP_DAY"), dayIndex + 1);

        isCurrGetRewardDay = false;
        // If the player already signed in today, the count is stepped back by one so that today's
        // slot stays the current one and shows as received. The count then wraps to the 7-day cycle.
        if (firstSignUpTime == currTime.ToString("yyyyMMdd"))
        {
            currSignUpTimes--;
        }
        // Example: allSignUpTimes 9 with a claim today gives 8 % 7 = 1, so slot 1 is current and
        // received, slot 0 is received and slots 2 to 6 are not. With no claim today, 9 % 7 = 2
        // makes slot 2 current and unclaimed. After the seventh claim the count wraps and every
        // slot shows as unclaimed again.
        currSignUpTimes %= 7;

        if (currSignUpTimes == dayIndex)
        {
            bgImg.sprite = bgSprites[1];
            isCurrGetRewardDay = true;

            if(currTime.ToString("yyyyMMdd") == firstSignUpTime)
            {
                isRewardReceived = true;
                receivedImg.gameObject.SetActive(true);
            }
            else
            {
                isRewardReceived = false;
                receivedImg.gameObject.SetActive(false);
            }
        } else if (currSignUpTimes < dayIndex)
        {
            isRewardReceived = false;
            receivedImg.gameObject.SetActive(false);
        }
        else
        {
            isRewardReceived = true;
            receivedImg.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Whole days since firstDaySignUpTime pick the current slot: a first day parsed as midnight
    /// and a current time three days later in the afternoon give ts.Days 3, so slot 3 is current.
    /// If the stored string does not parse as yyyyMMdd, TryParseExact sets time to
    /// DateTime.MinValue and no slot becomes current.
    /// </summary>
    public void initSignUpItem() {
        string firstSignUpTime = PersistentSingleton<SDDataManager>.Instance.settingData.firstDaySignUpTime;
        DateTime time = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime();
        DateTime.TryParseExact(firstSignUpTime, "yyyyMMdd", CultureInfo.CurrentCulture, DateTimeStyles.None, out time);
        DateTime currTime = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime();
        TimeSpan ts = currTime.Subtract(time);
        int dayDiff = ts.Days;
        bgImg.sprite = bgSprites[0];
        if (dayIndex == 0) {
            type = SDConstants.SignUpType.Gold;
            rewardNum = 10000;
            rewardNumText.text = "X" + rewardNum;
            contentImg.sprite = contentSprites[0];
        }
        else if (dayIndex == 1) {
            type = SDConstants.SignUpType.Gem;
            rewardNum = 20;
            rewardNumText.text = "X" + rewardNum;
            contentImg.sprite = contentSprites[1];
        }
        else if (dayIndex == 2) {
            type = SDConstants.SignUpType.Gold;
            rewardNum = 50000;
            rewardNumText.text = "X" + rewardNum;
            contentImg.sprite = contentSprites[0];
        }
        else if (dayIndex == 3) {
            type = SDConstants.SignUpType.Gem;
            rewardNum = 30;
            rewardNumText.text = "X" + rewardNum;
            contentImg.sprite = contentSprites[1];
        }
        else if (dayIndex == 4) {
            type = SDConstants.SignUpType.Gold;
            rewardNum = 100000;
            rewardNumText.text = "X" + rewardNum;
            contentImg.sprite = contentSprites[0];
        }
        else if (dayIndex == 5) {
            type = SDConstants.SignUpType.Gem;
            rewardNum = 50;
            rewardNumText.text = "X" + rewardNum;
            contentImg.sprite = contentSprites[1];
        }
        else if (dayIndex == 6) {
            type = SDConstants.SignUpType.Knight;
            rewardNum = 1;
            contentImg.sprite = contentSprites[2];
            rewardNumText.text = SDGameManager.T("SIGNUP_RANDOM_5_STAR_KNIGHT");
        }
        dayText.text = string.Format(SDGameManager.T("SIGN_UP_DAY"), dayIndex + 1);

        isCurrGetRewardDay = false;
        // The current slot is highlighted only while SignUpDone is 0, but isCurrGetRewardDay is
        // set either way.
        if (dayDiff == dayIndex)
        {
            if (PersistentSingleton<SDDataManager>.Instance.settingData.SignUpDone == 0)
            {
                bgImg.sprite = bgSprites[1];
            }
            isCurrGetRewardDay = true;
        }

        // The claimed state depends only on the count, not on dates: signUpTimes 3 marks slots 0
        // to 2 as received.
        int currSignUpTimes = PersistentSingleton<SDDataManager>.Instance.settingData.signUpTimes;
        if (currSignUpTimes > dayIndex) {
            isRewardReceived = true;
            receivedImg.gameObject.SetActive(true);
        } else {
            isRewardReceived = false;
            receivedImg.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Refuses first when the day is already done or this slot is claimed, then when
    /// RTTimeManager.flag is false, in which case popMsg shows its message and no counter changes.
    /// </summary>
    public void getReawrd() {
        if (PersistentSingleton<SDDataManager>.Instance.settingData.SignUpDone == 1 || isRewardReceived)
        {
            string fullText = SDGameManager.T("DAILY_SIGNUP_DONE");
            SLPopoutController.CreatePopoutMessage(fullText, 901, null);
            return;
        }

        if (!PersistentSingleton<RTTimeManager>.Instance.flag)
        {
            PersistentSingleton<RTTimeManager>.Instance.popMsg();
            return;
        }

        // The count is raised before the reward is granted; the hero reward (getKnight) raises it
        // only once the hero can be hired.
        if (type != SDConstants.SignUpType.Knight) {
            PersistentSingleton<SDDataManager>.Instance.settingData.signUpTimes += 1;
        }

        getSignUpReward();
    }

    /// <summary>
    /// Stamps today as the last claim date and raises allSignUpTimes before granting, so the
    /// re-init in getSignUp7Reward finds today's date, steps the count back and shows this slot as
    /// received. Unlike getReawrd, it does not look at SignUpDone.
    /// </summary>
    public void getSignUpDays7Reawrd()
    {
        if (isRewardReceived)
        {
            string fullText = SDGameManager.T("DAILY_SIGNUP_DONE");
            SLPopoutController.CreatePopoutMessage(fullText, 901, null);
            return;
        }
        if (!PersistentSingleton<RTTimeManager>.Instance.flag)
        {
            PersistentSingleton<RTTimeManager>.Instance.popMsg();
            return;
        }
        PersistentSingleton<SDDataManager>.Instance.settingData.lastSignUpTime = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime().ToString("yyyyMMdd");
        
        PersistentSingleton<SDDataManager>.Instance.settingData.allSignUpTimes += 1;
        getSignUp7Reward();
    }
    /// <summary>
    /// Grants by type and then re-runs initSignUpItem, so the received mark reflects the raised
    /// count.
    /// </summary>
    public void getSignUpReward() {
        if (type == SDConstants.SignUpType.Gold) {
            getCoin(rewardNum);
        }
        else if (type == SDConstants.SignUpType.Gem) {
            getGem(rewardNum);
        }
        else if (type == SDConstants.SignUpType.Knight) {
            getKnight();
        }
        initSignUpItem();
    }

    /// <summary>
    /// Same dispatch for the repeating cycle, with the redraw done by initSignUp7Item.
    /// </summary>
    public void getSignUp7Reward()
    {
        if (type == SDConstants.SignUpType.Gold)
        {
            getCoin(rewardNum);
        }
        else if (type == SDConstants.SignUpType.Gem)
        {
            getGem(rewardNum);
        }
        else if (type == SDConstants.SignUpType.Knight)
        {
            getKnight();
        }
        initSignUp7Item();
    }

    /// <summary>
    /// The popup is created before AddCoin runs, and its confirm callback clears the game's pause
    /// flag.
    /// </summary>
    public void getCoin(int num) {
        string str = "<color=#FFFFFF>\u2460</color>" + num;

        SLPopoutController.CreateCoinRewardsPopoutAlert(SDGameManager.T("YouGetRewards"), str, 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimMessage, (controller, action) => {
            PersistentSingleton<SDGameManager>.Instance.isGamePaused = false;
        }, "Windows/PopoutCoinRewardConfirmCon");
        PersistentSingleton<SDDataManager>.Instance.AddCoin(num);

    }

    /// <summary>
    /// Shows the popup with no callback and then applies the amount through ChangeGem.
    /// </summary>
    public void getGem(int num) {
        string str = "<color=#FFFFFF>\u2461</color>" + num;
        SLPopoutController.CreateGemRewardsPopoutAlert(SDGameManager.T("YouGetRewards"), str, 901, true,
            SLPopoutController.PopoutWindowAlertType.ConfrimMessage, null, "Windows/PopoutGemRewardConfirmCon");
        PersistentSingleton<SDDataManager>.Instance.ChangeGem(num);
    }

    /// <summary>
    /// signUpPanel is found once among the parents and cached, because IEGet5StarKnight reads it.
    /// When no hero can be hired, only a message appears and signUpTimes stays the same, so the
    /// slot can be claimed again later.
    /// </summary>
    public void getKnight() {
        if (signUpPanel == null) {
            signUpPanel = GetComponentInParent<RTSignUpPanel>();
        }
        if (PersistentSingleton<SDDataManager>.Instance.checkIfCanHireKnight()) {
            // The count, the redraw and SignUpDone are all set before the coroutine starts, so the
            // slot already shows as received while the reveal plays.
            PersistentSingleton<SDDataManager>.Instance.settingData.signUpTimes += 1;
            initSignUpItem();

            PersistentSingleton<SDDataManager>.Instance.settingData.SignUpDone=1;
            StartCoroutine(IEGet5StarKnight());
        }
        else {
            string fullText = SDGameManager.T("GuildFull");
            SLPopoutController.CreatePopoutMessage(fullText, 901,null);
        }
    }

    /// <summary>
    /// Plays the reveal animation and sound for 1.1 seconds, fades it out, waits 0.3 seconds, then
    /// opens the hero panel. The hero is rolled into the panel's fields before initHeroInfoPanel
    /// and getRareKnigts run on it.
    /// </summary>
    public IEnumerator IEGet5StarKnight() {
        signUpPanel.getKnightAnim.localScale = Vector3.one;
        PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(signUpPanel.getKnightAnim);

        PersistentSingleton<SDGameManager>.Instance.audioManager.PlayButtonSound(7);
        yield return new WaitForSeconds(1.1f);

        PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(signUpPanel.getKnightAnim);
        yield return new WaitForSeconds(0.3f);
        PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(signUpPanel.rareHeroInfoPanel);
        getRandomRareKnight(5);

        RTHeroInfo info = signUpPanel.rareHeroInfoPanel.GetComponent<RTHeroInfo>();
        info.initHeroInfoPanel();
        info.getRareKnigts();
    }

    public void getRandomRareKnight(int rarity) {
        // Needs at least one career: with an empty list, Random.Range(0, 0) returns 0 and the
        // index is out of range. The debug flag replaces the list with careers 0 to 8.
        List<int> unlockedCareerList = PersistentSingleton<SDDataManager>.Instance.getUnlockedCareers();
        if (PersistentSingleton<SDGameManager>.Instance.DEBUG_UNLOCK_ALL_CAREER) {
            unlockedCareerList = new List<int>();
            for (int i = 0; i < 9; i++) {
                unlockedCareerList.Add(i);
            }
        }
        int unlockedCareerListCount = unlockedCareerList.Count;
        int careerIndex = unlockedCareerList[UnityEngine.Random.Range(0, unlockedCareerListCount)];
        List<Dictionary<string, string>> knightSuitDataList = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("knight" + careerIndex);

        // Level starts at 3. For rarity 3 and for any value other than 5, two independent rolls
        // run in order, and a hit on the second sets 5 even if the first set 4. Rarity 5 always
        // gives level 5.
        int level = 3;
        if (rarity == 3) {
            if (UnityEngine.Random.Range(0, 100) < 18) {
                level = 4;
            }
            if (UnityEngine.Random.Range(0, 100) < 3) {
                level = 5;
            }
        }
        else if (rarity == 5) {
            level = 5;
        }
        else {
            if (UnityEngine.Random.Range(0, 100) < 20) {
                level = 4;
            }
            if (UnityEngine.Random.Range(0, 100) < 5) {
                level = 5;
            }
        }
        // Random.Range on ints excludes the top, so each level owns a 20000-wide id band inside
        // the career's 100000 block: career 2 at level 5 gives 200000 plus 80000 to 99999, that is
        // 280000 to 299999.
        int tempHeroId = careerIndex * 100000 + UnityEngine.Random.Range(level * 20000 - 20000, level * 20000);
        Number tempHeroEXP = getRandomExpByLevel(level);

        RTHeroInfo rareRTHeroInfo = signUpPanel.rareHeroInfoPanel.GetComponent<RTHeroInfo>();
        rareRTHeroInfo.currentSelectHeroId = tempHeroId;
        rareRTHeroInfo.currentSelectHeroExp = tempHeroEXP;
        rareRTHeroInfo.currentSelectHeroLv = level;

        rareRTHeroInfo.initHeroInfoPanel();
    }

    /// <summary>
    /// Each level has its own experience band, lower bound included and upper bound excluded: level
    /// 4 draws from 675 to 1749 and level 5 from 1750 to 2474. Any other level leaves the value at
    /// 0. The int becomes a Number through its decimal string.
    /// </summary>
    public Number getRandomExpByLevel(int lv) {
        Number exp = Number.Zero;
        int randomValue = 0;
        int mainLv = PersistentSingleton<SDDataManager>.Instance.getMainCastleLevel();
        int maxValue = 10000;
        if (lv == 1) {
            randomValue = UnityEngine.Random.Range(0, Mathf.Min(100, maxValue));
        }
        else if (lv == 2) {
            randomValue = UnityEngine.Random.Range(100, Mathf.Min(325, maxValue));
        }
        else if (lv == 3) {
            randomValue = UnityEngine.Random.Range(325, Mathf.Min(675, maxValue));
        }
        else if (lv == 4) {
            randomValue = UnityEngine.Random.Range(675, Mathf.Min(1750, maxValue));
        }
        else if (lv == 5) {
            randomValue = UnityEngine.Random.Range(1750, Mathf.Min(2475, maxValue));
        }
        exp = new Number(string.Empty + randomValue);
        return exp;
    }
}
