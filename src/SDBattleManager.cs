using System;
using System.Collections;
using System.Collections.Generic;
using GameDataEditor;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Runs the battle scene. It sets up the run the level list or a house started (SDGameManager's
/// gameType and currentLevel): the heroes of the team with their stats, skills and equipment, then
/// floor after floor the enemies of enemy.csv. Units act in the order of the action bar (each fills
/// by its SPEED); a hero waits for the player's skill and target (or acts alone in auto battle), an
/// enemy acts alone. A cleared floor counts as passed; a boss floor (every tenth) opens the bonus
/// chests, after which a normal run is won, while hut and mountain runs climb on until the team
/// falls. A fallen team may be revived once by an ad; otherwise a normal run is lost and a house
/// run shows its results. Kills pay coins and may drop materials, and feed the achievement and
/// target counters. Potions chosen in the potion panel are used on the target the player taps.
/// </summary>
public class SDBattleManager : MonoBehaviour
{
	#region Public Field

	/// <summary>
	/// A unit acts when its action bar reaches this; the bar fills by the unit's SPEED.
	/// </summary>
	public const float ACTION_BAR_MAX = 1000f;

	public SDGameUIController gameManager;

	public SDGameSuccess gameSuccess;

	public SDGameSuccess gameSuccessHut;

	public SDGameFail gameFail;

	public RTGameRevive revivePanel;

	public RTPotionFunctions potionFunctions;

	public Transform heroesRoot;

	public Transform enemiesRoot;

	public Transform actionPanelPos;

	public Transform actionPanelHidePos;

	/// <summary>
	/// The skill buttons, in RTBattleSkillManager.SkillType order; each hero's action panel copies
	/// those of its career skills.
	/// </summary>
	public Transform[] allSkillsPrefab;

	public Transform skillDetailPanel;

	public Text skillNameText;

	public Text skillMpText;

	public Text skillDesText;

	public Transform freeCoinBtn;

	public List<SDBattleUnit> allHeroUnits = new List<SDBattleUnit>();

	public List<SDBattleUnit> remainingHeroUnits = new List<SDBattleUnit>();

	public List<SDBattleUnit> allEnemyUnits = new List<SDBattleUnit>();

	public List<SDBattleUnit> remainingEnemyUnits = new List<SDBattleUnit>();

	[NonSerialized]
	public SDBattleUnit currentActionUnit;

	public string currentActionUnitTag = string.Empty;

	public bool isWaitingPlayerAction;

	/// <summary>
	/// The potion in use, as RTPotionDetail reads it from potion.csv: its target ("hero" or
	/// "enemy"), its effect (a RTPotionFunctions method, or addHPPercentage) and its values.
	/// </summary>
	public string potionTarget = string.Empty;

	public string potionFuncionName = string.Empty;

	public Number param1 = Number.Zero;

	public Number param2 = Number.Zero;

	#endregion

	#region Private Field

	private float actionBarWaitTime = 0.3f;
	private float autoActionWaitTime = 0.5f;
	private float levelEndWaitTime = 1f;

	/// <summary>
	/// Enemies' HP, STR and coins grow by this part of their base for each floor above the first.
	/// </summary>
	private float enemyGrowthPerLevel = 0.1f;

	private int freeCoinProb = 10;
	private int maxFreeCoinTimes = 3;

	/// <summary>
	/// Raised by every startActionBar, so only the latest call goes on to a turn.
	/// </summary>
	private int actionToken;

	/// <summary>
	/// Set once the floor is won or the team has fallen, until the next floor or a revive.
	/// </summary>
	private bool isLevelEnding;

	private static readonly string[][] careerSkills = new string[][]
	{
		new string[] { "Taunt", "Block", "Slash" },
		new string[] { "Fireball", "Storm", "EnergyBlast" },
		new string[] { "Heal", "Purify", "GroupHeal" },
		new string[] { "AOEArrow", "Shoot", "FireArrow" },
		new string[] { "Bless", "Shield", "Punish" },
		new string[] { "Sneak", "Hide", "Poison" },
		new string[] { "Drunk", "Duel", "Bullshit" },
		new string[] { "Protect", "Cure", "Sleep" },
		new string[] { "HeavenSword", "Immortality", "Revive" }
	};

	#endregion

	#region Unity Method

	private void Start()
	{
		SDGameManager gm = PersistentSingleton<SDGameManager>.Instance;
		gm.isGaming = true;
		gm.isGameFinished = false;
		gm.isGamePaused = false;
		gm.isUsingPotion = false;
		gm.canRevive = true;
		PersistentSingleton<SDDataManager>.Instance.settingData.battleTimes++;

		gameSuccess.gameObject.SetActive(false);
		gameSuccessHut.gameObject.SetActive(false);
		gameFail.gameObject.SetActive(false);
		revivePanel.gameObject.SetActive(false);
		hideSkillDetail();
		hideFreeCoin();

		createHeroUnits();
		startLevel();
	}

	#endregion

	#region Units

	private void createHeroUnits()
	{
		SDDataManager dm = PersistentSingleton<SDDataManager>.Instance;
		List<int> team = dm.GetHeroTeam();
		for (int i = 0; i < team.Count; i++)
		{
			// 0 marks an empty place in the team.
			if (team[i] == 0)
			{
				continue;
			}
			GDEHeroData heroData = dm.GetHeroOwnedByHashcode(team[i]);
			if (heroData == null)
			{
				continue;
			}
			createHeroUnit(heroData, allHeroUnits.Count);
		}
	}

	/// <summary>
	/// The hero's stats as SDDataManager.getHeroWithEquipFightForce works them out (base values by
	/// id, potion additions, level from experience, relic bonuses), plus its equipment's stats.
	/// </summary>
	private void createHeroUnit(GDEHeroData heroData, int index)
	{
		SDDataManager dm = PersistentSingleton<SDDataManager>.Instance;
		int heroId = heroData.id;
		int career = dm.getHeroCareerById(heroId);
		SDDataManager.ROHeroData roHeroData = dm.GetHeroDataByID(heroId, heroData.starNumUpgradeTimes);
		int heroLv = dm.getLevelByExp(new Number(heroData.n_exp));
		string heroName = string.IsNullOrEmpty(heroData.name) ? roHeroData.name : heroData.name;
		Number defAdd = new Number(heroData.n_defPotionAdd);

		GameObject obj = new GameObject(SDGameManager.T(heroName));
		obj.transform.SetParent(heroesRoot, false);
		obj.transform.localPosition = new Vector3(-150f - 120f * index, 0f, 0f);

		SDHero hero = obj.AddComponent<SDHero>();
		hero.initHeroData((SDConstants.CareerType)career, heroLv, roHeroData.starNum,
		                  roHeroData.hp + new Number(heroData.n_hpPotionAdd),
		                  roHeroData.str + new Number(heroData.n_strPotionAdd),
		                  roHeroData.def + defAdd.ConvertNumberToInt(defAdd),
		                  roHeroData.speed, roHeroData.cri, roHeroData.criDmg, roHeroData.dodge,
		                  roHeroData.dmgReduction, roHeroData.dmgReflection, roHeroData.goldRate,
		                  roHeroData.mgDamage + new Number(heroData.n_mgDamagePotionAdd), roHeroData.mgRate,
		                  roHeroData.mp + new Number(heroData.n_mpPotionAdd),
		                  roHeroData.hpRegenPerTurn, heroId, heroName, heroData.wakeNum);
		hero.addRelicEffect();
		addEquipStats(hero, heroData.equipedArmor, "armor");
		addEquipStats(hero, heroData.equipedMasterHand, "handheld");
		addEquipStats(hero, heroData.equipedSlaveHand, "handheld");
		addEquipStats(hero, heroData.equipedStone1, "stone");
		addEquipStats(hero, heroData.equipedStone2, "stone");

		obj.AddComponent<SDHeroController>().LEVEL = heroLv;
		SDBattleUnit unit = obj.AddComponent<SDBattleUnit>();
		unit.unitId = heroId;
		unit.heroHashcode = heroData.hashCode;
		unit.initBattleUnit(this, SDConstants.CharacterType.Hero, hero, (SDConstants.CharacterAnimType)career, false, getHeroSkills(career, roHeroData.starNum));
		allHeroUnits.Add(unit);
		remainingHeroUnits.Add(unit);
	}

	/// <summary>
	/// Adds an equipped item's stats (its row in armor, handheld or stone). HP, STR, MP and magic
	/// damage grow by the player's percentage bonuses, as in the fight force.
	/// </summary>
	private void addEquipStats(SDBasicProperty hero, GDEEquipmentData equip, string fileName)
	{
		// An equipId of 0 is an empty slot.
		if (equip == null || equip.equipId == 0)
		{
			return;
		}
		SDDataManager dm = PersistentSingleton<SDDataManager>.Instance;
		List<Dictionary<string, string>> data = dm.ReadFromCSV(fileName);
		for (int i = 0; i < data.Count; i++)
		{
			Dictionary<string, string> item = data[i];
			if (item["id"] != equip.equipId.ToString())
			{
				continue;
			}
			hero.HP += new Number(item["hp"]) * (float)(dm.getHpPerc() + 100) / 100f;
			hero.STR += new Number(item["str"]) * (float)(dm.getStrPerc() + 100) / 100f;
			hero.MP += new Number(item["mp"]) * (float)(dm.getMpPerc() + 100) / 100f;
			hero.MGDamage += new Number(item["mgDamage"]) * (float)(dm.getMgDmgPerc() + 100) / 100f;
			hero.HPRegenPerTurn += new Number(item["hpRegenPerTurn"]);
			hero.DEF += dm.getInteger(item["def"]);
			hero.SPEED += dm.getInteger(item["speed"]);
			hero.CRI += dm.getInteger(item["cri"]);
			hero.CRIDmg += dm.getInteger(item["criDamage"]);
			hero.DODGE += dm.getInteger(item["dodge"]);
			hero.DmgReduction += dm.getInteger(item["dmgReduction"]);
			hero.DmgReflection += dm.getInteger(item["dmgReflection"]);
			hero.MGRate += dm.getInteger(item["mgRate"]);
			break;
		}
	}

	/// <summary>
	/// A career's first skill, the second from SKILL2_UNLOCK_REQ_STARNUM stars and the third from
	/// SKILL3_UNLOCK_REQ_STARNUM, as the hero detail shows them. Without the 27 skill buttons in
	/// the scene a hero fights with its attack only.
	/// </summary>
	private List<string> getHeroSkills(int career, int starNum)
	{
		List<string> skills = new List<string>();
		if (career < 0 || career >= careerSkills.Length)
		{
			return skills;
		}
		if (allSkillsPrefab == null || allSkillsPrefab.Length < careerSkills.Length * 3)
		{
			Debug.LogWarning("SDBattleManager: the scene holds no skill buttons, heroes attack only");
			return skills;
		}
		skills.Add(careerSkills[career][0]);
		if (starNum >= SDConstants.SKILL2_UNLOCK_REQ_STARNUM)
		{
			skills.Add(careerSkills[career][1]);
		}
		if (starNum >= SDConstants.SKILL3_UNLOCK_REQ_STARNUM)
		{
			skills.Add(careerSkills[career][2]);
		}
		return skills;
	}

	/// <summary>
	/// Enemies of a floor, from enemy.csv rows whose minLevel the floor has reached. A boss floor
	/// (every tenth) holds the newest boss (the highest minLevel) and up to two more enemies, one
	/// for every twenty floors; another floor holds one to three enemies, more towards its end of
	/// ten.
	/// </summary>
	private void createEnemyUnits(int level)
	{
		List<Dictionary<string, string>> data = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("enemy");
		SDDataManager dm = PersistentSingleton<SDDataManager>.Instance;
		List<Dictionary<string, string>> normals = new List<Dictionary<string, string>>();
		Dictionary<string, string> boss = null;
		for (int i = 0; i < data.Count; i++)
		{
			Dictionary<string, string> item = data[i];
			if (dm.getInteger(item["minLevel"]) > level)
			{
				continue;
			}
			if (dm.getInteger(item["isBoss"]) == 1)
			{
				if (boss == null || dm.getInteger(item["minLevel"]) > dm.getInteger(boss["minLevel"]))
				{
					boss = item;
				}
			}
			else
			{
				normals.Add(item);
			}
		}

		List<Dictionary<string, string>> picks = new List<Dictionary<string, string>>();
		int num = 1 + (level - 1) % 10 / 3;
		if (isBossLevel(level) && boss != null)
		{
			picks.Add(boss);
			num = Mathf.Min(2, level / 20);
		}
		for (int i = 0; i < num && normals.Count > 0; i++)
		{
			picks.Add(normals[UnityEngine.Random.Range(0, normals.Count)]);
		}
		for (int i = 0; i < picks.Count; i++)
		{
			createEnemyUnit(picks[i], level, i);
		}
	}

	private void createEnemyUnit(Dictionary<string, string> item, int level, int index)
	{
		SDDataManager dm = PersistentSingleton<SDDataManager>.Instance;
		float growth = 1f + (level - 1) * enemyGrowthPerLevel;
		int enemyId = dm.getInteger(item["id"]);

		GameObject obj = new GameObject(SDGameManager.T(item["name"]));
		obj.transform.SetParent(enemiesRoot, false);
		obj.transform.localPosition = new Vector3(150f + 120f * index, 0f, 0f);

		SDEnemy enemy = obj.AddComponent<SDEnemy>();
		enemy.initData(0, new Number(item["hp"]) * growth, new Number(item["str"]) * growth,
		               dm.getInteger(item["def"]), dm.getInteger(item["speed"]), dm.getInteger(item["cri"]),
		               dm.getInteger(item["criDamage"]), dm.getInteger(item["dodge"]), 0,
		               dm.getInteger(item["dmgReflection"]), Number.Zero, Number.Zero, 0, Number.Zero,
		               Number.Zero, enemyId, item["name"], 0);
		enemy.LEVEL = level;

		SDBattleUnit unit = obj.AddComponent<SDBattleUnit>();
		unit.unitId = enemyId;
		unit.isBoss = dm.getInteger(item["isBoss"]) == 1;
		unit.coin = new Number(item["coin"]) * growth;
		unit.dropProb = dm.getInteger(item["dropProb"]);
		unit.initBattleUnit(this, SDConstants.CharacterType.Enemy, enemy, SDConstants.CharacterAnimType.Enemy, dm.getInteger(item["isFinalBoss"]) == 1, new List<string>());
		allEnemyUnits.Add(unit);
		remainingEnemyUnits.Add(unit);
	}

	private void clearEnemyUnits()
	{
		foreach (SDBattleUnit unit in allEnemyUnits)
		{
			Destroy(unit.gameObject);
		}
		allEnemyUnits.Clear();
		remainingEnemyUnits.Clear();
	}

	/// <summary>
	/// The remaining units of the other side, as a new list (deaths change the side's list).
	/// </summary>
	public List<SDBattleUnit> getRemainingOpponents(SDBattleUnit unit)
	{
		if (unit._battleUnitType == SDConstants.CharacterType.Hero)
		{
			return new List<SDBattleUnit>(remainingEnemyUnits);
		}
		return new List<SDBattleUnit>(remainingHeroUnits);
	}

	/// <summary>
	/// Called by a unit at 0 HP. A killed enemy pays its coins, may drop a material and counts for
	/// the kill achievements and targets (a boss also for the boss ones, by floor).
	/// </summary>
	public void unitDied(SDBattleUnit unit)
	{
		if (unit._battleUnitType == SDConstants.CharacterType.Hero)
		{
			remainingHeroUnits.Remove(unit);
			return;
		}
		remainingEnemyUnits.Remove(unit);
		SDDataManager dm = PersistentSingleton<SDDataManager>.Instance;
		dm.addAchievementDataByType("killEnemy", 1);
		dm.addTargetkilledMonsterNum(unit.unitId);
		if (unit.isBoss)
		{
			dm.addAchievementDataByType("killBoss", 1);
			dm.addTargetkilledBossNum(PersistentSingleton<SDGameManager>.Instance.currentLevel);
		}
		Number coin = getKillCoin(unit);
		if (coin > Number.Zero)
		{
			dm.AddCoin(coin);
		}
		dropMaterial(unit.dropProb);
		gameManager.refreshCoinText();
	}

	public void unitRevived(SDBattleUnit unit)
	{
		if (unit._battleUnitType != SDConstants.CharacterType.Hero)
		{
			return;
		}
		// Rebuilt from the team so the heroes keep their order.
		remainingHeroUnits.Clear();
		foreach (SDBattleUnit hero in allHeroUnits)
		{
			if (!hero.isDead)
			{
				remainingHeroUnits.Add(hero);
			}
		}
	}

	/// <summary>
	/// An enemy's coins times the run's gold rate (2 for subscribers), the double-coin bonus and the
	/// player's gold percentage.
	/// </summary>
	private Number getKillCoin(SDBattleUnit unit)
	{
		SDDataManager dm = PersistentSingleton<SDDataManager>.Instance;
		Number coin = unit.coin * PersistentSingleton<SDGameManager>.Instance.goldRate * dm.getDoubleCoinRatio();
		return coin * (float)(100 + dm.getGoldPerc()) / 100f;
	}

	/// <summary>
	/// With dropProb percent chance a material whose minLV the floor has reached drops (in a hut run,
	/// one of the hut's list); it goes to the bag and to the run's drop list (slot id - 10001). A full
	/// material bag takes no new kind.
	/// </summary>
	private void dropMaterial(int dropProb)
	{
		if (UnityEngine.Random.Range(0, 100) >= dropProb)
		{
			return;
		}
		SDDataManager dm = PersistentSingleton<SDDataManager>.Instance;
		List<int> ids = new List<int>();
		if (PersistentSingleton<SDGameManager>.Instance.gameType == SDConstants.GameType.Hut)
		{
			ids.AddRange(PersistentSingleton<SDGameManager>.Instance.hutDropsId);
		}
		else
		{
			int level = PersistentSingleton<SDGameManager>.Instance.currentLevel;
			List<Dictionary<string, string>> data = dm.ReadFromCSV("material");
			for (int i = 0; i < data.Count; i++)
			{
				int minLv = dm.getInteger(data[i]["minLV"]);
				if (minLv > 0 && minLv <= level)
				{
					ids.Add(dm.getInteger(data[i]["id"]));
				}
			}
		}
		if (ids.Count == 0)
		{
			return;
		}
		int id = ids[UnityEngine.Random.Range(0, ids.Count)];
		if (dm.checkMaterialUpToMaxNum() && dm.getMaterialNum(id) == 0)
		{
			return;
		}
		dm.addMaterial(id, 1);
		int[] drops = PersistentSingleton<SDGameManager>.Instance.dropMaterials;
		if (id - 10001 >= 0 && id - 10001 < drops.Length)
		{
			drops[id - 10001]++;
		}
		Debug.Log("drop material " + id);
	}

	#endregion

	#region Levels

	private bool isBossLevel(int level)
	{
		return level % 10 == 0;
	}

	private void startLevel()
	{
		isLevelEnding = false;
		clearEnemyUnits();
		int level = PersistentSingleton<SDGameManager>.Instance.currentLevel;
		createEnemyUnits(level);
		foreach (SDBattleUnit unit in allHeroUnits)
		{
			unit.actionBar = 0f;
		}
		tryShowFreeCoin();
		gameManager.refreshLevelText();
		gameManager.refreshCoinText();
		startActionBar(level);
	}

	private IEnumerator IELevelWin(int level)
	{
		yield return new WaitForSeconds(levelEndWaitTime);
		recordPassLevel(level);
		if (isBossLevel(level))
		{
			gameManager.showBonusLayer();
		}
		else
		{
			nextLevel();
		}
	}

	/// <summary>
	/// A passed floor raises the mode's best floor; a normal run also keeps the new best and the
	/// last floor passed.
	/// </summary>
	private void recordPassLevel(int level)
	{
		SDDataManager dm = PersistentSingleton<SDDataManager>.Instance;
		if (level > dm.GetMaxPassLevel())
		{
			dm.SetMaxPassLevel(level);
		}
		dm.SetNewBestLevel(level);
		if (PersistentSingleton<SDGameManager>.Instance.gameType == SDConstants.GameType.Normal)
		{
			dm.SetLastPassLevel(level);
		}
	}

	private void nextLevel()
	{
		PersistentSingleton<SDGameManager>.Instance.currentLevel++;
		startLevel();
	}

	/// <summary>
	/// Called by the game UI when the bonus chests close: a normal run is won, a house run climbs on.
	/// </summary>
	public void bonusLayerClosed()
	{
		if (PersistentSingleton<SDGameManager>.Instance.gameType == SDConstants.GameType.Normal)
		{
			showGameSuccess();
		}
		else
		{
			nextLevel();
		}
	}

	private void levelLose()
	{
		isLevelEnding = true;
		currentActionUnit = null;
		if (PersistentSingleton<SDGameManager>.Instance.canRevive)
		{
			PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(revivePanel.transform);
		}
		else
		{
			gameOver();
		}
	}

	/// <summary>
	/// The team has fallen for good: a normal run is lost, a house run shows what it brought.
	/// </summary>
	public void gameOver()
	{
		SDGameManager gm = PersistentSingleton<SDGameManager>.Instance;
		// Only a team that has fallen gives up.
		if (gm.isGameFinished || remainingHeroUnits.Count > 0)
		{
			return;
		}
		if (gm.gameType == SDConstants.GameType.Normal)
		{
			gm.isGameFinished = true;
			PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(gameFail.transform);
		}
		else
		{
			showGameSuccess();
		}
	}

	private void showGameSuccess()
	{
		SDGameManager gm = PersistentSingleton<SDGameManager>.Instance;
		if (gm.isGameFinished)
		{
			return;
		}
		gm.isGameFinished = true;
		SDGameSuccess panel = gm.gameType == SDConstants.GameType.Normal ? gameSuccess : gameSuccessHut;
		PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(panel.transform);
		panel.initGameSuccess();
	}

	/// <summary>
	/// The ad revive: every fallen hero stands up with full HP and the lost floor goes on.
	/// </summary>
	public void reviveAllKnights()
	{
		foreach (SDBattleUnit unit in allHeroUnits)
		{
			if (unit.isDead)
			{
				unit.revive(unit._hpController.MaxHp);
			}
		}
		if (isLevelEnding && remainingEnemyUnits.Count > 0)
		{
			isLevelEnding = false;
			startActionBar(PersistentSingleton<SDGameManager>.Instance.currentLevel);
		}
	}

	#endregion

	#region Turns

	/// <summary>
	/// Goes on with the action bar after an action of the floor actionLevel; a call from an
	/// earlier floor is dropped. The floor ends when a side has no unit left.
	/// </summary>
	public void startActionBar(int actionLevel)
	{
		SDGameManager gm = PersistentSingleton<SDGameManager>.Instance;
		if (actionLevel != gm.currentLevel || isLevelEnding || gm.isGameFinished)
		{
			return;
		}
		isWaitingPlayerAction = false;
		clearOptionTargets();
		hideSkillDetail();
		actionToken++;
		if (remainingEnemyUnits.Count == 0)
		{
			isLevelEnding = true;
			currentActionUnit = null;
			StartCoroutine(IELevelWin(actionLevel));
			return;
		}
		if (remainingHeroUnits.Count == 0)
		{
			levelLose();
			return;
		}
		StartCoroutine(IEActionBar(actionLevel, actionToken));
	}

	private bool isActionStale(int level, int token)
	{
		SDGameManager gm = PersistentSingleton<SDGameManager>.Instance;
		return token != actionToken || level != gm.currentLevel || isLevelEnding || gm.isGameFinished;
	}

	private IEnumerator IEActionBar(int level, int token)
	{
		yield return new WaitForSeconds(actionBarWaitTime);
		while (PersistentSingleton<SDGameManager>.Instance.isGamePaused)
		{
			yield return null;
		}
		if (isActionStale(level, token))
		{
			yield break;
		}
		SDBattleUnit unit = advanceActionBar();
		if (unit != null)
		{
			startUnitTurn(unit, level, token);
		}
	}

	/// <summary>
	/// Fills every living unit's bar by its SPEED until the first reaches ACTION_BAR_MAX; that unit
	/// acts and its bar starts again from 0. On a tie the earlier unit (heroes first) acts.
	/// </summary>
	private SDBattleUnit advanceActionBar()
	{
		List<SDBattleUnit> units = new List<SDBattleUnit>(remainingHeroUnits);
		units.AddRange(remainingEnemyUnits);
		SDBattleUnit next = null;
		float bestTime = float.MaxValue;
		foreach (SDBattleUnit unit in units)
		{
			float time = (ACTION_BAR_MAX - unit.actionBar) / Mathf.Max(1, unit.getUnitSPEED());
			if (time < bestTime)
			{
				bestTime = time;
				next = unit;
			}
		}
		if (next == null)
		{
			return null;
		}
		bestTime = Mathf.Max(0f, bestTime);
		foreach (SDBattleUnit unit in units)
		{
			unit.actionBar += Mathf.Max(1, unit.getUnitSPEED()) * bestTime;
		}
		next.actionBar = 0f;
		return next;
	}

	private void startUnitTurn(SDBattleUnit unit, int level, int token)
	{
		unit.onTurnStart();
		if (unit.isDead)
		{
			// Poison took its last HP.
			startActionBar(level);
			return;
		}
		currentActionUnit = unit;
		bool isHero = unit._battleUnitType == SDConstants.CharacterType.Hero;
		currentActionUnitTag = isHero ? SDConstants.HERO_TAG : SDConstants.ENERMY_TAG;
		Debug.Log("turn of " + unit.name);
		unit._apController.showActionPanel();
		if (isHero && !PersistentSingleton<SDDataManager>.Instance.settingData.isAutoBattle)
		{
			isWaitingPlayerAction = true;
		}
		else
		{
			StartCoroutine(IEAutoAction(unit, level, token));
		}
	}

	/// <summary>
	/// Auto battle turns a waiting hero's turn into an automatic one.
	/// </summary>
	public void checkAutoBattle()
	{
		if (!isWaitingPlayerAction || currentActionUnit == null || PersistentSingleton<SDGameManager>.Instance.isUsingPotion)
		{
			return;
		}
		if (!PersistentSingleton<SDDataManager>.Instance.settingData.isAutoBattle)
		{
			return;
		}
		isWaitingPlayerAction = false;
		StartCoroutine(IEAutoAction(currentActionUnit, PersistentSingleton<SDGameManager>.Instance.currentLevel, actionToken));
	}

	/// <summary>
	/// An enemy, or a hero in auto battle, uses the first usable skill that wants to be used (else
	/// its attack) on the skill's own choice of target, else on one it picks.
	/// </summary>
	private IEnumerator IEAutoAction(SDBattleUnit unit, int level, int token)
	{
		yield return new WaitForSeconds(autoActionWaitTime);
		while (PersistentSingleton<SDGameManager>.Instance.isGamePaused)
		{
			yield return null;
		}
		if (isActionStale(level, token) || unit.isDead || currentActionUnit != unit)
		{
			yield break;
		}
		if (unit._battleUnitType == SDConstants.CharacterType.Hero)
		{
			// An enemy's panel chose when it was shown.
			unit._apController.chooseASkillFromSkillGroup();
		}
		SDBasicSkillController skill = unit._apController._currentSkill;
		SDBattleUnit target = chooseAutoTarget(unit, skill);
		if (skill == null || target == null)
		{
			startActionBar(level);
			yield break;
		}
		isWaitingPlayerAction = false;
		skill.StartSkill(unit, target);
	}

	/// <summary>
	/// A self-only skill aims at the unit. A skill aimed at its own side (TargetTag of the unit's
	/// side) helps the weakest ally; any other hits a random opponent, leaving out heroes invisible
	/// to enemies while another can be hit.
	/// </summary>
	private SDBattleUnit chooseAutoTarget(SDBattleUnit unit, SDBasicSkillController skill)
	{
		if (skill == null)
		{
			return null;
		}
		if (skill.isSkillOnlyUseForSelf)
		{
			return unit;
		}
		bool isHero = unit._battleUnitType == SDConstants.CharacterType.Hero;
		string allyTag = isHero ? SDConstants.HERO_TAG : SDConstants.ENERMY_TAG;
		bool aimsAtAllies = skill.TargetTag == allyTag;
		List<SDBattleUnit> side;
		if (aimsAtAllies)
		{
			side = isHero ? remainingHeroUnits : remainingEnemyUnits;
		}
		else
		{
			side = isHero ? remainingEnemyUnits : remainingHeroUnits;
		}
		SDBattleUnit target = skill._autoBattleTarget;
		if (target != null && !target.isDead && side.Contains(target))
		{
			return target;
		}
		if (side.Count == 0)
		{
			return null;
		}
		if (aimsAtAllies)
		{
			SDBattleUnit weakest = side[0];
			foreach (SDBattleUnit ally in side)
			{
				if (ally._hpController.CurrentHp < weakest._hpController.CurrentHp)
				{
					weakest = ally;
				}
			}
			return weakest;
		}
		List<SDBattleUnit> visible = new List<SDBattleUnit>();
		foreach (SDBattleUnit foe in side)
		{
			if (!foe.isInvisibleToEnemy)
			{
				visible.Add(foe);
			}
		}
		if (visible.Count == 0)
		{
			visible = side;
		}
		return visible[UnityEngine.Random.Range(0, visible.Count)];
	}

	#endregion

	#region Player Action

	/// <summary>
	/// The player taps the hero at index (team order).
	/// </summary>
	public void heroTapped(int index)
	{
		if (index >= 0 && index < allHeroUnits.Count)
		{
			unitTapped(allHeroUnits[index]);
		}
	}

	/// <summary>
	/// The player taps the enemy at index (the floor's order).
	/// </summary>
	public void enemyTapped(int index)
	{
		if (index >= 0 && index < allEnemyUnits.Count)
		{
			unitTapped(allEnemyUnits[index]);
		}
	}

	/// <summary>
	/// While a hero waits, a tap on a marked target uses the chosen potion on it, or else the
	/// chosen skill.
	/// </summary>
	public void unitTapped(SDBattleUnit unit)
	{
		if (!isWaitingPlayerAction || currentActionUnit == null || unit == null || !unit.isOptionTarget)
		{
			return;
		}
		if (PersistentSingleton<SDGameManager>.Instance.isUsingPotion)
		{
			usePotion(unit);
			return;
		}
		SDBasicSkillController skill = currentActionUnit._apController._currentSkill;
		clearOptionTargets();
		hideSkillDetail();
		skill.StartSkill(currentActionUnit, unit);
	}

	/// <summary>
	/// The player taps the waiting hero's skill button at index (0 the attack, then the career
	/// skills); a dimmed button does nothing.
	/// </summary>
	public void skillTapped(int index)
	{
		if (!isWaitingPlayerAction || currentActionUnit == null)
		{
			return;
		}
		SDBasicSkillController[] skills = currentActionUnit._apController.skillGroups;
		if (skills == null || index < 0 || index >= skills.Length)
		{
			return;
		}
		Button btn = skills[index].GetComponent<Button>();
		if (btn != null && !btn.enabled)
		{
			return;
		}
		skills[index].BtnTapped();
	}

	/// <summary>
	/// Marks the targets of the waiting hero's skill: the fallen heroes for a revive, the living
	/// heroes for a skill aimed at heroes, else the enemies. On an enemy's turn nothing is marked.
	/// </summary>
	public void showKnightSkillTarget(bool isRevive)
	{
		clearOptionTargets();
		if (currentActionUnit == null || currentActionUnitTag != SDConstants.HERO_TAG)
		{
			return;
		}
		SDBasicSkillController skill = currentActionUnit._apController._currentSkill;
		if (isRevive)
		{
			foreach (SDBattleUnit unit in allHeroUnits)
			{
				unit.isOptionTarget = unit.isDead;
			}
		}
		else if (skill != null && skill.TargetTag == SDConstants.HERO_TAG)
		{
			foreach (SDBattleUnit unit in remainingHeroUnits)
			{
				unit.isOptionTarget = true;
			}
		}
		else
		{
			foreach (SDBattleUnit unit in remainingEnemyUnits)
			{
				unit.isOptionTarget = true;
			}
		}
		refreshTargetSigns();
	}

	/// <summary>
	/// A self-only skill: the caller has marked the acting hero alone among the heroes; no enemy
	/// is a target.
	/// </summary>
	public void showKnightSkillTargetSelf()
	{
		foreach (SDBattleUnit unit in allEnemyUnits)
		{
			unit.isOptionTarget = false;
		}
		refreshTargetSigns();
	}

	public void showSkillDetail(int skillIndex, int mpCost)
	{
		skillDetailPanel.gameObject.SetActive(true);
		skillNameText.text = SDGameManager.T("Skill_Name_" + skillIndex);
		skillMpText.text = SDGameManager.T("MpConsumeText") + mpCost;
		skillDesText.text = SDGameManager.T("Skill_DES_" + skillIndex);
	}

	public void hideSkillDetail()
	{
		skillDetailPanel.gameObject.SetActive(false);
		skillNameText.text = string.Empty;
		skillMpText.text = string.Empty;
		skillDesText.text = string.Empty;
	}

	private void clearOptionTargets()
	{
		foreach (SDBattleUnit unit in allHeroUnits)
		{
			unit.isOptionTarget = false;
		}
		foreach (SDBattleUnit unit in allEnemyUnits)
		{
			unit.isOptionTarget = false;
		}
		refreshTargetSigns();
	}

	private void refreshTargetSigns()
	{
		foreach (SDBattleUnit unit in allHeroUnits)
		{
			unit.refreshTargetSign();
		}
		foreach (SDBattleUnit unit in allEnemyUnits)
		{
			unit.refreshTargetSign();
		}
	}

	#endregion

	#region Potion

	/// <summary>
	/// Marks the targets of the potion in use: the enemies for an "enemy" potion, else the living
	/// heroes, or the fallen ones for a revive potion.
	/// </summary>
	public void showPotionTarget(bool isRevive)
	{
		clearOptionTargets();
		if (potionTarget == "enemy")
		{
			foreach (SDBattleUnit unit in remainingEnemyUnits)
			{
				unit.isOptionTarget = true;
			}
		}
		else
		{
			foreach (SDBattleUnit unit in allHeroUnits)
			{
				unit.isOptionTarget = isRevive ? unit.isDead : !unit.isDead;
			}
		}
		refreshTargetSigns();
	}

	/// <summary>
	/// Uses the potion in use: the effect named by potionFuncionName runs through RTPotionFunctions
	/// with the acting hero, the tapped unit and the potion's values, and takes the hero's turn.
	/// addHPPercentage is a one-time heal of param1 percent of max HP (hpRegenPercentage). An
	/// unknown effect gives the potion back.
	/// </summary>
	private void usePotion(SDBattleUnit target)
	{
		SDBattleUnit performer = currentActionUnit;
		clearOptionTargets();
		hideSkillDetail();
		PersistentSingleton<SDGameManager>.Instance.isUsingPotion = false;
		RTPotionDetail potionDetail = gameManager.potionPanel.potionDetail;
		potionDetail.cancelBtn.gameObject.SetActive(false);
		Debug.Log(performer.name + " uses potion " + potionFuncionName + " " + param1 + " " + param2 + " on " + target.name);
		switch (potionFuncionName)
		{
		case "addHp":
			potionFunctions.addHp(performer, target, param1);
			break;
		case "addMp":
			potionFunctions.addMp(performer, target, param1);
			break;
		case "hpRegenPerTurn":
			potionFunctions.hpRegenPerTurn(performer, target, param1, param2);
			break;
		case "mpRegenPerTurn":
			potionFunctions.mpRegenPerTurn(performer, target, param1, param2);
			break;
		case "addHpAndMp":
			potionFunctions.addHpAndMp(performer, target, param1, param2);
			break;
		case "revive":
			potionFunctions.revive(performer, target, param1, param2);
			break;
		case "poison":
			potionFunctions.poison(performer, target, param1, param2);
			break;
		case "damage":
			potionFunctions.damage(performer, target, param1);
			break;
		case "damageAll":
			potionFunctions.damageAll(performer, param1);
			break;
		case "poisonAll":
			potionFunctions.poisonAll(performer, param1, param2);
			break;
		case "addStr":
			potionFunctions.addStr(performer, target, param1, param2);
			break;
		case "addDef":
			potionFunctions.addDef(performer, target, param1, param2);
			break;
		case "blind":
			potionFunctions.blind(performer, target, param1, param2);
			break;
		case "killSelfPoisonAll":
			potionFunctions.killSelfPoisonAll(performer, param1, param2);
			break;
		case "DamageSelfAndRandomEnemy":
			potionFunctions.DamageSelfAndRandomEnemy(performer, param1, param2);
			break;
		case "hpRegenPercentage":
		case "addHPPercentage":
			potionFunctions.hpRegenPercentage(performer, target, param1, param2);
			break;
		default:
			Debug.LogWarning("SDBattleManager: unknown potion effect " + potionFuncionName);
			potionDetail.cancelUseBtnTapped();
			break;
		}
	}

	#endregion

	#region Free Coin

	/// <summary>
	/// At the start of a floor the free coin may show (freeCoinProb percent, at most
	/// maxFreeCoinTimes a run); RTAdsController.freeCoinBtnTapped answers its tap.
	/// </summary>
	private void tryShowFreeCoin()
	{
		SDGameManager gm = PersistentSingleton<SDGameManager>.Instance;
		if (gm.freeCoinGetTimes >= maxFreeCoinTimes || UnityEngine.Random.Range(0, 100) >= freeCoinProb)
		{
			return;
		}
		gm.freeCoinGetTimes++;
		freeCoinBtn.localScale = Vector3.one;
		freeCoinBtn.gameObject.SetActive(true);
	}

	/// <summary>
	/// The coins of n kills of a random enemy of the floor.
	/// </summary>
	public Number getRandomEnemyCoin(int n)
	{
		List<SDBattleUnit> units = remainingEnemyUnits.Count > 0 ? remainingEnemyUnits : allEnemyUnits;
		if (units.Count == 0)
		{
			return Number.Zero;
		}
		return getKillCoin(units[UnityEngine.Random.Range(0, units.Count)]) * n;
	}

	public void hideFreeCoin()
	{
		freeCoinBtn.gameObject.SetActive(false);
	}

	/// <summary>
	/// The coin bursts without a reward and is gone.
	/// </summary>
	public void showFreeCoinAnim()
	{
		freeCoinBtn.DOScale(new Vector3(1.5f, 1.5f, 1f), 0.3f).OnComplete(() =>
		{
			hideFreeCoin();
			freeCoinBtn.localScale = Vector3.one;
		});
	}

	#endregion
}
