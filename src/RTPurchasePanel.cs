/*
 * Runs an in-game store panel: it works out and shows the gem-to-coin exchange amounts, shows
 * timed novice gift offers and a once-a-day package, starts purchases through ipaManager, and
 * grants rewards in the matching *Success methods. The purchase starters only check their
 * preconditions and call ipaManager.BuyProductID; rewards are granted only when a Success method
 * is called, or, for the novice gift, when isNoviceGiftPurchased is set and Update picks it up.
 * Shared state lives in the SDDataManager singleton's settingData and playerData (day stamps as
 * yyyyMMdd strings, finish flags, first-charge flags). The fields giftType, noviceGoldNum and
 * remainT tie the refresh, purchase and countdown code together. initInPurchaseStore must run
 * before the exchange buttons are used, because it fills in the coin amounts they pay out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Umeng;
using System;
using System.Globalization;
using I2.Loc;

public class RTPurchasePanel : MonoBehaviour
{
    /// <summary>
    /// Labels for the coin payout of the 10, 100 and 1000 gem exchange buttons. initInPurchaseStore
    /// fills them in.
    /// </summary>
    public Text gem10ChangeCoinNum;
    public Text gem100ChangeCoinNum;
    public Text gem1000ChangeCoinNum;
    /// <summary>
    /// Coin payouts for the three exchanges. They hold 0 until initInPurchaseStore computes them,
    /// and exchangeForCoin pays whatever value they hold at the moment of the tap.
    /// </summary>
    private int gem10coinNum;
    private int gem100coinNum;
    private int gem1000coinNum;
    public SDHomeScene homeScene;

    /// <summary>
    /// Root of the single novice gift offer. refreshNoviceGiftState returns at once when this is
    /// null, so leaving it unassigned turns the whole timed offer off.
    /// </summary>
    public Transform noviceGift;
    public Image noviceGiftImg;
    public Sprite[] noviceGiftSps;
    /// <summary>
    /// Seconds left on the shown novice gift's 24-hour window. Any negative value means no
    /// countdown, and Update then skips the timer code.
    /// </summary>
    public float remainT;
    public Text cdTimeText;
    public Text noviceContentText;
    public Text novicePriceText;
    /// <summary>
    /// Coin amount of the novice gift currently on offer. refreshNoviceGiftState or
    /// buyNoviceGift1..3 set it, and buyNoviceGift copies it into currNoviceGoldNum.
    /// </summary>
    public int noviceGoldNum;
    /// <summary>
    /// Decides which of product_4/5/6 buyNoviceGift buys and which finish flag
    /// purchaseNoviceGiftSuccess sets. It must still hold the bought type when the success handler
    /// runs.
    /// </summary>
    public SDConstants.NovinceGiftType giftType;
    public int currNoviceGoldNum;
    public RTBasicRedDotController redDotController;
    /// <summary>
    /// The three test-period gift roots, driven by refreshThreeNoviceGiftState. Only gift1 is
    /// null-checked there, so gift2 and gift3 must be assigned whenever gift1 is.
    /// </summary>
    public Transform gift1, gift2, gift3;
    public Text noviceContentText1;
    public Text noviceContentText2;
    public Text noviceContentText3;
    public Text ticketContentText;
    public Purchaser purchaser;
    public ExternalManager externalManager;
    public RTIPAManager ipaManager;

    public Text vipText;
    public RTRewardWeekly weeklyReward;

    public Transform loadingPanel;
    // 购买onAds新手礼包
    public ShopListener shopListener;
    /// <summary>
    /// Slot i shows shopListener.GetPrice(i). Slot 3 is reused in IEGetNetPrices to show the
    /// subscription status.
    /// </summary>
    public Text[] priceTexts;
    public RTSingleAds[] singleAds;
    public RTDoubleCoinPanel doubleCoinPanelIOS;
    public RTDoubleCoinPanel doubleCoinPanelGP;
    public RTDoubleCoinPanel doubleCoinPanelOfficial;
    public RTDoubleCoinPanel doubleCoinPanelAdsOnly;
    /// <summary>
    /// Handoff flag for the novice gift reward. Nothing in this class sets it true; Update clears
    /// it and runs purchaseNoviceGiftSuccess once.
    /// </summary>
    public bool isNoviceGiftPurchased;

    /// <summary>
    /// Two tab button images. btnSps[1] marks the selected tab and btnSps[0] the unselected one.
    /// </summary>
    public Image[] btnImgs;
    public Sprite[] btnSps;
    public Transform storeTab2Panel;
    public RTSignUpPanel signUpPanel;
    public RTSummonPanel summonPanel;
    public Button dailyGiftBtn;
    public Image dailyGiftImg;
    public Sprite[] dailyGiftSps;
    public Text dailyGiftText;

    /// <summary>
    /// Second-tab purchase items. Each item's position in this array becomes its productIndex.
    /// </summary>
    public RTSinglePurchase[] singlePurchaseItems;
    public RTBasicRedDotController rebateReddot;
    public Text summonTimesText;

    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// Prepares the store each time it opens. It recomputes the exchange payouts, refreshes the
    /// ticket text, novice and daily gifts and the per-channel state, resets to tab 1,
    /// re-initializes the tab 2 items, and resets the daily summon counter on a new day.
    /// </summary>
    public void initInPurchaseStore()
    {
        PersistentSingleton<RTTimeManager>.Instance.checkRealNetTime(true);
        int ratio = PersistentSingleton<SDDataManager>.Instance.getDoubleCoinRatio();
        int donate = PersistentSingleton<SDDataManager>.Instance.getGoldPerc();
        // The donate percentage is applied and rounded before ratio multiplies it. For example,
        // donate 20 and ratio 2 give RoundToInt(50000 * 1.2) = 60000, times 2 = 120000 coins for
        // 10 gems.
        gem10coinNum = Mathf.RoundToInt(50000 * (1 + donate / 100f)) * ratio;
        gem100coinNum = Mathf.RoundToInt(600000 * (1 + donate / 100f)) * ratio;
        gem1000coinNum = Mathf.RoundToInt(8000000 * (1 + donate / 100f)) * ratio;
        gem10ChangeCoinNum.text = "<color=#FFFFFF>①</color> x" + new Number(gem10coinNum) + "";
        gem100ChangeCoinNum.text = "<color=#FFFFFF>①</color> x" + new Number(gem100coinNum) + "";
        gem1000ChangeCoinNum.text = "<color=#FFFFFF>①</color> x" + new Number(gem1000coinNum) + "";
        refreshAdsTicketsNum();
        refreshNoviceGiftState();

        if (weeklyReward != null)
            weeklyReward.initWeeklyReward();

        // Ads buttons are refreshed only on the ADSONLY channel. On OBMELIO the next call asks for
        // the state of this user's orders; Update later replays any incomplete ones.
        if (PersistentSingleton<SDGameManager>.Instance.channelType == SDConstants.ChannelType.ADSONLY)
        {
            refreshAdsBtnState();
        }
        if (PersistentSingleton<SDGameManager>.Instance.channelType == SDConstants.ChannelType.OBMELIO)
        {
            PersistentSingleton<RTObmeLioPay>.Instance.selectAllOrderIDState(PersistentSingleton<RTObmeLioPay>.Instance.p_userId);
        }
        refreshDailyNewbiePackage();
        storeTab1Tapped();
        refreshStoreTab2Items();

        if (PersistentSingleton<SDDataManager>.Instance.GetSubscibeState())
        {
            vipText.text = SDGameManager.T("Purchased");
        }
        if (summonTimesText != null)
        {
            // An empty stored day becomes 19700101, so the comparison below always sees it as a
            // past day and zeroes the counter.
            if (PersistentSingleton<SDDataManager>.Instance.settingData.lastBuySummonTime == string.Empty)
                PersistentSingleton<SDDataManager>.Instance.settingData.lastBuySummonTime = "19700101";
            string lastDate = PersistentSingleton<SDDataManager>.Instance.settingData.lastBuySummonTime;
            DateTime date = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime();
            // Whole calendar days are compared as yyyyMMdd strings. Any different day, earlier or
            // later, resets the summon purchase count to 0, which restarts the 3-per-day limit
            // that buySummon enforces.
            if(date.ToString("yyyyMMdd")!= lastDate)
            {
                PersistentSingleton<SDDataManager>.Instance.settingData.lastBuySummonNum = 0;
                PersistentSingleton<SDDataManager>.Instance.settingData.lastBuySummonTime = date.ToString("yyyyMMdd");
            }
            // The text shows how many summons were bought today out of 3, not how many remain.
            summonTimesText.text = SDGameManager.T("doubleCoinTimesLeft_2") + PersistentSingleton<SDDataManager>.Instance.settingData.lastBuySummonNum +"/3";
        }
    }

    /// <summary>
    /// Reassigns productIndex from each item's array slot before initializing it, so the array
    /// order decides which product each item stands for. It is re-run after a first-time bonus is
    /// used up so the items rebuild themselves.
    /// </summary>
    public void refreshStoreTab2Items()
    {
        for (int i = 0; i < singlePurchaseItems.Length; i++)
        {
            RTSinglePurchase item = singlePurchaseItems[i];
            item.productIndex = i;
            item.initSinglePurchase();
        }
    }

    /// <summary>
    /// A stored day equal to today means the package was already bought today: the button is
    /// disabled and shows sprite 1. Otherwise it is enabled with sprite 0. An empty stored day is
    /// first replaced by 19700101 so it counts as an old day.
    /// </summary>
    public void refreshDailyNewbiePackage()
    {
        if (PersistentSingleton<SDDataManager>.Instance.settingData.lastGetDailyGiftTime == string.Empty)
            PersistentSingleton<SDDataManager>.Instance.settingData.lastGetDailyGiftTime = "19700101";
        string lastDate = PersistentSingleton<SDDataManager>.Instance.settingData.lastGetDailyGiftTime;
        DateTime date = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime();
        if (date.ToString("yyyyMMdd") == lastDate)
        {
            // Disabling the Button component stops clicks but leaves the button visible.
            dailyGiftBtn.enabled = false;
            dailyGiftImg.sprite = dailyGiftSps[1];
        }
        else
        {
            dailyGiftBtn.enabled = true;
            dailyGiftImg.sprite = dailyGiftSps[0];
        }

        // The fixed 10000 coins and 20 gems match what purchaseDailyNoviceGiftSuccess grants. The
        // third line names the potion that the grant adds.
        dailyGiftText.text = (10000) + " " + SDGameManager.T("Coins") + "\n" + (20) + " " + SDGameManager.T("Diamonds") + "\n" + SDGameManager.T("PowerUpStone1");
    }

    /// <summary>
    /// Tab 1 is shown simply by hiding storeTab2Panel; there is no separate tab 1 panel to switch
    /// on.
    /// </summary>
    public void storeTab1Tapped()
    {
        btnImgs[0].sprite = btnSps[1];
        btnImgs[1].sprite = btnSps[0];

        if (storeTab2Panel.gameObject.activeSelf)
        {
            storeTab2Panel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Mirror of storeTab1Tapped. It swaps the two sprites and shows storeTab2Panel only if it is
    /// hidden.
    /// </summary>
    public void storeTab2Tapped()
    {
        btnImgs[0].sprite = btnSps[0];
        btnImgs[1].sprite = btnSps[1];

        if (!storeTab2Panel.gameObject.activeSelf)
        {
            storeTab2Panel.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Like refreshStoreTab2Items, each ads entry takes its index from its array slot. A null array
    /// is skipped, but every element must be assigned.
    /// </summary>
    public void refreshAdsBtnState()
    {
        if (singleAds != null)
        {
            for (int i = 0; i < singleAds.Length; i++)
            {
                singleAds[i].index = i;
                singleAds[i].initAdsState();
            }
        }
    }

    /// <summary>
    /// Reading prices runs as a coroutine on this component, so it happens after a delay rather
    /// than during this call.
    /// </summary>
    public void refreshPrices()
    {
        StartCoroutine(IEGetNetPrices());
    }

    public IEnumerator IEGetNetPrices()
    {
        // Prices are read one second after refreshPrices. Any price still null at that point
        // leaves its label's current text unchanged.
        yield return new WaitForSeconds(1);

        // The novice price slot is 4 plus the integer value of giftType. Changing the enum's
        // values or order changes which price is shown.
        if (shopListener.GetPrice(4 + (int)giftType) != null)
        {
            novicePriceText.text = shopListener.GetPrice(4 + (int)giftType);
        }

        for (int i = 0; i < priceTexts.Length; i++)
        {
            if (priceTexts[i] != null && shopListener.GetPrice(i) != null)
                priceTexts[i].text = shopListener.GetPrice(i);
        }

        // For subscribers, slot 3 replaces the store price set by the loop above with
        // SubscibedUser, or with Purchased when the VIP month card is also active, at font size
        // 16. Everyone else keeps the price at size 20.
        if (priceTexts[3] != null && PersistentSingleton<SDDataManager>.Instance.GetSubscibeState())
        {
            priceTexts[3].text = SDGameManager.T("SubscibedUser");
            if (PersistentSingleton<SDDataManager>.Instance.GetVIPMonthCardState())
            {
                priceTexts[3].text = SDGameManager.T("Purchased");
            }
            priceTexts[3].fontSize = 16;
        }        
        else
        {
            priceTexts[3].fontSize = 20;
        }
    }

    /// <summary>
    /// The ticket count comes from SDDataManager each time, so call this after any change to it.
    /// OBMELIO overwrites the text with the _2 keys.
    /// </summary>
    public void refreshAdsTicketsNum()
    {
        int num = PersistentSingleton<SDDataManager>.Instance.getAdsTicketsNum();
        if (ticketContentText != null)
        {
            ticketContentText.text = SDGameManager.T("CURR_TICKET_NUM") + num + "\n" + SDGameManager.T("TICKET_CAL");
            if (PersistentSingleton<SDGameManager>.Instance.channelType == SDConstants.ChannelType.OBMELIO)
            {
                ticketContentText.text = SDGameManager.T("CURR_TICKET_NUM_2") + num + "\n" + SDGameManager.T("TICKET_CAL_2");
            }
        }
    }

    /// <summary>
    /// 测试期间显示的三个新手礼包
    /// </summary>
    public void refreshThreeNoviceGiftState()
    {
        // All three gifts are hidden first and shown only when DEBUG_SHOW_GIFT is on. Each one
        // shows on its own while its finish flag is 0, so, unlike refreshNoviceGiftState, several
        // can be visible at once.
        if (gift1 == null)
            return;
        gift1.gameObject.SetActive(false); gift2.gameObject.SetActive(false); gift3.gameObject.SetActive(false);
        if (!PersistentSingleton<SDGameManager>.Instance.DEBUG_SHOW_GIFT)
            return;
        if (PersistentSingleton<SDDataManager>.Instance.settingData.NoviceGift1Finish == 0)
        {
            gift1.gameObject.SetActive(true);
            noviceContentText1.text = (5000) + " " + SDGameManager.T("Coins") + "\n" + (20) + " " + SDGameManager.T("Diamonds");
        }
        if (PersistentSingleton<SDDataManager>.Instance.settingData.NoviceGift2Finish == 0)
        {
            gift2.gameObject.SetActive(true);
            noviceContentText2.text = (15000) + " " + SDGameManager.T("Coins") + "\n" + (20) + " " + SDGameManager.T("Diamonds");
        }
        if (PersistentSingleton<SDDataManager>.Instance.settingData.NoviceGift3Finish == 0)
        {
            gift3.gameObject.SetActive(true);
            noviceContentText3.text = (50000) + " " + SDGameManager.T("Coins") + "\n" + (20) + " " + SDGameManager.T("Diamonds");
        }

        // The equipment line is appended to all three texts, including those of hidden gifts.
        if (!PersistentSingleton<SDGameManager>.Instance.DEBUG_HIDE_EQUIP)
        {
            noviceContentText1.text += "\n" + SDGameManager.T("RANDOM_STAR5_EUQIP");
            noviceContentText2.text += "\n" + SDGameManager.T("RANDOM_STAR5_EUQIP");
            noviceContentText3.text += "\n" + SDGameManager.T("RANDOM_STAR5_EUQIP");
        }
    }

    /// <summary>
    /// 活动期间的新手礼包
    /// </summary>
    public void refreshNoviceGiftState()
    {
        // Shows at most one gift: the first one, in order 1, 2, 3, that is unfinished and marked
        // as showed. When DEBUG_SHOW_GIFT is on this offer is hidden and the three-gift view takes
        // over.
        if (noviceGift == null)
            return;

        if (PersistentSingleton<SDGameManager>.Instance.DEBUG_SHOW_GIFT)
        {
            noviceGift.gameObject.SetActive(false); //测试阶段先隐藏起来
            return;
        }

        DateTime currTime = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime();
        // Each branch that uses startTime overwrites it through TryParseExact's out parameter.
        // When parsing fails, that out value is DateTime.MinValue rather than now.
        DateTime startTime = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime();

        // These resets mean that when no branch below matches, the offer stays hidden with an
        // empty timer, and Update skips the countdown.
        remainT = -1;
        if (cdTimeText != null)
        {
            cdTimeText.text = string.Empty;
        }

        noviceGift.gameObject.SetActive(false);
        noviceContentText.text = string.Empty;
        if (novicePriceText != null)
            novicePriceText.text = SDGameManager.T("RMB3");

        if (PersistentSingleton<SDDataManager>.Instance.settingData.NoviceGift1Finish == 0 &&
            PersistentSingleton<SDDataManager>.Instance.settingData.NoviceGift1Showed == 1)
        {
            noviceGift.gameObject.SetActive(true);
            giftType = SDConstants.NovinceGiftType.NovinceGiftType1;
            noviceGoldNum = 5000;
            noviceGiftImg.sprite = noviceGiftSps[0];

            string lastDate = PersistentSingleton<SDDataManager>.Instance.settingData.NoviceGift1StartTTime;
            DateTime.TryParseExact(lastDate, "yyyyMMddHHmmss", CultureInfo.CurrentCulture, DateTimeStyles.None, out startTime);
            TimeSpan ts = currTime.Subtract(startTime);
            // The window is 24 hours from the stored start time. If it started 2 hours ago, ts is
            // 7200 s and remainT is 86400 - 7200 = 79200, which Update shows as 22:00:00. If more
            // than 24 hours have passed, remainT is negative and no countdown runs.
            remainT = 24 * 3600 - (int)ts.TotalSeconds;

            noviceContentText.text = (noviceGoldNum) + " " + SDGameManager.T("Coins") + "\n" + (20) + " " + SDGameManager.T("Diamonds");

        }
        else if (PersistentSingleton<SDDataManager>.Instance.settingData.NoviceGift2Finish == 0 &&
            PersistentSingleton<SDDataManager>.Instance.settingData.NoviceGift2Showed == 1)
        {
            noviceGift.gameObject.SetActive(true);
            giftType = SDConstants.NovinceGiftType.NovinceGiftType2;
            noviceGoldNum = 15000;
            noviceGiftImg.sprite = noviceGiftSps[1];

            string lastDate = PersistentSingleton<SDDataManager>.Instance.settingData.NoviceGift2StartTTime;
            DateTime.TryParseExact(lastDate, "yyyyMMddHHmmss", CultureInfo.CurrentCulture, DateTimeStyles.None, out startTime);
            TimeSpan ts = currTime.Subtract(startTime);
            remainT = 24 * 3600 - (int)ts.TotalSeconds;

            noviceContentText.text = (noviceGoldNum) + " " + SDGameManager.T("Coins") + "\n" + (20) + " " + SDGameManager.T("Diamonds");
        }
        else if (PersistentSingleton<SDDataManager>.Instance.settingData.NoviceGift3Finish == 0 &&
            PersistentSingleton<SDDataManager>.Instance.settingData.NoviceGift3Showed == 1)
        {
            noviceGift.gameObject.SetActive(true);
            giftType = SDConstants.NovinceGiftType.NovinceGiftType3;
            noviceGoldNum = 50000;
            noviceGiftImg.sprite = noviceGiftSps[2];

            string lastDate = PersistentSingleton<SDDataManager>.Instance.settingData.NoviceGift3StartTTime;
            DateTime.TryParseExact(lastDate, "yyyyMMddHHmmss", CultureInfo.CurrentCulture, DateTimeStyles.None, out startTime);
            TimeSpan ts = currTime.Subtract(startTime);
            remainT = 24 * 3600 - (int)ts.TotalSeconds;

            noviceContentText.text = (noviceGoldNum) + " " + SDGameManager.T("Coins") + "\n" + (20) + " " + SDGameManager.T("Diamonds");
        }

        // This runs even when no gift matched, leaving the hidden content text holding only the
        // equipment line.
        if (!PersistentSingleton<SDGameManager>.Instance.DEBUG_HIDE_EQUIP)
        {
            if (noviceContentText != null)
            {
                noviceContentText.text += "\n" + SDGameManager.T("RANDOM_STAR5_EUQIP");
            }
        }
    }

    /// <summary>
    /// 用10钻兑换金币
    /// </summary>
    public void exchangeFor1000Coin()
    {
        // Passes the gem cost and the payout precomputed by initInPurchaseStore.
        exchangeForCoin(10, gem10coinNum);
    }

    /// <summary>
    /// 用100钻兑换金币
    /// </summary>
    public void exchangeFor10000Coin()
    {
        exchangeForCoin(100, gem100coinNum);
    }

    /// <summary>
    /// 用1000钻兑换金币
    /// </summary>
    public void exchangeFor100000Coin()
    {
        exchangeForCoin(1000, gem1000coinNum);
    }

    /// <summary>
    /// Gems are taken only when the balance covers the cost. A balance of exactly 100 passes for
    /// 100 and ends at 0. When the balance is short, only the popup appears and neither currency
    /// changes.
    /// </summary>
    public void exchangeForCoin(int gem, int coin)
    {
        int donateToChange = gem;
        if (PersistentSingleton<SDDataManager>.Instance.GetGem() >= donateToChange)
        {
            PersistentSingleton<SDDataManager>.Instance.ChangeGem(-donateToChange);
            getCoin(coin);
        }
        else
        {
            string msg = SDGameManager.T("DiamondNotEnough");
            //点石成金
            SLPopoutController.CreatePopoutMessage(msg, 901, null);
        }
    }

    /// <summary>
    /// Unpauses the game and fades the panel out. The two red dots are re-checked because purchases
    /// made in the store may have changed what they track.
    /// </summary>
    public void closeBtnTapped()
    {
        PersistentSingleton<SDGameManager>.Instance.isGamePaused = false;

        //收起可见收起动画
        PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(transform);

        if (redDotController != null)
        {
            redDotController.CheckRedDot();
        }

        if (rebateReddot != null)
        {
            rebateReddot.CheckRedDot();
        }

    }

    public void resumeBtnTapped()
    {
        resumeSubscirbe();
    }

    /// <summary>
    /// The loading panel appears before the restore request. Invoke hides it by method name after 5
    /// seconds, or earlier if a success handler calls hideLoading, so renaming hideLoading breaks
    /// the timeout silently.
    /// </summary>
    public void resumeSubscirbe()
    {
        showLoading();
        externalManager.RestoreTransaction();
    }

    public void showLoading()
    {
        loadingPanel.gameObject.SetActive(true);
        Invoke("hideLoading", 5);
    }

    public void hideLoading()
    {
        if (loadingPanel != null)
            loadingPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Same effects as resumeSuccess but without the popup. Both turn on isSpeed3ModeEnabled and
    /// refresh the home scene and weekly reward.
    /// </summary>
    public void resumeSuccessNoMsg()
    {
        PersistentSingleton<SDDataManager>.Instance.settingData.isSpeed3ModeEnabled = true;
        if (homeScene)
            homeScene.refreshUserSubscribeState();

        weeklyReward.initWeeklyReward();
    }

    public void resumeSuccess()
    {
        PersistentSingleton<SDDataManager>.Instance.settingData.isSpeed3ModeEnabled = true;
        // The value 20 fills the {0} placeholder of the translated message.
        string msg = string.Format(SDGameManager.T("ResumeSuccess"), 20);
        SLPopoutController.CreatePopoutMessage(msg, 901, null);
        if (homeScene)
            homeScene.refreshUserSubscribeState();

        weeklyReward.initWeeklyReward();
    }

    /// <summary>
    /// Both branches open the same VIP popup. Subscribers get the "already bought" label and
    /// confirming only logs. Others get the "buy now" label and confirming calls purchaseVip. The
    /// exact language name Chinese (Traditional) selects traditional characters; every other
    /// language gets simplified ones.
    /// </summary>
    public void VIPBtnTapped()
    {
        if (PersistentSingleton<SDDataManager>.Instance.GetSubscibeState())
        {
            string text = "已购买";

            if (LocalizationManager.CurrentLanguage == "Chinese (Traditional)")
            {
                text = "已購買";
            }

            SLPopoutController.CreateVipStorePurchasePopoutAlert
            (
            string.Empty,
            text,
            901,
            true,
            SLPopoutController.PopoutWindowAlertType.ConfrimOrCancel,
            (c, d) =>
            {
                if (d == SLPopoutController.PopoutWindowAlertActionType.OnConfirm)
                {
                    Debug.Log("Pelnolix==SubscibedUser");
                }
            },
            "Windows/PopoutVipStorePurchaseConfirmCon"
            );
        }
        else
        {
            string text = "立即购买";

            if (LocalizationManager.CurrentLanguage == "Chinese (Traditional)")
            {
                text = "立即購買";
            }

            SLPopoutController.CreateVipStorePurchasePopoutAlert
            (
            string.Empty,
            text,
            901,
            true,
            SLPopoutController.PopoutWindowAlertType.ConfrimOrCancel,
            (c, d) =>
            {
                if (d == SLPopoutController.PopoutWindowAlertActionType.OnConfirm)
                {
                    purchaseVip();
                }
            },
            "Windows/PopoutVipStorePurchaseConfirmCon"
            );
        }



    }

    public void purchaseVip()
    {
        // When RTTimeManager.flag is false the purchase is refused and its message is shown. The
        // same gate guards the double coin, fond, summon and month card purchases.
        if (!PersistentSingleton<RTTimeManager>.Instance.flag)
        {
            PersistentSingleton<RTTimeManager>.Instance.popMsg();
            return;
        }
        Umeng.Analytics.Event("BuyClick", "Subscribe");
        ipaManager.BuyProductID(SDConstants.product_7);
    }

    /// <summary>
    /// Stores the subscription flag and its buy time before telling the home scene to re-check the
    /// subscription state.
    /// </summary>
    public void purchaseVipSuccess()
    {
        PersistentSingleton<SDDataManager>.Instance.SetSubscibeState(true);
        PersistentSingleton<SDDataManager>.Instance.saveSubscribeBuyTime();
        string msg = string.Format(SDGameManager.T("PurchaseSuccess"), 20);
        SLPopoutController.CreatePopoutMessage(msg, 901, null);
        if (homeScene)
            homeScene.checkUserSubscribeState();
    }
    public void purchaseIOSVipMonthCard()
    {
        if (!PersistentSingleton<RTTimeManager>.Instance.flag)
        {
            PersistentSingleton<RTTimeManager>.Instance.popMsg();
            return;
        }
    }

    public void purchaseIOSVipMonthCardSuccess()
    {

    }

    /// <summary>
    /// 获得金币
    /// </summary>
    /// <param name="num"></param>
    public void getCoin(int num)
    {
        // The popup has no callback, so the coins are added right away no matter how the popup is
        // closed.
        string msg = "<color=#FFFFFF>①</color>" + num;
        SLPopoutController.CreateCoinRewardsPopoutAlert(SDGameManager.T("YouGetRewards"), msg, 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimMessage, null, "Windows/PopoutCoinRewardConfirmCon");
        PersistentSingleton<SDDataManager>.Instance.AddCoin(num);
    }

    /// <summary>
    /// 获得钻石
    /// </summary>
    /// <param name="num"></param>
    public void getGem(int num)
    {
        // Every gem grant through this method also adds the same number of ads tickets. For
        // example, a first 50-gem purchase gives 120 gems and 120 tickets.
        Debug.Log("pelnolix==get Gem:" + num);
        string msg = "<color=#FFFFFF>②</color>" + num;
        SLPopoutController.CreateGemRewardsPopoutAlert(SDGameManager.T("YouGetRewards"), msg, 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimMessage, null, "Windows/PopoutGemRewardConfirmCon");
        PersistentSingleton<SDDataManager>.Instance.ChangeGem(num);

        PersistentSingleton<SDDataManager>.Instance.changeAdsTicketsNum(num);
        refreshAdsTicketsNum();
    }

    /// <summary>
    /// 购买50钻
    /// </summary>
    public void buyGem50()
    {
        Umeng.Analytics.Event("BuyClick", "Gem50");
        ipaManager.BuyProductID(SDConstants.product_1);
    }

    /// <summary>
    /// 购买50钻成功
    /// </summary>
    public void buyGem50Success()
    {
        // firstTimeChargeStates slot 0 belongs to this product. While it is 0 the buyer gets 120
        // gems instead of 68; the flag is then set, saved with Set_firstTimeChargeStates and the
        // tab 2 items are rebuilt.
        Debug.Log("pelnolix buyGem50Success");
        hideLoading();
        GA.Pay(6.00, GA.PaySource.Paypal, 50.00);
        Umeng.Analytics.Event("BuySuccess", "Gem50");
        if (PersistentSingleton<SDDataManager>.Instance.playerData.firstTimeChargeStates[0] == 0)
        {
            getGem(120);
            PersistentSingleton<SDDataManager>.Instance.playerData.firstTimeChargeStates[0] = 1;
            PersistentSingleton<SDDataManager>.Instance.playerData.Set_firstTimeChargeStates();
            refreshStoreTab2Items();
        }
        else
        {
            getGem(68);
        }
    }

    /// <summary>
    /// 购买300钻
    /// </summary>
    public void buyGem300()
    {
        Umeng.Analytics.Event("BuyClick", "Gem300");
        ipaManager.BuyProductID(SDConstants.product_2);
    }

    /// <summary>
    /// 购买300钻成功
    /// </summary>
    public void buyGem300Success()
    {
        // Slot 1: 600 gems on the first purchase, 338 afterwards, with the same save and rebuild
        // steps as buyGem50Success.
        Debug.Log("pelnolix buyGem300Success");
        hideLoading();
        GA.Pay(30.00, GA.PaySource.Paypal, 300.00);
        Umeng.Analytics.Event("BuySuccess", "Gem300");
        if (PersistentSingleton<SDDataManager>.Instance.playerData.firstTimeChargeStates[1] == 0)
        {
            getGem(600);
            PersistentSingleton<SDDataManager>.Instance.playerData.firstTimeChargeStates[1] = 1;
            PersistentSingleton<SDDataManager>.Instance.playerData.Set_firstTimeChargeStates();
            refreshStoreTab2Items();
        }
        else
        {
            getGem(338);
        }
    }

    /// <summary>
    /// 购买800钻
    /// </summary>
    public void buyGem800()
    {
        Umeng.Analytics.Event("BuyClick", "Gem800");
        ipaManager.BuyProductID(SDConstants.product_3);
    }

    /// <summary>
    /// 购买800钻成功
    /// </summary>
    public void buyGem800Success()
    {
        // This product has no first-charge slot, so it always grants 800 gems.
        Debug.Log("pelnolix buyGem800Success");
        GA.Pay(60.00, GA.PaySource.Paypal, 800.00);
        Umeng.Analytics.Event("BuySuccess", "Gem800");
        hideLoading();
        getGem(800);
    }

    /// <summary>
    /// 购买68钻
    /// </summary>
    public void buyGem68()
    {
        Umeng.Analytics.Event("BuyClick", "Gem68");
        ipaManager.BuyProductID(SDConstants.product_14);
    }

    /// <summary>
    /// 购买68钻成功
    /// </summary>
    public void buyGem68Success()
    {
        // Slot 2: 1360 gems the first time, 808 afterwards.
        Debug.Log("pelnolix buyGem68Success");
        hideLoading();
        GA.Pay(68.00, GA.PaySource.Paypal, 50.00);
        Umeng.Analytics.Event("BuySuccess", "Gem68");
        if (PersistentSingleton<SDDataManager>.Instance.playerData.firstTimeChargeStates[2] == 0)
        {
            getGem(1360);
            PersistentSingleton<SDDataManager>.Instance.playerData.firstTimeChargeStates[2] = 1;
            PersistentSingleton<SDDataManager>.Instance.playerData.Set_firstTimeChargeStates();
            refreshStoreTab2Items();
        }
        else
        {
            getGem(808);
        }
    }

    /// <summary>
    /// 购买98钻
    /// </summary>
    public void buyGem98()
    {
        Umeng.Analytics.Event("BuyClick", "Gem98");
        ipaManager.BuyProductID(SDConstants.product_15);
    }

    /// <summary>
    /// 购买98钻成功
    /// </summary>
    public void buyGem98Success()
    {
        // Slot 3: 1960 gems the first time, 1148 afterwards.
        Debug.Log("pelnolix buyGem98Success");
        hideLoading();
        GA.Pay(98.00, GA.PaySource.Paypal, 50.00);
        Umeng.Analytics.Event("BuySuccess", "Gem98");
        if (PersistentSingleton<SDDataManager>.Instance.playerData.firstTimeChargeStates[3] == 0)
        {
            getGem(1960);
            PersistentSingleton<SDDataManager>.Instance.playerData.firstTimeChargeStates[3] = 1;
            PersistentSingleton<SDDataManager>.Instance.playerData.Set_firstTimeChargeStates();
            refreshStoreTab2Items();
        }
        else
        {
            getGem(1148);
        }
    }

    /// <summary>
    /// 购买328钻
    /// </summary>
    public void buyGem328()
    {
        Umeng.Analytics.Event("BuyClick", "Gem328");
        ipaManager.BuyProductID(SDConstants.product_16);
    }

    /// <summary>
    /// 购买328钻成功
    /// </summary>
    public void buyGem328Success()
    {
        // Slot 4: 6560 gems the first time, 3868 afterwards.
        Debug.Log("pelnolix buyGem328Success");
        hideLoading();
        GA.Pay(328.00, GA.PaySource.Paypal, 50.00);
        Umeng.Analytics.Event("BuySuccess", "Gem328");
        if (PersistentSingleton<SDDataManager>.Instance.playerData.firstTimeChargeStates[4] == 0)
        {
            getGem(6560);
            PersistentSingleton<SDDataManager>.Instance.playerData.firstTimeChargeStates[4] = 1;
            PersistentSingleton<SDDataManager>.Instance.playerData.Set_firstTimeChargeStates();
            refreshStoreTab2Items();
        }
        else
        {
            getGem(3868);
        }
    }

    /// <summary>
    /// 购买648钻
    /// </summary>
    public void buyGem648()
    {
        Umeng.Analytics.Event("BuyClick", "Gem648");
        ipaManager.BuyProductID(SDConstants.product_17);
    }

    /// <summary>
    /// 购买648钻成功
    /// </summary>
    public void buyGem648Success()
    {
        // Slot 5: 12960 gems the first time, 7768 afterwards. Together with the methods above,
        // slots 0 to 5 are each used exactly once.
        Debug.Log("pelnolix buyGem648Success");
        hideLoading();
        GA.Pay(648.00, GA.PaySource.Paypal, 50.00);
        Umeng.Analytics.Event("BuySuccess", "Gem648");
        if (PersistentSingleton<SDDataManager>.Instance.playerData.firstTimeChargeStates[5] == 0)
        {
            getGem(12960);
            PersistentSingleton<SDDataManager>.Instance.playerData.firstTimeChargeStates[5] = 1;
            PersistentSingleton<SDDataManager>.Instance.playerData.Set_firstTimeChargeStates();
            refreshStoreTab2Items();
        }
        else
        {
            getGem(7768);
        }
    }

    /// <summary>
    /// 购买双倍金币
    /// </summary>
    public void buyDoubleCoin()
    {
        if (!PersistentSingleton<RTTimeManager>.Instance.flag)
        {
            PersistentSingleton<RTTimeManager>.Instance.popMsg();
            return;
        }

        Umeng.Analytics.Event("BuyClick", "DoubleCoin");
        ipaManager.BuyProductID(SDConstants.product_10);
    }

    /// <summary>
    /// 购买双倍金币成功
    /// </summary>
    public void buyDoubleCoinSuccess()
    {
        Debug.Log("pelnolix buyDoubleCoinSuccess");
        GA.Pay(6.00, GA.PaySource.Paypal, 2.00);
        Umeng.Analytics.Event("BuySuccess", "DoubleCoin");
        if (PersistentSingleton<SDGameManager>.Instance.channelType == SDConstants.ChannelType.ADSONLY)
        {
            // An unassigned panel field is filled by searching this object and its parents for an
            // RTDoubleCoinPanel, and the result is kept for later calls.
            if (doubleCoinPanelAdsOnly == null)
            {
                Debug.Log("pelnolix doubleCoinPanelAdsOnly 为空");
                doubleCoinPanelAdsOnly = transform.GetComponentInParent<RTDoubleCoinPanel>();
            }
            doubleCoinPanelAdsOnly.buyDoubleCoinSuccess();
        }

        // The same purchase is routed to a different panel depending on the channel: the ads-only
        // channel uses the ads-only panel, and TapTap, official and ObmeLio use the official panel.
        // Any other channel updates no panel here.
        if (PersistentSingleton<SDGameManager>.Instance.channelType == SDConstants.ChannelType.TAPTAP ||
PersistentSingleton<SDGameManager>.Instance.channelType == SDConstants.ChannelType.OFFICIAL ||
PersistentSingleton<SDGameManager>.Instance.channelType == SDConstants.ChannelType.OBMELIO)
        {
            if (doubleCoinPanelOfficial == null)
            {
                Debug.Log("pelnolix doubleCoinPanelOfficial 为空");
                doubleCoinPanelOfficial = transform.GetComponentInParent<RTDoubleCoinPanel>();
            }
            doubleCoinPanelOfficial.buyDoubleCoinSuccess();
        }

        // Refreshes the rebate red dot whatever the channel is.
        if (rebateReddot != null)
        {
            rebateReddot.CheckRedDot();
        }
    }

    /// <summary>
    /// 购买LIFE BOX
    /// </summary>
    public void buyFond()
    {
        if (!PersistentSingleton<RTTimeManager>.Instance.flag)
        {
            PersistentSingleton<RTTimeManager>.Instance.popMsg();
            return;
        }

        Umeng.Analytics.Event("BuyClick", "DoubleCoin");
        ipaManager.BuyProductID(SDConstants.product_11);
    }

    /// <summary>
    /// 购买LIFE BOX成功
    /// </summary>
    public void buyFondSuccess()
    {
        // The actual reward is delegated to signUpPanel when one is assigned. Without it, this
        // method only records analytics and refreshes the red dot.
        Debug.Log("pelnolix buyFondSuccess");
        GA.Pay(98.00, GA.PaySource.Paypal, 2.00);
        Umeng.Analytics.Event("BuySuccess", "Fond");
        if (signUpPanel != null)
        {
            signUpPanel.buyFondSuccess();
        }
        if (rebateReddot != null)
        {
            rebateReddot.CheckRedDot();
        }
    }
    /// <summary>
    /// 限购召唤
    /// </summary>
    public void buySummon()
    {
        // There are three gates before buying: the time flag, a daily count below 3, and free
        // inventory for handheld, armor, stone and potion items. The count rises only in
        // buySummonSuccess, so a purchase that never completes does not use up a daily slot.
        if (!PersistentSingleton<RTTimeManager>.Instance.flag)
        {
            PersistentSingleton<RTTimeManager>.Instance.popMsg();
            return;
        }

        if (PersistentSingleton<SDDataManager>.Instance.settingData.lastBuySummonNum >= 3)
        {
            //Popout商店「购买次数已用完」
            string text = SDGameManager.T("今日购买次数已用完");
            SLPopoutController.CreatePopoutMessage(text, 901, null);
            return;
        }

        if(PersistentSingleton<SDDataManager>.Instance.checkHandheldUnequipedUpToMaxNum(false) || PersistentSingleton<SDDataManager>.Instance.checkArmorUnequipedUpToMaxNum(false)
            || PersistentSingleton<SDDataManager>.Instance.checkStoneUnequipedUpToMaxNum(false)  || PersistentSingleton<SDDataManager>.Instance.checkPotionUpToMaxNum(2))
        {
            //请清理库存
            string text = SDGameManager.T("Inventory_Full_Buy");
            SLPopoutController.CreatePopoutMessage(text, 901, null);
            return;
        }
        Umeng.Analytics.Event("BuyClick", "Summon");
        ipaManager.BuyProductID(SDConstants.product_12);
    }

    /// <summary>
    /// 购买限购召唤成功
    /// </summary>
    public void buySummonSuccess()
    {
        Debug.Log("pelnolix buySummonSuccess");
        GA.Pay(6.00, GA.PaySource.Paypal, 2.00);
        Umeng.Analytics.Event("BuySuccess", "Summon");
        // This raises the same counter that initInPurchaseStore resets on a new day. The label
        // shows it against the fixed limit of 3.
        PersistentSingleton<SDDataManager>.Instance.settingData.lastBuySummonNum++;
        if (summonTimesText != null)
        {
            summonTimesText.text = SDGameManager.T("doubleCoinTimesLeft_2") + PersistentSingleton<SDDataManager>.Instance.settingData.lastBuySummonNum + "/3";
        }
        if (summonPanel != null)
        {
            summonPanel.summonSuccess();
        }
    }

    /// <summary>
    /// 购买新手礼物
    /// </summary>
    public void buyNoviceGift()
    {
        // currNoviceGoldNum takes the offered amount for the popup text. giftType is read inside
        // the confirm callback, so its value at the moment of the tap picks product_4, 5 or 6;
        // cancelling buys nothing.
        Umeng.Analytics.Event("BuyClick", "NewbiePackage");
        currNoviceGoldNum = noviceGoldNum;
        SLPopoutController.CreateNoviceGiftPurchasePopoutAlert(SDGameManager.T("NOVICE_GIFT_TITLE"), "X" + currNoviceGoldNum, 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimOrCancel,
            (c, d) =>
            {
                if (d == SLPopoutController.PopoutWindowAlertActionType.OnConfirm)
                {
                    if (giftType == SDConstants.NovinceGiftType.NovinceGiftType1)
                    {
                        ipaManager.BuyProductID(SDConstants.product_4);
                    }
                    else if (giftType == SDConstants.NovinceGiftType.NovinceGiftType2)
                    {
                        ipaManager.BuyProductID(SDConstants.product_5);
                    }
                    else if (giftType == SDConstants.NovinceGiftType.NovinceGiftType3)
                    {
                        ipaManager.BuyProductID(SDConstants.product_6);
                    }
                }
            }
            , "Windows/PopoutNoviceGiftPurchaseConfirmCon");
    }

    /// <summary>
    /// 购买新手礼物1
    /// </summary>
    public void buyNoviceGift1()
    {
        // Sets the amount and type for gift 1 and then opens the shared confirm popup.
        // buyNoviceGift2 and 3 do the same with 15000 and 50000.
        noviceGoldNum = 5000;
        giftType = SDConstants.NovinceGiftType.NovinceGiftType1;
        buyNoviceGift();
    }

    /// <summary>
    /// 购买新手礼物2
    /// </summary>
    public void buyNoviceGift2()
    {
        noviceGoldNum = 15000;
        giftType = SDConstants.NovinceGiftType.NovinceGiftType2;
        buyNoviceGift();
    }

    /// <summary>
    /// 购买新手礼物3
    /// </summary>
    public void buyNoviceGift3()
    {
        noviceGoldNum = 50000;
        giftType = SDConstants.NovinceGiftType.NovinceGiftType3;
        buyNoviceGift();
    }

    /// <summary>
    /// 购买每日新手礼包
    /// </summary>
    public void buyDailyNoviceGift()
    {
        // The package adds one potion, so the purchase is refused up front when the potion
        // inventory check (argument 1) reports it full.
        if (PersistentSingleton<SDDataManager>.Instance.checkPotionUpToMaxNum(1))
        {
            //请清理库存
            string text = SDGameManager.T("Inventory_Full_Buy");
            SLPopoutController.CreatePopoutMessage(text, 901, null);
            return;
        }

        Umeng.Analytics.Event("BuyClick", "NewbiePackage");
        currNoviceGoldNum = 10000;
        SLPopoutController.CreateDailyNoviceGiftPurchasePopoutAlert(SDGameManager.T("NOVICE_GIFT_TITLE"), "X" + currNoviceGoldNum, 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimOrCancel,
            (c, d) =>
            {
                if (d == SLPopoutController.PopoutWindowAlertActionType.OnConfirm)
                {
                    ipaManager.BuyProductID(SDConstants.product_13);
                }
            }
            , "Windows/PopoutDailyNoviceGiftPurchaseConfirmCon");
    }

    /// <summary>
    /// 购买每日新手礼包 成功
    /// </summary>
    public void purchaseDailyNoviceGiftSuccess()
    {
        // Grants a random potion and shows it with its CSV image and translated name; both stay
        // empty if no row matches. It then adds 10000 coins, 20 gems and 20 tickets, stamps
        // today's date, and refreshes the button, which disables it for the rest of the day.
        Debug.Log("pelnolix== Purchase Newbie Package Success");
        Umeng.Analytics.Event("BuySuccess", "NewbiePackage");
        hideLoading();

        int id = getRandomPermanentStoneId();
        string pimg = string.Empty;
        string pname = string.Empty;
        List<Dictionary<string, string>> configData = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("potion");
        for (int i = 0; i < configData.Count; i++)
        {
            Dictionary<string, string> row = configData[i];
            if (row["id"] == id.ToString())
            {
                pname = SDGameManager.T("POTION_NAME_" + id);
                pimg = row["image"];
                break;
            }
        }
        PersistentSingleton<SDDataManager>.Instance.addPotion(id, false, 1);

        Debug.Log("pelnolix== currNoviceGoldNum" + currNoviceGoldNum);
        currNoviceGoldNum = 10000; //每日礼包固定为10000
        SLPopoutController.CreateDailyNoviceGiftBuySuccessPopoutAlert(pimg, pname, SDGameManager.T("YouGot"), "X" + currNoviceGoldNum, 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimOrCancel, null, "Windows/PopoutNoviceGiftPurchaseSuccessConfirmCon");

        //弹框 获得新手礼物奖励
        PersistentSingleton<SDDataManager>.Instance.AddCoin(currNoviceGoldNum);
        // Gems are changed directly instead of through getGem, which is why the 20 tickets are
        // added separately below.
        PersistentSingleton<SDDataManager>.Instance.ChangeGem(20);

        PersistentSingleton<SDDataManager>.Instance.settingData.lastGetDailyGiftTime = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime().ToString("yyyyMMdd");

        PersistentSingleton<SDDataManager>.Instance.changeAdsTicketsNum(20);
        refreshAdsTicketsNum();

        refreshDailyNewbiePackage();
    }

    /// <summary>
    /// Builds a weighted pool in which id 10078 + i appears countList[i] times. With weights of 5
    /// at i = 0, 3, 6 and 9, the pool holds 20 entries and each of 10078, 10081, 10084 and 10087
    /// has a 1 in 4 chance. Zero-weight ids can never come up. An all-zero weight list would leave
    /// the pool empty, and the index below would then throw.
    /// </summary>
    public int getRandomPermanentStoneId()
    {
        int id = 0;
        List<int> idStringList = new List<int>();
        List<int> countList = new List<int>() { 5, 0, 0, 5, 0, 0, 5, 0, 0, 5, 0, 0 };
        for (int i = 0; i < 12; i++)
        {
            for (int j = 0; j < countList[i]; j++)
            {
                idStringList.Add(10078 + i);
            }
        }

        int sIndex = idStringList[UnityEngine.Random.Range(0, idStringList.Count)];
        id = sIndex;
        return id;
    }

    public void createTicketInfoPopout()
    {
        string msg = SDGameManager.T("TICKET_NO_ADS");

        if (PersistentSingleton<SDGameManager>.Instance.channelType == SDConstants.ChannelType.OBMELIO)
        {
            msg = SDGameManager.T("TICKET_NO_ADS_2");
        }

        SLPopoutController.CreatePopoutAlert(string.Empty, msg, 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimMessage, null, string.Empty);
    }




    /// <summary>
    /// 购买新手礼包 成功
    /// </summary>
    public void purchaseNoviceGiftSuccess()
    {
        // Grants the equipment, coins, gems and tickets of the gift named by giftType, marks that
        // gift finished and stops its countdown. It runs either directly or through Update when
        // isNoviceGiftPurchased is set.
        Debug.Log("pelnolix== Purchase Newbie Package Success");
        Umeng.Analytics.Event("BuySuccess", "NewbiePackage");
        hideLoading();

        SDConstants.BonusType bonusType = SDConstants.BonusType.Handheld;
        int id = 0;
        // The equipment category falls back by capacity: handheld if there is room, otherwise
        // armor, otherwise stone. Stone is chosen even when its own inventory is also full.
        bool noHandheldCapacity = PersistentSingleton<SDDataManager>.Instance.checkHandheldUnequipedUpToMaxNum(false);
        string fileName = string.Empty;
        if (!noHandheldCapacity)
        {
            fileName = "handheld";
        }
        else
        {
            bool noArmorCapacity = PersistentSingleton<SDDataManager>.Instance.checkArmorUnequipedUpToMaxNum(false);
            if (!noArmorCapacity)
            {
                bonusType = SDConstants.BonusType.Armor;
                fileName = "armor";
            }
            else
            {
                bonusType = SDConstants.BonusType.Stone;
                fileName = "stone";
            }
        }

        // The chosen file name drives the id pick, the CSV lookup for name, image, star level and
        // type, and the add call below, so all three must agree.
        id = getEquipGoodId(fileName);

        string pimg = string.Empty;
        string pname = string.Empty;
        int pstar = 0;
        int ptype = 0;
        List<Dictionary<string, string>> configData = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV(fileName);
        for (int i = 0; i < configData.Count; i++)
        {
            Dictionary<string, string> row = configData[i];
            if (PersistentSingleton<SDDataManager>.Instance.getInteger(row["id"]) == id)
            {
                pname = PersistentSingleton<SDDataManager>.Instance.getEquipNameTranslation(row["name"]);
                pimg = row["image"];
                pstar = PersistentSingleton<SDDataManager>.Instance.getInteger(row["level"]);
                ptype = getEquipType(fileName, id);
                break;
            }
        }

        // With DEBUG_HIDE_EQUIP on, the item is still looked up and shown in the popup but is not
        // added to the inventory.
        if (!PersistentSingleton<SDGameManager>.Instance.DEBUG_HIDE_EQUIP)
        {
            if (bonusType == SDConstants.BonusType.Handheld)
            {
                PersistentSingleton<SDDataManager>.Instance.addHandheld(id, pstar, 0, ptype);
            }
            else if (bonusType == SDConstants.BonusType.Armor)
            {
                PersistentSingleton<SDDataManager>.Instance.addArmor(id, pstar, 0, ptype);
            }
            else if (bonusType == SDConstants.BonusType.Stone)
            {
                PersistentSingleton<SDDataManager>.Instance.addStone(id, pstar, 0, ptype);
            }
        }

        Debug.Log("pelnolix== currNoviceGoldNum" + currNoviceGoldNum);
        // The coin amount is taken again from giftType rather than from the value stored when the
        // popup opened.
        if (giftType == SDConstants.NovinceGiftType.NovinceGiftType1)
        {
            currNoviceGoldNum = 5000;
        }
        else if (giftType == SDConstants.NovinceGiftType.NovinceGiftType2)
        {
            currNoviceGoldNum = 15000;
        }
        else if (giftType == SDConstants.NovinceGiftType.NovinceGiftType3)
        {
            currNoviceGoldNum = 50000;
        }
        SLPopoutController.CreateNoviceGiftBuySuccessPopoutAlert(pimg, pname, SDGameManager.T("YouGot"), "X" + currNoviceGoldNum, 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimOrCancel,null, "Windows/PopoutNoviceGiftPurchaseSuccessConfirmCon");
        
        //弹框 获得新手礼物奖励
        PersistentSingleton<SDDataManager>.Instance.AddCoin(currNoviceGoldNum);
        PersistentSingleton<SDDataManager>.Instance.ChangeGem(20);

        if (giftType == SDConstants.NovinceGiftType.NovinceGiftType1)
        {
            PersistentSingleton<SDDataManager>.Instance.settingData.NoviceGift1Finish = 1;
        }
        else if (giftType == SDConstants.NovinceGiftType.NovinceGiftType2)
        {
            PersistentSingleton<SDDataManager>.Instance.settingData.NoviceGift2Finish = 1;
        }
        else if (giftType == SDConstants.NovinceGiftType.NovinceGiftType3)
        {
            PersistentSingleton<SDDataManager>.Instance.settingData.NoviceGift3Finish = 1;
        }
        // Setting -1 stops Update's countdown right away, before the refresh below picks the next
        // gift.
        remainT = -1;

        PersistentSingleton<SDDataManager>.Instance.changeAdsTicketsNum(20);
        refreshAdsTicketsNum();

        if (noviceGift != null)
        {
            Debug.Log("pelnolix noviceGift != null");
            noviceGift.gameObject.SetActive(false);
        }
        // The next-gift refresh calls sit inside this check, so they run only when
        // redDotController is assigned.
        if (redDotController != null)
        {
            Debug.Log("pelnolix redDotController != null");
            redDotController.CheckRedDot();
            refreshNoviceGiftState();
            refreshThreeNoviceGiftState();
        }
    }

    /// <summary>
    /// Keeps only the rows whose rarity matches the randomly drawn value and whose id is not 9999,
    /// then picks one of them uniformly. If no row matches, Random.Range(0, 0) returns 0 and
    /// reading tempConfig[0] throws.
    /// </summary>
    public int getEquipGoodId(string fileName)
    {
        int id = 0;
        List<Dictionary<string, string>> configData = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV(fileName);
        List<Dictionary<string, string>> tempConfig = new List<Dictionary<string, string>>();
        int currLevel = PersistentSingleton<SDGameManager>.Instance.currentLevel;
        int rarity = PersistentSingleton<SDDataManager>.Instance.getRandomRarityByProb(0f, 0f, 0f, 0f, 1);
        for (int i = 0; i < configData.Count; i++)
        {
            Dictionary<string, string> row = configData[i];
            if (row["id"] != "9999" && row["rarity"] == rarity.ToString())
            {
                tempConfig.Add(row);
            }
        }

        int index = UnityEngine.Random.Range(0, tempConfig.Count);
        id = PersistentSingleton<SDDataManager>.Instance.getInteger(tempConfig[index]["id"]);

        return id;
    }

    /// <summary>
    /// Scans every row without stopping, so when ids repeat, the last matching row decides. The
    /// type string is parsed by the parser for that file. Any file name other than armor, handheld
    /// or stone, or an id with no row, gives 0.
    /// </summary>
    public int getEquipType(string fileName, int id)
    {
        int ptype = 0;
        List<Dictionary<string, string>> configData = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV(fileName);
        for (int i = 0; i < configData.Count; i++)
        {
            Dictionary<string, string> row = configData[i];
            if (row["id"] == id.ToString())
            {
                if (fileName == "armor")
                    ptype = (int)PersistentSingleton<SDDataManager>.Instance.getArmorTypeByString(row["type"]);
                else if (fileName == "handheld")
                    ptype = (int)PersistentSingleton<SDDataManager>.Instance.getHandheldTypeByString(row["type"]);
                else if (fileName == "stone")
                    ptype = (int)PersistentSingleton<SDDataManager>.Instance.getStoneTypeByString(row["type"]);
            }
        }
        return ptype;
    }

    void Update()
    {
        // The flag is cleared before replaying, so each completed order fetch replays its
        // incomplete order ids through shopListener.PaySuccess only once.
        if (PersistentSingleton<RTObmeLioPay>.Instance.flagAllOrderFetchSuccess)
        {
            PersistentSingleton<RTObmeLioPay>.Instance.flagAllOrderFetchSuccess = false;
            if (PersistentSingleton<RTObmeLioPay>.Instance.uncompleteOrderIds != null)
            {
                for (int i = 0; i < PersistentSingleton<RTObmeLioPay>.Instance.uncompleteOrderIds.Count; i++)
                {
                    shopListener.PaySuccess(PersistentSingleton<RTObmeLioPay>.Instance.uncompleteOrderIds[i]);
                }
            }
        }

        // The early return skips the countdown for this frame. purchaseNoviceGiftSuccess has
        // already set remainT to -1 or restarted it through the refresh.
        if (isNoviceGiftPurchased)
        {
            isNoviceGiftPurchased = false;
            purchaseNoviceGiftSuccess();
            return;
        }

        if (remainT < 0)
            return;
        remainT -= Time.deltaTime;
        // The cast happens before the division. For remainT 3725.4: (int) gives 3725, h = 1, m =
        // 125 / 60 = 2, s = 5, and the text reads 01:02:05.
        int h = (int)remainT / 3600;
        int m = ((int)remainT % 3600) / 60;
        int s = (int)remainT % 60;
        string time = (h < 10 ? ("0") : (string.Empty)) + h + ":" + (m < 10 ? ("0") : (string.Empty)) + m + ":" + (s < 10 ? ("0") : (string.Empty)) + s;
        if (cdTimeText != null)
            cdTimeText.text = time;

        // When time runs out the offers are rebuilt. An unfinished gift then gets a fresh remainT
        // from its stored start time, which is now past 24 hours and therefore negative, so the
        // timer stops.
        if (remainT <= 0)
        {
            refreshNoviceGiftState();
            refreshThreeNoviceGiftState();
        }
    }
}
