/*
 * Runs a tabbed sign-up reward panel with four tabs. initSignUpPanel sets signType to -1 and opens
 * tab 0. btnTappedByIndex highlights one tab button, shows its panel, sets up that tab's items,
 * and then calls refershGetrewardBtn to gray out the shared claim button when today's reward is
 * already taken. getSignUpReward sends a claim to the current tab: tabs 0 and 1 use the item
 * flagged isCurrGetRewardDay, and tab 3 grants 5 gems once per calendar day, keyed by a yyyyMMdd
 * string in settingData. signType is the shared state, and resetting it to -1 forces the next tab
 * call to rebuild.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RTSignUpPanel : MonoBehaviour
{
    /// <summary>
    /// Items for tab 1; each item's array position becomes its dayIndex.
    /// </summary>
    public RTSignUpItem[] signUpItems;
    /// <summary>
    /// Items for tab 0, set up through initSignUp7Item and claimed through getSignUpDays7Reawrd.
    /// </summary>
    public RTSignUpItem[] signUp7Items;
    /// <summary>
    /// Fund rows for tab 2; each row's array position becomes its fondIndex.
    /// </summary>
    public RTSingleFond[] fondItems;
    public RTRedDotSignUp redDotSignUp;

    public Transform rareHeroInfoPanel;
    public Transform getKnightAnim;
    /// <summary>
    /// Gray effect on the single claim button that all tabs share; enabled means the current tab's
    /// reward is already taken.
    /// </summary>
    public _2dxFX_GrayScale grayScale;
    /// <summary>
    /// Index of the tab on screen; -1 means none, so the next btnTappedByIndex call always
    /// rebuilds.
    /// </summary>
    public int signType;

    /// <summary>
    /// btnImgs and signPanels are indexed in parallel by tab. btnSps[1] is the selected sprite and
    /// btnSps[0] the unselected one.
    /// </summary>
    public Image[] btnImgs;
    public Sprite[] btnSps;
    public Transform[] signPanels;
    public Transform fondBuyBtn;
    public RTIPAManager ipaManager;
    // Use this for initialization
    void Start()
    {

    }
    public void initSignUpPanel()
    {
        // Without this reset, reopening the panel while tab 0 was last shown would make
        // btnTappedByIndex(0) return early and skip the refresh.
        signType = -1;
        PersistentSingleton<RTTimeManager>.Instance.checkRealNetTime(false);
        btnTappedByIndex(0);
    }
    public void btnTappedByIndex(int index)
    {
        // Tapping the tab already on screen does nothing.
        if (index != signType)
        {
            signType = index;

            for (var i = 0; i < btnImgs.Length; i++)
            {
                // For example, with four buttons and index 2, the sprites become 0, 0, 1, 0.
                var sindex = i == signType ? 1 : 0;
                btnImgs[i].sprite = btnSps[sindex];
                if (signPanels[i].gameObject.activeSelf && i != signType)
                {
                    signPanels[i].gameObject.SetActive(false);
                }
            }

            // index must be a valid position in signPanels, or this line throws.
            signPanels[signType].gameObject.SetActive(true);

            if (signType == 0)
            {
                for (var i = 0; i < signUp7Items.Length; i++)
                {
                    var signUpItem = signUp7Items[i];
                    // dayIndex is set before init, so the order of items in the inspector is the
                    // day order.
                    signUpItem.dayIndex = i;
                    signUpItem.initSignUp7Item();
                }
            }
            else if (signType == 1)
            {
                for (var i = 0; i < signUpItems.Length; i++)
                {
                    var signUpItem = signUpItems[i];
                    signUpItem.dayIndex = i;
                    signUpItem.initSignUpItem();
                }
            }
            else if (signType == 2)
            {
                for (var i = 0; i < fondItems.Length; i++)
                {
                    var singleFond = fondItems[i];
                    singleFond.fondIndex = i;
                    singleFond.initFond();
                }

                // The buy button stays visible until the fund purchase is recorded.
                fondBuyBtn.gameObject.SetActive(!PersistentSingleton<SDDataManager>.Instance.settingData.fondPurchaseState);
            }
            else if (signType == 3)
            {

            }
            refershGetrewardBtn(signType);
        }
    }
    /// <summary>
    /// For tabs 0 and 1, uses the first item flagged as today's claim day. If no item is flagged,
    /// or the tab is 2, grayScale keeps its previous state.
    /// </summary>
    public void refershGetrewardBtn(int index)
    {
        if (index == 0)
        {
            for (var i = 0; i < signUp7Items.Length; i++)
            {
                var signUpItem = signUp7Items[i];
                if (signUpItem.isCurrGetRewardDay)
                {
                    if (signUpItem.isRewardReceived)
                    {
                        grayScale.enabled = true;
                    }
                    else
                    {
                        grayScale.enabled = false;
                    }
                    break;
                }
            }
        }
        else if (index == 1)
        {
            for (var i = 0; i < signUpItems.Length; i++)
            {
                var signUpItem = signUpItems[i];
                if (signUpItem.isCurrGetRewardDay)
                {
                    if (signUpItem.isRewardReceived)
                    {
                        grayScale.enabled = true;
                    }
                    else
                    {
                        grayScale.enabled = false;
                    }
                    break;
                }
            }
        }
        else if (index == 2)
        {

        }
        else if (index == 3)
        {
            // An empty stored date is replaced with a fixed past date before the comparison.
            if (PersistentSingleton<SDDataManager>.Instance.settingData.lastGetDailyGem5Time == string.Empty)
            {
                PersistentSingleton<SDDataManager>.Instance.settingData.lastGetDailyGem5Time = "19700101";
            }
            string lastTimeString = PersistentSingleton<SDDataManager>.Instance.settingData.lastGetDailyGem5Time;
            DateTime currTime = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime();
            // Grays the button when the stored yyyyMMdd string equals today's date in the same
            // format.
            if (currTime.ToString("yyyyMMdd") == lastTimeString)
            {
                grayScale.enabled = true;
            }
            else
            {
                grayScale.enabled = false;
            }
        }
    }
    /// <summary>
    /// Claims the reward for whichever tab signType names, then refreshes the claim button. The
    /// early returns in tab 3 skip that refresh.
    /// </summary>
    public void getSignUpReward()
    {
        if (signType == 0)
        {
            for (var i = 0; i < signUp7Items.Length; i++)
            {
                var signUpItem = signUp7Items[i];
                if (signUpItem.isCurrGetRewardDay)
                {
                    signUpItem.getSignUpDays7Reawrd();
                    break;
                }
            }
        }
        else if (signType == 1)
        {
            for (var i = 0; i < signUpItems.Length; i++)
            {
                RTSignUpItem signUpItem = signUpItems[i];
                if (signUpItem.isCurrGetRewardDay)
                {
                    signUpItem.getReawrd();
                    break;
                }
            }
        }
        else if (signType == 2)
        {

        }
        else if (signType == 3)
        {
            if (PersistentSingleton<SDDataManager>.Instance.settingData.lastGetDailyGem5Time == string.Empty)
            {
                PersistentSingleton<SDDataManager>.Instance.settingData.lastGetDailyGem5Time = "19700101";
            }
            string lastTimeString = PersistentSingleton<SDDataManager>.Instance.settingData.lastGetDailyGem5Time;
            DateTime currTime = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime();
            // A claim made again on the same day only shows a message.
            if (currTime.ToString("yyyyMMdd") == lastTimeString)
            {
                string alertString = SDGameManager.T("DAILY_SIGNUP_DONE");
                SLPopoutController.CreatePopoutMessage(alertString, 901, null);
                return;
            }
            else
            {
                // If the RTTimeManager flag is not set, a message is shown and the stored date
                // stays unchanged, so the claim can be tried again.
                if (!PersistentSingleton<RTTimeManager>.Instance.flag)
                {
                    PersistentSingleton<RTTimeManager>.Instance.popMsg();
                    return;
                }
                // The date is stored before the gems are added, which marks today as claimed.
                PersistentSingleton<SDDataManager>.Instance.settingData.lastGetDailyGem5Time = currTime.ToString("yyyyMMdd");
                getGem(5);
            }
        }
        refershGetrewardBtn(signType);
    }
    /// <summary>
    /// Shows the reward popup and then adds num gems through ChangeGem.
    /// </summary>
    public void getGem(int num)
    {
        string gemString = "<color=#FFFFFF>②</color>" + num;
        SLPopoutController.CreateGemRewardsPopoutAlert(SDGameManager.T("YouGetRewards"), gemString, 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimMessage, null, "Windows/PopoutGemRewardConfirmCon");

        PersistentSingleton<SDDataManager>.Instance.ChangeGem(num);
    }

    public void closeBtnTapped()
    {
        // Fades the panel out and then updates the sign-up red dot.
        PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(this.transform);
        redDotSignUp.CheckRedDot();
    }

    public void FondInfoBtnTapped()
    {
        string alertString = SDGameManager.T("购买后达到对应要求后可领取，每档奖励限领一次，首次通关对应关卡后激活领取状态，领取装备不受次元穿越等影响，领取奖励后不可再次领取");
        SLPopoutController.CreatePopoutAlert("", alertString, 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimMessage, null, string.Empty);
    }

    /// <summary>
    /// Needs the RTTimeManager flag, like the daily claim. Logs a BuyClick event and then starts
    /// the purchase of product_11.
    /// </summary>
    public void buyFondBtnTapped()
    {
        if (!PersistentSingleton<RTTimeManager>.Instance.flag)
        {
            PersistentSingleton<RTTimeManager>.Instance.popMsg();
            return;
        }
        Umeng.Analytics.Event("BuyClick", "Fond");
        ipaManager.BuyProductID(SDConstants.product_11);
    }

    /// <summary>
    /// Records the purchase and reopens tab 2. Resetting signType first makes the fund rows rebuild
    /// and hides the buy button.
    /// </summary>
    public void buyFondSuccess()
    {
        PersistentSingleton<SDDataManager>.Instance.settingData.fondPurchaseState = true;
        signType = -1;
        btnTappedByIndex(2);
    }
}
