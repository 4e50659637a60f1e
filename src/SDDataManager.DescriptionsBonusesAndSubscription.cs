/*
 * Part of the data manager singleton that turns stored player data and CSV tables into display
 * text, derived counts and hero stat sheets, and keeps ad and subscription flags. Description
 * builders parse compact effect strings, scale them by the player's magic-damage percentage and
 * fill localized format strings. Hero stats come from a seeded random helper that saves and
 * restores the engine's global random state, so one hero id always yields the same sheet without
 * disturbing other random draws. Counters and name lookups scan CSV rows by id, and balance
 * changes write back into playerData or settingData, with elf-stone changes posting a
 * notification. Subscription expiry and reward timing compare dates stored as yyyyMMdd strings
 * with the time from getMyCurrTime.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Globalization;
using GameDataEditor;

public partial class SDDataManager : PersistentSingleton <SDDataManager> {

	/// <summary>
	/// Builds a potion description by splitting specialStr into '|' parts, each "key:values", and
	/// feeding the numbers into the format string des. Amounts are scaled by the player's
	/// magic-damage percentage, and with showOriginData and a positive percentage the unscaled CSV
	/// text follows in parentheses. Any part count other than one or two returns an empty string.
	/// </summary>
	public string GetPotionDes (string des, string specialStr, bool showOriginData = false) {
		string desStr = string.Empty;
		
		int damage = 0;
		int turn = 0;
		// Read once so every branch scales by the same percentage; a value of 20 means ×1.2, and 0
		// leaves amounts unchanged.
		int mgDmgPerc = PersistentSingleton <SDDataManager>.Instance.getMgDmgPerc();

		string[] specialGroup = specialStr.Split (new char [] {'|'});
		// One part has the form "key:amount" or "key:amount,turns".
		if (specialGroup.Length == 1) {

			string[] desGroup = specialGroup[0].Split (new char[] { ':' });
			string[] numGroup = desGroup[1].Split (new char[] { ',' });
			// Single value: for example "poison:30" with mgDmgPerc 20 gives round(30 × 1.2) = 36
			// for {0}.
			if (numGroup.Length == 1) {
				damage = PersistentSingleton<SDDataManager>.Instance.getInteger(numGroup[0]);
				// Percentage heals keep their listed value, so the bonus only boosts flat amounts.
				if (desGroup[0] != "addHPPercentage") {
					damage = Mathf.RoundToInt (damage * (1 + mgDmgPerc / 100f));
				}

				string numDes = string.Empty;
				// The original text is added only when scaling could have changed the value and
				// the caller asked for it, giving for example "36(30)".
				if (mgDmgPerc > 0 && damage != 0 && showOriginData) {
					numDes = string.Empty + new Number (damage) + "(" + numGroup[0] + ")";
				} else {
					numDes = string.Empty + new Number (damage);
				}

				desStr = string.Format (des, numDes);
			} else {
				// Two values: the first is an amount, the second a turn count, and the turns are
				// never scaled in this branch.
				damage = PersistentSingleton<SDDataManager>.Instance.getInteger(numGroup[0]);
				turn = PersistentSingleton<SDDataManager>.Instance.getInteger(numGroup[1]);

				// An amount of exactly 9999 drops the amount and formats only the turn count into
				// {0}, so des then needs only that one placeholder.
				if (damage != 9999) {
					// Defense buffs and blind keep their listed amount; every other key is scaled.
					if (desGroup[0] != "addDef" && desGroup[0] != "blind") {
						damage = Mathf.RoundToInt (damage * (1 + mgDmgPerc / 100f));
					}

					string numDes = string.Empty;
					if (mgDmgPerc > 0 && damage != 0 && showOriginData) {
						numDes = string.Empty + new Number (damage) + "(" + numGroup[0] + ")";
					} else {
						numDes = string.Empty + new Number (damage);
					}

					// {0} gets the amount and {1} the turns, e.g. "bleed:10,3" at 20% gives 12 and
					// 3.
					desStr = string.Format (des, numDes, string.Empty + new Number (turn));
				} else {
					desStr = string.Format (des, string.Empty + new Number(turn));
				}
			}
		} else if (specialGroup.Length == 2) {
			string[] desGroup = specialGroup[0].Split (new char[] { ':' });
			damage = PersistentSingleton<SDDataManager>.Instance.getInteger(desGroup[1]);
			damage = Mathf.RoundToInt (damage * (1 + mgDmgPerc / 100f));
			string numDes = string.Empty;
			if (mgDmgPerc > 0 && damage != 0 && showOriginData) {
				numDes = string.Empty + new Number (damage) + "(" + desGroup[1] + ")";
			} else {
				numDes = string.Empty + new Number (damage);
			}

			string[] numGroup = specialGroup[1].Split (new char[] { ':' });
			turn = PersistentSingleton<SDDataManager>.Instance.getInteger(numGroup[1]);
			// Unlike the single-part branch, the second value here is scaled as well.
			turn = Mathf.RoundToInt (turn * (1 + mgDmgPerc / 100f));
			string numGroupDes = string.Empty;
			if (mgDmgPerc > 0 && turn != 0 && showOriginData) {
				numGroupDes = string.Empty + new Number (turn) + "(" + numGroup[1] + ")";
			} else {
				numGroupDes = string.Empty + new Number (turn);
			}

			desStr = string.Format (des, numDes, 
			                        numGroupDes);
		}
		
		return desStr;
	}
	
	/// <summary>
	/// Concatenates one localized line per nonzero stat in a fixed order: crit, crit damage, dodge,
	/// reduction, reflection, magic rate, regen; when all are zero the result is an empty string.
	/// </summary>
	public string GetEquipDes (int CRI, int CRIDmg, int DODGE, int DmgReduction, int DmgReflection, 
	                           int MGRate, Number HPRegenPerTurn) {
		string desStr = string.Empty;
		// Crit chance and crit damage are shown as a pair whenever either is nonzero, so a zero
		// can appear for the other one.
		if (CRI != 0 || CRIDmg != 0) {		
			desStr += string.Format (SDGameManager.T("cri_DES"), CRI);
			desStr += string.Format (SDGameManager.T("criDamage_DES"), CRIDmg);
		}
		
		if (DODGE != 0) {
			desStr += string.Format (SDGameManager.T("dodge_DES"), DODGE);
		}
		
		if (DmgReduction != 0) {
			desStr += string.Format (SDGameManager.T("dmgReduction_DES"), DmgReduction);
		}
		
		if (DmgReflection != 0) {
			desStr += string.Format (SDGameManager.T("dmgReflection_DES"), DmgReflection);
		}
		
		if (MGRate != 0) {
			desStr += string.Format (SDGameManager.T("mgRate_DES"), MGRate);
		}
		
		if (HPRegenPerTurn != 0) {
			desStr += string.Format (SDGameManager.T("hpRegenPerTurn_DES"), HPRegenPerTurn);
		}
		
		return desStr;
	}
	
	/// <summary>
	/// Forge odds: about 50% rarity 1, 20% each for rarities 2 and 3, and 5% each for 4 and 5.
	/// </summary>
	public int getForgeEquipRarityByProb () {
		return getRandomRarityByProb (0.50f, 0.2f, 0.2f, 0.05f, 0.05f);
	}
	
	/// <summary>
	/// Fills a list with about prob×100 copies of each rarity 1 to 5 and picks a uniform index, so
	/// each rarity's chance is its share of the slots; the probabilities need not sum to 1, but at
	/// least one must be positive or the list stays empty.
	/// </summary>
	public int getRandomRarityByProb (float prob1, float prob2, float prob3, float prob4, float prob5) {
		List <int> probabilityCalIntList = new List<int> (100);
		for (int i = 0; i < prob1 * 100; i ++) {
			probabilityCalIntList.Add (1);
		}
		
		for (int i = 0; i < prob2 * 100; i ++) {
			probabilityCalIntList.Add (2);
		}
		
		for (int i = 0; i < prob3 * 100; i ++) {
			probabilityCalIntList.Add (3);
		}
		
		for (int i = 0; i < prob4 * 100; i ++) {
			probabilityCalIntList.Add (4);
		}
		
		for (int i = 0; i < prob5 * 100; i ++) {
			probabilityCalIntList.Add (5);
		}
		
		// Random.Range with int bounds excludes the upper bound, so the index stays inside the
		// list.
		int rarity = probabilityCalIntList[UnityEngine.Random.Range (0, probabilityCalIntList.Count)];
		return rarity;
	}
	
	public int getAdsTicketsNum () {
		return playerData.AdsTicketNum;
	}
	
	/// <summary>
	/// Adds val, which may be negative, to the ticket count; reaching 50 turns on skipping all ads,
	/// and nothing in this method turns it back off.
	/// </summary>
	public void changeAdsTicketsNum (int val) {
		playerData.AdsTicketNum += val;
		// Checked before the clamp below, so the flag depends on the raw sum.
		if (playerData.AdsTicketNum >= 50) {
			PersistentSingleton <SDDataManager>.Instance.settingData.SkipAllAds = 1;
		}
		
		// Clamps so spending more than is owned leaves 0 instead of a negative balance.
		if (playerData.AdsTicketNum < 0) {
			playerData.AdsTicketNum = 0;
		}
	}
	
	/// <summary>
	/// Confirms the id exists in the potion table, then uses an id-based translation key; an
	/// unknown id returns an empty string.
	/// </summary>
	public string getPotionNameById (int id) {
		string name = string.Empty;
		var potionCategories = PersistentSingleton <SDDataManager>.Instance.ReadFromCSV("potion");
		for (int i = 0; i < potionCategories.Count; i ++) {
			var row = potionCategories[i];
			if (getInteger(row["id"]) == id) {
				name = SDGameManager.T ("POTION_NAME_" + id);
				break;
			}
		}
		
		return name;
	}
	
	/// <summary>
	/// Like the potion lookup, but the row's own name column is the translation key.
	/// </summary>
	public string getMaterialNameById (int id) {
		string str = string.Empty;
		var materialCategories = PersistentSingleton <SDDataManager>.Instance.ReadFromCSV("material");
		for (int i = 0; i < materialCategories.Count; i ++) {
			var row = materialCategories[i];
			if (getInteger(row["id"]) == id) {
				str = SDGameManager.T (row["name"]);
				break;
			}
		}
		
		return str;
	}
	
	/// <summary>
	/// Removes every ⑩ to get the translation key and turns the removed marks into ※: "Sword⑩⑩"
	/// gives key "Sword", starNum "※※" and the result T("Sword") + " ※※※".
	/// </summary>
	public string getEquipNameTranslation (string name) {
		string key = name.Replace ("⑩", string.Empty);
		string starStr = name.Replace (key, string.Empty);
		string starNum = starStr.Replace ("⑩", "※");
		string newName = string.Empty;
		newName = SDGameManager.T (key) + " ※" + starNum;
		return newName;
	}
	
	/// <summary>
	/// The balance is stored as a string in playerData and parsed into a Number on every read.
	/// </summary>
	public Number getElfStoneNum () {
		return new Number (playerData.n_elfStone);
	}

	/// <summary>
	/// Adds with Number arithmetic, writes back the string form, then posts ElfStoneNumberChanged
	/// so listeners can refresh the shown balance.
	/// </summary>
	public void addElfStoneNum (Number val) {
		playerData.n_elfStone = val.ConvertNumberToString (new Number (playerData.n_elfStone) + val);
		NotificationCenter.DefaultCenter.PostNotification (this, "ElfStoneNumberChanged");
	}
	
	/// <summary>
	/// Same as adding but subtracts; the balance is not checked here before the subtraction.
	/// </summary>
	public void subElfStoneNum (Number val) {
		playerData.n_elfStone = val.ConvertNumberToString (new Number (playerData.n_elfStone) - val);
		NotificationCenter.DefaultCenter.PostNotification (this, "ElfStoneNumberChanged");
	}
	
	/// <summary>
	/// A hero's star count is its lv field plus its upgrade count; only heroes at exactly 5 are
	/// counted, and a null list gives 0.
	/// </summary>
	public int getStar5KnightsNum () {
		int star5KnightsNum = 0;
		if (playerData.heroesOwned != null) {
			foreach (GDEHeroData hero in playerData.heroesOwned) {
				int star = hero.lv + hero.starNumUpgradeTimes;
				if (star == 5) {
					star5KnightsNum ++;
				}
			}
		}
		
		return star5KnightsNum;
	}
	
	/// <summary>
	/// Counts owned armors, handhelds and stones whose CSV rarity is exactly 5, skipping any list
	/// that is null.
	/// </summary>
	public int getStar5EquipmentsNum () {
		int star5EquipmentsNum = 0;
		if (playerData.armors != null) {
			foreach (GDEArmorData itemData in playerData.armors) {
				int rarity = getEquipStarNum ("armor", itemData.id);
				if (rarity == 5) {
					star5EquipmentsNum ++;
				}
			}
		}

		if (playerData.handhelds != null) {
			foreach (GDEHandheldData itemData in playerData.handhelds) {
				int rarity = getEquipStarNum ("handheld", itemData.id);
				if (rarity == 5) {
					star5EquipmentsNum ++;
				}
			}
		}

		if (playerData.stones != null) {
			foreach (GDEStoneData itemData in playerData.stones) {
				int rarity = getEquipStarNum ("stone", itemData.id);
				if (rarity == 5) {
					star5EquipmentsNum ++;
				}
			}
		}
		
		return star5EquipmentsNum;
	}

	/// <summary>
	/// Scans the named CSV table for the row with this id and returns its rarity column, or 0 when
	/// no row matches; the count above calls it once per owned item, each time reading the table by
	/// name.
	/// </summary>
	public int getEquipStarNum (string fileName, int id) {
		int star = 0;
		List <Dictionary <string, string>> propertyList = PersistentSingleton <SDDataManager>.Instance.ReadFromCSV (fileName);
		foreach (Dictionary <string, string> data in propertyList) {
			if (getInteger (data ["id"]) == id) {
				star = getInteger (data ["rarity"]);
				break;
			}
		}
		
		return star;
	}
	
	/// <summary>
	/// Like the five-star count, but the level derived from the hero's stored experience must also
	/// reach the maximum level for rarity 5.
	/// </summary>
	public int getStar5MaxLvKnightsNum () {
		int star5KnightsNum = 0;
		if (playerData.heroesOwned != null) {
			foreach (GDEHeroData hero in playerData.heroesOwned) {
				int star = hero.lv + hero.starNumUpgradeTimes;
				int lv = getLevelByExp (new Number (hero.n_exp));
				if (star == 5 && lv >= getMaxLvByRarity (5)) {
					star5KnightsNum ++;
				}
			}
		}
		
		return star5KnightsNum;
	}
	
	public List <GDERelicData> getRelics () {
		return playerData.relics;
	}
	
	public int getHpPerc () {
		return playerData.addHpPerc;
	}
	
	/// <summary>
	/// Bonus percentages are added with no bounds, so a negative val lowers them.
	/// </summary>
	public void addHpPerc (int val) {
		playerData.addHpPerc += val;
	}
	
	public int getStrPerc () {
		return playerData.addStrPerc;
	}
	
	public void addStrPerc (int val) {
		playerData.addStrPerc += val;
	}
	
	public int getMpPerc () {
		return playerData.addMpPerc;
	}
	
	public void addMpPerc (int val) {
		playerData.addMpPerc += val;
	}
	
	/// <summary>
	/// This value scales the amounts in GetPotionDes.
	/// </summary>
	public int getMgDmgPerc () {
		return playerData.addMgDmgPerc;
	}
	
	public void addMgDmgPerc (int val) {
		playerData.addMgDmgPerc += val;
	}
	
	public int getGoldPerc () {
		return playerData.addGoldPerc;
	}
	
	public void addGoldPerc (int val) {
		playerData.addGoldPerc += val;
	}
	
	/// <summary>
	/// Returns a value reproducible from id + key: it seeds the global generator with that sum,
	/// draws once, then restores the saved state so other random callers keep their sequence.
	/// Bounds follow Random.Range, where the int max is excluded, e.g. Rand(12, 15, id, 1) gives
	/// 12, 13 or 14, and the same one on every call.
	/// </summary>
	public static int Rand (int a, int b, int id, int key) {
		UnityEngine.Random.State oldState = UnityEngine.Random.state;
		UnityEngine.Random.InitState (id + key);
		int val = UnityEngine.Random.Range (a, b);
		UnityEngine.Random.state = oldState;
		return val;
	
	}
	
	/// <summary>
	/// Float variant with the same seeding and restore; float Random.Range can return the max
	/// itself.
	/// </summary>
	public static float Rand (float a, float b, int id, int key) {
		UnityEngine.Random.State oldState = UnityEngine.Random.state;
		UnityEngine.Random.InitState (id + key);
		float val = UnityEngine.Random.Range (a, b);
		UnityEngine.Random.state = oldState;
		return val;
	}
	
	/// <summary>
	/// Expects the hashcode to match an owned hero, since the lookup result is used without a null
	/// check.
	/// </summary>
	public int getStarNumUpgradeTimes (int hashcode) {
		int times = 0;
		GDEHeroData heroData = GetHeroOwnedByHashcode (hashcode);
		times = heroData.starNumUpgradeTimes;
		return times;
	}
	
	
	/// <summary>
	/// Builds a deterministic stat sheet from a hero id: the id sets career and base star, each
	/// stat comes from Rand keyed by the id and a small per-stat number, and starNumUpgradeTimes
	/// only raises starNum. Five fixed ids return preset heroes; all other ids go through the
	/// career blocks and then the bonus rolls.
	/// </summary>
	public ROHeroData GetHeroDataByID (int id, int starNumUpgradeTimes) {
		// Name tables are loaded once and kept for later calls.
		if (maleNamesDatas == null) {
			maleNamesDatas = PersistentSingleton <SDDataManager>.Instance.ReadFromCSV ("maleNames");
		}
		
		if (femaleNamesDatas == null) {
			femaleNamesDatas = PersistentSingleton <SDDataManager>.Instance.ReadFromCSV ("femaleNames");
		}
		
		int wise_career = getHeroCareerById (id);
		// Base star from the last five digits, e.g. id 10045123 → 45123 / 20000 = 2 → star 3;
		// non-negative ids give 1 to 5, matching the five-entry wise_mul tables.
		int wise_star = id % 100000 / 20000 + 1;
		
		// Presets use star 1 and a fixed name; they return before heroid and isMale are assigned
		// and skip the bonus rolls below.
		if (id == 10000001) {
			wise_career = 0;
			wise_star = 1;
			ROHeroData hero = new ROHeroData ();
			int[] wise_mul = {1, 10, 36, 66, 240};
			hero.starNum = wise_star + starNumUpgradeTimes;
			hero.def = 0;
			hero.hp = new Number ("" + (100 + Rand (wise_star*12, wise_star*15, id, 1)));
			hero.str = new Number ("" + Rand (wise_star*10, wise_star*20+10, id, 2));
			hero.speed = 200 + Rand (wise_star, wise_star*2+1, id, 3);
			hero.cri = 3 + Rand (wise_star, wise_star*2, id, 4);
			hero.criDmg = 30 + Rand (wise_star*2, wise_star*3, id, 5);
			hero.dodge = 0;
			hero.dmgReduction = Rand (wise_star*20-1, wise_star*22, id, 6);
			hero.dmgReflection = 0;
			// With star 1 the gold rate is always the first table entry, 1.
			hero.goldRate = new Number ("" + wise_mul[wise_star - 1]);
			hero.mgDamage = Number.Zero;
			hero.mgRate = 0;
			hero.mp = new Number ("" + (3 + Rand (wise_star*2, wise_star*3, id, 7)));
			hero.hpRegenPerTurn = Number.Zero;
			hero.name = "Brave Keith";
			// Two stone slots open above 3 stars, so a preset needs at least 3 upgrades.
			hero.canEquipTwoStones = hero.starNum > 3 ? true : false;
			return hero;
		} else if (id == 10000002) {
			wise_career = 5;
			wise_star = 1;
			ROHeroData hero = new ROHeroData ();
			int[] wise_mul = {1, 10, 36, 66, 240};
			hero.starNum = wise_star + starNumUpgradeTimes;
			hero.hp = new Number ("" + (75 + Rand (wise_star * 5, wise_star * 8, id, 1)));
			hero.str = new Number ("" + (25 + (int)(Rand (wise_star * 3f, wise_star * 4f, id, 2))));
			hero.speed = 260 + Rand (wise_star, wise_star*2+1, id, 3);
			hero.cri = 2 + Rand (wise_star*5, wise_star*7, id, 4);
			hero.criDmg = 30 + Rand (wise_star*10, wise_star*12, id, 5);
			hero.dodge = 14 + Rand (wise_star, wise_star*2, id, 6);
			hero.dmgReduction = 0;
			hero.dmgReflection = 0;
			hero.goldRate = new Number ("" + wise_mul[wise_star - 1]);
			hero.mgDamage = Number.Zero;
			hero.mgRate = 0;
			hero.mp = new Number ("" + (6 + Rand (wise_star*3, wise_star*4, id, 7)));
			hero.hpRegenPerTurn = Number.Zero;
			hero.name = "Vampire Tagore";
			hero.canEquipTwoStones = hero.starNum > 3 ? true : false;
			return hero;
		} else if (id == 10000003) {
			wise_career = 4;
			wise_star = 1;
			ROHeroData hero = new ROHeroData ();
			int[] wise_mul = {1, 10, 36, 66, 240};
			hero.starNum = wise_star + starNumUpgradeTimes;
			hero.hp = new Number ("" + (75 + Rand (wise_star * 8, wise_star * 10, id, 1)));
			hero.str = new Number ("" + (20 + (int)(Rand ((float)(wise_star * 2), wise_star * 3.5f + 1f, id, 2))));
			hero.speed = 300 + Rand (wise_star, wise_star*2+1, id, 3);
			hero.cri = 0;
			hero.criDmg = 100;
			hero.dodge = 2;
			hero.dmgReduction =0;
			hero.dmgReflection = Rand(wise_star*20, wise_star*20+1, id, 4);
			hero.goldRate = new Number ("" + wise_mul[wise_star - 1]);
			hero.mgDamage = Number.Zero;
			hero.mgRate = 0;
			hero.mp = new Number ("" + Rand (wise_star, wise_star*2 + 5, id, 5));
			hero.hpRegenPerTurn = new Number ("" + Rand (wise_star*2, wise_star*4 + 1, id, 6));
			hero.name = "Knight Guru";
			hero.canEquipTwoStones = hero.starNum > 3 ? true : false;
			return hero;
		} else if (id == 10000004) {
			wise_career = 3;
			wise_star = 1;
			ROHeroData hero = new ROHeroData ();
			int[] wise_mul = {1, 10, 36, 66, 240};
			hero.starNum = wise_star + starNumUpgradeTimes;
			hero.hp = new Number ("" + (25 + Rand (wise_star * 6, wise_star * 8, id, 1)));
			hero.str = new Number ("" + (20 + Rand (wise_star * 4, wise_star * 8 + 1, id, 2)));
			hero.speed = 290 + Rand (wise_star, wise_star*2+1, id, 3);
			hero.cri = 10 + Rand (wise_star*2, wise_star*3, id, 4);
			hero.criDmg = 198 + Rand (wise_star*3, wise_star*5, id, 5);
			hero.dodge = 0;
			hero.dmgReduction = 0;
			hero.dmgReflection = 0;
			hero.goldRate = new Number ("" + wise_mul[wise_star - 1]);
			hero.mgDamage = Number.Zero;
			hero.mgRate = 0;
			hero.mp = new Number ("" + (6 + Rand (wise_star, wise_star * 2, id, 6)));
			hero.hpRegenPerTurn = Number.Zero;
			hero.name = "Aya The Ranger";
			hero.canEquipTwoStones = hero.starNum > 3 ? true : false;
			return hero;
		} else if (id == 10000005) {
			wise_career = 1;
			wise_star = 1;
			ROHeroData hero = new ROHeroData ();
			int[] wise_mul = {1, 10, 36, 66, 240};
			hero.starNum = wise_star + starNumUpgradeTimes;
			hero.hp = new Number ("" + (75 + wise_star * 5));
			hero.str = new Number ("" + Rand (wise_star * 15, wise_star * 25 + 1, id, 1));
			hero.speed = 280 + Rand (wise_star, wise_star*2+1, id, 2) + 10;
			hero.cri = 0;
			hero.criDmg = 100;
			hero.dodge = 0;
			hero.dmgReduction = 0;
			hero.dmgReflection = 0;
			hero.goldRate = new Number ("" + wise_mul[wise_star - 1]);
			hero.mgDamage = new Number ("" + (40 + Rand (wise_star * 6, wise_star *10, id, 3)));
			hero.mgRate = 180;
			hero.mp = new Number ("" + (1 + Rand (wise_star*4, wise_star *5, id, 4)));
			hero.hpRegenPerTurn = Number.Zero;
			hero.name = "Mage Beca";
			hero.canEquipTwoStones = hero.starNum > 3 ? true : false;
			return hero;
		}
		
		ROHeroData heroData = new ROHeroData ();
		heroData.starNum = wise_star + starNumUpgradeTimes;
		heroData.def = 0;
		// Gender draw: 51 to 99 out of 0 to 99 means male, about 49%.
		if (Rand (0, 100, id, 11) > 50) {
			heroData.isMale = true;
		} else {
			heroData.isMale = false;
		}
		
		// Each career block sets every stat field; a career outside 0 to 8 matches no block and
		// leaves the stats as constructed.
		if (wise_career == 0) {
			int[] wise_mul = {1, 10, 36, 66, 240};
			heroData.hp = new Number ("" + (7 + Rand (wise_star * 6, wise_star * 8, id, 1)));
			heroData.str = new Number ("" +  Rand (wise_star, wise_star*2+1, id, 2));
			heroData.speed = 100 + Rand (wise_star, wise_star*2+1, id, 3);
			heroData.cri = 3 + Rand (wise_star, wise_star*2, id, 4);
			heroData.criDmg = 30 + Rand (wise_star*2, wise_star*3, id, 5);
			heroData.dodge = 0;
			heroData.dmgReduction = Rand (wise_star - 1, wise_star*3, id, 6);
			heroData.dmgReflection = 0;
			// Gold rate rises steeply with base star, e.g. star 3 gives 36.
			heroData.goldRate = new Number ("" + wise_mul[wise_star-1]);
			heroData.mgDamage = Number.Zero;
			heroData.mgRate = 0;
			heroData.mp = new Number ("" + (3 + Rand (wise_star, wise_star*2, id, 7)));
			heroData.hpRegenPerTurn = Number.Zero;
		}
		
		if (wise_career == 1) {
			// This career uses its own gold multipliers; the others share one table.
			int[] wise_mul = {1, 12, 40, 70, 240};
			heroData.hp = new Number ("" + (5 + wise_star * 5));
			heroData.str = new Number ("" + Rand (wise_star, wise_star*2+1, id, 1));
			heroData.speed = 100 + Rand (wise_star, wise_star*2+1, id, 2) + 10;
			heroData.cri = 0;
			heroData.criDmg = 100;
			heroData.dodge = 0;
			heroData.dmgReduction = 0;
			heroData.dmgReflection = 0;
			heroData.goldRate = new Number ("" + wise_mul[wise_star-1]);
			heroData.mgDamage = new Number ("" + (1 + Rand (wise_star*4, wise_star*6, id, 3)));
			heroData.mgRate = 0;
			heroData.mp = new Number ("" + (1 + Rand (wise_star*4, wise_star*6, id, 4)));
			heroData.hpRegenPerTurn = Number.Zero;
		}
		
		if (wise_career == 2) {
			int[] wise_mul = {1, 10, 36, 66, 240};
			heroData.hp = new Number ("" + (5 + Rand (wise_star*4, wise_star*6, id, 1)));
			heroData.str = new Number ("" + Rand (wise_star, wise_star*2+1, id, 2));
			heroData.speed = 150 + Rand (wise_star*10, wise_star*15, id, 3);
			heroData.cri = 0;
			heroData.criDmg = 100;
			heroData.dodge = 0;
			heroData.dmgReduction = 0;
			heroData.dmgReflection = 0;
			heroData.goldRate = new Number ("" + wise_mul[wise_star-1]);
			heroData.mgDamage = new Number ("" + (5 + Rand (wise_star, wise_star*2+1, id, 4)));
			heroData.mgRate = 0;
			heroData.mp = new Number ("" + (6 + Rand (wise_star*4, wise_star*5+1, id, 5)));
			heroData.hpRegenPerTurn = Number.Zero;
		}
		
		if (wise_career == 3) {
			int[] wise_mul = {1, 10, 36, 66, 240};
			heroData.hp = new Number ("" + (5 + Rand (wise_star*4, wise_star*6, id, 1)));
			heroData.str = new Number ("" + (1 + Rand (wise_star*2, wise_star*5+1, id, 2)));
			heroData.speed = 130 + Rand (wise_star, wise_star*2+1, id, 3);
			heroData.cri = 2 + Rand (wise_star, wise_star*2, id, 4);
			heroData.criDmg = 20 + Rand (wise_star*3, wise_star*5, id, 5);
			heroData.dodge = 0;
			heroData.dmgReduction = 0;
			heroData.dmgReflection = 0;
			heroData.goldRate = new Number ("" + wise_mul[wise_star-1]);
			heroData.mgDamage = Number.Zero;
			heroData.mgRate = 0;
			heroData.mp = new Number ("" + (3 + Rand (wise_star, wise_star*2, id, 6)));
			heroData.hpRegenPerTurn = Number.Zero;
		}
		
		if (wise_career == 4) {
			int[] wise_mul = {1, 10, 36, 66, 240};
			heroData.hp = new Number ("" + (7 + Rand (wise_star*6, wise_star*8, id, 1)));
			heroData.str = new Number ("" + (2 + Rand (wise_star, wise_star*2+1, id, 2)));
			heroData.speed = 100 + Rand (wise_star, wise_star*2+1, id, 3);
			heroData.cri = 0;
			heroData.criDmg = 100;
			heroData.dodge = 0;
			heroData.dmgReduction = 0;
			heroData.dmgReflection = Rand (wise_star, wise_star*2+1, id, 4);
			heroData.goldRate = new Number ("" + wise_mul[wise_star-1]);
			heroData.mgDamage = Number.Zero;
			heroData.mgRate = 0;
			heroData.mp = new Number ("" + Rand (wise_star, wise_star*2+1, id, 5));
			heroData.hpRegenPerTurn = new Number ("" + Rand (wise_star, wise_star*2+1, id, 6));
		}
		
		if (wise_career == 5) {
			int[] wise_mul = {1, 10, 36, 66, 240};
			heroData.hp = new Number ("" + (5 + Rand (wise_star*3, wise_star*5, id, 1)));
			heroData.str = new Number ("" + (1 + (int)Rand (wise_star*1.5f, wise_star*2f, id, 2)));
			heroData.speed = 120 + Rand (wise_star, wise_star*2+1, id, 3);
			heroData.cri = 2 + Rand (wise_star*3, wise_star*4, id, 4);
			heroData.criDmg = 20 + Rand (wise_star*10, wise_star*12, id, 5);
			heroData.dodge = 3 + Rand (wise_star, wise_star*2, id, 6);
			heroData.dmgReduction = 0;
			heroData.dmgReflection = 0;
			heroData.goldRate = new Number ("" + wise_mul[wise_star-1]);
			heroData.mgDamage = Number.Zero;
			heroData.mgRate = 0;
			heroData.mp = new Number ("" + (3 + Rand (wise_star*3, wise_star*4, id, 7)));
			heroData.hpRegenPerTurn = Number.Zero;
		}
		
		if (wise_career == 6) {
			int[] wise_mul = {1, 10, 36, 66, 240};
			heroData.hp = new Number ("" + (5 + Rand (wise_star*8, wise_star*12, id, 1)));
			heroData.str = new Number ("" + Rand (wise_star, wise_star*2+1, id, 3));
			heroData.speed = 100 + Rand (wise_star, wise_star*2+1, id, 3);
			// One-star heroes of this career get no crit.
			heroData.cri = wise_star > 1 ? Rand (wise_star, wise_star*2 + 3, id, 4) : 0;
			heroData.criDmg = 30 + Rand (wise_star*2, wise_star*3, id, 5);
			heroData.dodge = 0;
			heroData.dmgReduction = 0;
			heroData.dmgReflection = 0;
			heroData.goldRate = new Number ("" + wise_mul[wise_star-1]);
			heroData.mgDamage = Number.Zero;
			heroData.mgRate = 0;
			heroData.mp = new Number ("" + (1 + Rand (wise_star*2, wise_star*3, id, 6)));
			heroData.hpRegenPerTurn = Number.Zero;
		}
		
		if (wise_career == 7) {
			int[] wise_mul = {1, 10, 36, 66, 240};
			heroData.hp = new Number ("" + (40 + Rand (wise_star*8, wise_star*12, id, 1)));
			heroData.str = new Number ("" + (10 + Rand (wise_star, wise_star*2+1, id, 2)));
			heroData.speed = 100 + Rand (wise_star, wise_star*2+1, id, 3);
			heroData.cri = 5 + Rand (wise_star, wise_star*2, id, 4);
			heroData.criDmg = 30 + Rand (wise_star*2, wise_star*3, id, 5);
			heroData.dodge = 0;
			heroData.dmgReduction = Rand (wise_star - 1, wise_star*3, id, 6);
			heroData.dmgReflection = Rand (wise_star - 1, wise_star*3, id, 7);
			heroData.goldRate = new Number ("" + wise_mul[wise_star-1]);
			heroData.mgDamage = new Number ("" + Rand (wise_star*2, wise_star*3+5, id, 8));
			heroData.mgRate = 0;
			heroData.mp = new Number ("" + (8 + Rand (wise_star*2, wise_star*3, id, 9)));
			heroData.hpRegenPerTurn = Number.Zero;
		}
		
		if (wise_career == 8) {
			int[] wise_mul = {1, 10, 36, 66, 240};
			heroData.hp = new Number ("" + (20 + Rand (wise_star*8, wise_star*12, id, 1)));
			heroData.str = new Number ("" + (15 + Rand (wise_star, wise_star*2+1, id, 2)));
			heroData.speed = 100 + Rand (wise_star, wise_star*2+1, id, 3);
			heroData.cri = 1 + Rand (wise_star, wise_star*2, id, 4);
			heroData.criDmg = 30 + Rand (wise_star*2, wise_star*3, id, 5);
			heroData.dodge = 0;
			heroData.dmgReduction = 0;
			heroData.dmgReflection = 0;
			heroData.goldRate = new Number ("" + wise_mul[wise_star-1]);
			heroData.mgDamage = new Number ("" + (10 + Rand (wise_star*5, wise_star*6+1, id, 6)));
			heroData.mgRate = 0;
			heroData.mp = new Number ("" + (3 + Rand (wise_star*3, wise_star*5, id, 7)));
			heroData.hpRegenPerTurn = new Number ("" + (1 + Rand (wise_star, wise_star*2, id, 8)));
		}
		
		// Names are drawn with key 0 from the gender's table, so the same id always gets the same
		// name.
		heroData.heroid = id;
		if (heroData.isMale) {
			heroData.name = maleNamesDatas [Rand (0, maleNamesDatas.Count - 1, id, 0)]["names"];
		} else {
			heroData.name = femaleNamesDatas [Rand (0, femaleNamesDatas.Count - 1, id, 0)]["names"];
		}
		heroData.canEquipTwoStones = heroData.starNum > 3 ? true : false;
		
		// Bonus rolls: a weak stat gets a boost when its 0 to 99 roll exceeds 80, about 19%; fixed
		// keys make each outcome part of the hero's fixed sheet.
		if (heroData.dodge < 3 && Rand(0, 100, id, 11) > 80) {
			heroData.dodge += 1 + Rand (wise_star, wise_star*2, id, 81);
		}

		if (heroData.dmgReduction < 3 && Rand (0, 100, id, 12) > 80) {
			heroData.dmgReduction += Rand (wise_star - 1, wise_star*2, id, 82);
		}
		
		if (heroData.dmgReflection < 3 && Rand (0, 100, id, 13) > 80) {
			heroData.dmgReflection += Rand (wise_star - 1, wise_star*3, id, 83);
		}
		
		if (heroData.mgDamage < new Number ("5") && Rand (0, 100, id, 13) > 80) {
			heroData.mgDamage += new Number ("" + (3 + Rand (wise_star*5, wise_star*6+1, id, 84)));
		}
		
		if (heroData.mp < new Number ("10") && Rand (0, 100, id, 14) > 80) {
			heroData.mp += new Number ("" + (3 + Rand (wise_star*2, wise_star*3+1, id, 85)));
		}
		
		// The regen bonus needs a roll above 90, about 9%.
		if (heroData.hpRegenPerTurn < new Number ("4") && Rand (0, 100, id, 15) > 90) {
			heroData.hpRegenPerTurn += new Number ("" + (1 + Rand (wise_star, wise_star*2, id, 86)));
		}

		// About half of heroes get extra strength, from wise_star up to 2×wise_star−1.
		if (Rand (0, 100, id, 16) > 50) {
			heroData.str += new Number ("" + Rand (wise_star, wise_star * 2, id, 87));
		}

		if (Rand (0, 100, id, 17) > 99) {
			heroData.str += new Number ("" + Rand (wise_star * 2, wise_star * 3, id, 88));
		}

		if (Rand (0, 100, id, 18) > 50) {
			heroData.hp += new Number ("" + Rand (wise_star * 3, wise_star * 4, id, 89));
		}

		if (Rand (0, 100, id, 19) > 99) {
			heroData.hp +=new Number ("" + Rand (wise_star * 3, wise_star * 5, id, 90));
		}
		
		return heroData;
	}

	/// <summary>
	/// Both states are stored in settingData as 1 or 0.
	/// </summary>
	public bool GetSubscibeState () {
		return PersistentSingleton <SDDataManager>.Instance.settingData.isSubscibe == 1;
	}

	public bool GetVIPMonthCardState () {
		return PersistentSingleton <SDDataManager>.Instance.settingData.VIPMonthCard == 1;
	}

	/// <summary>
	/// Stores today's date as yyyyMMdd; resumeSubscirbe reads it back.
	/// </summary>
	public void saveSubscribeBuyTime () {
		string time = GetRealTime().ToString("yyyyMMdd");
		PersistentSingleton <SDDataManager>.Instance.settingData.SubscribeBuyTime	= time;
	}
	
	/// <summary>
	/// Cancels the subscription once more than 30 whole days separate now and the stored buy date
	/// in either direction: 31 days later turns it off, 30 keeps it. An empty date compares now
	/// with now and changes nothing.
	/// </summary>
	public void resumeSubscirbe () {
		string dayStr = PersistentSingleton <SDDataManager>.Instance.settingData.SubscribeBuyTime;
		DateTime dayTime = GetRealTime();
		if (dayStr.Length > 0) {
			// If parsing fails, TryParseExact sets dayTime to DateTime.MinValue, so the gap
			// exceeds 30 days and the subscription ends.
			DateTime.TryParseExact(dayStr, "yyyyMMdd", 
			                       CultureInfo.CurrentCulture, DateTimeStyles.None, out dayTime);
		}		
		
		if (Mathf.Abs ((int) (GetRealTime().Subtract (dayTime).TotalDays)) > 30) {
			SetSubscibeState (false);
		}
	}

	/// <summary>
	/// Every date check here reads the time through getMyCurrTime.
	/// </summary>
	public DateTime GetRealTime () {
		return getMyCurrTime ();
	}

	/// <summary>
	/// One switch drives three settings together: the flag, the 3× speed mode and a doubled gold
	/// rate in SDGameManager; turning it off restores rate 1.
	/// </summary>
	public void SetSubscibeState (bool isSub) {
		if (isSub) {
			PersistentSingleton<SDDataManager>.Instance.settingData.isSubscibe = 1;
			PersistentSingleton<SDDataManager>.Instance.settingData.isSpeed3ModeEnabled = true;
			PersistentSingleton<SDGameManager>.Instance.goldRate = 2f;
		} else {
			PersistentSingleton<SDDataManager>.Instance.settingData.isSubscibe = 0;
			PersistentSingleton<SDDataManager>.Instance.settingData.isSpeed3ModeEnabled = false;
			PersistentSingleton<SDGameManager>.Instance.goldRate = 1f;
		}
	}

	public void SetVIPMonthCardState (bool isSub) {
		if (isSub) {
			PersistentSingleton<SDDataManager>.Instance.settingData.VIPMonthCard = 1;
		} else {
			PersistentSingleton<SDDataManager>.Instance.settingData.VIPMonthCard = 0;
		}
	}

	/// <summary>
	/// Records the date of the last weekly subscriber reward for GetDaysSinceLastWeeklyReward.
	/// </summary>
	public void SaveSubscribedWeeklyRewardTime () {
		string time = getMyCurrTime().ToString("yyyyMMdd");
		PersistentSingleton <SDDataManager>.Instance.settingData.lastSubscribedWeeklyRewardTime = time;
	}

	/// <summary>
	/// Whole days since the stored reward date, truncated toward zero and not made absolute; an
	/// empty date gives 0, and an unparsable one counts from DateTime.MinValue.
	/// </summary>
	public int GetDaysSinceLastWeeklyReward () {
		string dayStr = PersistentSingleton <SDDataManager>.Instance.settingData.lastSubscribedWeeklyRewardTime;
		DateTime dayTime = getMyCurrTime();
		if (dayStr.Length > 0) {
			DateTime.TryParseExact(dayStr, "yyyyMMdd", 
			                       CultureInfo.CurrentCulture, DateTimeStyles.None, out dayTime);
		}		

		// The stored date has no time of day, so a date stored yesterday gives 1 at any time
		// today.
		return (int)(getMyCurrTime().Subtract (dayTime)).TotalDays;
	}

	/// <summary>
	/// Same as the reward count but for the last subscription check, and made absolute so a stored
	/// future date still gives a positive count.
	/// </summary>
	public int GetDaysSinceLastSubStateCheck () {
		string dayStr = PersistentSingleton <SDDataManager>.Instance.settingData.lastSubscribedWeeklyCheckTime;
		DateTime dayTime = getMyCurrTime();
		if (dayStr.Length > 0) {
			DateTime.TryParseExact(dayStr, "yyyyMMdd", 
			                       CultureInfo.CurrentCulture, DateTimeStyles.None, out dayTime);
		}		
		
		return Mathf.Abs ((int)(getMyCurrTime().Subtract (dayTime)).TotalDays);
	}

	/// <summary>
	/// Records today as the last subscription check date that GetDaysSinceLastSubStateCheck
	/// measures from.
	/// </summary>
	public void SaveSubscribedCheckTime () {
		string time = PersistentSingleton <SDDataManager>.Instance.getMyCurrTime().ToString("yyyyMMdd");
		PersistentSingleton <SDDataManager>.Instance.settingData.lastSubscribedWeeklyCheckTime = time;
	}
}
