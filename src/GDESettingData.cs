/*
 * Exposes a saved settings record as typed properties, each reading and writing one field through
 * the GDERecord accessor that matches its type: GetInt/SetInt for counters and flags,
 * GetBool/SetBool for on/off options, GetString/SetString for time and version text, and
 * GetList/SetList for lists. Every key string is the property's own name. Each list field also has
 * a Set_ method that hands only its key and element type to SaveList, a second path beside the
 * list setter.
 */
using System.Collections.Generic;

namespace GameDataEditor
{
	/// <summary>The settings save: tutorial and lock flags, counters, refresh times and the per-slot ads, seat and reward lists.</summary>
	public class GDESettingData : GDERecord
	{
		/// <summary>
		/// Passes the caller's key to GDERecord together with the fixed type name "Setting"; the
		/// key is the only argument, so which settings record an instance reads and writes is
		/// decided entirely by the caller's choice of key.
		/// </summary>
		public GDESettingData(string key) : base(key, "Setting")
		{
		}

		/// <summary>
		/// Each property is a thin wrapper with no field of its own: the getter and setter call the
		/// base accessor on every access, so nothing is cached in this class, and two instances
		/// built with the same key both reach GDERecord with that key.
		/// </summary>
		public int WatchAdsSuccessNum { get { return GetInt("WatchAdsSuccessNum"); } set { SetInt("WatchAdsSuccessNum", value); } }
		public int reviveTimes { get { return GetInt("reviveTimes"); } set { SetInt("reviveTimes", value); } }
		public int doubleCoinTimes { get { return GetInt("doubleCoinTimes"); } set { SetInt("doubleCoinTimes", value); } }
		/// <summary>
		/// ForgeLockState and JobsLockState are ints, not bools, so values other than 0 and 1 pass
		/// through unchanged; code that reads them must compare against the exact values its
		/// callers write.
		/// </summary>
		public int ForgeLockState { get { return GetInt("ForgeLockState"); } set { SetInt("ForgeLockState", value); } }
		/// <summary>
		/// The quoted key string, not the property name, is what GetInt and SetInt receive, so a
		/// property can be renamed, but its key must stay exactly as written to keep reaching the
		/// same stored field.
		/// </summary>
		public int tut_reborn_enter_congress { get { return GetInt("tut_reborn_enter_congress"); } set { SetInt("tut_reborn_enter_congress", value); } }
		public int mainMissionProgress { get { return GetInt("mainMissionProgress"); } set { SetInt("mainMissionProgress", value); } }
		public int LastMainCastleMaxLevel { get { return GetInt("LastMainCastleMaxLevel"); } set { SetInt("LastMainCastleMaxLevel", value); } }
		public int tut_jobs { get { return GetInt("tut_jobs"); } set { SetInt("tut_jobs", value); } }
		public int doubleCoinState { get { return GetInt("doubleCoinState"); } set { SetInt("doubleCoinState", value); } }
		public int tut_forge { get { return GetInt("tut_forge"); } set { SetInt("tut_forge", value); } }
		public int tut_hire { get { return GetInt("tut_hire"); } set { SetInt("tut_hire", value); } }
		public int RefreshEmployersOnce { get { return GetInt("RefreshEmployersOnce"); } set { SetInt("RefreshEmployersOnce", value); } }
		public int tut_introHUT { get { return GetInt("tut_introHUT"); } set { SetInt("tut_introHUT", value); } }
		public int tut_introMOUNTAIN { get { return GetInt("tut_introMOUNTAIN"); } set { SetInt("tut_introMOUNTAIN", value); } }
		/// <summary>
		/// EnterTimeHUT and EnterTimeMOUNTAIN are ints, while the HUT and MOUNTAIN refresh times
		/// further down are strings; the two kinds go through different accessors and cannot be
		/// swapped by changing only one side.
		/// </summary>
		public int EnterTimeHUT { get { return GetInt("EnterTimeHUT"); } set { SetInt("EnterTimeHUT", value); } }
		public int EnterTimeMOUNTAIN { get { return GetInt("EnterTimeMOUNTAIN"); } set { SetInt("EnterTimeMOUNTAIN", value); } }
		public int firstTimePass100 { get { return GetInt("firstTimePass100"); } set { SetInt("firstTimePass100", value); } }
		public int firstTimePass500 { get { return GetInt("firstTimePass500"); } set { SetInt("firstTimePass500", value); } }
		public int tut_reborn { get { return GetInt("tut_reborn"); } set { SetInt("tut_reborn", value); } }
		public int tut_ending { get { return GetInt("tut_ending"); } set { SetInt("tut_ending", value); } }
		public int JobsLockState { get { return GetInt("JobsLockState"); } set { SetInt("JobsLockState", value); } }
		public int tut_deco { get { return GetInt("tut_deco"); } set { SetInt("tut_deco", value); } }
		public int ExchangeMaterialState { get { return GetInt("ExchangeMaterialState"); } set { SetInt("ExchangeMaterialState", value); } }
		public int StartAnimWatchTimes { get { return GetInt("StartAnimWatchTimes"); } set { SetInt("StartAnimWatchTimes", value); } }
		/// <summary>
		/// The NoviceGift fields come in matching sets numbered 1 to 3: the Finish and Showed ints
		/// here and the StartTTime strings below; a fourth gift would need a property of each kind
		/// added by hand.
		/// </summary>
		public int NoviceGift1Finish { get { return GetInt("NoviceGift1Finish"); } set { SetInt("NoviceGift1Finish", value); } }
		public int NoviceGift2Finish { get { return GetInt("NoviceGift2Finish"); } set { SetInt("NoviceGift2Finish", value); } }
		public int NoviceGift3Finish { get { return GetInt("NoviceGift3Finish"); } set { SetInt("NoviceGift3Finish", value); } }
		public int NoviceGift1Showed { get { return GetInt("NoviceGift1Showed"); } set { SetInt("NoviceGift1Showed", value); } }
		public int NoviceGift2Showed { get { return GetInt("NoviceGift2Showed"); } set { SetInt("NoviceGift2Showed", value); } }
		public int NoviceGift3Showed { get { return GetInt("NoviceGift3Showed"); } set { SetInt("NoviceGift3Showed", value); } }
		/// <summary>
		/// PushPermission, PushNoti10 and PushNoti20 are ints stored apart from the bool enablePush
		/// further down, and nothing here keeps them in agreement.
		/// </summary>
		public int PushPermission { get { return GetInt("PushPermission"); } set { SetInt("PushPermission", value); } }
		public int PushNoti10 { get { return GetInt("PushNoti10"); } set { SetInt("PushNoti10", value); } }
		public int PushNoti20 { get { return GetInt("PushNoti20"); } set { SetInt("PushNoti20", value); } }
		public int signUpTimes { get { return GetInt("signUpTimes"); } set { SetInt("signUpTimes", value); } }
		public int showTrainReddot { get { return GetInt("showTrainReddot"); } set { SetInt("showTrainReddot", value); } }
		/// <summary>
		/// Each Redeem field is one int per named code, with the code text built into its key;
		/// nothing here takes a code as a parameter, so each code needs its own property.
		/// </summary>
		public int Redeemzalrelix2019111 { get { return GetInt("Redeemzalrelix2019111"); } set { SetInt("Redeemzalrelix2019111", value); } }
		public int Redeemlemon2019gogogo11 { get { return GetInt("Redeemlemon2019gogogo11"); } set { SetInt("Redeemlemon2019gogogo11", value); } }
		public int Redeemzalrelixgamescool { get { return GetInt("Redeemzalrelixgamescool"); } set { SetInt("Redeemzalrelixgamescool", value); } }
		public int Redeemtaptaphappynewyear { get { return GetInt("Redeemtaptaphappynewyear"); } set { SetInt("Redeemtaptaphappynewyear", value); } }
		public int GetElfStoneCompensation { get { return GetInt("GetElfStoneCompensation"); } set { SetInt("GetElfStoneCompensation", value); } }
		public int openSceneAnimPlayed { get { return GetInt("openSceneAnimPlayed"); } set { SetInt("openSceneAnimPlayed", value); } }
		public int FirstTimeShowVersionContent201901 { get { return GetInt("FirstTimeShowVersionContent201901"); } set { SetInt("FirstTimeShowVersionContent201901", value); } }
		public int battleTimes { get { return GetInt("battleTimes"); } set { SetInt("battleTimes", value); } }
		public int SignUpDone { get { return GetInt("SignUpDone"); } set { SetInt("SignUpDone", value); } }
		public int FixEquipIndexBug { get { return GetInt("FixEquipIndexBug"); } set { SetInt("FixEquipIndexBug", value); } }
		public int isBigNumberVersion { get { return GetInt("isBigNumberVersion"); } set { SetInt("isBigNumberVersion", value); } }
		public int fixEquipmentsBug { get { return GetInt("fixEquipmentsBug"); } set { SetInt("fixEquipmentsBug", value); } }
		public int isNewTargetVersion { get { return GetInt("isNewTargetVersion"); } set { SetInt("isNewTargetVersion", value); } }
		public int SkipAllAds { get { return GetInt("SkipAllAds"); } set { SetInt("SkipAllAds", value); } }
		/// <summary>
		/// isSubscibe is spelled this way in both the property and the key; correcting only the key
		/// would point the property at a different field.
		/// </summary>
		public int isSubscibe { get { return GetInt("isSubscibe"); } set { SetInt("isSubscibe", value); } }
		public int VIPMonthCard { get { return GetInt("VIPMonthCard"); } set { SetInt("VIPMonthCard", value); } }
		public int Intro_Help { get { return GetInt("Intro_Help"); } set { SetInt("Intro_Help", value); } }
		public int autoBattleHint { get { return GetInt("autoBattleHint"); } set { SetInt("autoBattleHint", value); } }
		public int badgeHint { get { return GetInt("badgeHint"); } set { SetInt("badgeHint", value); } }
		public int tut_start_game { get { return GetInt("tut_start_game"); } set { SetInt("tut_start_game", value); } }
		public int first_time_fail_game { get { return GetInt("first_time_fail_game"); } set { SetInt("first_time_fail_game", value); } }
		/// <summary>
		/// speed3LeftTime is an int counter and isSpeed3ModeEnabled below is a bool; they are
		/// stored under separate keys, and nothing here keeps them in step.
		/// </summary>
		public int speed3LeftTime { get { return GetInt("speed3LeftTime"); } set { SetInt("speed3LeftTime", value); } }
		/// <summary>
		/// InfiniteKniightRateState keeps this spelling in its key too, so the quoted string must
		/// be left alone when the property is touched.
		/// </summary>
		public int InfiniteKniightRateState { get { return GetInt("InfiniteKniightRateState"); } set { SetInt("InfiniteKniightRateState", value); } }
		public int FirstTimeShowRelicStore { get { return GetInt("FirstTimeShowRelicStore"); } set { SetInt("FirstTimeShowRelicStore", value); } }
		public int FirstTimeShowShare { get { return GetInt("FirstTimeShowShare"); } set { SetInt("FirstTimeShowShare", value); } }
		public int showDecoReddot { get { return GetInt("showDecoReddot"); } set { SetInt("showDecoReddot", value); } }
		public int FirstTimeShowAdsExplain { get { return GetInt("FirstTimeShowAdsExplain"); } set { SetInt("FirstTimeShowAdsExplain", value); } }
		/// <summary>
		/// allSignUpTimes and signUpTimes are separate counters under separate keys; writing one
		/// leaves the other as it was.
		/// </summary>
		public int allSignUpTimes { get { return GetInt("allSignUpTimes"); } set { SetInt("allSignUpTimes", value); } }
		public int getLevelGemNum { get { return GetInt("getLevelGemNum"); } set { SetInt("getLevelGemNum", value); } }
		public int lastBuySummonNum { get { return GetInt("lastBuySummonNum"); } set { SetInt("lastBuySummonNum", value); } }
		/// <summary>
		/// The bool settings go through GetBool and SetBool; turning one of them into an int
		/// property would change which base accessor receives its key.
		/// </summary>
		public bool isMusicOn { get { return GetBool("isMusicOn"); } set { SetBool("isMusicOn", value); } }
		public bool isSoundEffectOn { get { return GetBool("isSoundEffectOn"); } set { SetBool("isSoundEffectOn", value); } }
		public bool enableHapticTouch { get { return GetBool("enableHapticTouch"); } set { SetBool("enableHapticTouch", value); } }
		public bool enablePush { get { return GetBool("enablePush"); } set { SetBool("enablePush", value); } }
		public bool isAutoBattle { get { return GetBool("isAutoBattle"); } set { SetBool("isAutoBattle", value); } }
		public bool isSpeed3ModeEnabled { get { return GetBool("isSpeed3ModeEnabled"); } set { SetBool("isSpeed3ModeEnabled", value); } }
		public bool fondPurchaseState { get { return GetBool("fondPurchaseState"); } set { SetBool("fondPurchaseState", value); } }
		/// <summary>
		/// The string fields hold text exactly as callers set it; nothing here parses or checks it,
		/// so the format of each time or version string is fixed only by the code that writes and
		/// reads it.
		/// </summary>
		public string watchVideoFor5Gem { get { return GetString("watchVideoFor5Gem"); } set { SetString("watchVideoFor5Gem", value); } }
		public string randomGoodsRefreshTime { get { return GetString("randomGoodsRefreshTime"); } set { SetString("randomGoodsRefreshTime", value); } }
		public string missionRefreshTime { get { return GetString("missionRefreshTime"); } set { SetString("missionRefreshTime", value); } }
		public string HUTRefreshTime { get { return GetString("HUTRefreshTime"); } set { SetString("HUTRefreshTime", value); } }
		public string MOUNTAINRefreshTime { get { return GetString("MOUNTAINRefreshTime"); } set { SetString("MOUNTAINRefreshTime", value); } }
		public string lastDispatchCalculateTime { get { return GetString("lastDispatchCalculateTime"); } set { SetString("lastDispatchCalculateTime", value); } }
		public string doubleCoinStartTime { get { return GetString("doubleCoinStartTime"); } set { SetString("doubleCoinStartTime", value); } }
		public string employersRefreshTime { get { return GetString("employersRefreshTime"); } set { SetString("employersRefreshTime", value); } }
		public string knightDailyRefreshTime { get { return GetString("knightDailyRefreshTime"); } set { SetString("knightDailyRefreshTime", value); } }
		/// <summary>
		/// StartTTime is the key spelling used by all three NoviceGift start fields.
		/// </summary>
		public string NoviceGift1StartTTime { get { return GetString("NoviceGift1StartTTime"); } set { SetString("NoviceGift1StartTTime", value); } }
		public string NoviceGift2StartTTime { get { return GetString("NoviceGift2StartTTime"); } set { SetString("NoviceGift2StartTTime", value); } }
		public string NoviceGift3StartTTime { get { return GetString("NoviceGift3StartTTime"); } set { SetString("NoviceGift3StartTTime", value); } }
		public string firstDaySignUpTime { get { return GetString("firstDaySignUpTime"); } set { SetString("firstDaySignUpTime", value); } }
		public string lastSubscribedWeeklyRewardTime { get { return GetString("lastSubscribedWeeklyRewardTime"); } set { SetString("lastSubscribedWeeklyRewardTime", value); } }
		public string SubscribeBuyTime { get { return GetString("SubscribeBuyTime"); } set { SetString("SubscribeBuyTime", value); } }
		public string lastReviveTime { get { return GetString("lastReviveTime"); } set { SetString("lastReviveTime", value); } }
		public string lastDoubleCoinTime { get { return GetString("lastDoubleCoinTime"); } set { SetString("lastDoubleCoinTime", value); } }
		/// <summary>
		/// PlayerVersion is held as a string, so any comparison of versions happens in the calling
		/// code.
		/// </summary>
		public string PlayerVersion { get { return GetString("PlayerVersion"); } set { SetString("PlayerVersion", value); } }
		public string lastRefreshTimeMOUNTAIN { get { return GetString("lastRefreshTimeMOUNTAIN"); } set { SetString("lastRefreshTimeMOUNTAIN", value); } }
		public string lastRefreshTimeHUT { get { return GetString("lastRefreshTimeHUT"); } set { SetString("lastRefreshTimeHUT", value); } }
		public string goodsRefreshTime { get { return GetString("goodsRefreshTime"); } set { SetString("goodsRefreshTime", value); } }
		public string lastLoginTime { get { return GetString("lastLoginTime"); } set { SetString("lastLoginTime", value); } }
		public string lastSubTimeSaveStr { get { return GetString("lastSubTimeSaveStr"); } set { SetString("lastSubTimeSaveStr", value); } }
		public string lastSubscribedDailyRewardTime { get { return GetString("lastSubscribedDailyRewardTime"); } set { SetString("lastSubscribedDailyRewardTime", value); } }
		public string lastSubscribedWeeklyCheckTime { get { return GetString("lastSubscribedWeeklyCheckTime"); } set { SetString("lastSubscribedWeeklyCheckTime", value); } }
		public string lastSignUpTime { get { return GetString("lastSignUpTime"); } set { SetString("lastSignUpTime", value); } }
		public string lastGetDailyGem5Time { get { return GetString("lastGetDailyGem5Time"); } set { SetString("lastGetDailyGem5Time", value); } }
		public string lastGetDailyGiftTime { get { return GetString("lastGetDailyGiftTime"); } set { SetString("lastGetDailyGiftTime", value); } }
		public string lastGetGem10Time { get { return GetString("lastGetGem10Time"); } set { SetString("lastGetGem10Time", value); } }
		public string lastBonusSpeed5Time { get { return GetString("lastBonusSpeed5Time"); } set { SetString("lastBonusSpeed5Time", value); } }
		public string lastBuySummonTime { get { return GetString("lastBuySummonTime"); } set { SetString("lastBuySummonTime", value); } }
		/// <summary>
		/// The list getters call GetList with an explicit element type, and the setters call
		/// SetList with the type inferred from value; the int lists and the string list
		/// AndroidAdsGetTime must keep these types matched on both sides.
		/// </summary>
		public List<int> AndroidAdsSum { get { return GetList<int>("AndroidAdsSum"); } set { SetList("AndroidAdsSum", value); } }
		public List<int> AndroidAdsGetState { get { return GetList<int>("AndroidAdsGetState"); } set { SetList("AndroidAdsGetState", value); } }
		public List<string> AndroidAdsGetTime { get { return GetList<string>("AndroidAdsGetTime"); } set { SetList("AndroidAdsGetTime", value); } }
		public List<int> seatUnlocked { get { return GetList<int>("seatUnlocked"); } set { SetList("seatUnlocked", value); } }
		public List<int> fondGotState { get { return GetList<int>("fondGotState"); } set { SetList("fondGotState", value); } }
		public List<int> chargeGotState { get { return GetList<int>("chargeGotState"); } set { SetList("chargeGotState", value); } }
		public List<int> consumeGotState { get { return GetList<int>("consumeGotState"); } set { SetList("consumeGotState", value); } }

		/// <summary>
		/// Each Set_ method hands SaveList the same key and element type that its list property
		/// uses; if a key changes, the matching Set_ method must change with it, or it will act on
		/// another key.
		/// </summary>
		public void Set_AndroidAdsSum() { SaveList<int>("AndroidAdsSum"); }
		public void Set_AndroidAdsGetState() { SaveList<int>("AndroidAdsGetState"); }
		public void Set_AndroidAdsGetTime() { SaveList<string>("AndroidAdsGetTime"); }
		public void Set_seatUnlocked() { SaveList<int>("seatUnlocked"); }
		public void Set_fondGotState() { SaveList<int>("fondGotState"); }
		public void Set_chargeGotState() { SaveList<int>("chargeGotState"); }
		public void Set_consumeGotState() { SaveList<int>("consumeGotState"); }
	}
}
