/*
 * Runs a button group that pays for an action with an ad ticket, gems or gold and then fires
 * onSuccessEvent. initAdsBtn chooses the visible button: the ticket button while tickets remain,
 * otherwise the gem button, because checkIfShowAds returns false. Each successful payment rebuilds
 * the buttons. A shortfall shows a message and opens a store.
 */
using UnityEngine;

using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;
using UnityEngine.Events;
using GameCenterPlugin;

public class RTCommonAdsBtn : MonoBehaviour
{

    public SLPlayerInfoController playerInfoController;
    public Transform adsBtn;
    public Transform adsTicketBtn;
    public Transform gemBtn;

    public int adsTicketsNum;

    public UnityEngine.UI.Text adsTicketsNumText;
    public UnityEngine.UI.Text gemNumText;
    public UnityEngine.UI.Text goldNumText;

    public SDConstants.AdsRewardType type;

    public UnityEvent onSuccessEvent;

    private void Start()
    {
        initAdsBtn();
    }

    public void initAdsBtn()
    {
        adsTicketsNum = PersistentSingleton<SDDataManager>.Instance.getAdsTicketsNum();
        if (adsTicketsNum > 0)
        {
            adsTicketsNumText.text = SDGameManager.T("LEFT") + " " + adsTicketsNum;
            adsBtn.gameObject.SetActive(false);
            adsTicketBtn.gameObject.SetActive(true);
            gemBtn.gameObject.SetActive(false);
        }
        else
        {
            if (checkIfShowAds())
            {
                adsBtn.gameObject.SetActive(true);
                adsTicketBtn.gameObject.SetActive(false);
                gemBtn.gameObject.SetActive(false);

            }
            else
            {
                adsBtn.gameObject.SetActive(false);
                adsTicketBtn.gameObject.SetActive(false);
                gemBtn.gameObject.SetActive(true);
                gemNumText.text = "" + gemNum;

            }
        }
    }

    /// <summary>
    /// gemNum stays at 2; goldNum starts at 2000 until refreshGoldUpgradePrice rescales it.
    /// </summary>
    private int gemNum = 2;
    private Number goldNum = new Number("2000");
    public void refreshGoldUpgradePrice(int itemRarity)
    {
        // The price is 2000 times 5^(rarity-1), with the power truncated to int: rarity 1 gives
        // 2000 and rarity 3 gives 50000. Rarity 0 gives a multiplier of 0, because 0.2 truncates
        // to 0.
        goldNum = new Number("2000") * (int)UnityEngine.Mathf.Pow(5, (float)(itemRarity - 1));
        if (goldNumText != null)
        {
            goldNumText.text = "<color=#FFFFFF>①</color> " + goldNum;
        }
    }

    public bool checkIfShowAds()
    {
		return false;
    }

    public void adsTicketBtnTapped()
    {
        // The ticket is spent before the event fires; initAdsBtn then switches to the gem button
        // once the count reaches 0.
        PersistentSingleton<SDDataManager>.Instance.changeAdsTicketsNum(-1);
        if (onSuccessEvent != null)
        {
            onSuccessEvent.Invoke();
        }
        initAdsBtn();
    }

    public void gemBtnTapped()
    {
        int gem = PersistentSingleton<SDDataManager>.Instance.GetGem();
        // The balance only has to reach the price, so an exact amount is enough.
        if (gem >= gemNum)
        {

            PersistentSingleton<SDDataManager>.Instance.ChangeGem(-gemNum);
            if (onSuccessEvent != null)
            {
                onSuccessEvent.Invoke();
            }
            initAdsBtn();

        }
        else
        {
            string content = SDGameManager.T("DiamondNotEnough");
            SLPopoutController.CreatePopoutMessage(content, 901, null);
            PersistentSingleton<SDGameManager>.Instance.goToStore(playerInfoController);
        }
    }

    public void goldBtnTapped()
    {
        if (PersistentSingleton<SDDataManager>.Instance.GetCoin() >= goldNum)
        {
            PersistentSingleton<SDDataManager>.Instance.SubCoin(goldNum);
            if (onSuccessEvent != null)
            {
                onSuccessEvent.Invoke();
            }
            initAdsBtn();
        }
        else
        {
            string content = SDGameManager.T("CoinsNotEnough");
            SLPopoutController.CreatePopoutMessage(content, 901, null);
            playerInfoController.inPurchaseStoreBtnTapped();
        }
    }

}
