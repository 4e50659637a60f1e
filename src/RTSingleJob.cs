/*
 * Runs one gold-producing job slot: it configures the slot from its job type and the player's
 * saved level, credits gold for whole time intervals passed since a saved start time, and counts
 * down to the next payout. initJob calls initJobData first, and then either shows the locked
 * preview or settles elapsed intervals into the saved gold and start time. Update ticks the
 * countdown and calls initJob again when it runs out, so the saved timestamp, not frame time,
 * decides how much is earned. The upgrade and collect handlers change saved state through
 * SDDataManager and then re-run initJob to redraw. Collect also plays a coin flight toward the
 * parent panel.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class RTSingleJob : MonoBehaviour {

    /// <summary>
    /// Picks the per-type constants in initJobData and, cast to int, is the key for every saved
    /// level, start time and stored-gold read and write.
    /// </summary>
    public SDConstants.JobsType jobsType;

    /// <summary>
    /// 当前解锁等级.
    /// </summary>
    public int jobUnlockLv;

    /// <summary>
    /// The bg image.
    /// </summary>
    public Image bgImg;
    /// <summary>
    /// Indexed 0 to 5 by job type in initJobData, so it needs at least six sprites.
    /// </summary>
    public Sprite[] bgSps;

    /// <summary>
    /// The lock image.
    /// </summary>
    public Image lockImg;

    /// <summary>
    /// The lock lock bg image.
    /// </summary>
    public Image lockBgImg;

    /// <summary>
    /// The upgrade sign.
    /// </summary>
    public Transform upgradeSign;

    /// <summary>
    /// 玩家当前每次增加的数量
    /// </summary>
    public Number goldNumAddPerTime = Number.Zero;

    /// <summary>
    /// 持续时间
    /// </summary>
    public int goldNumAddDuration = 10;

    /// <summary>
    /// 当前提成矿点的金币
    /// </summary>
    public Number goldCurrNum = Number.Zero;

    /// <summary>
    /// 矿点最大存贮量.
    /// </summary>
    public Number goldMaxNum = Number.Zero;

    /// <summary>
    /// 每次开启矿点奖励的时间
    /// </summary>
    public string goldNumAddStartTime = "20180621102030";

    /// <summary>
    /// The upgrade price.
    /// </summary>
    public int upgradePrice = 1000;

    /// <summary>
    /// The unlock price.
    /// </summary>
    public int unlockPrice = 50;

    /// <summary>
    /// 各种每级增加的属性.
    /// </summary>
    public Number goldNumAddPerLevel = Number.Zero;

    /// <summary>
    /// The gold max num per level.
    /// </summary>
    public Number goldMaxNumPerLevel = Number.Zero;

    /// <summary>
    /// The max level.
    /// </summary>
    int maxLevel = 50;

    /// <summary>
    /// The goldAddPerTimeNumText.
    /// </summary>
    public Text goldAddPerTimeNumText;

    /// <summary>
    /// 每次奖励剩余时间
    /// </summary>
    public Text goldAddRemainTimeText;

    /// <summary>
    /// The capacity text.
    /// </summary>
    public Text capacityText;

    /// <summary>
    /// The price text.
    /// </summary>
    public Text upgradePriceText;

    /// <summary>
    /// 等级文本
    /// </summary>
    public Text levelText;

    /// <summary>
    /// Filled with a translated title chosen by job type.
    /// </summary>
    public Text titletext;

    /// <summary>
    /// The unlock text.
    /// </summary>
    public Transform unlockText;

    /// <summary>
    /// The progress bar fore.
    /// </summary>
    public Image progressBarForeImg;

    /// <summary>
    /// The t.
    /// </summary>
    float t;

    /// <summary>
    /// The remain t.
    /// </summary>
    float remainT;

    /// <summary>
    /// The coin images.
    /// </summary>
    public Transform[] coinImgs;

    /// <summary>
    /// Start point of every coin in the collect animation.
    /// </summary>
    public Transform freeCoin;

    /// <summary>
    /// Found lazily in initJob; its goldTarget is where coins fly, so initJob must run before any
    /// coin animation.
    /// </summary>
    protected RTJobsPanel jobsPanel;

    public Transform upgradeImage;
    /// <summary>
    /// Red dot is hidden while the slot is locked and re-checked once it is unlocked.
    /// </summary>
    public RTBasicRedDotController redDotController;

    // Use this for initialization
    void Start() {
    }

    /// <summary>
    /// Inits the job.
    /// </summary>
    public void initJob() {

        // The lookup is done once and cached, since initJob re-runs after every payout, upgrade
        // and collect.
        if (jobsPanel == null) {
            jobsPanel = GetComponentInParent<RTJobsPanel>();
        }

        // Must come first: it reloads level, rate, capacity and price, and every display below
        // reads them.
        initJobData();

        // 如果当前等级为0，矿点还不会自动生成金币，也不会启动计时器

        if (jobUnlockLv == 0) {// 此矿点还没有解锁，显示提升消耗购买矿点
            // At level 0 the getters return a single level's amounts, so the locked slot previews
            // what level 1 will yield.
            goldAddPerTimeNumText.text = "<color=#FFFFFF>①</color>" + goldNumAddPerTime;
            capacityText.text = SDGameManager.T("Capacity") + ":0/" + goldMaxNum;
            upgradePriceText.text = "" + new Number(upgradePrice);
            levelText.text = SDGameManager.T("NOT_BUILD_YET");

            // Splits seconds into h:m:s, each padded to two digits; for example, 3725 gives 1, 2
            // and 5, shown as "01:02:05".
            int hour = goldNumAddDuration / (60 * 60);
            int minutes = goldNumAddDuration % (60 * 60) / 60;
            int second = goldNumAddDuration % 60;

            string remainTime = (hour < 10 ? "0" : "") + hour + ":" + (minutes < 10 ? "0" : "") + minutes + ":" + (second < 10 ? "0" : "") + second;
            goldAddRemainTimeText.text = remainTime;

            // Locked look: unlock hint, lock icon and lock backdrop are on, and the upgrade sign
            // is off.
            unlockText.gameObject.SetActive(true);
            upgradeSign.gameObject.SetActive(false);
            lockImg.gameObject.SetActive(true);
            lockBgImg.gameObject.SetActive(true);
            redDotController.hideRedDot();
        } else {
            upgradeSign.gameObject.SetActive(true);
            lockImg.gameObject.SetActive(false);
            lockBgImg.gameObject.SetActive(false);
            unlockText.gameObject.SetActive(false);

            // 启动矿点任务
            string startTimeStr = PersistentSingleton<SDDataManager>.Instance.getJobsStartTime((int)jobsType);//YYYYMMDDHHmmSS
            DateTime startDateTime = DateTime.ParseExact(startTimeStr, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);
            DateTime currDateTime = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime();
            TimeSpan ts = currDateTime.Subtract(startDateTime);
            // Seconds into the current interval. With a duration of 40 and 130 elapsed seconds,
            // this is 10, and addedTimes below is 3.
            int tsDuration = (int)ts.TotalSeconds % goldNumAddDuration;

            int addedTimes = (int)ts.TotalSeconds / goldNumAddDuration;
            // A clock earlier than the saved start gives a negative count, which is clamped so no
            // gold is taken away.
            if (addedTimes < 0) {
                addedTimes = 0;
            }

            // The start moves forward only by whole intervals (120 s in the example), so the 10 s
            // already served still count toward the next payout and credited intervals are not
            // counted again.
            DateTime newStartDatetime = startDateTime.AddSeconds(addedTimes * goldNumAddDuration);

            // 根据时间，计算添加进来的金币
            PersistentSingleton<SDDataManager>.Instance.setJobsStartTime((int)jobsType, newStartDatetime.ToString("yyyyMMddHHmmss"));

            // Adds rate × intervals, capped at capacity. At 700 stored, a rate of 45 and 3
            // intervals, 835 exceeds a capacity of 750, so 750 is kept and saved.
            Number newCurrGoldNum = (goldCurrNum + goldNumAddPerTime * addedTimes > goldMaxNum) ? goldMaxNum : goldCurrNum + goldNumAddPerTime * addedTimes;
            goldCurrNum = newCurrGoldNum;
            PersistentSingleton<SDDataManager>.Instance.setJobsCurrGoldNum((int)jobsType, newCurrGoldNum);

            // A negative remainder, from a clock before the start, is treated as a fresh interval
            // with the full duration left.
            if (tsDuration < 0) {
                tsDuration = 0;
            }
            int durationTime = goldNumAddDuration - tsDuration;
            // Seeds the countdown that Update decreases every frame.
            remainT = durationTime;

            int hour = durationTime / (60 * 60);
            int minutes = durationTime % (60 * 60) / 60;
            int second = durationTime % 60;

            string remainTime = (hour < 10 ? "0" : "") + hour + ":" + (minutes < 10 ? "0" : "") + minutes + ":" + (second < 10 ? "0" : "") + second;
            goldAddRemainTimeText.text = remainTime;
            // Fraction of the interval already served; 30 s left of 40 gives 0.25.
            refreshProgressBar(1f - (remainT / goldNumAddDuration));

            goldAddPerTimeNumText.text = "<color=#FFFFFF>①</color>" + goldNumAddPerTime;
            // Keeps a negative stored amount from being shown or collected.
            if (goldCurrNum <= 0) {
                goldCurrNum = Number.Zero;
            }
            capacityText.text = SDGameManager.T("Capacity") + ":" + goldCurrNum + "/" + goldMaxNum;
            upgradePriceText.text = "" + new Number(upgradePrice);

            // At the top level the price text reads MAX and the upgrade sign is hidden;
            // upgradeBtnTapped blocks the upgrade itself.
            if (jobUnlockLv == maxLevel) {
                upgradePriceText.text = SDGameManager.T("MAX");
                upgradeSign.gameObject.SetActive(false);
            } else {
                upgradeSign.gameObject.SetActive(true);
            }
            levelText.text = SDGameManager.T("LV.") + jobUnlockLv;

            redDotController.CheckRedDot();
        }
    }

    /// <summary>
    /// Inits the job data.
    /// </summary>
    public void initJobData(){
        // This ratio multiplies only the per-level gold output, not capacity, prices or durations.
        int doubleCoinRatio = PersistentSingleton<SDDataManager>.Instance.getDoubleCoinRatio();

        // Each type sets a base price, an interval in seconds, output and capacity per level, and
        // a backdrop sprite. A type outside these six keeps whatever values the fields already
        // hold.
        if ((int)jobsType == (int)SDConstants.JobsType.JobsType1) {
            titletext.text = SDGameManager.T("CleanForest");

            // 初始化数据  SDGameManager.T("STRING")
            unlockPrice = 20;
            goldNumAddDuration = 20;

            // Number is built from the decimal string of the int product; for example, 3 × 2 gives
            // "6".
            goldNumAddPerLevel = new Number (""+(3 * doubleCoinRatio));
            goldMaxNumPerLevel = new Number ("50");

            bgImg.sprite = bgSps [0];

        } else if (jobsType == SDConstants.JobsType.JobsType2) {
            titletext.text = SDGameManager.T("CollectWood");

            // 初始化数据  SDGameManager.T("STRING")
            unlockPrice = 100;
            goldNumAddDuration = 40;

            goldNumAddPerLevel = new Number (""+(15 * doubleCoinRatio));
            goldMaxNumPerLevel = new Number ("250");

            bgImg.sprite = bgSps [1];
        } else if (jobsType == SDConstants.JobsType.JobsType3) {
            titletext.text = SDGameManager.T("MiningStones");

            // 初始化数据  SDGameManager.T("STRING")
            unlockPrice = 250;
            goldNumAddDuration = 100;

            goldNumAddPerLevel = new Number (""+(60 * doubleCoinRatio));
            goldMaxNumPerLevel = new Number ("1000");

            bgImg.sprite = bgSps [2];
        } else if (jobsType == SDConstants.JobsType.JobsType4) {
            titletext.text = SDGameManager.T("MiningMetals");

            // 初始化数据  SDGameManager.T("STRING")
            unlockPrice = 2000;
            goldNumAddDuration = 1000;

            goldNumAddPerLevel = new Number (""+(1200 * doubleCoinRatio));
            goldMaxNumPerLevel = new Number ("20000");

            bgImg.sprite = bgSps [3];
        } else if (jobsType == SDConstants.JobsType.JobsType5) {
            titletext.text = SDGameManager.T("RunHost");

            // 初始化数据  SDGameManager.T("STRING")
            unlockPrice = 10000;
            goldNumAddDuration = 5000;

            goldNumAddPerLevel = new Number (""+(12000 * doubleCoinRatio));
            goldMaxNumPerLevel = new Number ("500000");

            bgImg.sprite = bgSps [4];
        } else if (jobsType == SDConstants.JobsType.JobsType6) {
            titletext.text = SDGameManager.T("CityBussiness");

            // 初始化数据  SDGameManager.T("STRING")
            unlockPrice = 100000;
            goldNumAddDuration = 10000;

            goldNumAddPerLevel = new Number (""+(120000 * doubleCoinRatio));
            goldMaxNumPerLevel = new Number ("1500000");

            bgImg.sprite = bgSps [5];
        }

        // The level is loaded before the three getters below, because each of them scales by
        // jobUnlockLv.
        jobUnlockLv = PersistentSingleton<SDDataManager> .Instance.getJobsUnlockLv ((int)jobsType);
        goldNumAddPerTime = getGoldNumAddPerTimeByLevel ((int)jobsType);
        goldCurrNum = PersistentSingleton<SDDataManager>.Instance.getJobsCurrGoldNum((int)jobsType);
        goldMaxNum = getGoldMaxNumAddPerTimeByLevel((int)jobsType);
        // Cost of the next level, also used as the unlock cost when the level is 0.
        upgradePrice = getUpgradePriceByLevel((int)jobsType);
    }

    /// <summary>
    /// Scales the bar only along x, so the fraction passed in sets how much of the bar fills; a
    /// locked slot always shows it empty.
    /// </summary>
    public void refreshProgressBar(float scale) {
        if (jobUnlockLv == 0) {
            progressBarForeImg.transform.localScale = new Vector3(0, 1, 1);
            return;
        }
        progressBarForeImg.transform.localScale = new Vector3(scale, 1, 1);
    }

    /// <summary>
    /// Output per interval is the per-level amount times jobUnlockLv, for example 15 × 3 = 45.
    /// Level 0 returns the per-level amount itself for the preview.
    /// </summary>
    public Number getGoldNumAddPerTimeByLevel(int lv) {
        Number gold = Number.Zero;
        gold = goldNumAddPerLevel * jobUnlockLv;

        if (jobUnlockLv == 0) {
            gold = goldNumAddPerLevel;
        }

        return gold;
    }

    /// <summary>
    /// Gets the gold max num add per time by level.
    /// </summary>
    /// <returns>The gold max num add per time by level.</returns>
    /// <param name="lv">Lv.</param>
    public Number getGoldMaxNumAddPerTimeByLevel(int lv) {
        // Capacity follows the same rule, for example 250 × 3 = 750, and level 0 shows one level's
        // capacity.
        Number gold = Number.Zero;
        gold = goldMaxNumPerLevel * jobUnlockLv;

        if (jobUnlockLv == 0) {
            gold = goldMaxNumPerLevel;
        }

        return gold;
    }

    /// <summary>
    /// Gets the upgrade price by level.
    /// </summary>
    /// <returns>The upgrade price by level.</returns>
    /// <param name="lv">Lv.</param>
    public int getUpgradePriceByLevel(int lv) {
        // Price grows linearly with level: a base of 100 at level 3 costs 100 × 4 = 400, and level
        // 0 costs 100.
        int price = 0;
        price = unlockPrice * (jobUnlockLv + 1);
        return price;
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update() {
        // A locked slot has no countdown, and its bar and timer stay as initJob left them.
        if (jobUnlockLv == 0) {
            return;
        }

        remainT -= Time.deltaTime;

        // The casts truncate, so 19.7 s displays as 00:00:19.
        int hour = (int)remainT / (60 * 60);
        int minutes = (int)remainT % (60 * 60) / 60;
        int second = (int)remainT % 60;

        string remainTime = (hour < 10 ? "0" : "") + hour + ":" + (minutes < 10 ? "0" : "") + minutes + ":" + (second < 10 ? "0" : "") + second;
        goldAddRemainTimeText.text = remainTime;
        refreshProgressBar(1f - (remainT / goldNumAddDuration));

        // When the countdown reaches zero, initJob credits the finished interval from the clock
        // and restarts remainT, so frame-timing drift does not build up.
        if (remainT <= 0f) {
            initJob();
        }
    }

    /// <summary>
    /// Shows the max level popout.
    /// </summary>
    public void showMaxLevelPopout() {
        // Same message call as the other notices in this class.
        string str = SDGameManager.T("MAXLevel");// 已达最大级别
        SLPopoutController.CreatePopoutMessage(str, 901, null);
    }

    /// <summary>
    /// Upgrades the button tapped.
    /// </summary>
    public void upgradeBtnTapped() {
        // Blocks upgrades at or beyond maxLevel, before any coin check.
        if (jobUnlockLv >= maxLevel) {
            showMaxLevelPopout();
            return;
        }
        // 检查钱是否足够
        if (PersistentSingleton<SDDataManager>.Instance.GetCoin() < upgradePrice) {// Coin not enough
            // Not enough coins: a message is shown and no state changes.
            string str = SDGameManager.T("CoinsNotEnough");          
            SLPopoutController.CreatePopoutMessage(str, 901, null);
            return;
        } else {
            // 扣除金币
            PersistentSingleton<SDDataManager>.Instance.SubCoin(upgradePrice);
            string str = SDGameManager.T("UpgradeSuccess");// 升级成功
            // An unlock stamps the current time as the start, so the initJob call below finds zero
            // elapsed intervals and starts a full countdown.
            if (jobUnlockLv == 0) {
                // 如果等级为0，则开启矿井开始生产
                str = SDGameManager.T("UnlockSuccess");
                // 记录时间
                string currTimeStr = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime().ToString("yyyyMMddHHmmss");
                PersistentSingleton<SDDataManager>.Instance.setJobsStartTime((int)jobsType, currTimeStr);
            } else {
                // The upgrade effect plays only for real level-ups, not for the first unlock.
                showUpgradeAnim();
            } 
            // The level is saved before initJob, which rereads it; otherwise the display would
            // keep the old rate, capacity and price.
            SLPopoutController.CreatePopoutMessage(str, 901, null);
            // 改变矿点等级
            addJobsLv();

            // 重新初始化
            initJob();
        }
    }

    /// <summary>
    /// Adds the jobs lv.
    /// </summary>
    public void addJobsLv() {
        // Only the saved level changes; the local jobUnlockLv updates on the next initJobData.
        PersistentSingleton<SDDataManager>.Instance.addJobsUnlockLv((int)jobsType);
    }

    /// <summary>
    /// Collents the button tapped.
    /// </summary>
    public void collectBtnTapped() {
        // 检查是否有金币已经产出 
        if (goldCurrNum == 0) {// Coin Not Ready
            // Compares the local goldCurrNum, which initJob last synced from saved data.
            string str = SDGameManager.T("CoinsNotReady");           
            SLPopoutController.CreatePopoutMessage(str, 901, null);
        } else {
            // When the time manager's flag is unset, its message is shown and nothing is
            // collected.
            if (!PersistentSingleton<RTTimeManager>.Instance.flag) {
                PersistentSingleton<RTTimeManager>.Instance.popMsg();
                return;
            }

            // 有金币，获取金币
            string str = SDGameManager.T("YouGetRewards");
            // The message shows the amount before it is reset.
            SLPopoutController.CreatePopoutMessage(str + goldCurrNum, 901, null);
            PersistentSingleton<SDDataManager>.Instance.AddCoin(goldCurrNum);
            // Saved gold is zeroed before initJob, so the reload reads 0 and then adds any
            // intervals finished in the meantime.
            PersistentSingleton<SDDataManager>.Instance.setJobsCurrGoldNum((int)jobsType, Number.Zero);
            initJob();

            // The animation runs after initJob, which has set jobsPanel by now.
            showFreeCoinAnim();
        }
    }

    public void showFreeCoinAnim() {
        PersistentSingleton<SDGameManager>.Instance.audioManager.PlayButtonSound(11);

        // The sound plays at once; the coin flight runs as a coroutine so the tap handler returns
        // immediately.
        StartCoroutine(IEshowFreeCoinAnim());
    }

    /// <summary>
    /// IEshows the free coin animation.
    /// </summary>
    /// <returns>The eshow free coin animation.</returns>
    public IEnumerator IEshowFreeCoinAnim() {
        // Launches one coroutine per coin, 0.05 s apart, so the coins overlap in flight.
        foreach (Transform coinImg in coinImgs) {
            StartCoroutine(IEShowCoinAnim(coinImg));
            yield return new WaitForSeconds(0.05f);
        }
    }

    public void hideFreeCoin() {
        freeCoin.gameObject.SetActive(false);
    }

    /// <summary>
    /// IEs the show coin animation.
    /// </summary>
    /// <returns>The show coin animation.</returns>
    /// <param name="coinImg">Coin image.</param>
    public IEnumerator IEShowCoinAnim(Transform coinImg) {
        // Each coin needs a CanvasGroup for its fades.
        CanvasGroup coinCg = coinImg.GetComponent<CanvasGroup>();
        coinCg.alpha = 0;
        coinCg.DOFade(1f, 0.2f);
        // Every coin starts from freeCoin: it fades in over 0.2 s, flies to goldTarget over 0.5 s,
        // then fades out while growing to 1.3 times its size.
        coinImg.position = freeCoin.position;
        yield return new WaitForSeconds(0.2f);
        coinImg.DOMove(jobsPanel.goldTarget.position, 0.5f);
        yield return new WaitForSeconds(0.5f);
        coinCg.DOFade(0f, 0.2f);
        coinImg.DOScale(new Vector3(1.3f, 1.3f, 1f), 0.2f);
    }

    #region 新增升级特效
    public void showUpgradeAnim() {
        // Plays the shared upgrade effect on upgradeImage.
        PersistentSingleton<UIEffectManager>.Instance.showUpgradeEffect(upgradeImage);
    }     
    #endregion
}
