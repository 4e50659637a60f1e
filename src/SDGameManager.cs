using System;
using UnityEngine;
using I2.Loc;

/// <summary>
/// Global game state that lives across scenes: the build's channel, the running game's mode and
/// level, shared flags, the audio manager, and the localization lookups.
/// </summary>
public class SDGameManager : PersistentSingleton<SDGameManager>
{
	// build settings
	public SDConstants.ChannelType channelType = SDConstants.ChannelType.OFFICIAL;
	public bool isOfficialPrironorVersion;

	// debug switches of the build
	public bool DEBUG_KEEP_SIX_KNIGHT;
	public bool DEBUG_UNLOCK_ALL_CAREER;
	public bool DEBUG_SKIP_ADS_AND_PAY;
	public bool DEBUG_ENBLE_PAY;
	public bool DEBUG_SHOW_INVITE;
	public bool DEBUG_SHOW_GIFT;
	public bool DEBUG_HIDE_EQUIP;
	public bool DEBUG_HIDE_ADS;
	public bool DEBUG_NOT_CONSUME_MP;
	public bool DEBUG_CN_VERSION;
	public bool DEBUG_TEST_TCN;
	public bool DEBUG_CN_VERSION_ONLY;

	public AudioManager audioManager;

	// game state
	public SDConstants.GameType gameType;
	public bool isGamePaused;
	public bool isGameFinished;
	public bool isGaming;
	public int currentLevel;
	public int startLevel;
	public int lastMaxPassLevel;
	public Number gameStartGoldNum = Number.Zero;
	public int[] dropMaterials = new int[0];
	public int[] hutDropsId = new int[0];
	public int freeCoinGetTimes;
	public float goldRate = 1f;
	public bool isSpeed3ModeEnabled;
	public bool isShowInteAds;
	public bool canRevive;
	public bool openAllBonus;
	public bool isUsingPotion;
	public SDConstants.MineType currentMineType;

	// ads
	public SDConstants.AdsRewardType type;
	public int watchAdsType;
	public Number rewardNum = Number.Zero;

	// knights
	public bool isSelectKnight;
	public SDConstants.KnightSelectType knightSelectType;
	public bool isHireKnignt;
	public bool isFromKnightManagerPanel;
	public int currentEmployerIndex;

	// set by the home scene
	[NonSerialized]
	public RTPurchasePanel inPurchaseStorePanelIOS;
	[NonSerialized]
	public RTPurchasePanel inPurchaseStorePanelGP;
	[NonSerialized]
	public RTPurchasePanel inPurchaseStorePanelOfficial;
	[NonSerialized]
	public RTPurchasePanel inPurchaseStorePanelAdsOnly;
	[NonSerialized]
	public RTSettingPanel settingPanelObmelio;

	// accounts
	public bool isZYLogin;
	public bool isChangeZYAccount;
	public string lastZYLoginAccount = string.Empty;
	public bool isFirstTimePopExit;

	/// <summary>
	/// Opens the purchase store of the build's channel, as the home scene set it up.
	/// </summary>
	public void goToStore(SLPlayerInfoController playerInfoController)
	{
		RTPurchasePanel store = inPurchaseStorePanelOfficial;
		if (channelType == SDConstants.ChannelType.IOS)
		{
			store = inPurchaseStorePanelIOS;
		}
		else if (channelType == SDConstants.ChannelType.GP)
		{
			store = inPurchaseStorePanelGP;
		}
		else if (channelType == SDConstants.ChannelType.ADSONLY)
		{
			store = inPurchaseStorePanelAdsOnly;
		}
		if (store == null)
		{
			return;
		}
		isGamePaused = true;
		PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(store.transform);
		store.initInPurchaseStore();
	}

	/// <summary>
	/// The version's changelog.
	/// </summary>
	public void popVersionContent()
	{
		SLPopoutController.CreatePopoutAlert(SDGameManager.T("VERSION_CONTENT_TITLE"), SDGameManager.T("VERSION_CONTENT"), 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimMessage, null, "con");
	}

	/// <summary>
	/// Opens the settings panel (with its cloud save) from the home scene.
	/// </summary>
	public void gotoSettingPanelObmeLio()
	{
		if (settingPanelObmelio == null)
		{
			return;
		}
		PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(settingPanelObmelio.transform);
		settingPanelObmelio.initSettingPanel();
	}

	/// <summary>
	/// In battle the settings panel is not at hand: a message says where to upload the save.
	/// </summary>
	public void popUpploadingMessage()
	{
		SLPopoutController.CreatePopoutMessage(SDGameManager.T("UPLOAD_DATA_HINT"), 901, null);
	}

	/// <summary>
	/// Mutes the music and the sound effects as the settings say.
	/// </summary>
	public void UpdateMusicAndSoundState()
	{
		audioManager.musicSource.mute = !PersistentSingleton<SDDataManager>.Instance.settingData.isMusicOn;
		audioManager.soundSource.mute = !PersistentSingleton<SDDataManager>.Instance.settingData.isSoundEffectOn;
	}

	/// <summary>
	/// The text of a localization term in the current language; a term without a translation shows
	/// as itself.
	/// </summary>
	public static string T(string key)
	{
		return GetTranslation(key);
	}

	public static string GetTranslation(string key)
	{
		string text = LocalizationManager.GetTranslation(key);
		return string.IsNullOrEmpty(text) ? key : text;
	}
}
