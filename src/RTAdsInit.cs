/*
 * Connects Android video and insert ads to in-game rewards. Requests go to the current Unity
 * activity, which InitIPA looks up and caches. Completion arrives through callback methods that
 * only raise the static isRewardShouldGiven flag. Update polls that flag on the main loop, clears
 * it, reads the reward type SDGameManager holds for the pending ad, and calls one grant method;
 * most of these update SDDataManager or a linked panel. The reward type must be stored before the
 * ad is shown, and scene references such as battleManager, homeScene or equipBtn must be assigned
 * for the types that use them.
 */
using UnityEngine;
using System;
using UMengWithCSharp;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using Stores;
using LTUnityPlugin;
using GameCenterPlugin;

public class RTAdsInit : MonoBehaviour {

    public AndroidAdSdk androidAdSdk;
	public CallbackExample callbackExample;

    private string TAG = "PelnolixYomob";

    /// <summary>
    /// Static so the nested listener class, which holds no instance reference, can set it; Update
    /// reads and clears it once per completion.
    /// </summary>
    public static bool isRewardShouldGiven = false;		//标识是否需要奖励

    public SDGameSuccess gameSuccess;
    public SDGameSuccess gameSuccessHut;
    public RTHirePanel hirePanel;
	public RTStorePanel storePanel;
    public RTGameRevive revivePanel;
    public RTStoreItemDetail bonusEquipDeatil;
    public SDBattleManager battleManager;
    public SDHomeScene homeScene;
    public RTForgeSuccess forgeSuccess;

    public RTDoubleCoinPanel doubleCoinPanelAdsOnly;

    public Transform equipBtn;					//ios随机装备刷新按钮

    /// <summary>
    /// Level and rarity of the row last picked by getEquipGoodId; getRandomEquip reads them right
    /// after that call to fill the detail panel.
    /// </summary>
    private int bonusLv;
    private int bonusRarity;

    /// <summary>
    /// Listener for the Android video SDK: any dismissal raises the reward flag whatever the result
    /// string says, and failures are only logged.
    /// </summary>
    public class CallbackExample: AndroidVideoAdListener
	{
		public CallbackExample(){

		}

		public void onAdsDismissed(string blockId,string result){
			isRewardShouldGiven = true;
			Debug.Log("video complete: " + blockId + "   " + result + " give reward:" + isRewardShouldGiven);
		}
		public void onAdsPresent(string blockId){
			Debug.Log("video shown start");
		}
        public void onAdsFailure(string error) {
            Debug.Log("video error:" + error);
        }

	}

    /// <summary>
    /// Sends the readiness check to the Java activity and returns at once; isVideoReady changes
    /// only through ALI_SetVideoAdsReady and ALI_SetVideoAdsNotReady.
    /// </summary>
    public void ALI_CheckVideoAdsReady() {
        if (!this.InitIPA()) {
            return;
        }
        m_ANObj.Call("CheckVideoAdsReady", "");
        Debug.Log("Pelnolix CheckVideoAdsReady processing");
    }

    public static bool isVideoReady;
    public void ALI_SetVideoAdsReady() {
        isVideoReady = true;
    }
    public void ALI_SetVideoAdsNotReady() {
        isVideoReady = false;
    }
    public bool ALI_GetVideoAdsReady() {
        Debug.Log("Pelnolix ALI_GetVideoAdsReady:" + isVideoReady);
        return isVideoReady;
    }

    /// <summary>
    /// When InitIPA fails this only logs and returns, so no ad plays and no reward flag is raised.
    /// </summary>
    public void ALI_ShowVideoAds(string blockID) {
        if (!this.InitIPA()) {
            return;
        }
        m_ANObj.Call("ShowVideoAds", blockID);
        Debug.Log("Pelnolix ALI_ShowVideoAds processing:" + blockID);
    }

    public void ALI_ShowInsertAds() {
        if (!this.InitIPA()) {
            return;
        }
        m_ANObj.Call("ShowInsertAds", "");
        Debug.Log("Pelnolix ALI_ShowInsertAds processing");
    }

    /// <summary>
    /// Same effect as OnAdComplete and the listener's onAdsDismissed; the grant itself is deferred
    /// to Update.
    /// </summary>
    public void ALI_AdsComplete() {
        Debug.Log("Pelnolix ALI_AdsComplete");
        isRewardShouldGiven = true;
    }

    public void ALI_AdsFail() {
        Debug.Log("Pelnolix ALI_AdsFail");
    }

    /// <summary>
    /// Cached handle to the current Android activity; it stays null until InitIPA succeeds.
    /// </summary>
    AndroidJavaObject m_ANObj;
    /// <summary>
    /// Looks up UnityPlayer.currentActivity on first use and keeps it. A thrown exception (for
    /// example off Android) or a null result returns false, and the lookup is tried again on the
    /// next call.
    /// </summary>
    private bool InitIPA() {
        if (m_ANObj == null) {
            try {
                Debug.Log("Pelnolix Init IPA......");
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                m_ANObj = jc.GetStatic<AndroidJavaObject>("currentActivity");
            } catch {
                Debug.Log("Pelnolix Init IPA Fail");
                return false;
            }
        }
        if (m_ANObj == null) {
            Debug.Log("Pelnolix Init IPA Not Found");
            return false;
        }
        return true;
    }

    void Update() {
        if (isRewardShouldGiven)
        {
            // Cleared before dispatch, so one completion grants exactly one reward even if the
            // flag is set again during the grant.
            isRewardShouldGiven = false;

            // The type was stored on SDGameManager by the code that requested the ad; a type
            // matching no branch still counts toward WatchAdsSuccessNum below.
            SDConstants.AdsRewardType type = PersistentSingleton<SDGameManager>.Instance.type;
            Debug.Log("Pelnolix giving reward:" + type);

            // Every completed ad is logged to Umeng under the reward type's name before the grant.
            Umeng.Analytics.Event("adsComplete", type.ToString());

            if (type == SDConstants.AdsRewardType.REVIVE)
            {
                revive();
            }
            else if (type == SDConstants.AdsRewardType.DOUBLECOIN)
            {
                doubleCoin();
            }
            else if (type == SDConstants.AdsRewardType.COIN500)
            {
                // On the ADSONLY channel, COIN500 completes the double-coin purchase instead of
                // paying 500 coins.
                if (PersistentSingleton<SDGameManager>.Instance.channelType == SDConstants.ChannelType.ADSONLY)
                {
                    buyDoubleCoinSuccess();
                }
                else
                {
                    getCoin(new Number("500"));
                }
            }
            else if (type == SDConstants.AdsRewardType.Gem5)
            {
                getGem(2);
                // The watch time is saved as a 14-digit yyyyMMddHHmmss string before homeScene
                // refreshes its watch-video button.
                string timeWatchVideoFor5Gem = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime().ToString("yyyyMMddHHmmss");
                PersistentSingleton<SDDataManager>.Instance.settingData.watchVideoFor5Gem = timeWatchVideoFor5Gem;
                if (homeScene != null)
                {
                    homeScene.checkWatchVideoBtn();
                }
            }
            else if (type == SDConstants.AdsRewardType.Gem10)
            {
                if (PersistentSingleton<SDGameManager>.Instance.channelType == SDConstants.ChannelType.ADSONLY)
                {
                    // watchAdsType is the index into settingData.AndroidAdsSum that
                    // addWatchAdsTimes increments.
                    addWatchAdsTimes(PersistentSingleton<SDGameManager>.Instance.watchAdsType);
                }
                else
                {
                    getGem(2);
                }
            }
            else if (type == SDConstants.AdsRewardType.KnightsRefresh)
            {
                refreshKnights();
            }
            else if (type == SDConstants.AdsRewardType.GoodsRefresh)
            {
                refreshGoods();
            }
            else if (type == SDConstants.AdsRewardType.RandomEquip)
            {
                getRandomEquip();
                // equipBtn must be assigned for this type; the button is hidden after the
                // equipment is granted.
                equipBtn.gameObject.SetActive(false);
            }
            else if (type == SDConstants.AdsRewardType.FreeCoin)
            {
                getFreeCoin();
            }else if(type == SDConstants.AdsRewardType.UpgadeEquip){
				// The upgrade reward only takes effect when a forge-success panel is linked.
				if (forgeSuccess != null) {
					forgeSuccess.upgradeBtnTapped ();
				}
			}

            // Counts every handled completion, whichever branch ran.
            PersistentSingleton<SDDataManager>.Instance.settingData.WatchAdsSuccessNum++;
        }

    }

    /**
	 * 初始化广告sdk
	 */
	void Start () {
        // Readiness is requested once when the component starts.
        initADsSDK();
    }

	public void initADsSDK(){
		ALI_CheckVideoAdsReady();
	}

	//激励视频播放完成
	public void OnAdComplete(string ret){
		Debug.Log(TAG+":OnAdComplete");
		isRewardShouldGiven = true;
	}
	
	public void OnAdRewardSuccess(string ret){
		Debug.Log(TAG+":OnAdRewardSuccess");
	}
	
	public void OnAdRewardFailed(string error){
		Debug.Log(TAG+":OnAdRewardFailed");
	}

    /// <summary>
    /// Increments the counter at index, saves it with Set_AndroidAdsSum, then redraws the ads-only
    /// purchase store's buttons; homeScene is used here without a null check.
    /// </summary>
    public void addWatchAdsTimes(int index) {
        PersistentSingleton<SDDataManager>.Instance.settingData.AndroidAdsSum[index] ++;
        PersistentSingleton<SDDataManager>.Instance.settingData.Set_AndroidAdsSum();
        homeScene.inPurchaseStorePanelAdsOnly.refreshAdsBtnState();
    }

    /// <summary>
    /// When the panel field is unassigned, it falls back to an RTDoubleCoinPanel on this object or
    /// a parent. A pay event is recorded in Umeng before the purchase is handed to the panel.
    /// </summary>
    public void buyDoubleCoinSuccess()
    {
        Debug.Log("pelnolix buyDoubleCoinSuccess");
        Umeng.GA.Pay(6, Umeng.GA.PaySource.Paypal, 2);
        Umeng.Analytics.Event("BuySuccess", "DoubleCoin");
        if (doubleCoinPanelAdsOnly == null)
        {
            Debug.Log("pelnolix doubleCoinPanel 为空");
            doubleCoinPanelAdsOnly = GetComponentInParent<RTDoubleCoinPanel>();
        }
        doubleCoinPanelAdsOnly.buyDoubleCoinSuccess();
    }

    /// <summary>
    /// Marks the revive as used in SDGameManager, fades out revivePanel and revives all knights
    /// through battleManager, so both references must be set.
    /// </summary>
    public void revive()
    {
        Debug.Log("Callback:revive");
        PersistentSingleton<SDDataManager>.Instance.settingData.reviveTimes++;//统计信息
        PersistentSingleton<SDGameManager>.Instance.canRevive = false;
        DateTime now = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime();
        string timeLastRevive = now.ToString("yyyyMMddHHmm");

        PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(revivePanel.transform);

        battleManager.reviveAllKnights();
    }
    /// <summary>
    /// Doubles coins on the success panel for the current game type: gameSuccess for Normal,
    /// gameSuccessHut for any other type. The statistic is counted only when that panel exists.
    /// </summary>
    public void doubleCoin()
    {
        Debug.Log("Callback:doubleCoin");
        if (PersistentSingleton<SDGameManager>.Instance.gameType == SDConstants.GameType.Normal)
        {
            if (gameSuccess != null)
            {
                Debug.Log("gameSuccess not null");
                gameSuccess.doubleCoin();
                PersistentSingleton<SDDataManager>.Instance.settingData.doubleCoinTimes += 1;//统计信息
            }
        }
        else
        {
            if (gameSuccessHut != null)
            {
                Debug.Log("gameSuccessHut not null");
                gameSuccessHut.doubleCoin();
                PersistentSingleton<SDDataManager>.Instance.settingData.doubleCoinTimes += 1;//统计信息
            }
        }
    }
    /// <summary>
    /// Coins are added immediately rather than on confirmation; the popup's callback only unpauses
    /// the game when it reports an action.
    /// </summary>
    public void getCoin(Number num)
    {
        Debug.Log("Callback:getCoin");
        string rewardContent = "<color=#FFFFFF>①</color>" + num;
        SLPopoutController.CreateCoinRewardsPopoutAlert(SDGameManager.T("YouGetRewards"), rewardContent, 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimMessage, (SLPopoutController c, SLPopoutController.PopoutWindowAlertActionType d) =>
        {
            PersistentSingleton<SDGameManager>.Instance.isGamePaused = false;
            return;
        }, "Windows/PopoutCoinRewardConfirmCon");
        PersistentSingleton<SDDataManager>.Instance.AddCoin(num);
    }
    /// <summary>
    /// Shows a popup with no callback, so unlike getCoin it does not touch the pause state, then
    /// changes the gem count by num.
    /// </summary>
    public void getGem(int num)
    {
        Debug.Log("Callback:getGem");
        string rewardContent = "<color=#FFFFFF>②</color>" + num;
        SLPopoutController.CreateGemRewardsPopoutAlert(SDGameManager.T("YouGetRewards"), rewardContent, 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimMessage, null, "Windows/PopoutGemRewardConfirmCon");
        PersistentSingleton<SDDataManager>.Instance.ChangeGem(num);
    }
    /// <summary>
    /// Performs the same steps as the Gem5 branch of Update.
    /// </summary>
    public void getGem2()
    {
        Debug.Log("Callback:getGem2");
        getGem(2);
        string timeWatchVideoFor5Gem = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime().ToString("yyyyMMddHHmmss");
        PersistentSingleton<SDDataManager>.Instance.settingData.watchVideoFor5Gem = timeWatchVideoFor5Gem;
        if (homeScene != null)
        {
            homeScene.checkWatchVideoBtn();
        }
    }
    public void refreshKnights()
    {
        Debug.Log("Callback:refreshKnights");
        if (hirePanel != null)
        {
            Debug.Log("hirePanel not null");
            hirePanel.refreshKnights();
        }
    }
    public void refreshGoods()
    {
        Debug.Log("Callback:refreshGoods");
        if (storePanel != null)
        {
            Debug.Log("storePanel not null");
            storePanel.refreshGoodsSuccess();
        }
    }
    /// <summary>
    /// Stores the refresh date as yyyyMMdd, draws an equipment category and then an item from that
    /// category's CSV, adds the item to the inventory and shows it in bonusEquipDeatil.
    /// </summary>
    public void getRandomEquip()
    {
        Debug.Log("Callback:getRandomEquip");

        DateTime now = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime();
        string timeRefreshEquip = now.ToString("yyyyMMdd");
        PersistentSingleton<SDDataManager>.Instance.settingData.randomGoodsRefreshTime = timeRefreshEquip;

        int id = 0;
        int type = 0;
        SDConstants.BonusType bonusType = SDConstants.BonusType.Gold;

        List<int> bonusTypeList = new List<int>(100);

        // Each category whose check returns false gets 16 entries (i runs 0 through 15, since 15 <
        // 15.000001), so the draw is uniform over the allowed categories. For example, armor and
        // stone allowed gives 32 entries, one half each.
        bool canBuyArmor = PersistentSingleton<SDDataManager>.Instance.checkArmorUnequipedUpToMaxNum(false);
        for (int i = 0; i < 15.000001f; i++)//旧：0是护甲。新：防具
        {
            if (!canBuyArmor)
            {
                bonusTypeList.Add(0);
            }
        }
        bool canBuyHandheld = PersistentSingleton<SDDataManager>.Instance.checkHandheldUnequipedUpToMaxNum(false);
        for (int i = 0; i < 15.000001f; i++)
        {
            if (!canBuyHandheld)
            {
                bonusTypeList.Add(1);
            }
        }
        bool canBuyStone = PersistentSingleton<SDDataManager>.Instance.checkStoneUnequipedUpToMaxNum(false);
        for (int i = 0; i < 15.000001f; i++)
        {
            if (!canBuyStone)
            {
                bonusTypeList.Add(2);
            }
        }
        // If all three checks return true, the pool would be empty, so every category is allowed
        // instead and the watched ad still pays an equipment.
        if (bonusTypeList.Count == 0)
        {
            bonusTypeList.Add(0);
            bonusTypeList.Add(1);
            bonusTypeList.Add(2);
        }
        // The ints 0, 1 and 2 are cast to BonusType and matched in the branches below.
        bonusType = (SDConstants.BonusType)bonusTypeList[UnityEngine.Random.Range(0, bonusTypeList.Count)];

        // The panel fades in first; each branch then fills its item fields and calls the matching
        // init*Detail method.
        PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(bonusEquipDeatil.transform);
        bonusEquipDeatil.equipItem.type = SDConstants.ForgeType.Potion;
        bonusEquipDeatil.equipItem.isSold = true;

        //目前是随机出所有的装备
        if (bonusType == SDConstants.BonusType.Handheld)
        {
            // getEquipGoodId sets bonusLv and bonusRarity as a side effect, so it must run before
            // those fields are read; getEquipType then looks up the same id.
            id = getEquipGoodId("handheld");
            type = getEquipType("handheld", id);

            bonusEquipDeatil.equipItem.itemId = id;
            bonusEquipDeatil.equipItem.itemLevel = bonusLv;
            bonusEquipDeatil.equipItem.itemRarity = bonusRarity;
            PersistentSingleton<SDDataManager>.Instance.addHandheld(id, bonusLv, 0, type, 1);
            bonusEquipDeatil.initHandheldDetail();

        }
        else if (bonusType == SDConstants.BonusType.Armor)
        {
            id = getEquipGoodId("armor");
            type = getEquipType("armor", id);

            bonusEquipDeatil.equipItem.itemId = id;
            bonusEquipDeatil.equipItem.itemLevel = bonusLv;
            bonusEquipDeatil.equipItem.itemRarity = bonusRarity;
            PersistentSingleton<SDDataManager>.Instance.addArmor(id, bonusLv, 0, type, 1);
            bonusEquipDeatil.initArmorDetail();

        }
        else if (bonusType == SDConstants.BonusType.Stone)
        {
            id = getEquipGoodId("stone");
            type = getEquipType("stone", id);

            bonusEquipDeatil.equipItem.itemId = id;
            bonusEquipDeatil.equipItem.itemLevel = bonusLv;
            bonusEquipDeatil.equipItem.itemRarity = bonusRarity;
            PersistentSingleton<SDDataManager>.Instance.addStone(id, bonusLv, 0, type, 1);
            bonusEquipDeatil.initStoneDetail();

        }

    }

    /// <summary>
    /// Keeps the CSV rows whose id is not 9999, whose level lies in the forge window and whose
    /// rarity equals the one drawn by getRandomRarityByProb. It picks one at random, returns its id
    /// and stores its level and rarity in bonusLv and bonusRarity.
    /// </summary>
    public int getEquipGoodId(string fileName)
    {
        int id = 0;
        int forgeLv = PersistentSingleton<SDDataManager>.Instance.getForgeLevel();
        // The window is [max(1, forgeLv), min(10, forgeLv + 2)]: forge level 0 gives 1..2, 4 gives
        // 4..6, and 9 gives 9..10.
        int minForgeLv = forgeLv < 1 ? 1 : forgeLv; //最小的锻造等级
        int maxForgeLv = forgeLv + 2 > 10 ? 10 : forgeLv + 2;//最大的锻造等级
        List<Dictionary<string, string>> csvRows = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV(fileName);
        List<Dictionary<string, string>> csvRowsList = new List<Dictionary<string, string>>();//记录可以掉落的物品
        int currentLevel = PersistentSingleton<SDGameManager>.Instance.currentLevel;

        int rarityByProb = PersistentSingleton<SDDataManager>.Instance.getRandomRarityByProb(0.0f, 0.00f, 0.30f, 0.10f, 0.10f);
        for (int i = 0; i < csvRows.Count; i++)
        {
            Dictionary<string, string> csvRow = csvRows[i];
            //除去不能掉落的物品
            if (csvRow["id"] != "9999" &&
                checkMeetForgeLevel(PersistentSingleton<SDDataManager>.Instance.getInteger(csvRow["level"]), minForgeLv, maxForgeLv) &&
                (csvRow["rarity"] == rarityByProb.ToString()))
            {
                csvRowsList.Add(csvRow);
            }
        }

        // Random.Range with int arguments excludes the upper bound, so index runs from 0 to
        // Count-1.
        int index = UnityEngine.Random.Range(0, csvRowsList.Count);
        id = PersistentSingleton<SDDataManager>.Instance.getInteger(csvRowsList[index]["id"]);
        bonusLv = PersistentSingleton<SDDataManager>.Instance.getInteger(csvRowsList[index]["level"]);
        bonusRarity = PersistentSingleton<SDDataManager>.Instance.getInteger(csvRowsList[index]["rarity"]);
        return id;
    }

    /// <summary>
    /// Inclusive at both ends: with a window of 4..6, levels 4 and 6 both pass.
    /// </summary>
    public bool checkMeetForgeLevel(int lv, int minLv, int maxLv)
    {
        bool res = false;
        if (lv >= minLv && lv <= maxLv)
        {
            res = true;
        }
        return res;
    }

    /// <summary>
    /// Scans every CSV row for the id and converts its type column with the converter for that
    /// category. If several rows match, the last one wins; 0 is returned when none match or when
    /// fileName is not armor, handheld or stone.
    /// </summary>
    public int getEquipType(string fileName, int id) {
		int type = 0;
		List<Dictionary<string,string>> csvRows = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV(fileName);
		for(int i=0;i<csvRows.Count;i++) {
			Dictionary<string, string> csvRow = csvRows[i];
			if(csvRow["id"] == id.ToString()) {
				if(fileName == "armor") {
					type = (int)PersistentSingleton<SDDataManager>.Instance.getArmorTypeByString(csvRow["type"]);
				}else if(fileName == "handheld") {
					type = (int)PersistentSingleton<SDDataManager>.Instance.getHandheldTypeByString(csvRow["type"]);
				}else if(fileName == "stone") {
					type = (int)PersistentSingleton<SDDataManager>.Instance.getStoneTypeByString(csvRow["type"]);
				}
			}
		}
		return type;
	}

    /// <summary>
    /// Pays rewardNum through getCoin and unpauses right away, without waiting for the popup
    /// callback.
    /// </summary>
    public void getFreeCoin()
    {
        Debug.Log("Callback:getFreeCoin:" + PersistentSingleton<SDGameManager>.Instance.rewardNum);
        getCoin(PersistentSingleton<SDGameManager>.Instance.rewardNum);
        PersistentSingleton<SDGameManager>.Instance.isGamePaused = false;
    }
  
}
