/*
 * Creates, shows and removes popout windows built from prefabs under Resources. Each static
 * factory loads a prefab path, instantiates it, reads its SLPopoutController and calls Setup or
 * SetupMsgFlow. Those store the title, message, type and callback, then run Show or ShowMsgFlow to
 * pick the visible buttons and play the opening tweens. A button tap goes through
 * ButtonTappedWithAction into a coroutine that calls the caller's callback and may then run
 * Dismiss, which hides or destroys the object. Static fields are shared by every instance: cached
 * prefabs, the isShowingPopout flag, the pendingPopouts queue read by WaitTillShow, and the
 * vertical slot counter for stacked messages.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using Object = UnityEngine.Object;

public class SLPopoutController : MonoBehaviour
{
	/// <summary>
	/// Default prefab path. CreatePopoutAlert loads it into popout1 the first time a non-"con"
	/// alert is requested. Changing this field later does not reload that prefab, because the cache
	/// is checked only for null.
	/// </summary>
	public static string popoutPrefabName = "Windows/PopoutConfirm";
	/// <summary>
	/// Queue read by WaitTillShow: an instance waits until it sits at index 0 and no popout is
	/// showing. No method here adds entries, so the instance has to be in the list for that
	/// ordering to apply. WaitTillShow prunes destroyed entries.
	/// </summary>
	public static List<SLPopoutController> pendingPopouts = new List<SLPopoutController>();
	/// <summary>
	/// Show and ShowMsgFlow set this to true, and a finished dismiss sets it to false. WaitTillShow
	/// loops while it is true. It is one flag for all popouts, so closing any popout clears it even
	/// if another is still on screen.
	/// </summary>
	public static bool isShowingPopout = false;

	/// <summary>
	/// Chooses which buttons Show leaves active and whether a timed dismiss starts.
	/// </summary>
	public enum PopoutWindowAlertType
	{
		MessageDismissWithDelay,				// timer will dismiss and destroy the popout
		/// <summary>
		/// Only the okay button stays visible, and the window stays open until a button closes it.
		/// </summary>
		ConfrimMessage,
		/// <summary>
		/// Confirm and cancel stay visible, and okay is hidden.
		/// </summary>
		ConfrimOrCancel
	}

	/// <summary>
	/// Passed as the second argument of _action, so the callback knows which button led to it.
	/// </summary>
	public enum PopoutWindowAlertActionType
	{
		OnDismiss,
		/// <summary>
		/// Sent by ConfirmTapped.
		/// </summary>
		OnConfirm,
		/// <summary>
		/// Sent by Confirm2Tapped.
		/// </summary>
		OnConfirm2,
		/// <summary>
		/// Sent by CancelTapped, which also forces the popout to close.
		/// </summary>
		OnCancel
	}

	/// <summary>
	/// Prefab cache for the default style of CreatePopoutAlert. It is loaded once and marked with
	/// DontDestroyOnLoad.
	/// </summary>
	public static Object popout1 = null;
    /// <summary>
    /// Prefab cache for the "con" style of CreatePopoutAlert, filled the same way as popout1.
    /// </summary>
    public static Object popout2 = null;
	/// <summary>
	/// Prefab cache shared by CreatePopoutMessage and CreateDamagePopoutMessage. Both reload it
	/// whenever its name does not match the requested path. Dismiss and DismissMsgFlow set it to
	/// null, so the next message after any dismiss loads its prefab again.
	/// </summary>
	public static Object popoutMessage = null;

	/// <summary>
	/// Vertical slot for the next stacked message. ShowMsgFlow places a window at 100 times this
	/// value and advances it, wrapping from 3 back to 0. DismissMsgFlow steps it back down but
	/// never below 0.
	/// </summary>
	private static int messageFlowIndex = 0;
	// ui elements 
	public Canvas rootCanvas;
	/// <summary>
	/// The window body; its alpha and transform are what the show and dismiss tweens animate.
	/// </summary>
	public CanvasGroup alertWindow;
	/// <summary>
	/// Optional dimming overlay. Every use checks it for null, so prefabs without one still work.
	/// </summary>
	public Image blackLayer;
	public Text titleText;
	public Text messageText;
    /// <summary>
    /// Factories write to these extra fields without null checks, so the prefab they load must
    /// assign them. woodNumText also holds other values, such as the ticket count in the ads
    /// popouts and originNum in CreateTrainLvUpPopoutAlert.
    /// </summary>
    public Text woodNumText;
    public Text stoneNumText;
    public Text copperNumText;
    /// <summary>
    /// Image and name slots that the novice gift success and daily sub reward factories fill with
    /// sprites from Resources.
    /// </summary>
    public Image star5EquipImage;
    public Text star5EquipName;
    public Image rewardMaterialImage;
    public Text rewardMaterialName;
    /// <summary>
    /// Show only ever turns these buttons off, never back on. A reused instance therefore keeps any
    /// button that an earlier type hid.
    /// </summary>
    public Button confirmButton;
	public Button cancelButton;
	public Button okayButton;

	/// <summary>
	/// When true, a finished dismiss only deactivates the object instead of destroying it.
	/// </summary>
	public bool deactiveWhenDismiss;
	/// <summary>
	/// Whether a button tap also runs Dismiss. Setup overwrites this default with the caller's
	/// value, and CancelTapped forces it to true.
	/// </summary>
	public bool _dismissAfterTapButton = true;
	/// <summary>
	/// When true, taps are ignored while _isDoingAction is set, which lasts 0.5 s after each
	/// accepted tap.
	/// </summary>
	public bool preventMultipleTaps = true;
	public bool autoResizeText = true;

	/// <summary>
	/// Caller callback, called with this controller and the tapped action before any dismiss
	/// begins. It may be null.
	/// </summary>
	public Action<SLPopoutController, PopoutWindowAlertActionType> _action;
	public string _title;
	public string _message;
	public PopoutWindowAlertType _type;
	/// <summary>
	/// Tap lock, set by IEButtonTappedWithAction and cleared after its wait.
	/// </summary>
	public bool _isDoingAction;

	// "Windows/PopoutMessage"
	// "Windows/PopoutDamageMessage"
    public static SLPopoutController CreatePopoutMessage(string message, int sortingoder, Action<SLPopoutController, PopoutWindowAlertActionType> action = null)
	{
		// Shows a short message with no buttons that stacks vertically and floats up and away by
		// itself. The file variable is reassigned to the message prefab straight away, so
		// popoutPrefabName plays no part here.
		var file = popoutPrefabName;
		Object popoutPrefab = null;
		file = "Windows/PopoutMessage";

		// Reloads when nothing is cached or a different prefab is cached, such as a damage prefab
		// left by CreateDamagePopoutMessage. The name check assumes the prefab sits directly under
		// Windows.
		if (popoutMessage == null || "Windows/" + popoutMessage.name != file)
		{
			print("loading popout file " + file);
			popoutMessage = Resources.Load(file);
			DontDestroyOnLoad(popoutMessage);
		}

		popoutPrefab = popoutMessage;
		print("loading file " + file);

		// If the prefab failed to load, Instantiate throws here. None of the factories check the
		// load result.
		var popout = (GameObject.Instantiate(popoutPrefab) as GameObject);
		var popoutController = popout.GetComponent<SLPopoutController>();
		// Uses the message-flow path, so every button is hidden and the dismiss delay is message
		// length / 80 + 0.5 s.
		popoutController.SetupMsgFlow("", message, sortingoder, true, PopoutWindowAlertType.MessageDismissWithDelay, action);
		// ShowMsgFlow has just set the shared flag. Clearing it here means a stacked message does
		// not make WaitTillShow callers wait.
		isShowingPopout = false;
		PersistentSingleton<SDGameManager>.Instance.audioManager.PlayButtonSound(14);
		return popoutController;
	}

    /// <summary>
    /// Shows a damage number at a world position using one of several font prefabs, and reuses the
    /// message cache slot.
    /// </summary>
    public static SLPopoutController CreateDamagePopoutMessage(string fontname, Vector3 pos, string message, int sortingoder, Action<SLPopoutController, PopoutWindowAlertActionType> action = null)
    {
        var file = popoutPrefabName;
        Object popoutPrefab = null;
		file = "Windows/PopoutDamageMessage";
		// Picks the prefab by suffix: "font2" loads Windows/PopoutDamageMessage2, and any name
		// other than the three listed loads the plain Windows/PopoutDamageMessage.
		switch (fontname)
		{
			case "font1":
				file += "1";
				break;
			case "font2":
				file += "2";
				break;
			case "font3":
				file += "3";
				break;
		}
		// Same name test as CreatePopoutMessage. Switching fonts, or mixing damage popouts with
		// plain messages, reloads the prefab each time the requested name changes.
		if (popoutMessage == null || "Windows/" + popoutMessage.name != file)
		{
			print("loading popout file " + file);
			popoutMessage = Resources.Load(file);
			DontDestroyOnLoad(popoutMessage);
		}
		popoutPrefab = popoutMessage;

		var popout = (GameObject.Instantiate(popoutPrefab) as GameObject);
		// Set before Setup. Show animates scale and alpha but not position, so the window stays
		// where it is placed.
		popout.transform.position = pos;
        var popoutController = popout.GetComponent<SLPopoutController>();
        // Uses Setup rather than SetupMsgFlow, so the window does not stack and its timer follows
        // Show. For message "25" the shown text "-25" has length 3, which gives 3 / 40 * 2 + 0.6 =
        // 0.75 s before Dismiss starts.
        popoutController.Setup("", "-" + message, sortingoder, true, PopoutWindowAlertType.MessageDismissWithDelay, action);
        isShowingPopout = false;
        return popoutController;
    }

    /// <summary>
    /// General factory that loads whatever Resources path is given in file. It has no static cache,
    /// so every call loads the prefab again.
    /// </summary>
    public static SLPopoutController CreatePopoutAlertByFile(string title, string message, int sortingoder, bool dismissAfterTapButton, PopoutWindowAlertType type, Action<SLPopoutController, PopoutWindowAlertActionType> action = null, string file = "Windows/PopoutConfirm")
    {
        Object popoutPrefab = null;
        popoutPrefab = Resources.Load(file);
        print("loading file " + file);

        var popout = (GameObject.Instantiate(popoutPrefab) as GameObject);
        var popoutController = popout.GetComponent<SLPopoutController>();
        popoutController.Setup(title, message, sortingoder, dismissAfterTapButton, type, action);
		PersistentSingleton<SDGameManager>.Instance.audioManager.PlayButtonSound(SDConstants.BUTTON_SOUND_CONFIRM);
		return popoutController;
    }


    public static SLPopoutController CreateDownloadCNVersionPopoutAlert(string title, string message, int sortingoder, bool dismissAfterTapButton, PopoutWindowAlertType type, Action<SLPopoutController, PopoutWindowAlertActionType> action = null, string style = "")
    {
		style = "Windows/PopoutDownloadCNVersion";
        Object popoutPrefab = null;
        popoutPrefab = Resources.Load(style);
        print("loading file " + style);

        var popout = (GameObject.Instantiate(popoutPrefab) as GameObject);
        var popoutController = popout.GetComponent<SLPopoutController>();
		popoutController.Setup(title, message, sortingoder, dismissAfterTapButton, type, action);
		PersistentSingleton<SDGameManager>.Instance.audioManager.PlayButtonSound(SDConstants.BUTTON_SOUND_CONFIRM);
		return popoutController;
    }

    //style : "con"
    public static SLPopoutController CreatePopoutAlert(string title, string message, int sortingoder, bool dismissAfterTapButton, PopoutWindowAlertType type, Action<SLPopoutController, PopoutWindowAlertActionType> action = null, string style = "")
	{
		// Picks one of two cached prefabs. Style "con" uses popout2 loaded from the ConfirmCon
		// path. Any other style, including the empty default, uses popout1 loaded from
		// popoutPrefabName.
		var file = popoutPrefabName;
        Object popoutPrefab = null;
        if (style == "con")
        {
			file = "Windows/PopoutConfirmCon";
            if (popout2 == null)
            {
                print("loading popout file " + file);
                popout2 = Resources.Load(file);
                DontDestroyOnLoad(popout2);
            }
            popoutPrefab = popout2;
        }

		else
        {
            if (popout1 == null)
            {
                print("loading popout file " + file);
                popout1 = Resources.Load(file);
                DontDestroyOnLoad(popout1);
            }
            popoutPrefab = popout1;
        }
        print("loading file " + file);

		var popout = (GameObject.Instantiate(popoutPrefab) as GameObject);
        var popoutController = popout.GetComponent<SLPopoutController>();
        popoutController.Setup(title, message, sortingoder, dismissAfterTapButton, type, action);
		PersistentSingleton<SDGameManager>.Instance.audioManager.PlayButtonSound(SDConstants.BUTTON_SOUND_CONFIRM);
        return popoutController;
	}
	// PopoutConfirmConLong
	public static SLPopoutController CreatePopoutAlertLong(string title, string message, int sortingoder, bool dismissAfterTapButton, PopoutWindowAlertType type, Action<SLPopoutController, PopoutWindowAlertActionType> action = null, string style = "")
    {
		Object popoutPrefab = null;

		// Loads a fixed path on every call, without the static caches that CreatePopoutAlert uses.
		var file = "Windows/PopoutConfirmConLong";
		popoutPrefab = Resources.Load(file);

		var popout = (GameObject.Instantiate(popoutPrefab) as GameObject);
        var popoutController = popout.GetComponent<SLPopoutController>();
        popoutController.Setup(title, message, sortingoder, dismissAfterTapButton, type, action);
		PersistentSingleton<SDGameManager>.Instance.audioManager.PlayButtonSound(SDConstants.BUTTON_SOUND_CONFIRM);
		return popoutController;
    }

	public static SLPopoutController CreatePopoutAlertLong2(string title, string message, int sortingoder, bool dismissAfterTapButton, PopoutWindowAlertType type, Action<SLPopoutController, PopoutWindowAlertActionType> action = null, string style = "")
	{
		Object popoutPrefab = null;

		var file = "Windows/PopoutConfirmConLong2";
		popoutPrefab = Resources.Load(file);

		var popout = (GameObject.Instantiate(popoutPrefab) as GameObject);
		var popoutController = popout.GetComponent<SLPopoutController>();
		popoutController.Setup(title, message, sortingoder, dismissAfterTapButton, type, action);
		PersistentSingleton<SDGameManager>.Instance.audioManager.PlayButtonSound(SDConstants.BUTTON_SOUND_CONFIRM);
		return popoutController;
	}

	public static SLPopoutController CreatePopoutAlertLong3(string title, string message, int sortingoder, bool dismissAfterTapButton, PopoutWindowAlertType type, Action<SLPopoutController, PopoutWindowAlertActionType> action = null, string style = "")
	{
		Object popoutPrefab = null;

		var file = "Windows/PopoutConfirmConLong3";
		popoutPrefab = Resources.Load(file);

		var popout = (GameObject.Instantiate(popoutPrefab) as GameObject);
		var popoutController = popout.GetComponent<SLPopoutController>();
		popoutController.Setup(title, message, sortingoder, dismissAfterTapButton, type, action);
		PersistentSingleton<SDGameManager>.Instance.audioManager.PlayButtonSound(SDConstants.BUTTON_SOUND_CONFIRM);
		return popoutController;
	}


    /// <summary>
    /// Like CreatePopoutAlertByFile with style as the path, but also fills woodNumText with
    /// originNum.
    /// </summary>
    public static SLPopoutController CreateTrainLvUpPopoutAlert(string title, string originNum, string message, int sortingoder, bool dismissAfterTapButton, PopoutWindowAlertType type, Action<SLPopoutController, PopoutWindowAlertActionType> action = null, string style = "Windows/PopoutTrainConfirmCon")
    {
        Object popoutPrefab = null;
        popoutPrefab = Resources.Load(style);
        print("loading file " + style);

        var popout = (GameObject.Instantiate(popoutPrefab) as GameObject);
        var popoutController = popout.GetComponent<SLPopoutController>();
		popoutController.Setup(title, message, sortingoder, dismissAfterTapButton, type, action);
		// Setup fills only the title and message, so a factory must set any extra field itself
		// after Setup returns, as here.
		popoutController.woodNumText.text = originNum;
		PersistentSingleton<SDGameManager>.Instance.audioManager.PlayButtonSound(SDConstants.BUTTON_SOUND_CONFIRM);
		return popoutController;
    }

    /// <summary>
    /// Same load, Setup and sound steps as the other single-path factories; only the default prefab
    /// path differs.
    /// </summary>
    public static SLPopoutController CreateCoinRewardsPopoutAlert(string title, string message, int sortingoder, bool dismissAfterTapButton, PopoutWindowAlertType type, Action<SLPopoutController, PopoutWindowAlertActionType> action = null, string style = "Windows/PopoutCoinRewardConfirmCon")
    {
        Object popoutPrefab = null;
        popoutPrefab = Resources.Load(style);
        print("loading file " + style);

        var popout = (GameObject.Instantiate(popoutPrefab) as GameObject);
        var popoutController = popout.GetComponent<SLPopoutController>();
		popoutController.Setup(title, message, sortingoder, dismissAfterTapButton, type, action);
		PersistentSingleton<SDGameManager>.Instance.audioManager.PlayButtonSound(SDConstants.BUTTON_SOUND_CONFIRM);
		return popoutController;
    }


	public static SLPopoutController CreateFirstFailPopoutAlert(string title, string message, int sortingoder, bool dismissAfterTapButton, PopoutWindowAlertType type, Action<SLPopoutController, PopoutWindowAlertActionType> action = null, string style = "Windows/PopoutConfirmFail")
	{
		Object popoutPrefab = null;
		popoutPrefab = Resources.Load(style);
		print("loading file " + style);

		var popout = (GameObject.Instantiate(popoutPrefab) as GameObject);
		var popoutController = popout.GetComponent<SLPopoutController>();
		popoutController.Setup(title, message, sortingoder, dismissAfterTapButton, type, action);
		PersistentSingleton<SDGameManager>.Instance.audioManager.PlayButtonSound(SDConstants.BUTTON_SOUND_CONFIRM);
		return popoutController;
	}


	public static SLPopoutController CreateFirstAdsExplainPopoutAlert(string title, string message, int sortingoder, bool dismissAfterTapButton, PopoutWindowAlertType type, Action<SLPopoutController, PopoutWindowAlertActionType> action = null, string style = "Windows/PopoutConfirmAdsExplain")
	{
		Object popoutPrefab = null;
		popoutPrefab = Resources.Load(style);
		print("loading file " + style);

		var popout = (GameObject.Instantiate(popoutPrefab) as GameObject);
		var popoutController = popout.GetComponent<SLPopoutController>();
		popoutController.Setup(title, message, sortingoder, dismissAfterTapButton, type, action);
		PersistentSingleton<SDGameManager>.Instance.audioManager.PlayButtonSound(SDConstants.BUTTON_SOUND_CONFIRM);
		return popoutController;
	}


    public static SLPopoutController CreateGemRewardsPopoutAlert(string title, string message, int sortingoder, bool dismissAfterTapButton, PopoutWindowAlertType type, Action<SLPopoutController, PopoutWindowAlertActionType> action = null, string style = "Windows/PopoutGemRewardConfirmCon")
    {
        Object popoutPrefab = null;
        popoutPrefab = Resources.Load(style);
        print("loading file " + style);

        var popout = (GameObject.Instantiate(popoutPrefab) as GameObject);
        var popoutController = popout.GetComponent<SLPopoutController>();
		popoutController.Setup(title, message, sortingoder, dismissAfterTapButton, type, action);
		PersistentSingleton<SDGameManager>.Instance.audioManager.PlayButtonSound(SDConstants.BUTTON_SOUND_CONFIRM);
		return popoutController;
    }

    // Forge 强化解锁
    public static SLPopoutController CreateForgeUnlockPopoutAlert(string title, string message, int sortingoder, bool dismissAfterTapButton, PopoutWindowAlertType type, Action<SLPopoutController, PopoutWindowAlertActionType> action = null, string style = "Windows/PopoutForgeUnlockConfirmCon")
    {
        Object popoutPrefab = null;
        popoutPrefab = Resources.Load(style);
        print("loading file " + style);

        var popout = (GameObject.Instantiate(popoutPrefab) as GameObject);
        var popoutController = popout.GetComponent<SLPopoutController>();
        popoutController.Setup(title, message, sortingoder, dismissAfterTapButton, type, action);
        PersistentSingleton<SDGameManager>.Instance.audioManager.PlayButtonSound(SDConstants.BUTTON_SOUND_CONFIRM);
        return popoutController;
    }

    // Jobs 强化解锁
    public static SLPopoutController CreateJobsUnlockPopoutAlert(string title, string message, int sortingoder, bool dismissAfterTapButton, PopoutWindowAlertType type, Action<SLPopoutController, PopoutWindowAlertActionType> action = null, string style = "Windows/PopoutJobsUnlockConfirmCon")
    {
        Object popoutPrefab = null;
        popoutPrefab = Resources.Load(style);
        print("loading file " + style);

        var popout = (GameObject.Instantiate(popoutPrefab) as GameObject);
        var popoutController = popout.GetComponent<SLPopoutController>();
        popoutController.Setup(title, message, sortingoder, dismissAfterTapButton, type, action);
        PersistentSingleton<SDGameManager>.Instance.audioManager.PlayButtonSound(SDConstants.BUTTON_SOUND_CONFIRM);
        return popoutController;
    }

	public static SLPopoutController CreateVipPurchasePopoutAlert(string title, string message, int sortingoder, bool dismissAfterTapButton, PopoutWindowAlertType type, Action<SLPopoutController, PopoutWindowAlertActionType> action = null, string style = "Windows/PopoutVipPurchaseConfirmCon")
	{
		Object popoutPrefab = null;
		popoutPrefab = Resources.Load(style);
		print("loading file " + style);

		var popout = (GameObject.Instantiate(popoutPrefab) as GameObject);
		var popoutController = popout.GetComponent<SLPopoutController>();
		popoutController.Setup(title, message, sortingoder, dismissAfterTapButton, type, action);
		PersistentSingleton<SDGameManager>.Instance.audioManager.PlayButtonSound(SDConstants.BUTTON_SOUND_CONFIRM);
		return popoutController;
	}


    public static SLPopoutController CreateVipStorePurchasePopoutAlert(string title, string message, int sortingoder, bool dismissAfterTapButton, PopoutWindowAlertType type, Action<SLPopoutController, PopoutWindowAlertActionType> action = null, string style = "Windows/PopoutVipStorePurchaseConfirmCon")
    {
		// Every call loads this Android store prefab, whatever style was passed.
		style = "Windows/PopoutAndroidVipStorePurchaseConfirmCon";
        Object popoutPrefab = null;
        popoutPrefab = Resources.Load(style);
        print("loading file " + style);

        var popout = (GameObject.Instantiate(popoutPrefab) as GameObject);
        var popoutController = popout.GetComponent<SLPopoutController>();
        popoutController.Setup(title, message, sortingoder, dismissAfterTapButton, type, action);
        PersistentSingleton<SDGameManager>.Instance.audioManager.PlayButtonSound(SDConstants.BUTTON_SOUND_CONFIRM);
        return popoutController;
    }

    public static SLPopoutController CreateNoviceGiftPurchasePopoutAlert(string title, string message, int sortingoder, bool dismissAfterTapButton, PopoutWindowAlertType type, Action<SLPopoutController, PopoutWindowAlertActionType> action = null, string style = "Windows/PopoutNoviceGiftPurchaseConfirmCon")
    {
        // When the manager's DEBUG_HIDE_EQUIP flag is set, the hide-equip prefab replaces the
        // given style.
        if (PersistentSingleton<SDGameManager>.Instance.DEBUG_HIDE_EQUIP)
        {
			style = "Windows/PopoutNoviceGiftPurchaseHideEquip";
        }
		Object popoutPrefab = null;
		popoutPrefab = Resources.Load(style);
        print("loading file " + style);

        var popout = (GameObject.Instantiate(popoutPrefab) as GameObject);
        var popoutController = popout.GetComponent<SLPopoutController>();
        popoutController.Setup(title, message, sortingoder, dismissAfterTapButton, type, action);
        PersistentSingleton<SDGameManager>.Instance.audioManager.PlayButtonSound(SDConstants.BUTTON_SOUND_CONFIRM);
        return popoutController;
    }

	public static SLPopoutController CreateDailyNoviceGiftPurchasePopoutAlert(string title, string message, int sortingoder, bool dismissAfterTapButton, PopoutWindowAlertType type, Action<SLPopoutController, PopoutWindowAlertActionType> action = null, string style = "Windows/PopoutDailyNoviceGiftPurchaseConfirmCon")
	{
		Object popoutPrefab = null;
		popoutPrefab = Resources.Load(style);
		print("loading file " + style);

		var popout = (GameObject.Instantiate(popoutPrefab) as GameObject);
		var popoutController = popout.GetComponent<SLPopoutController>();
		popoutController.Setup(title, message, sortingoder, dismissAfterTapButton, type, action);
		PersistentSingleton<SDGameManager>.Instance.audioManager.PlayButtonSound(SDConstants.BUTTON_SOUND_CONFIRM);
		return popoutController;
	}


	public static SLPopoutController PurchasePopoutAds1(string title, string message, int sortingoder, bool dismissAfterTapButton, PopoutWindowAlertType type, Action<SLPopoutController, PopoutWindowAlertActionType> action = null, string style = "Windows/PopoutAds1")
	{
		style = "Windows/PopoutAds1";
		Object popoutPrefab = null;
		popoutPrefab = Resources.Load(style);
		print("loading file " + style);

		var popout = (GameObject.Instantiate(popoutPrefab) as GameObject);
		var popoutController = popout.GetComponent<SLPopoutController>();
		// The caller's message is always replaced by a localized ticket text. The OBMELIO channel
		// uses the "_2" keys for both the message and the ticket count.
		message = SDGameManager.T("UseTicket");
		if (PersistentSingleton<SDGameManager>.Instance.channelType == SDConstants.ChannelType.OBMELIO)
		{
			message = SDGameManager.T("UseTicket_2");
		}
		popoutController.Setup(title, message, sortingoder, dismissAfterTapButton, type, action);
		// The ticket count is read from SDDataManager once, when the popout opens, and is not
		// refreshed while it stays open.
		popoutController.woodNumText.text = SDGameManager.T("CURR_TICKET_NUM") + PersistentSingleton<SDDataManager>.Instance.getAdsTicketsNum();
		if (PersistentSingleton<SDGameManager>.Instance.channelType == SDConstants.ChannelType.OBMELIO)
		{
			popoutController.woodNumText.text = SDGameManager.T("CURR_TICKET_NUM_2") + PersistentSingleton<SDDataManager>.Instance.getAdsTicketsNum();
		}
		PersistentSingleton<SDGameManager>.Instance.audioManager.PlayButtonSound(SDConstants.BUTTON_SOUND_CONFIRM);
		return popoutController;
	}

	public static SLPopoutController PurchasePopoutAds2(string title, string message, int sortingoder, bool dismissAfterTapButton, PopoutWindowAlertType type, Action<SLPopoutController, PopoutWindowAlertActionType> action = null, string style = "Windows/PopoutAds2")
	{
		style = "Windows/PopoutAds2";
		Object popoutPrefab = null;
		popoutPrefab = Resources.Load(style);
		print("loading file " + style);

		var popout = (GameObject.Instantiate(popoutPrefab) as GameObject);
		var popoutController = popout.GetComponent<SLPopoutController>();
		// Same as PurchasePopoutAds1 but with the ticket-or-gem text; the caller's message is
		// replaced here as well.
		message = SDGameManager.T("UseTicketOrGem");
		if (PersistentSingleton<SDGameManager>.Instance.channelType == SDConstants.ChannelType.OBMELIO)
		{
			message = SDGameManager.T("UseTicketOrGem_2");
		}
		popoutController.Setup(title, message, sortingoder, dismissAfterTapButton, type, action);
		popoutController.woodNumText.text = SDGameManager.T("CURR_TICKET_NUM") + PersistentSingleton<SDDataManager>.Instance.getAdsTicketsNum();
		if (PersistentSingleton<SDGameManager>.Instance.channelType == SDConstants.ChannelType.OBMELIO)
		{
			popoutController.woodNumText.text = SDGameManager.T("CURR_TICKET_NUM_2") + PersistentSingleton<SDDataManager>.Instance.getAdsTicketsNum();
		}
		PersistentSingleton<SDGameManager>.Instance.audioManager.PlayButtonSound(SDConstants.BUTTON_SOUND_CONFIRM);
		return popoutController;
	}


    public static SLPopoutController CreateNoviceGiftBuySuccessPopoutAlert(string fileName,string equipName,string title, string message, int sortingoder, bool dismissAfterTapButton, PopoutWindowAlertType type, Action<SLPopoutController, PopoutWindowAlertActionType> action = null, string style = "Windows/PopoutNoviceGiftPurchaseSuccessConfirmCon")
    {
		// Same DEBUG_HIDE_EQUIP swap as the purchase factory, which also applies when the caller
		// passes its own style.
		if (PersistentSingleton<SDGameManager>.Instance.DEBUG_HIDE_EQUIP)
        {
			style = "Windows/PopoutNoviceGiftPurchaseSuccessHideEquip";
        }
		Object popoutPrefab = null;
		popoutPrefab = Resources.Load(style);
        print("loading file " + style);

        var popout = (GameObject.Instantiate(popoutPrefab) as GameObject);
        var popoutController = popout.GetComponent<SLPopoutController>();
        popoutController.Setup(title, message, sortingoder, dismissAfterTapButton, type, action);
		// The sprite comes from Sprites/EquipImage plus fileName. Resources.Load returns null for
		// a path it cannot find, which leaves the Image without a sprite.
		popoutController.star5EquipImage.sprite = Resources.Load<Sprite>("Sprites/EquipImage/" + fileName);
		popoutController.star5EquipName.text = equipName;
        PersistentSingleton<SDGameManager>.Instance.audioManager.PlayButtonSound(SDConstants.BUTTON_SOUND_CONFIRM);
        return popoutController;
    }


    public static SLPopoutController CreateDailyNoviceGiftBuySuccessPopoutAlert(string fileName, string equipName, string title, string message, int sortingoder, bool dismissAfterTapButton, PopoutWindowAlertType type, Action<SLPopoutController, PopoutWindowAlertActionType> action = null, string style = "Windows/PopoutNoviceGiftPurchaseSuccessConfirmCon")
    {
        if (PersistentSingleton<SDGameManager>.Instance.DEBUG_HIDE_EQUIP)
        {
            style = "Windows/PopoutNoviceGiftPurchaseSuccessHideEquip";
        }
        Object popoutPrefab = null;
        popoutPrefab = Resources.Load(style);
        print("loading file " + style);

        var popout = (GameObject.Instantiate(popoutPrefab) as GameObject);
        var popoutController = popout.GetComponent<SLPopoutController>();
        popoutController.Setup(title, message, sortingoder, dismissAfterTapButton, type, action);
        // Same as the novice gift success factory except that the sprite comes from
        // Sprites/PotionImage.
        popoutController.star5EquipImage.sprite = Resources.Load<Sprite>("Sprites/PotionImage/" + fileName);
        popoutController.star5EquipName.text = equipName;
        PersistentSingleton<SDGameManager>.Instance.audioManager.PlayButtonSound(SDConstants.BUTTON_SOUND_CONFIRM);
        return popoutController;
    }

	/// <summary>
	/// After Setup, fills two reward images from Sprites/Material_assets and puts num1, num2 and
	/// num3 into the wood, stone and copper fields in that order.
	/// </summary>
	public static SLPopoutController CreateDailySubRewardPopoutAlert(string fileName, string equipName, string fileName2, string equipName2, string num1, string num2, string num3, string title, string message, int sortingoder, bool dismissAfterTapButton, PopoutWindowAlertType type, Action<SLPopoutController, PopoutWindowAlertActionType> action = null, string style = "Windows/PopoutDailyReward")
	{
		Object popoutPrefab = null;
		popoutPrefab = Resources.Load(style);
		print("loading file " + style);

		var popout = (GameObject.Instantiate(popoutPrefab) as GameObject);
		var popoutController = popout.GetComponent<SLPopoutController>();
		popoutController.Setup(title, message, sortingoder, dismissAfterTapButton, type, action);
		popoutController.star5EquipImage.sprite = Resources.Load<Sprite>("Sprites/Material_assets/" + fileName);
		popoutController.star5EquipName.text = equipName;
		popoutController.rewardMaterialImage.sprite = Resources.Load<Sprite>("Sprites/Material_assets/" + fileName2);
		popoutController.rewardMaterialName.text = equipName2;
		popoutController.woodNumText.text = num1;
		popoutController.stoneNumText.text = num2;
		popoutController.copperNumText.text = num3;
		PersistentSingleton<SDGameManager>.Instance.audioManager.PlayButtonSound(SDConstants.BUTTON_SOUND_CONFIRM);
		return popoutController;
	}

    /// <summary>
    /// Unlike the other factories, this one plays no confirm sound. The three counts go into the
    /// wood, stone and copper fields in parameter order.
    /// </summary>
    public static SLPopoutController CreateMaterialRewardsPopoutAlert(string title, string message, string woodNum,string stoneNum,string coppedNum, int sortingoder, bool dismissAfterTapButton, PopoutWindowAlertType type, Action<SLPopoutController, PopoutWindowAlertActionType> action = null, string style = "Windows/PopoutMaterialRewardConfirmCon")
    {
        Object popoutPrefab = null;
        popoutPrefab = Resources.Load(style);
        print("loading file " + style);
		var popout = (GameObject.Instantiate(popoutPrefab) as GameObject);
		var popoutController = popout.GetComponent<SLPopoutController>();
		popoutController.Setup(title, message, sortingoder, dismissAfterTapButton, type, action);
		popoutController.woodNumText.text = woodNum;
		popoutController.stoneNumText.text = stoneNum;
		popoutController.copperNumText.text = coppedNum;
		return popoutController;
	}

	public static SLPopoutController CreateFreeCoinPopoutAlert(string title, string message, int sortingoder, bool dismissAfterTapButton, PopoutWindowAlertType type, Action<SLPopoutController, PopoutWindowAlertActionType> action = null, string style = "Windows/PopoutFreeCoinConfirmCon")
	{
		Object popoutPrefab = null;
		popoutPrefab = Resources.Load(style);
		print("loading file " + style);

		var popout = (GameObject.Instantiate(popoutPrefab) as GameObject);
		var popoutController = popout.GetComponent<SLPopoutController>();
		popoutController.Setup(title, message, sortingoder, dismissAfterTapButton, type, action);
		PersistentSingleton<SDGameManager>.Instance.audioManager.PlayButtonSound(SDConstants.BUTTON_SOUND_CONFIRM);
		return popoutController;
	}

	public static SLPopoutController RatePopout(string title, string message, int sortingoder, bool dismissAfterTapButton, PopoutWindowAlertType type, Action<SLPopoutController, PopoutWindowAlertActionType> action = null, string style = "Windows/RatePopout")
	{
		style = "Windows/RatePopout";
		Object popoutPrefab = null;
		popoutPrefab = Resources.Load(style);
		print("loading file " + style);

		var popout = (GameObject.Instantiate(popoutPrefab) as GameObject);
		var popoutController = popout.GetComponent<SLPopoutController>();
		popoutController.Setup(title, message, sortingoder, dismissAfterTapButton, type, action);
		PersistentSingleton<SDGameManager>.Instance.audioManager.PlayButtonSound(SDConstants.BUTTON_SOUND_CONFIRM);
		return popoutController;
	} 

	public static SLPopoutController FeedbackPopout(string title, string message, int sortingoder, bool dismissAfterTapButton, PopoutWindowAlertType type, Action<SLPopoutController, PopoutWindowAlertActionType> action = null, string style = "Windows/FeedbackPopout")
	{
		style = "Windows/FeedbackPopout";
		Object popoutPrefab = null;
		popoutPrefab = Resources.Load(style);
		print("loading file " + style);

		var popout = (GameObject.Instantiate(popoutPrefab) as GameObject);
		var popoutController = popout.GetComponent<SLPopoutController>();
		popoutController.Setup(title, message, sortingoder, dismissAfterTapButton, type, action);
		PersistentSingleton<SDGameManager>.Instance.audioManager.PlayButtonSound(SDConstants.BUTTON_SOUND_CONFIRM);
		return popoutController;
	}


    //=============================================
    public void Setup(string title, string message, int sortingoder, bool dismissAfterTapButton, PopoutWindowAlertType type, Action<SLPopoutController, PopoutWindowAlertActionType> action)
	{
		// The fields are stored before Show runs, because Show reads _type for button visibility
		// and _message for the dismiss timer.
		_title = title;
		_message = message;
		_dismissAfterTapButton = dismissAfterTapButton;

		_type = type;
		_action = action;

		titleText.text = _title;
		messageText.text = _message;

		// Show starts the tweens and, for MessageDismissWithDelay, the timed dismiss.
		Show(sortingoder);
	}


	/// <summary>
	/// Same field setup as Setup, but it ends in ShowMsgFlow, so the popout stacks and rises away
	/// instead of shrinking.
	/// </summary>
	public void SetupMsgFlow(string title, string message, int sortingoder, bool dismissAfterTapButton, PopoutWindowAlertType type, Action<SLPopoutController, PopoutWindowAlertActionType> action)
	{
		_title = title;
		_message = message;
		_dismissAfterTapButton = dismissAfterTapButton;
		_type = type;
		_action = action;

		titleText.text = _title;
		messageText.text = _message;

		ShowMsgFlow(sortingoder);
	}


	public void OnGameControllerLostFocus()
    {
    }

    public void Show(int sortingoder)
	{
		// Activates the canvas object and applies the caller's sorting order; higher values draw
		// above other canvases.
		rootCanvas.gameObject.SetActive(true);
		rootCanvas.sortingOrder = sortingoder;

		// Button visibility by type: MessageDismissWithDelay hides all three, ConfrimMessage keeps
		// only okay, and ConfrimOrCancel keeps confirm and cancel.
		if (_type == PopoutWindowAlertType.MessageDismissWithDelay)
		{
			okayButton.gameObject.SetActive(false);
            cancelButton.gameObject.SetActive(false);
            confirmButton.gameObject.SetActive(false);
        }
		else if (_type == PopoutWindowAlertType.ConfrimMessage)
		{
            cancelButton.gameObject.SetActive(false);
			confirmButton.gameObject.SetActive(false);
        }
		if (_type == PopoutWindowAlertType.ConfrimOrCancel)
		{
			okayButton.gameObject.SetActive(false);
		}

		isShowingPopout = true;

		if (blackLayer != null)
		{
			// Reset to transparent black, so the fade always runs from 0 to 0.6 alpha over 0.2 s.
			blackLayer.color = new Color(0, 0, 0, 0);
            // SetUpdate(true) runs the tween on unscaled time, so it plays even while
            // Time.timeScale is 0.
            blackLayer.DOFade(0.6f, 0.2f).SetUpdate(true);
		}
		
		alertWindow.alpha = 0;
        alertWindow.DOFade(1, 0.3f).SetUpdate(true);

		// Starts collapsed on X and Z, then grows to full scale over 0.2 s with OutBack, which
		// overshoots slightly before settling.
		alertWindow.transform.localScale = new Vector3(0, 1, 0);
		alertWindow.transform.DOScale(Vector3.one, 0.2f)
				.SetEase(Ease.OutBack).SetUpdate(true);

		if (_type == PopoutWindowAlertType.MessageDismissWithDelay)
		{
			// Reading time grows with length: 40 characters give 40 / 40 * 2 + 0.6 = 2.6 s, and an
			// empty message gives 0.6 s. A null message throws here.
			float wordCount = _message.Length;
			float wordTimer = wordCount / 40.0f * 2.0f + 0.6f;
			StartCoroutine(IEWaitAndDismiss(wordTimer));
		}
	}

	public void ShowMsgFlow(int sortingoder)
	{
		rootCanvas.gameObject.SetActive(true);
		rootCanvas.sortingOrder = sortingoder;

		// All buttons are hidden whatever the type, so stacked messages have nothing to tap.
		okayButton.gameObject.SetActive(false);
		cancelButton.gameObject.SetActive(false);
		confirmButton.gameObject.SetActive(false);

		isShowingPopout = true;

		if (blackLayer != null)
		{
			blackLayer.color = new Color(0, 0, 0, 0);
			blackLayer.DOFade(0.6f, 0.2f).SetUpdate(true);
		}

		alertWindow.alpha = 0;
		alertWindow.DOFade(1, 0.3f).SetUpdate(true);

		alertWindow.transform.localScale = new Vector3(0, 1, 0);
		alertWindow.transform.DOScale(Vector3.one, 0.2f)
				.SetEase(Ease.OutBack).SetUpdate(true);

		// Stacks windows 100 units apart: the first sits at y 0, the next at 100, then 200 and
		// 300, and the fifth wraps back to 0.
		alertWindow.transform.localPosition = new Vector3(0, messageFlowIndex * 100, 0);
		messageFlowIndex++;
		if (messageFlowIndex >= 4)
		{
			messageFlowIndex = 0;
		}

		// Shorter timer than Show: 40 characters give 40 / 80 + 0.5 = 1.0 s.
		if (_type == PopoutWindowAlertType.MessageDismissWithDelay)
		{
			StartCoroutine(DismissMsgFlow(_message.Length / 80.0f + 0.5f));
		}
	}

	/// <summary>
	/// Coroutine that holds a popout back until no popout is showing and this instance heads
	/// pendingPopouts, then removes it from the list and shows it.
	/// </summary>
	public IEnumerator WaitTillShow(int sortingoder)
	{
		// With an empty list only isShowingPopout matters. With entries, the loop continues while
		// index 0 holds another popout.
		while (isShowingPopout || (pendingPopouts.Count > 0 && 
                                   (pendingPopouts[0] != this || !pendingPopouts[0]._message.Equals(_message))))
		{
			// A destroyed head compares equal to null under Unity's object comparison. The flag is
			// cleared and all destroyed entries are dropped, so the queue can move on.
			if (pendingPopouts.Count > 0 && pendingPopouts[0] == null)
			{
				isShowingPopout = false;
				pendingPopouts.RemoveAll(x => {return x == null;});
			}
			// Checks again once per frame.
			yield return null;
		}

		// Removed before Show so the next queued popout can become the head. Remove does nothing
		// if this instance was never queued.
		pendingPopouts.Remove(this);

		Show(sortingoder);
	}

	/// <summary>
	/// Delay used for MessageDismissWithDelay popouts; after the wait, Dismiss runs as a separate
	/// coroutine.
	/// </summary>
	public IEnumerator IEWaitAndDismiss(float time)
	{
		yield return CoroutineUtil.WaitForRealSeconds(time);
		StartCoroutine(Dismiss());
	}

	/// <summary>
	/// Closes the window in steps. The body fades over 0.5 s and shrinks on X over 0.2 s, the
	/// overlay starts fading after 0.1 s, and 0.3 s later the shared state is reset and the object
	/// hidden or destroyed, about 0.4 s in all.
	/// </summary>
	public IEnumerator Dismiss()
	{
        alertWindow.DOFade(0, 0.5f).SetUpdate(true);
		alertWindow.transform.DOScaleX(0, 0.2f)
		           .SetEase(Ease.InBack).SetUpdate(true);

		yield return CoroutineUtil.WaitForRealSeconds(0.1f);

		if (blackLayer != null)
		{
			blackLayer.DOFade(0, 0.3f).SetUpdate(true);
		}

		yield return CoroutineUtil.WaitForRealSeconds(0.3f);

		// Cleared for all popouts, not just this one. The message cache is also dropped, so the
		// next message reloads its prefab.
		isShowingPopout = false;
		popoutMessage = null;
		// Deactivating instead of destroying keeps the object for reuse. Unity stops its
		// coroutines as it goes inactive.
		if (deactiveWhenDismiss)
		{
			this.gameObject.SetActive(false);
		}
		else
		{
            Destroy(this.gameObject); 
        }
	}

	/// <summary>
	/// After the wait, the window fades over 0.3 s while moving up to local y 450 over 0.8 s, then
	/// cleans up as Dismiss does.
	/// </summary>
	public IEnumerator DismissMsgFlow(float time)
	{
		yield return CoroutineUtil.WaitForRealSeconds(time);
		alertWindow.DOFade(0, 0.3f).SetUpdate(true);
		alertWindow.transform.DOLocalMove(
			new Vector3(0, 450, 0), 0.8f).SetEase(Ease.OutCubic).SetUpdate(true);
		// Frees a slot so the next message can sit lower. Mathf.Max keeps the counter at 0 when
		// several messages end after it has wrapped.
		messageFlowIndex--;
		messageFlowIndex = Mathf.Max(0, messageFlowIndex);

		yield return CoroutineUtil.WaitForRealSeconds(0.1f);

		if (blackLayer != null)
		{
			blackLayer.DOFade(0, 0.2f).SetUpdate(true);
		}

		yield return CoroutineUtil.WaitForRealSeconds(0.3f);

		// Same cleanup as Dismiss. It runs 0.4 s after the wait, before the 0.8 s rise has
		// finished.
		isShowingPopout = false;
		popoutMessage = null;
		if (deactiveWhenDismiss)
		{
			this.gameObject.SetActive(false);
		}
		else
		{
			Destroy(this.gameObject);
		}
	}

	/// <summary>
	/// Button entry points; each maps to one action type.
	/// </summary>
	public void ConfirmTapped()
	{
		ButtonTappedWithAction(PopoutWindowAlertActionType.OnConfirm);
	}

	public void Confirm2Tapped()
	{
		ButtonTappedWithAction(PopoutWindowAlertActionType.OnConfirm2);
	}

	public void CancelTapped()
	{
		// Cancel always closes the popout, even when the caller asked to keep it open after taps.
		_dismissAfterTapButton = true;
		ButtonTappedWithAction(PopoutWindowAlertActionType.OnCancel);
	}

	/// <summary>
	/// Drops the tap when preventMultipleTaps is on and an earlier tap is still inside its 0.5 s
	/// lock.
	/// </summary>
	public void ButtonTappedWithAction(PopoutWindowAlertActionType type)
	{
		if (preventMultipleTaps && _isDoingAction)
		{
			return;
		}
		StartCoroutine(IEButtonTappedWithAction(type));
	}

	public IEnumerator IEButtonTappedWithAction(PopoutWindowAlertActionType type)
	{
		// Set before the callback, so a tap made from inside the callback, or on a second button,
		// is rejected while the lock holds.
		_isDoingAction = true;

		if (_action != null)
		{
			// The callback runs while the window is still fully shown. It receives this
			// controller, so it can read _message or change fields before the dismiss check below.
			_action(this, type);
		}

		// Read after the callback, so a callback that changes _dismissAfterTapButton decides
		// whether this tap closes the popout.
		if (_dismissAfterTapButton)
		{
			StartCoroutine(Dismiss());
		}

		// Holds the tap lock for 0.5 s of real time. If the popout is destroyed first, the
		// coroutine stops with it.
		yield return CoroutineUtil.WaitForRealSeconds(0.5f);

		_isDoingAction = false;
	}

	void Start()
    {
        
    }

    void OnDestroy()
	{
	}
}
