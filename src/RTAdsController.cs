/*
 * Gates rewarded video ads and lets the player use ad tickets or gems instead of watching one.
 * Each watchAdsFor method sets the `type` field, and checkAdsAvailable copies it into
 * SDGameManager.type before asking isRewardAdsReady. When an ad is ready, showRewardAds either
 * offers a ticket or plays the ad through adsManger; when none is ready, adsNotReady offers ticket
 * or gem alternatives. The reward is not applied in this class: the ticket, gem and OBMELIO paths
 * only set the static RTAdsInit.isRewardShouldGiven flag. That is why SDGameManager.type, and for
 * free coins SDGameManager.rewardNum, must be stored before that flag is raised.
 */
using UnityEngine;
using static SDConstants;
using UnityEngine.Events;


public class RTAdsController : MonoBehaviour
{
	/// <summary>
	/// Provides the readiness check and ad playback; showAds passes it the reward type's name as a
	/// string.
	/// </summary>
	public RTAdsInit adsManger;
	public AdsRewardType type;
	public UnityEvent onSuccessEvent;
	private string TAG="DevYomob";
	public SDBattleManager battleManager;
	void Start ()
	{
			
	}
			
	/// <summary>
	/// Coin amount picked in freeCoinBtnTapped and also copied to SDGameManager.rewardNum; stays
	/// Number.Zero until a free-coin popout is confirmed.
	/// </summary>
	Number rewardNum=Number.Zero;
	public bool isRewardAdsReady ()
	{
		// The channel check comes first, so the debug flag never enables ads on OBMELIO.
		if (PersistentSingleton<SDGameManager>.Instance.channelType==SDConstants.ChannelType.OBMELIO) {
			return false;
		}

		// The debug flag reports ready without asking the ad provider, so the ad is still
		// requested from adsManger later.
		if (PersistentSingleton<SDGameManager>.Instance.DEBUG_SKIP_ADS_AND_PAY == true) {
			return true;
		}

		return adsManger.ALI_GetVideoAdsReady ();
	}

	/// <summary>
	/// Works only in an Android player because it reaches the current Unity activity through
	/// AndroidJavaClass. Both Chinese localizations pass "cn" and every other language passes "en".
	/// </summary>
	public void checkPermission ()
	{
		AndroidJavaClass playerClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activityClass = playerClass.GetStatic<AndroidJavaObject> ("currentActivity");
		if (I2.Loc.LocalizationManager.CurrentLanguage == "Chinese (Simplified)" || I2.Loc.LocalizationManager.CurrentLanguage == "Chinese (Traditional)") {
			activityClass.Call ("checkPermission", "cn");
		} else {
			activityClass.Call ("checkPermission", "en");
		}
	}
			
	/// <summary>
	/// The parameter hides the `type` field and is stored globally so the later reward step knows
	/// what to give. With at least one ticket, popout 901 asks first: confirm spends a ticket
	/// instead of watching, and cancel plays the ad. Gem5/Gem10 and other types currently open the
	/// same popout with the same handling.
	/// </summary>
	public void showRewardAds (AdsRewardType type)
	{
		PersistentSingleton<SDGameManager>.Instance.type = type;
		int rewardAdsCount = PersistentSingleton<SDDataManager>.Instance.getAdsTicketsNum ();
		if (rewardAdsCount > 0) {
			if (type != SDConstants.AdsRewardType.Gem5 && type != SDConstants.AdsRewardType.Gem10) {
				SLPopoutController.PurchasePopoutAds1 ("", "", 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimOrCancel, delegate(SLPopoutController controller, SLPopoutController.PopoutWindowAlertActionType actionType) {
					if (actionType == SLPopoutController.PopoutWindowAlertActionType.OnConfirm) {
						getRewardByTicket ();
					} else if (actionType == SLPopoutController.PopoutWindowAlertActionType.OnCancel) {
						// Both events are logged when the ad is requested, before playback, so
						// "adsSuccess" does not mean the ad finished.
						Umeng.Analytics.Event ("adsClick", type.ToString ());
						Umeng.Analytics.Event ("adsSuccess", type.ToString ());
						showAds (type);

					}
				}, "");
			} else {
				SLPopoutController.PurchasePopoutAds1 ("", "", 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimOrCancel, delegate(SLPopoutController controller, SLPopoutController.PopoutWindowAlertActionType actionType) {
					if (actionType == SLPopoutController.PopoutWindowAlertActionType.OnConfirm) {
						getRewardByTicket ();
					} else if (actionType == SLPopoutController.PopoutWindowAlertActionType.OnCancel) {
						Umeng.Analytics.Event ("adsClick", type.ToString ());
						Umeng.Analytics.Event ("adsSuccess", type.ToString ());
						showAds (type);
					}
				}, "");
			}
		} else {
			// With no tickets, the ad plays straight away with no prompt.
			Umeng.Analytics.Event ("adsClick", type.ToString ());
			Umeng.Analytics.Event ("adsSuccess", type.ToString ());
			showAds (type);
		}
	}

	public void showAds (AdsRewardType type)
	{
		adsManger.ALI_ShowVideoAds (type.ToString ());
	}


			
	/// <summary>
	/// Reads the `type` field, not a parameter, so callers must set it first. A false result has
	/// already shown the fallback popout through adsNotReady, and callers then skip showRewardAds.
	/// </summary>
	public bool checkAdsAvailable ()
	{
		PersistentSingleton<SDGameManager>.Instance.type = type;
		bool isReady = false;
		if (isRewardAdsReady ()) {
			Debug.Log ("DEV=====ADS ready type:" + type.ToString ());
			isReady = true;
		} else {
			adsNotReady ();
			Debug.Log ("DEV=====ADS not ready type:" + type.ToString ());
		}
		return isReady;
	}

	public void DEBUG_ADS ()
	{
		Debug.Log ("DEV=====showRewardDebugView");
	}
			
	/// <summary>
	/// Shows only a localized failure alert; nothing in this class calls it.
	/// </summary>
	public void watchAdsFailed ()
	{
		string message = SDGameManager.T ("WatchAdsFailed");
		SLPopoutController.CreatePopoutAlert ("", message, 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimMessage, null, "");
	}


	/// <summary>
	/// Four cases by ticket count and type. With tickets, PurchasePopoutAds1 lets confirm spend a
	/// ticket, while cancel does nothing. With none and a non-gem type, PurchasePopoutAds2 offers a
	/// ticket or gems. With none and Gem5/Gem10, only an "ADS_NOT_READY" alert shows and "adsFail"
	/// is logged. Example: REVIVE with 0 tickets opens PurchasePopoutAds2, and picking the ticket
	/// option leads to the "TicketNotEnough" alert.
	/// </summary>
	public void adsNotReady ()
	{
		int rewardAdsCount = PersistentSingleton<SDDataManager>.Instance.getAdsTicketsNum ();
		if (rewardAdsCount > 0) {
			
			if (type != SDConstants.AdsRewardType.Gem5 && type != SDConstants.AdsRewardType.Gem10) {
				SLPopoutController.PurchasePopoutAds1 ("", "", 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimOrCancel, delegate(SLPopoutController controller, SLPopoutController.PopoutWindowAlertActionType actionType) {
					if (actionType == SLPopoutController.PopoutWindowAlertActionType.OnConfirm) {
						getRewardByTicket ();
					} else if (actionType == SLPopoutController.PopoutWindowAlertActionType.OnCancel) {
					}
				}, "");
			} else {
				SLPopoutController.PurchasePopoutAds1 ("", "", 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimOrCancel, delegate(SLPopoutController controller, SLPopoutController.PopoutWindowAlertActionType actionType) {
					if (actionType == SLPopoutController.PopoutWindowAlertActionType.OnConfirm) {
						getRewardByTicket ();
					} else if (actionType == SLPopoutController.PopoutWindowAlertActionType.OnCancel) {
					}
				}, "");
			}
		} else {
			if (type != SDConstants.AdsRewardType.Gem5 && type != SDConstants.AdsRewardType.Gem10) {
				SLPopoutController.PurchasePopoutAds2 ("", "", 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimOrCancel, delegate(SLPopoutController controller, SLPopoutController.PopoutWindowAlertActionType actionType) {
					if (actionType == SLPopoutController.PopoutWindowAlertActionType.OnConfirm) {
						getRewardByTicket ();
					} else if (actionType == SLPopoutController.PopoutWindowAlertActionType.OnConfirm2) {
						getRewardByGem ();
					} 
				}, "");
			} else {
				Umeng.Analytics.Event ("adsClick", type.ToString ());
				Umeng.Analytics.Event ("adsFail", type.ToString ());
				string message = SDGameManager.T ("ADS_NOT_READY");
				SLPopoutController.CreatePopoutAlert ("", message, 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimMessage, null, "");
			}
		}
	}

	/// <summary>
	/// Checks the count again because adsNotReady offers this option even when the count is 0; in
	/// that case nothing is deducted and only the message shows.
	/// </summary>
	public void getRewardByTicket ()
	{
		int rewardAdsCount = PersistentSingleton<SDDataManager>.Instance.getAdsTicketsNum ();
		if (rewardAdsCount > 0) {
			PersistentSingleton<SDDataManager>.Instance.changeAdsTicketsNum (-1);
			// Spending a ticket only raises this flag; the reward is chosen elsewhere from
			// SDGameManager.type.
			RTAdsInit.isRewardShouldGiven = true;
		} else {
			string message = SDGameManager.T ("TicketNotEnough");
			if (PersistentSingleton<SDGameManager>.Instance.channelType==SDConstants.ChannelType.OBMELIO) {
				message = SDGameManager.T ("TicketNotEnough_2");
			}
			SLPopoutController.CreatePopoutAlert ("", message, 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimMessage, null, "");
		}
	}
			
	/// <summary>
	/// Costs 2 gems. With 3 gems, 1 is left and the flag is set; with 1 gem, the "DiamondNotEnough"
	/// alert shows and nothing changes.
	/// </summary>
	public void getRewardByGem ()
	{
		int gemCount = PersistentSingleton<SDDataManager>.Instance.GetGem ();
		if (gemCount >= 2) {
			PersistentSingleton<SDDataManager>.Instance.ChangeGem (-2);
			RTAdsInit.isRewardShouldGiven = true;
		} else {
			string message = SDGameManager.T ("DiamondNotEnough");
			SLPopoutController.CreatePopoutAlert ("", message, 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimMessage, null, "");
		}
	}
			
	/// <summary>
	/// Every watchAdsFor method follows this shape: set `type`, let checkAdsAvailable publish it
	/// and test readiness, then show ads only on a true result.
	/// </summary>
	public void watchAdsForEquipUpgrade ()
	{
		type = SDConstants.AdsRewardType.UpgadeEquip;
		bool isAdsOk = checkAdsAvailable ();
		if (isAdsOk) {
			showRewardAds (type);
		}
	}
			
	public void watchAdsForRevive ()
	{
		type = SDConstants.AdsRewardType.REVIVE;
		bool isAdsOk = checkAdsAvailable ();
		if (isAdsOk) {
			showRewardAds (type);
		}
	}

	public void watchAdsForDoublebattleCoin ()
	{
		type = SDConstants.AdsRewardType.DOUBLECOIN;
		bool isAdsOk = checkAdsAvailable ();
		if (isAdsOk) {
			showRewardAds (type);
		}

	}

	public void watchAdsFor500Coin ()
	{
		type = SDConstants.AdsRewardType.COIN500;
		bool isAdsOk = checkAdsAvailable ();
		if (isAdsOk) {
			showRewardAds (type);
		}
	}

	public void watchAdsFor5Gem ()
	{
		type = SDConstants.AdsRewardType.Gem5;
		if (PersistentSingleton<SDGameManager>.Instance.channelType==SDConstants.ChannelType.OBMELIO) {
			// OBMELIO skips ads entirely and grants only while RTTimeManager.flag is set. The
			// global type is written here because checkAdsAvailable is skipped.
			if (!PersistentSingleton<RTTimeManager>.Instance.flag) {
				return;
			}
			PersistentSingleton<SDGameManager>.Instance.type = SDConstants.AdsRewardType.Gem5;
			RTAdsInit.isRewardShouldGiven = true;
		} else {
			bool isAdsOk = checkAdsAvailable ();
			if (isAdsOk) {
				showRewardAds (type);
			}
		}
	}

	public void watchAdsFor10Gem ()
	{
		type = SDConstants.AdsRewardType.Gem10;
		bool isAdsOk = checkAdsAvailable ();
		if (isAdsOk) {
			showRewardAds (type);
		}
	}

	/// <summary>
	/// The index is stored in SDGameManager.watchAdsType, but the reward type stays Gem10 whatever
	/// the index, so the gem rules in showRewardAds and adsNotReady apply.
	/// </summary>
	public void watchAdsForGems (int index)
	{
		type = SDConstants.AdsRewardType.Gem10;
		PersistentSingleton<SDGameManager>.Instance.watchAdsType = index;
		bool isAdsOk = checkAdsAvailable ();
		if (isAdsOk) {
			showRewardAds (type);
		}
	}

	public void watchAdsForKnightsRefresh ()
	{
		type = SDConstants.AdsRewardType.KnightsRefresh;
		bool isAdsOk = checkAdsAvailable ();
		if (isAdsOk) {
			showRewardAds (type);
		}
	}

	public void watchAdsForGoodsRefresh ()
	{
		type = SDConstants.AdsRewardType.GoodsRefresh;
		bool isAdsOk = checkAdsAvailable ();
		if (isAdsOk) {
			showRewardAds (type);
		}
	}

	public void watchAdsForRandomEquip ()
	{
		type = SDConstants.AdsRewardType.RandomEquip;
		bool isAdsOk = checkAdsAvailable ();
		if (isAdsOk) {
			showRewardAds (type);
		}
	}

	/// <summary>
	/// Adds 10 tickets unconditionally, with a channel-specific localized message.
	/// </summary>
	public void getTennAdsTickets ()
	{
		PersistentSingleton<SDDataManager>.Instance.changeAdsTicketsNum (10);
		string message = SDGameManager.T ("AdsTicketsAdd10");
		if (PersistentSingleton<SDGameManager>.Instance.channelType==SDConstants.ChannelType.OBMELIO) {
			message = SDGameManager.T ("AdsTicketsAdd10_2");
		}
		SLPopoutController.CreatePopoutMessage (message, 901, null);
	}

	/// <summary>
	/// Does nothing without a battleManager. Random.Range(0, 100) yields 0–99, so values 0–29 (30
	/// of 100) open the free-coin offer, and the rest only replay the coin animation. The game
	/// stays paused while the popout is open. Every path that does not show an ad unpauses it, and
	/// when the ad is shown the pause is left in place here.
	/// </summary>
	public void freeCoinBtnTapped ()
	{
		if (battleManager != null) {
			if (Random.Range (0, 100) < 30) {
				// This local hides the field; the popout callback captures it and copies it into
				// the field only on confirm.
				Number rewardNum = battleManager.getRandomEnemyCoin (15);
				battleManager.hideFreeCoin ();
				PersistentSingleton<SDGameManager>.Instance.isGamePaused = true;
				string message = SDGameManager.T ("WatchForFreeCoin");
				if (PersistentSingleton<SDGameManager>.Instance.channelType==SDConstants.ChannelType.OBMELIO) {
					// OBMELIO uses a fixed literal instead of a localized key.
					message="获得大量金币";
				}
				SLPopoutController.CreateFreeCoinPopoutAlert (message, rewardNum + "", 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimOrCancel, delegate(SLPopoutController controller, SLPopoutController.PopoutWindowAlertActionType actionType) {
					if (actionType == SLPopoutController.PopoutWindowAlertActionType.OnConfirm) {
						type = SDConstants.AdsRewardType.FreeCoin;
						// `this.` selects the field, since the captured local has the same name.
						this.rewardNum = rewardNum;
						PersistentSingleton<SDGameManager>.Instance.rewardNum = this.rewardNum;
						if (checkAdsAvailable ()) {
							Debug.Log ("rewardNum:" + this.rewardNum);
							showRewardAds (type);
						} else {
							PersistentSingleton<SDGameManager>.Instance.isGamePaused = false;
						}

					} else {
						PersistentSingleton<SDGameManager>.Instance.isGamePaused = false;
					}

				}, "Windows/PopoutFreeCoinConfirmCon");
			} else {
				battleManager.showFreeCoinAnim ();
			}
		}
	}

}
