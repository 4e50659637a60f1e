/*
 * Runs one ad-reward tier. index picks the number of ad views needed and the gem reward.
 * initAdsState reads this tier's view count, claim state and claim date from settingData arrays at
 * index. It resets the count and state when the claim was made on an earlier day, then updates the
 * progress bar, button sprite, gray effect and state text. btnTapped either claims the gems once
 * enough views are counted, recording state 1 and today's date, or asks adsController to play an
 * ad for this tier.
 */
using UnityEngine;
using UnityEngine.UI;

public class RTSingleAds : MonoBehaviour
{

    /// <summary>
    /// Expected to be 0–3. Any other value leaves sumTimes and gemNum at 0.
    /// </summary>
    public int index;
    public int adsTimes;
    /// <summary>
    /// sumTimes and gemNum are set only at the start of initAdsState, so btnTapped relies on
    /// initAdsState having run.
    /// </summary>
    private int sumTimes;
    private int gemNum;
    public Text  adsTimesText;
    public Image foreImg;
    public Button watchAdsBtn;
    public Image btnImg;
    public Image adsImg;

    public Sprite[] sprites;
    public _2dxFX_GrayScale grayScale;
    public Text stateText;
    public RTAdsController adsController;

    public void initAdsState()
    {
        setupGemNumAndAdsSum();
        adsTimes = PersistentSingleton<SDDataManager>.Instance.settingData.AndroidAdsSum[index];
        // A state of 1 means this tier's gems have been claimed; the stored yyyyMMdd date tells
        // whether that was today.
        if (PersistentSingleton<SDDataManager>.Instance.settingData.AndroidAdsGetState[index]==1)
        {
            string currTimeString = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime().ToString("yyyyMMdd");
            // A claim from an earlier day starts a new cycle: the count and state go back to 0 and
            // are saved. The stored date is left as it is.
            if (PersistentSingleton<SDDataManager>.Instance.settingData.AndroidAdsGetTime[index] != currTimeString)
            {
                adsTimes = 0;
                PersistentSingleton<SDDataManager>.Instance.settingData.AndroidAdsSum[index] = 0;
                PersistentSingleton<SDDataManager>.Instance.settingData.AndroidAdsGetState[index] = 0;
                PersistentSingleton<SDDataManager>.Instance.settingData.Set_AndroidAdsSum();
                PersistentSingleton<SDDataManager>.Instance.settingData.Set_AndroidAdsGetState();
                adsTimesText.text = adsTimes + "/" + sumTimes;
                setupProgress();
                watchAdsBtn.enabled = true;
                btnImg.sprite = sprites[0];
                grayScale.enabled = false;
                stateText.text = string.Empty;
                adsImg.gameObject.SetActive(true);
            }
            else if (PersistentSingleton<SDDataManager>.Instance.settingData.AndroidAdsGetTime[index] == currTimeString)
            {
                adsTimesText.text = adsTimes + "/" + sumTimes;
                setupProgress();
                watchAdsBtn.enabled = false;
                btnImg.sprite = sprites[0];
                grayScale.enabled = true;
                stateText.text = "今日已领取";
                adsImg.gameObject.SetActive(false);
            }
        }
        else
        {
            // Not claimed: below the target the button plays ads; at or above it the button
            // switches to the claim sprite.
            if (adsTimes < sumTimes)
            {
                adsTimesText.text = adsTimes + "/" + sumTimes;
                setupProgress();
                watchAdsBtn.enabled = true;
                btnImg.sprite = sprites[0];
                grayScale.enabled = false;
                stateText.text = string.Empty;
                adsImg.gameObject.SetActive(true);
            }
            else if (adsTimes >= sumTimes)
            {
                adsTimesText.text = adsTimes + "/" + sumTimes;
                setupProgress();
                watchAdsBtn.enabled = true;
                btnImg.sprite = sprites[1];
                grayScale.enabled = false;
                stateText.text = "领取";
                adsImg.gameObject.SetActive(false);
            }
        }


    }

    public void setupProgress()
    {
        // Fill ratio of views to target, capped at 1. For example, 3 of 5 gives 0.6, and 7 of 5
        // gives 1.
        float rate = (float)adsTimes / (float)sumTimes;
        rate = rate <= 1 ? rate : 1;
        foreImg.transform.localScale = new Vector3(rate, 1f, 1f);
    }

    public void setupGemNumAndAdsSum()
    {
        // Tiers: 5 views for 15 gems, 10 for 40, 25 for 100, 50 for 250.
        if (index == 0)
        {
            sumTimes = 5;
            gemNum = 15;
        }
        else if (index == 1)
        {
            sumTimes = 10;
            gemNum = 40;
        }
        else if (index == 2)
        {
            sumTimes = 25;
            gemNum = 100;
        }
        else if (index == 3)
        {
            sumTimes = 50;
            gemNum = 250;
        }

    }
    public void getGem(int num)
    {
        Debug.Log("Callback:getGem");
        string gemString = "<color=#FFFFFF>②</color>" + num;
        SLPopoutController.CreateGemRewardsPopoutAlert(SDGameManager.T("YouGetRewards"), gemString, 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimMessage, null, "Windows/PopoutGemRewardConfirmCon");

        PersistentSingleton<SDDataManager>.Instance.ChangeGem(num);
    }
    public void btnTapped()
    {
        if (adsTimes >= sumTimes)
        {
            // Grants the gems first, then saves the claimed state and today's date, then redraws
            // into the claimed view.
            getGem(gemNum);
            PersistentSingleton<SDDataManager>.Instance.settingData.AndroidAdsGetState[index] = 1;
            string currTimeString = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime().ToString("yyyyMMdd");
            PersistentSingleton<SDDataManager>.Instance.settingData.AndroidAdsGetTime[index] = currTimeString;
            PersistentSingleton<SDDataManager>.Instance.settingData.Set_AndroidAdsGetState();
            PersistentSingleton<SDDataManager>.Instance.settingData.Set_AndroidAdsGetTime();
            initAdsState();
        }
        else
        {
            // Below the target, the tier index is passed on so the controller can play an ad for
            // this tier.
            adsController.watchAdsForGems(index);
        }
    }
}
