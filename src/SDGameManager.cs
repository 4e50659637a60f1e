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

	// accounts
	public bool isZYLogin;
	public bool isChangeZYAccount;
	public string lastZYLoginAccount = string.Empty;
	public bool isFirstTimePopExit;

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
