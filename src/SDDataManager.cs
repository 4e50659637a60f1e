/*
 * Builds and normalises the persistent game data held by the SDDataManager singleton. Awake
 * initialises GameDataEditor and runs SetupDatas only on the singleton instance, and Start runs
 * SetupDatas again before starting the asynchronous file load. SetupDatas creates GDE objects by
 * key for the player, the settings and three teams. It then runs one-time conversions, each gated
 * by an integer flag in settingData or playerData that is set to 1 afterwards so later runs skip
 * it. It also fills missing or short lists with fixed-size default entries and seeds defaults for
 * fields left at zero, and fixSomeVariableBug copies values saved in PlayerPrefs into settingData.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameDataEditor;
using System.Linq;
using I2.Loc;
public partial class SDDataManager : PersistentSingleton<SDDataManager>
{

	// player's game data
	public GDEPlayerData playerData;

	// setting data
	public GDESettingData settingData;

	// teams
	public GDEWoodTeamData woodTeam;
	public GDEStoneTeamData stoneTeam;
	public GDECopperTeamData copperTeam;

	// hero
	public SDBasicProperty _hero;

	// data list result
	private List<Dictionary<string, string>> dataListResult1;
	private List<Dictionary<string, string>> dataListResult2;
	private List<Dictionary<string, string>> dataListResult3;
	private List<Dictionary<string, string>> dataListResult4;
	private List<Dictionary<string, string>> dataListResult5;
	private List<Dictionary<string, string>> dataListResult6;
	private List<Dictionary<string, string>> dataListResult7;
	private List<Dictionary<string, string>> dataListResult8;
	private List<Dictionary<string, string>> dataListResult9;
	private List<Dictionary<string, string>> dataListResult10;
	private List<Dictionary<string, string>> dataListResult11;
	private List<Dictionary<string, string>> dataListResult12;
	private List<Dictionary<string, string>> dataListResult13;
	private List<Dictionary<string, string>> dataListResult14;
	private List<Dictionary<string, string>> dataListResult15;
	private List<Dictionary<string, string>> dataListResult16;
	private List<Dictionary<string, string>> dataListResult17;
	private List<Dictionary<string, string>> dataListResult18;
	private List<Dictionary<string, string>> dataListResult20;
	private List<Dictionary<string, string>> dataListResult21;
	private List<Dictionary<string, string>> dataListResult22;
	private List<Dictionary<string, string>> dataListResult23;
	private List<Dictionary<string, string>> dataListResult24;
	private List<Dictionary<string, string>> dataListResult25;
	private List<Dictionary<string, string>> dataListResult26;
	private List<Dictionary<string, string>> dataListResult27;
	private List<Dictionary<string, string>> dataListResult28;
	private List<Dictionary<string, string>> dataListResult29;
	private List<Dictionary<string, string>> femaleNamesDatas;
	private List<Dictionary<string, string>> maleNamesDatas;

	// time url
	public string timeURL = "http://cgi.im.qq.com/cgi-bin/cgi_svrtime";

	/// <summary>
	/// Runs after Awake, so on the singleton SetupDatas executes a second time. The flag-gated
	/// blocks inside it already set their flags during Awake and are skipped, while the list-size
	/// and default checks are simply evaluated again before the file-loading coroutine starts.
	/// </summary>
	private void Start()
	{
		SetupDatas();
		// start loading data files asynchronously
		StartCoroutine(IELoadFileAsynchronously());
	}

	/// <summary>
	/// Only the object that PersistentSingleton reports as Instance initialises GameDataEditor,
	/// builds the data and adds the I2 ResourceManager; any other copy skips all three steps.
	/// </summary>
	private void Awake()
	{
		base.Awake();
		if (PersistentSingleton<SDDataManager>.Instance == this)
		{
			// setup GameDataEditor
			GameDataEditor.GDEDataManager.Init("gde_data", false);

			// Must follow Init, because the GDE constructors in SetupDatas look up their records
			// by key in the data that Init loaded.
			SetupDatas();

			gameObject.AddComponent<I2.Loc.ResourceManager>();
		}
	}




	/// <summary>
	/// Rebuilds the GDE wrappers from their keys, then repairs or seeds saved state in a fixed
	/// order. The one-time blocks read their flags through PersistentSingleton Instance, which on
	/// the singleton is this object's own settingData. Near the end, materialUnlockedNum is set to
	/// materialItemsStartNum unconditionally, overriding whatever setupUnlockNum left there.
	/// </summary>
	public void SetupDatas()
	{
		// player's game data
		playerData = new GDEPlayerData("playerData");

		// setting data
		settingData = new GDESettingData("settings");

		// teams
		woodTeam = new GDEWoodTeamData("woodTeam");
		stoneTeam = new GDEStoneTeamData("stoneTeam");
		copperTeam = new GDECopperTeamData("copperTeam");




		if (playerData.heroesOwned != null)
		{
			fixHeroIndexBug();

			// A player whose tut_hire flag is still 0 and whose coins are zero or below is given
			// 1000 coins. Both conditions must hold, so a player with any positive balance keeps
			// it.
			if (PersistentSingleton<SDDataManager>.Instance.settingData.tut_hire == 0 && GetCoin() <= Number.Zero)
			{
				SetCoin(new Number ("1000"));
			}
		}

		// equip index bug
		if (PersistentSingleton<SDDataManager>.Instance.settingData.FixEquipIndexBug == 0)
		{
			// fixEquipmentsIndexBug runs only while FixEquipIndexBug is 0; setting the flag right
			// after the call keeps it to a single run per save.
			fixEquipmentsIndexBug();
			PersistentSingleton<SDDataManager>.Instance.settingData.FixEquipIndexBug = 1;
		}





		// Only an existing but empty team list is filled, with six zero entries, and then saved
		// through Set_heroesTeam. A null list is left untouched.
		if (playerData.heroesTeam != null && playerData.heroesTeam.Count == 0)
		{
			for (int i = 0; i < 6; i++)
			{
				playerData.heroesTeam.Add(0);
			}
			playerData.Set_heroesTeam();
		}



		if (playerData.heroesOwned != null)
		{
			//fix stars up
			fixKnightsStarUpBug();
		}




		// A league whose maxKnightNum is zero or negative gets starting values: mine 7001, three
		// knights, one dispatch, hire level 1, and every class unlock level set to 0. A league
		// with a positive maxKnightNum is left as stored.
		if (playerData.league != null && playerData.league.maxKnightNum <= 0)
		{

			playerData.league.currentMineID = 7001;
			playerData.league.maxKnightNum = 3;
			playerData.league.maxDispatchNum = 1;
			playerData.league.maxKnightHireLevel = 1;

			playerData.league.unlockLvAngel = 0;
			playerData.league.unlockLvArcher = 0;
			playerData.league.unlockLvElf = 0;
			playerData.league.unlockLvMage = 0;
			playerData.league.unlockLvPaladin = 0;
			playerData.league.unlockLvPriest = 0;
			playerData.league.unlockLvSoldier = 0;
			playerData.league.unlockLvThief = 0;
			playerData.league.unlockLvTramp = 0;
		}



		// setupUnlockNum, setupEmployers and setupGoods each act only when their data is zero,
		// empty or short of the store size, so a repeated SetupDatas call leaves filled data in
		// place.
		setupUnlockNum();

		setupDecorations();
		setupEmployers();
		setupGoods();
		setupNpcs();
		setupRelics();
		setupJobs();




		setupAchievement();

		checkCareerUnlocked();

		// add hero handheld
		if (playerData.handhelds.Count == 0)
		{
			// A save with no handhelds at all receives one through addHandheld with fixed
			// arguments. A save that already has at least one handheld is skipped.
			addHandheld(9999, 5, 0, 7, 1);
		}


		// bigNumberVersion
		if (PersistentSingleton<SDDataManager>.Instance.settingData.isBigNumberVersion == 0)
		{
			fixBigNumberBug();
			PersistentSingleton<SDDataManager>.Instance.settingData.isBigNumberVersion = 1;
		}
		if (PersistentSingleton<SDDataManager>.Instance.settingData.fixEquipmentsBug == 0)
		{
			// This call must stay behind its flag, because each run appends five new records per
			// owned hero to playerData.equipments.
			fixEquipmentsBug();
			PersistentSingleton<SDDataManager>.Instance.settingData.fixEquipmentsBug = 1;
		}

		// mainPageBg
		setLastMainCastleMaxLevel();

		// check materials
		playerData.materialUnlockedNum = SDConstants.materialItemsStartNum;



		Debug_Equips_Bug();


		// first time fix main target
		if (PersistentSingleton<SDDataManager>.Instance.settingData.isNewTargetVersion == 0)
		{
			// removeOldMainTarget remaps the old main-target ids, and the isNewTargetVersion flag
			// limits it to one pass.
			removeOldMainTarget();
			PersistentSingleton<SDDataManager>.Instance.settingData.isNewTargetVersion = 1;
		}


		// Must come after the settings flags above are read. fixSomeVariableBug keeps
		// FixEquipIndexBug, isBigNumberVersion, fixEquipmentsBug and isNewTargetVersion at the
		// higher of their current and PlayerPrefs values.
		if (playerData.fixVariableBug == 0)
		{
			fixSomeVariableBug();
			playerData.fixVariableBug = 1;
		}

		// first time pass level reward
		if (playerData.firstTimePassLvReward == null || playerData.firstTimePassLvReward.Count < 30)
		{
			// A missing or short list is replaced rather than extended. For example, a stored list
			// of 12 entries becomes a new list of 30 zeros, and the 12 old values are discarded.
			playerData.firstTimePassLvReward = new List<int>();
			for (int i = 0; i < 30; i++)
			{
				playerData.firstTimePassLvReward.Add(0);
			}
			playerData.Set_firstTimePassLvReward();
		}

		// setting gotState
		if (settingData.fondGotState == null || settingData.fondGotState.Count < 30)
		{
			// The same replace-when-short rule applies to the three reward-state lists, each
			// rebuilt with 30 zero entries and saved through its Set_ method.
			settingData.fondGotState = new List<int>();
			for (int i = 0; i < 30; i++)
			{
				settingData.fondGotState.Add(0);
			}
			settingData.Set_fondGotState();
		}
		if (settingData.chargeGotState == null || settingData.chargeGotState.Count < 30)
		{
			settingData.chargeGotState = new List<int>();
			for (int i = 0; i < 30; i++)
			{
				settingData.chargeGotState.Add(0);
			}
			settingData.Set_chargeGotState();
		}
		if (settingData.consumeGotState == null || settingData.consumeGotState.Count < 30)
		{
			settingData.consumeGotState = new List<int>();
			for (int i = 0; i < 30; i++)
			{
				settingData.consumeGotState.Add(0);
			}
			settingData.Set_consumeGotState();
		}

		// setting firstTimeChargeStates
		if (playerData.firstTimeChargeStates == null || playerData.firstTimeChargeStates.Count < 20)
		{
			// The same replace-when-short rule applies here with 20 entries.
			playerData.firstTimeChargeStates = new List<int>();
			for (int i = 0; i < 20; i++)
			{
				playerData.firstTimeChargeStates.Add(0);
			}
			playerData.Set_firstTimeChargeStates();
		}

		// setup gemConsumEndTime
		if (playerData.gemConsumEndTime != null)
		{
			// Only a non-null value is checked. An empty or one-character value is replaced with
			// the current time plus two months, formatted as a 14-digit yyyyMMddHHmmss string.
			if (playerData.gemConsumEndTime == string.Empty || playerData.gemConsumEndTime.Length < 2)
			{
				playerData.gemConsumEndTime = getMyCurrTime().AddMonths(2).ToString("yyyyMMddHHmmss");
			}
		}
	}


	/// <summary>
	/// Copies each settings value from the PlayerPrefs key of the same name into settingData, using
	/// the given default when the key is absent. Most fields are overwritten outright, so a key
	/// that was never saved resets its field to the default. Only the four Max lines below keep a
	/// higher current value.
	/// </summary>
	public void fixSomeVariableBug()
	{
		settingData.WatchAdsSuccessNum = PlayerPrefs.GetInt("WatchAdsSuccessNum", 0);
		settingData.reviveTimes = PlayerPrefs.GetInt("reviveTimes", 0);
		settingData.doubleCoinTimes = PlayerPrefs.GetInt("doubleCoinTimes", 0);
		settingData.ForgeLockState = PlayerPrefs.GetInt("ForgeLockState", 0);
		settingData.tut_reborn_enter_congress = PlayerPrefs.GetInt("tut_reborn_enter_congress", 0);
		// mainMissionProgress is the one integer here with a nonzero default, 12001, rather than
		// 0.
		settingData.mainMissionProgress = PlayerPrefs.GetInt("mainMissionProgress", 12001);
		settingData.LastMainCastleMaxLevel = PlayerPrefs.GetInt("LastMainCastleMaxLevel", 0);
		settingData.tut_jobs = PlayerPrefs.GetInt("tut_jobs", 0);
		settingData.doubleCoinState = PlayerPrefs.GetInt("doubleCoinState", 0);
		settingData.tut_forge = PlayerPrefs.GetInt("tut_forge", 0);
		settingData.tut_hire = PlayerPrefs.GetInt("tut_hire", 0);
		settingData.RefreshEmployersOnce = PlayerPrefs.GetInt("RefreshEmployersOnce", 0);
		settingData.tut_introHUT = PlayerPrefs.GetInt("tut_introHUT", 0);
		settingData.tut_introMOUNTAIN = PlayerPrefs.GetInt("tut_introMOUNTAIN", 0);
		settingData.EnterTimeHUT = PlayerPrefs.GetInt("EnterTimeHUT", 0);
		settingData.EnterTimeMOUNTAIN = PlayerPrefs.GetInt("EnterTimeMOUNTAIN", 0);
		settingData.firstTimePass100 = PlayerPrefs.GetInt("firstTimePass100", 0);
		settingData.firstTimePass500 = PlayerPrefs.GetInt("firstTimePass500", 0);

		settingData.tut_reborn = PlayerPrefs.GetInt("tut_reborn", 0);
		settingData.tut_ending = PlayerPrefs.GetInt("tut_ending", 0);

		settingData.JobsLockState = PlayerPrefs.GetInt("JobsLockState", 0);

		settingData.tut_deco = PlayerPrefs.GetInt("tut_deco", 0);

		settingData.ExchangeMaterialState = PlayerPrefs.GetInt("ExchangeMaterialState", 0);
		settingData.StartAnimWatchTimes = PlayerPrefs.GetInt("StartAnimWatchTimes", 0);

		settingData.NoviceGift1Finish = PlayerPrefs.GetInt("NoviceGift1Finish", 0);
		settingData.NoviceGift2Finish = PlayerPrefs.GetInt("NoviceGift2Finish", 0);
		settingData.NoviceGift3Finish = PlayerPrefs.GetInt("NoviceGift3Finish", 0);
		settingData.NoviceGift1Showed = PlayerPrefs.GetInt("NoviceGift1Showed", 0);
		settingData.NoviceGift2Showed = PlayerPrefs.GetInt("NoviceGift2Showed", 0);
		settingData.NoviceGift3Showed = PlayerPrefs.GetInt("NoviceGift3Showed", 0);
		settingData.PushPermission = PlayerPrefs.GetInt("PushPermission", 0);
		settingData.PushNoti10 = PlayerPrefs.GetInt("PushNoti10", 0);
		settingData.PushNoti20 = PlayerPrefs.GetInt("PushNoti20", 0);

		settingData.signUpTimes = PlayerPrefs.GetInt("signUpTimes", 0);

		settingData.showTrainReddot = PlayerPrefs.GetInt("showTrainReddot", 0);

		settingData.Redeemzalrelix2019111 = PlayerPrefs.GetInt("Redeemzalrelix2019111", 0);
		settingData.Redeemlemon2019gogogo11 = PlayerPrefs.GetInt("Redeemlemon2019gogogo11", 0);
		settingData.Redeemzalrelixgamescool = PlayerPrefs.GetInt("Redeemzalrelixgamescool", 0);
		settingData.Redeemtaptaphappynewyear = PlayerPrefs.GetInt("Redeemtaptaphappynewyear", 0);
		settingData.GetElfStoneCompensation = PlayerPrefs.GetInt("GetElfStoneCompensation", 0);

		settingData.openSceneAnimPlayed = PlayerPrefs.GetInt("openSceneAnimPlayed", 0);

		settingData.FirstTimeShowVersionContent201901 = PlayerPrefs.GetInt("FirstTimeShowVersionContent201901", 0);

		settingData.battleTimes = PlayerPrefs.GetInt("battleTimes", 0);

		settingData.SignUpDone = PlayerPrefs.GetInt("SignUpDone", 0);
		
		// Worked case: settingData holds 1 from this launch's one-time step and the PlayerPrefs
		// key is absent. Max(1, 0) keeps 1, so the gated routine stays skipped on later launches.
		settingData.FixEquipIndexBug = Mathf.Max(settingData.FixEquipIndexBug, PlayerPrefs.GetInt("FixEquipIndexBug", 0));
		settingData.isBigNumberVersion = Mathf.Max(settingData.isBigNumberVersion, PlayerPrefs.GetInt("isBigNumberVersion", 0));
		settingData.fixEquipmentsBug = Mathf.Max(settingData.fixEquipmentsBug, PlayerPrefs.GetInt("fixEquipmentsBug", 0));
		settingData.isNewTargetVersion = Mathf.Max(settingData.isNewTargetVersion, PlayerPrefs.GetInt("isNewTargetVersion", 0));
		settingData.SkipAllAds = PlayerPrefs.GetInt("SkipAllAds", 0);
		settingData.isSubscibe = PlayerPrefs.GetInt("isSubscibe", 0);
		settingData.VIPMonthCard = PlayerPrefs.GetInt("VIPMonthCard", 0);
		settingData.Intro_Help = PlayerPrefs.GetInt("Intro_Help", 0);
		settingData.autoBattleHint = PlayerPrefs.GetInt("autoBattleHint", 0);
		settingData.badgeHint = PlayerPrefs.GetInt("badgeHint", 0);

		// add new novice tut
		settingData.tut_start_game = PlayerPrefs.GetInt("tut_start_game", 0);
		settingData.first_time_fail_game = PlayerPrefs.GetInt("first_time_fail_game", 0);

		settingData.speed3LeftTime = PlayerPrefs.GetInt("speed3LeftTime", 0);

		settingData.InfiniteKniightRateState = PlayerPrefs.GetInt("InfiniteKniightRateState", 0);

		settingData.FirstTimeShowRelicStore = PlayerPrefs.GetInt("FirstTimeShowRelicStore", 0);

		settingData.FirstTimeShowShare = PlayerPrefs.GetInt("FirstTimeShowShare", 0);

		settingData.showDecoReddot = PlayerPrefs.GetInt("showDecoReddot", 0);

		settingData.FirstTimeShowAdsExplain = PlayerPrefs.GetInt("FirstTimeShowAdsExplain", 0);

		// Time values are stored as digit strings. Each default uses either the 8-digit yyyyMMdd
		// form or the 14-digit yyyyMMddHHmmss form, matching the field it fills.
		settingData.watchVideoFor5Gem = PlayerPrefs.GetString("watchVideoFor5Gem", "19700101000000");
		settingData.randomGoodsRefreshTime = PlayerPrefs.GetString("randomGoodsRefreshTime", "19700101");
		settingData.missionRefreshTime = PlayerPrefs.GetString("missionRefreshTime", "19700101000000");
		settingData.HUTRefreshTime = PlayerPrefs.GetString("HUTRefreshTime", "19700101");
		settingData.MOUNTAINRefreshTime = PlayerPrefs.GetString("MOUNTAINRefreshTime", "19700101");
		settingData.lastDispatchCalculateTime = PlayerPrefs.GetString("lastDispatchCalculateTime", "19700101000000");
		settingData.doubleCoinStartTime = PlayerPrefs.GetString("doubleCoinStartTime", "19700101000000");
		settingData.employersRefreshTime = PlayerPrefs.GetString("employersRefreshTime", "19700101000000");
		settingData.knightDailyRefreshTime = PlayerPrefs.GetString("knightDailyRefreshTime", "19700101");
		settingData.NoviceGift1StartTTime = PlayerPrefs.GetString("NoviceGift1StartTTime", "19700101000000");
		settingData.NoviceGift2StartTTime = PlayerPrefs.GetString("NoviceGift2StartTTime", "19700101000000");
		settingData.NoviceGift3StartTTime = PlayerPrefs.GetString("NoviceGift3StartTTime", "19700101000000");
		settingData.firstDaySignUpTime = PlayerPrefs.GetString("firstDaySignUpTime", "19700101");
		settingData.lastSubscribedWeeklyRewardTime = PlayerPrefs.GetString("lastSubscribedWeeklyRewardTime", "19700101");
		settingData.SubscribeBuyTime = PlayerPrefs.GetString("SubscribeBuyTime", "19700101");
		settingData.lastReviveTime = PlayerPrefs.GetString("lastReviveTime", "19700101");
		settingData.lastDoubleCoinTime = PlayerPrefs.GetString("lastDoubleCoinTime", "19700101");
		// PlayerVersion falls back to SDConstants.CURR_VERSION_CODE rather than to a fixed string
		// when nothing was saved.
		settingData.PlayerVersion = PlayerPrefs.GetString("PlayerVersion", SDConstants.CURR_VERSION_CODE);
		settingData.lastRefreshTimeMOUNTAIN = PlayerPrefs.GetString("lastRefreshTimeMOUNTAIN", "19700101");
		settingData.lastRefreshTimeHUT = PlayerPrefs.GetString("lastRefreshTimeHUT", "19700101");
		settingData.goodsRefreshTime = PlayerPrefs.GetString("goodsRefreshTime", "19700101");
		settingData.lastLoginTime = PlayerPrefs.GetString("lastLoginTime", "19700101");
		settingData.lastSubTimeSaveStr = PlayerPrefs.GetString("lastSubTimeSaveStr", "19700101");
		settingData.lastSubscribedDailyRewardTime = PlayerPrefs.GetString("lastSubscribedDailyRewardTime", "19700101");
		settingData.lastSubscribedWeeklyCheckTime = PlayerPrefs.GetString("lastSubscribedWeeklyCheckTime", "19700101");

		// Clearing and refilling with ten placeholders guarantees that each list has exactly ten
		// slots before the indexed assignments below. A shorter list would make the List indexer
		// throw ArgumentOutOfRangeException, and a longer one would keep extra entries.
		settingData.AndroidAdsSum.Clear();
		settingData.AndroidAdsGetState.Clear();
		settingData.AndroidAdsGetTime.Clear();
		settingData.seatUnlocked.Clear();
		for (int i = 0; i < 10; i++)
		{
			settingData.AndroidAdsSum.Add(0);
			settingData.AndroidAdsGetState.Add(0);
			settingData.AndroidAdsGetTime.Add(string.Empty);
			settingData.seatUnlocked.Add(0);
		}
		for (int i = 0; i < 10; i++)
		{
			// Keys are the base name plus the index, so AndroidAdsSum0 through AndroidAdsSum9.
			// Every placeholder, including the empty time strings, is overwritten by the saved
			// value or its default.
			settingData.AndroidAdsSum[i] = PlayerPrefs.GetInt("AndroidAdsSum" + i, 0);
			settingData.AndroidAdsGetState[i] = PlayerPrefs.GetInt("AndroidAdsGetState" + i, 0);
			settingData.AndroidAdsGetTime[i] = PlayerPrefs.GetString("AndroidAdsGetTime" + i, "19700101");
			settingData.seatUnlocked[i] = PlayerPrefs.GetInt("seatUnlocked" + i, 0);
		}
		// The rebuilt lists are written back through their GDE Set_ methods, since their contents
		// were changed in place.
		settingData.Set_AndroidAdsSum();
		settingData.Set_AndroidAdsGetTime();
		settingData.Set_AndroidAdsGetState();
		settingData.Set_seatUnlocked();
	}

	/// <summary>
	/// Scans the target list for ids 12001 to 12012 and maps each match to a new mainTargetID, for
	/// example 12005 gives 68. When several match, the one latest in the list sets the final id. If
	/// any matched, refreshMainTarget is raised, and once after the loop NPC 0 is set to Idle and
	/// the target at index 0 is removed.
	/// </summary>
	public void removeOldMainTarget()
	{
		List<GDETargetData> targets = PersistentSingleton<SDDataManager>.Instance.getTargets();
		bool targetChanged = false;

		for (int i = 0; i < targets.Count; i++)
		{
			GDETargetData target = targets[i];
			if (target.id >= 12001 && target.id <= 12012)
			{
				if (target.id == 12001) { playerData.mainTargetID = 13; }
				if (target.id == 12002) { playerData.mainTargetID = 50; }
				if (target.id == 12003) { playerData.mainTargetID = 42; }
				if (target.id == 12004) { playerData.mainTargetID = 55; }
				if (target.id == 12005) { playerData.mainTargetID = 68; }
				if (target.id == 12006) { playerData.mainTargetID = 70; }
				if (target.id == 12007) { playerData.mainTargetID = 77; }
				if (target.id == 12008) { playerData.mainTargetID = 108; }
				if (target.id == 12009) { playerData.mainTargetID = 109; }
				if (target.id == 12010) { playerData.mainTargetID = 93; }
				if (target.id == 12011) { playerData.mainTargetID = 131; }
				if (target.id == 12012) { playerData.mainTargetID = 197; }

				playerData.refreshMainTarget = true;

				targetChanged = true;
			}
		}

		if (targetChanged)
		{
			PersistentSingleton<SDDataManager>.Instance.setNpcState(0, SDConstants.NPCState.Idle);
			PersistentSingleton<SDDataManager>.Instance.removeTargetFromTargetList(0);
		}
	}

	/// <summary>
	/// Returns the text that SDGameManager.T yields for a fixed key chosen by material id. Only
	/// 10068 to 10072 have keys; any other id returns an empty string.
	/// </summary>
	public string getFiveRareKnightStoneDes(int materialId)
	{
		string des = string.Empty;

		if (materialId == 10068)
		{
			des = SDGameManager.T("战士凯斯召唤石说明");
		}
		else if (materialId == 10069)
		{
			des = SDGameManager.T("吸血鬼泰格尔召唤石说明");
		}
		else if (materialId == 10070)
		{
			des = SDGameManager.T("圣骑士格鲁召唤石说明");
		}
		else if (materialId == 10071)
		{
			des = SDGameManager.T("射手艾亚召唤石说明");
		}
		else if (materialId == 10072)
		{
			des = SDGameManager.T("法师贝卡召唤石说明");
		}

		return des;
	}

	/// <summary>
	/// Raises LastMainCastleMaxLevel but never lowers it. A stored 3 with a current level of 5
	/// gives 5, while a current level of 2 leaves 3.
	/// </summary>
	public void setLastMainCastleMaxLevel()
	{
		int currMainCastleMaxLevel = PersistentSingleton<SDDataManager>.Instance.settingData.LastMainCastleMaxLevel;
		if (getMainCastleLevel() > currMainCastleMaxLevel)
		{
			PersistentSingleton<SDDataManager>.Instance.settingData.LastMainCastleMaxLevel = getMainCastleLevel();
		}
	}

	/// <summary>
	/// For each owned hero, replaces the five slot references (armor, master and slave handheld,
	/// two stones) with new GDEEquipmentData records. Each new record copies the old slot's id,
	/// levels, type and fight force, or zeros when the slot is null. It is appended to
	/// playerData.equipments and saved before the hero points at it. A null or empty hero list
	/// returns at once.
	/// </summary>
	public void fixEquipmentsBug()
	{
		if (playerData.heroesOwned == null || playerData.heroesOwned.Count == 0)
		{
			return;
		}

		foreach (GDEHeroData heroData in playerData.heroesOwned)
		{
			// Keys are the slot name plus the hero index, so a hero with index 3 gets
			// heroEquipedArmor3. Keys stay distinct across heroes only while their indexes are
			// distinct.
			GDEEquipmentData equipmentData1 = new GDEEquipmentData("heroEquipedArmor" + heroData.index);
			equipmentData1.equipId = heroData.equipedArmor != null ? heroData.equipedArmor.equipId : 0;
			equipmentData1.equipLv = heroData.equipedArmor != null ? heroData.equipedArmor.equipLv : 0;
			equipmentData1.equipUpLv = heroData.equipedArmor != null ? heroData.equipedArmor.equipUpLv : 0;
			equipmentData1.equipType = heroData.equipedArmor != null ? heroData.equipedArmor.equipType : 0;
			equipmentData1.equipFightForce = heroData.equipedArmor != null ? heroData.equipedArmor.equipFightForce : 0;
			playerData.equipments.Add(equipmentData1);
			playerData.Set_equipments();
			heroData.equipedArmor = equipmentData1;

			GDEEquipmentData equipmentData2 = new GDEEquipmentData("heroEquipedMasterHandheld" + heroData.index);
			equipmentData2.equipId = heroData.equipedMasterHand != null ? heroData.equipedMasterHand.equipId : 0;
			equipmentData2.equipLv = heroData.equipedMasterHand != null ? heroData.equipedMasterHand.equipLv : 0;
			equipmentData2.equipUpLv = heroData.equipedMasterHand != null ? heroData.equipedMasterHand.equipUpLv : 0;
			equipmentData2.equipType = heroData.equipedMasterHand != null ? heroData.equipedMasterHand.equipType : 0;
			equipmentData2.equipFightForce = heroData.equipedMasterHand != null ? heroData.equipedMasterHand.equipFightForce : 0;
			playerData.equipments.Add(equipmentData2);
			playerData.Set_equipments();
			heroData.equipedMasterHand = equipmentData2;

			GDEEquipmentData equipmentData3 = new GDEEquipmentData("heroEquipedSlaveHandheld" + heroData.index);
			equipmentData3.equipId = heroData.equipedSlaveHand != null ? heroData.equipedSlaveHand.equipId : 0;
			equipmentData3.equipLv = heroData.equipedSlaveHand != null ? heroData.equipedSlaveHand.equipLv : 0;
			equipmentData3.equipUpLv = heroData.equipedSlaveHand != null ? heroData.equipedSlaveHand.equipUpLv : 0;
			equipmentData3.equipType = heroData.equipedSlaveHand != null ? heroData.equipedSlaveHand.equipType : 0;
			equipmentData3.equipFightForce = heroData.equipedSlaveHand != null ? heroData.equipedSlaveHand.equipFightForce : 0;
			playerData.equipments.Add(equipmentData3);
			playerData.Set_equipments();
			heroData.equipedSlaveHand = equipmentData3;

			GDEEquipmentData equipmentData4 = new GDEEquipmentData("heroEquipedStone1" + heroData.index);
			equipmentData4.equipId = heroData.equipedStone1 != null ? heroData.equipedStone1.equipId : 0;
			equipmentData4.equipLv = heroData.equipedStone1 != null ? heroData.equipedStone1.equipLv : 0;
			equipmentData4.equipUpLv = heroData.equipedStone1 != null ? heroData.equipedStone1.equipUpLv : 0;
			equipmentData4.equipType = heroData.equipedStone1 != null ? heroData.equipedStone1.equipType : 0;
			equipmentData4.equipFightForce = heroData.equipedStone1 != null ? heroData.equipedStone1.equipFightForce : 0;
			playerData.equipments.Add(equipmentData4);
			playerData.Set_equipments();
			heroData.equipedStone1 = equipmentData4;

			GDEEquipmentData equipmentData5 = new GDEEquipmentData("heroEquipedStone2" + heroData.index);
			equipmentData5.equipId = heroData.equipedStone2 != null ? heroData.equipedStone2.equipId : 0;
			equipmentData5.equipLv = heroData.equipedStone2 != null ? heroData.equipedStone2.equipLv : 0;
			equipmentData5.equipUpLv = heroData.equipedStone2 != null ? heroData.equipedStone2.equipUpLv : 0;
			equipmentData5.equipType = heroData.equipedStone2 != null ? heroData.equipedStone2.equipType : 0;
			equipmentData5.equipFightForce = heroData.equipedStone2 != null ? heroData.equipedStone2.equipFightForce : 0;
			playerData.equipments.Add(equipmentData5);
			playerData.Set_equipments();
			heroData.equipedStone2 = equipmentData5;
		}
	}

	/// <summary>
	/// Copies each numeric value into its string field with the n_ prefix by concatenating with an
	/// empty string, so coin 250 becomes n_coin "250". The employer and job lists are saved through
	/// their Set_ calls after their loops, and are skipped when null or empty.
	/// </summary>
	public void fixBigNumberBug()
	{
		playerData.n_coin = "" + playerData.coin;
		playerData.n_elfStone = "" + playerData.elfStone;

		if (playerData.employers != null && playerData.employers.Count != 0)
		{
			foreach (GDEEmployerData employerData in playerData.employers)
			{
				employerData.n_employerExp = "" + employerData.employerExp;
			}
			playerData.Set_employers();
		}

		if (playerData.jobs != null && playerData.jobs.Count != 0)
		{
			foreach (GDEJobsData jobsData in playerData.jobs)
			{
				jobsData.n_goldCurrNum = "" + jobsData.goldCurrNum;
			}
			playerData.Set_jobs();
		}

		if (playerData.heroesOwned != null && playerData.heroesOwned.Count != 0)
		{
			foreach (GDEHeroData heroData in playerData.heroesOwned)
			{
				heroData.n_exp = "" + heroData.exp;
				heroData.n_fightForce = "" + heroData.fightForce;
				heroData.n_hpPotionAdd = "" + heroData.hpPotionAdd;
				heroData.n_mpPotionAdd = "" + heroData.mpPotionAdd;
				heroData.n_defPotionAdd = "" + heroData.defPotionAdd;
				heroData.n_strPotionAdd = "" + heroData.strPotionAdd;
				heroData.n_mgDamagePotionAdd = "" + heroData.mgDamagePotionAdd;
			}
		}
	}

	/// <summary>
	/// Caps starNumUpgradeTimes so that lv plus upgrades is at most 5. For example, lv 3 with 4
	/// upgrades (sum 7) is cut to 2 upgrades. heroesOwned must not be null, which SetupDatas checks
	/// before calling.
	/// </summary>
	public void fixKnightsStarUpBug()
	{
		foreach (GDEHeroData hero in playerData.heroesOwned)
		{
			if (hero.lv + hero.starNumUpgradeTimes > 5)
			{
				hero.starNumUpgradeTimes = 5 - hero.lv;
			}
		}

		playerData.Set_heroesTeam();
	}

	/// <summary>
	/// Treats zero as unset and gives each bag capacity its starting constant. Nonzero capacities
	/// are kept as stored.
	/// </summary>
	public void setupUnlockNum()
	{
		if (playerData.handheldUnlockedNum == 0)
		{
			playerData.handheldUnlockedNum = SDConstants.bagItemsStartNum;
		}
		if (playerData.armorUnlockedNum == 0)
		{
			playerData.armorUnlockedNum = SDConstants.bagItemsStartNum;
		}
		if (playerData.stoneUnlockedNum == 0)
		{
			playerData.stoneUnlockedNum = SDConstants.bagItemsStartNum;
		}
		if (playerData.potionUnlockedNum == 0)
		{
			playerData.potionUnlockedNum = SDConstants.bagItemsStartNum;
		}
		if (playerData.materialUnlockedNum == 0)
		{
			playerData.materialUnlockedNum = SDConstants.materialItemsStartNum;
		}
	}

	/// <summary>
	/// Creates blank employers only when the list is empty. They are keyed Employer1 up to
	/// maxHireNumPerTime, each with id 0, level 0 and isHired false. The list is saved and
	/// RefreshEmployersOnce is set to 1.
	/// </summary>
	public void setupEmployers()
	{
		if (playerData.employers.Count == 0)
		{
			for (int i = 0; i < SDConstants.maxHireNumPerTime; i++)
			{
				GDEEmployerData employerData = new GDEEmployerData("Employer" + (i + 1));
				employerData.employerId = 0;
				employerData.employerLv = 0;
				employerData.isHired = false;

				playerData.employers.Add(employerData);
			}
			playerData.Set_employers();

			// set RefreshEmployersOnce
			PersistentSingleton<SDDataManager>.Instance.settingData.RefreshEmployersOnce = 1;
		}
	}

	/// <summary>
	/// When fewer goods than storeItemsNum are stored, appends storeItemsNum new blank goods keyed
	/// Good1 onward, each with id 0, type 0 and isSold false, then saves the list. Existing entries
	/// are not cleared first.
	/// </summary>
	public void setupGoods()
	{
		if (playerData.goods.Count < SDConstants.storeItemsNum)
		{
			for (int i = 0; i < SDConstants.storeItemsNum; i++)
			{
				GDEGoodData goodData = new GDEGoodData("Good" + (i + 1));
				goodData.id = 0;
				goodData.goodType = 0;
				goodData.isSold = false;

				playerData.goods.Add(goodData);
			}
			playerData.Set_goods();
		}
	}

}
