/*
 * Keeps the guild's progress in the shared playerData object: decoration and mine levels, career
 * unlock levels, mine resources, NPC, employer and shop slots, and the counters of dispatched
 * targets. Each decoration upgrade feeds main castle experience. The castle and forge levels are
 * then derived by scanning CSV tables whose rows must ascend in cumulative allExp. Career unlocks
 * depend on decoration levels, so checkCareerUnlocked has to run after upgrades to see them. Game
 * events call the addTarget… methods, which bump every matching entry in the target list and the
 * main target by the same mission-type rules.
 */
using UnityEngine;
using System.Collections.Generic;
using GameDataEditor;
using System;

public partial class SDDataManager : PersistentSingleton<SDDataManager> {

	/// <summary>
	/// order is 1-based into the list from GetHeroOwnedByFightForce, so order 1 reads the first
	/// hero. The result is 0 when the list is null or holds fewer than order heroes: order 3
	/// against two heroes gives 0.
	/// </summary>
	public int getHeroStarNumUpgradeTimesByPower(int order) {
		int star = 0;

		List<GDEHeroData> heroList = GetHeroOwnedByFightForce();
		if (heroList != null && heroList.Count >= order) {
			star = heroList[order - 1].starNumUpgradeTimes;
		}

		return star;
	}

	#region ******Building Function

	/// <summary>
	/// Every reset runs before the debug overrides, so only the overrides survive. Under
	/// DEBUG_KEEP_SIX_KNIGHT, nine decorations are set to level 1 and MainCastleExp to 9. That
	/// equals what nine upgrades from 0 to 1 would have added through addMainCastleExp, one point
	/// each. TheaterLv is not set there.
	/// </summary>
	public void clearBuildings() {
		playerData.Reset_dispatch();
		playerData.league.maxDispatchNum = 0;
		playerData.league.maxKnightHireLevel = 0;
		playerData.league.unlockLvAngel = 0;
		playerData.league.unlockLvArcher = 0;
		playerData.league.unlockLvElf = 0;
		playerData.league.unlockLvMage = 0;
		playerData.league.unlockLvPaladin = 0;
		playerData.league.unlockLvPriest = 0;
		playerData.league.unlockLvSoldier = 0;
		playerData.league.unlockLvThief = 0;
		playerData.league.unlockLvTramp = 0;
		playerData.Reset_decorations();
		playerData.Reset_forge();
		playerData.Reset_targets();
		playerData.Reset_npcs();
		playerData.Reset_jobs();

		if (SDGameManager.Instance.DEBUG_KEEP_SIX_KNIGHT) {
			playerData.decorations.WallLv = 1;
			playerData.decorations.GardenLv = 1;
			playerData.decorations.CongressHallLv = 1;
			playerData.decorations.KnightResidenceLv = 1;
			playerData.decorations.KnightRestaurantLv = 1;
			playerData.decorations.AltarLv = 1;
			playerData.decorations.StableLv = 1;
			playerData.decorations.UtilityRoomLv = 1;
			playerData.decorations.MageHallLv = 1;
			playerData.league.maxKnightNum = 6;

			playerData.decorations.MainCastleExp = 9;
		}
	}

	#endregion
	
	#region ******Materials Function
	/// <summary>
	/// The list is emptied in place and then passed to Set_materials. The potion and equipment
	/// clears below use the same pairing, as do the target list edits further down.
	/// </summary>
	public void clearMaterials() {
		playerData.materials.Clear();
		playerData.Set_materials();
	}
	#endregion
	
	#region ******Potions Function
	public void clearPotions() {
		playerData.potions.Clear();
		playerData.Set_potions();
	}
	#endregion
	
	#region ******Equipments Function
	/// <summary>
	/// Armors, handhelds and stones are three separate lists, each cleared and then followed by its
	/// own Set_ call.
	/// </summary>
	public void clearEquipments() {
		playerData.armors.Clear();
		playerData.Set_armors();
		
		playerData.handhelds.Clear();
		playerData.Set_handhelds();
		
		playerData.stones.Clear();
		playerData.Set_stones();
	}
	#endregion

	/// <summary>
	/// A hash code of 0 marks an empty team slot, so the team counts as empty until a nonzero entry
	/// is found. An empty list also returns true.
	/// </summary>
	public bool checkIFHeroTeamEmpty() {
		List<int> heroTeam = PersistentSingleton<SDDataManager>.Instance.GetHeroTeam();
		bool isEmpty = true;

		foreach (int hashCode in heroTeam) {
			if (hashCode != 0) {
				isEmpty = false;
				break;
			}
		}

		return isEmpty;
	}

	public GDEEmployeeTeamData getEmployeeTeam() {
		return playerData.employeeTeam;
	}

	/// <summary>
	/// Index 0, 1 or 2 picks one of the three employee slots. Any other index writes no slot, but
	/// the first owned hero with the matching hash code still has its state changed.
	/// </summary>
	public void addToEmployeeTeam(int index, int hashcode) {
		if (0 == index) {
			playerData.employeeTeam.employee1Hashcode = hashcode;
		} else if (1 == index) {
			playerData.employeeTeam.employee2Hashcode = hashcode;
		} else if (2 == index) {
			playerData.employeeTeam.employee3Hashcode = hashcode;
		}

		foreach (GDEHeroData heroData in playerData.heroesOwned) {
			if (heroData.hashCode == hashcode) {
				// 来酒馆但是尚未招募
				heroData.state = (int)SDConstants.HeroState.StayInTavern;
				break;
			}
		}
	}

	/// <summary>
	/// Returns the id of the first owned hero with this hash code, or 0 when none matches.
	/// </summary>
	public int getHeroIdByHashCode(int hashCode) {
		foreach (GDEHeroData heroData in playerData.heroesOwned) {
			if (heroData.hashCode == hashCode) {
				return heroData.id;
			}
		}

		return 0;
	}

	public Number getFightForceByHashcode(int hashCode) {
		Number force = Number.Zero;
		force = getHeroWithEquipFightForce(hashCode);

		return force;
	}

	/// <summary>
	/// The hire count is the number of owned heroes, which the checkIfCanHire methods compare
	/// against maxKnightNum.
	/// </summary>
	public int getCurrentHireNum() {
		return playerData.heroesOwned.Count;
	}

	public void setMaxKnightHireNum(int num) {
		playerData.league.maxKnightNum = num;
	}

	/// <summary>
	/// Adds num to the cap. A negative num lowers it, and no bound is checked.
	/// </summary>
	public void changeMaxKnightHireNum(int num) {
		playerData.league.maxKnightNum += num;
	}

	public int getMaxKnightHireNum() {
		return playerData.league.maxKnightNum;
	}

	public int getMaxKnightLevel() {
		return playerData.league.maxKnightHireLevel;
	}

	/// <summary>
	/// An unlock level of 0 means the career is locked. The returned list keeps this fixed career
	/// order, not the order in which careers were unlocked.
	/// </summary>
	public List<int> getUnlockedCareers() {
		List<int> unlockedCareers = new List<int>();

		if (playerData.league.unlockLvSoldier != 0) {
			unlockedCareers.Add((int)SDConstants.CareerType.Soldier);
		}

		if (playerData.league.unlockLvMage != 0) {
			unlockedCareers.Add((int)SDConstants.CareerType.Mage);
		}

		if (playerData.league.unlockLvPriest != 0) {
			unlockedCareers.Add((int)SDConstants.CareerType.Priest);
		}

		if (playerData.league.unlockLvArcher != 0) {
			unlockedCareers.Add((int)SDConstants.CareerType.Archer);
		}

		if (playerData.league.unlockLvPaladin != 0) {
			unlockedCareers.Add((int)SDConstants.CareerType.Paladin);
		}

		if (playerData.league.unlockLvThief != 0) {
			unlockedCareers.Add((int)SDConstants.CareerType.Thief);
		}

		if (playerData.league.unlockLvTramp != 0) {
			unlockedCareers.Add((int)SDConstants.CareerType.Tramp);
		}

		if (playerData.league.unlockLvElf != 0) {
			unlockedCareers.Add((int)SDConstants.CareerType.Elf);
		}

		if (playerData.league.unlockLvAngel != 0) {
			unlockedCareers.Add((int)SDConstants.CareerType.Angel);
		}

		return unlockedCareers;
	}

	/// <summary>
	/// Returns the unlock level for a career index, or 0 for an index that matches no career.
	/// Callers cannot tell that apart from a locked career.
	/// </summary>
	public int getMaxCareerLv(int careerIndex) {
		if (careerIndex == (int)SDConstants.CareerType.Soldier) {
			return playerData.league.unlockLvSoldier;
		} else if (careerIndex == (int)SDConstants.CareerType.Mage) {
			return playerData.league.unlockLvMage;
		} else if (careerIndex == (int)SDConstants.CareerType.Priest) {
			return playerData.league.unlockLvPriest;
		} else if (careerIndex == (int)SDConstants.CareerType.Archer) {
			return playerData.league.unlockLvArcher;
		} else if (careerIndex == (int)SDConstants.CareerType.Paladin) {
			return playerData.league.unlockLvPaladin;
		} else if (careerIndex == (int)SDConstants.CareerType.Thief) {
			return playerData.league.unlockLvThief;
		} else if (careerIndex == (int)SDConstants.CareerType.Tramp) {
			return playerData.league.unlockLvTramp;
		} else if (careerIndex == (int)SDConstants.CareerType.Elf) {
			return playerData.league.unlockLvElf;
		} else if (careerIndex == (int)SDConstants.CareerType.Angel) {
			return playerData.league.unlockLvAngel;
		}

		return 0;
	}

	/// <summary>
	/// An unknown index returns the empty string. The translation keys for Thief and Tramp are
	/// "Theft" and "Vagrant", so the translation table must hold those keys rather than the enum
	/// names.
	/// </summary>
	public string getCareerStr(int careerIndex) {
		string careerStr = string.Empty;

		if (careerIndex == (int)SDConstants.CareerType.Soldier) {
			careerStr = SDGameManager.T("Soldier");
		}

		if (careerIndex == (int)SDConstants.CareerType.Mage) {
			careerStr = SDGameManager.T("Mage");
		}

		if (careerIndex == (int)SDConstants.CareerType.Priest) {
			careerStr = SDGameManager.T("Priest");
		}

		if (careerIndex == (int)SDConstants.CareerType.Archer) {
			careerStr = SDGameManager.T("Archer");
		}

		if (careerIndex == (int)SDConstants.CareerType.Paladin) {
			careerStr = SDGameManager.T("Paladin");
		}

		if (careerIndex == (int)SDConstants.CareerType.Thief) {
			careerStr = SDGameManager.T("Theft");
		}

		if (careerIndex == (int)SDConstants.CareerType.Tramp) {
			careerStr = SDGameManager.T("Vagrant");
		}

		if (careerIndex == (int)SDConstants.CareerType.Elf) {
			careerStr = SDGameManager.T("Elf");
		}

		if (careerIndex == (int)SDConstants.CareerType.Angel) {
			careerStr = SDGameManager.T("Angel");
		}

		return careerStr;
	}

	/// <summary>
	/// Slots are found by key, so index 0 matches "Employer1". An index with no such key changes
	/// nothing and reports nothing. The Number exp is stored as a string in n_employerExp via
	/// ConvertNumberToString.
	/// </summary>
	public void setEmployer(int employerIndex, int id, int lv, Number exp, bool isHired) {
		foreach (GDEEmployerData employerData in playerData.employers) {
			if (employerData.Key == "Employer" + (employerIndex + 1)) {
				employerData.employerId = id;
				employerData.employerLv = lv;
				employerData.n_employerExp = exp.ConvertNumberToString(exp);
				employerData.isHired = isHired;
				break;
			}
		}
	}

	public void setEmployerHired(int employerIndex) {
		foreach (GDEEmployerData employerData in playerData.employers) {
			if (employerData.Key == "Employer" + (employerIndex + 1)) {
				employerData.isHired = true;
				break;
			}
		}
	}

	/// <summary>
	/// Uses the same key rule as setEmployer. Returns null when no employer has the key, so callers
	/// must check for it.
	/// </summary>
	public GDEEmployerData getEmployer(int employerIndex) {
		foreach (GDEEmployerData employerData in playerData.employers) {
			if (employerData.Key == "Employer" + (employerIndex + 1)) {
				return employerData;
			}
		}

		return null;
	}

	/// <summary>
	/// NPC slots use keys "NPC1", "NPC2" and so on, so npcIndex 0 addresses "NPC1". A missing key
	/// is ignored.
	/// </summary>
	public void setNpcState(int npcIndex, SDConstants.NPCState state) {
		foreach (GDENpcData npcData in playerData.npcs) {
			if (npcData.Key == "NPC" + (npcIndex + 1)) {
				npcData.state = (int)state;
				break;
			}
		}
	}

	public List<GDENpcData> getNpcs() {
		return playerData.npcs;
	}

	/// <summary>
	/// Falls back to Idle when no NPC has the key, so an unknown index reads the same as an idle
	/// NPC.
	/// </summary>
	public SDConstants.NPCState getNpcState(int npcIndex) {
		SDConstants.NPCState state = SDConstants.NPCState.Idle;
		foreach (GDENpcData npcData in playerData.npcs) {
			if (npcData.Key == "NPC" + (npcIndex + 1)) {
				state = (SDConstants.NPCState)npcData.state;
				break;
			}
		}

		return state;
	}

	public void setNpcTargetId(int npcIndex, int targetId) {
		foreach (GDENpcData npcData in playerData.npcs) {
			if (npcData.Key == "NPC" + (npcIndex + 1)) {
				npcData.targetId = targetId;
				break;
			}
		}
	}

	/// <summary>
	/// Shop slots use keys "Good" plus index plus one. An index with no matching key leaves every
	/// good unchanged.
	/// </summary>
	public void setGood(int goodIndex, int id, int type, bool isSold) {
		foreach (GDEGoodData goodData in playerData.goods) {
			if (goodData.Key == "Good" + (goodIndex + 1)) {
				goodData.id = id;
				goodData.goodType = type;
				goodData.isSold = isSold;
				break;
			}
		}
	}

	public void setGoodSold(int goodIndex) {
		foreach (GDEGoodData goodData in playerData.goods) {
			if (goodData.Key == "Good" + (goodIndex + 1)) {
				goodData.isSold = true;
				break;
			}
		}
	}

	/// <summary>
	/// Returns null when no good has the key for this index.
	/// </summary>
	public GDEGoodData getGood(int goodIndex) {
		foreach (GDEGoodData goodData in playerData.goods) {
			if (goodData.Key == "Good" + (goodIndex + 1)) {
				return goodData;
			}
		}

		return null;
	}

	/// <summary>
	/// Returns false as soon as one employer is not hired. True therefore means every employer is
	/// hired, or there are none at all.
	/// </summary>
	public bool checkIfEmployersIsEmpty() {
		bool isEmpty = true;

		foreach (GDEEmployerData employerData in playerData.employers) {
			if (!employerData.isHired) {
				isEmpty = false;
				break;
			}
		}

		return isEmpty;
	}

	/// <summary>
	/// Needs at least one free slot. With maxKnightNum 10 and nine heroes owned, 10 - 9 = 1 &gt; 0
	/// gives true; with ten owned it gives false.
	/// </summary>
	public bool checkIfCanHireKnight() {
		if (this.getMaxKnightHireNum() - this.getCurrentHireNum() > 0) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Needs ten free slots. maxKnightNum 20 with 10 owned leaves exactly 10 and passes; 11 owned
	/// fails.
	/// </summary>
	public bool checkIfCanHireTenKnight() {
		if (this.getMaxKnightHireNum() - this.getCurrentHireNum() >= 10) {
			return true;
		}

		return false;
	}

	public int getDecoWallLv() {
		return playerData.decorations.WallLv;
	}

	/// <summary>
	/// The level rises first, and the new level is then added as castle experience. Going from 2 to
	/// 3 adds 3, and a building raised from 0 to n has added 1 + 2 + ... + n in total. Every
	/// upgradeDeco method below follows this rule.
	/// </summary>
	public void upgradeDecoWallLv() {
		playerData.decorations.WallLv++;

		addMainCastleExp(playerData.decorations.WallLv);
	}

	public int getDecoGardenLv() {
		return playerData.decorations.GardenLv;
	}

	public void upgradeDecoGardenLv() {
		playerData.decorations.GardenLv++;

		addMainCastleExp(playerData.decorations.GardenLv);
	}

	public int getDecoCongressHallLv() {
		return playerData.decorations.CongressHallLv;
	}

	public void upgradeDecoCongressHallLv() {
		playerData.decorations.CongressHallLv++;

		addMainCastleExp(playerData.decorations.CongressHallLv);
	}

	public int getDecoKnightResidenceLv() {
		return playerData.decorations.KnightResidenceLv;
	}

	public void upgradeDecoKnightResidenceLv() {
		playerData.decorations.KnightResidenceLv++;

		addMainCastleExp(playerData.decorations.KnightResidenceLv);
	}

	public int getDecoKnightRestaurantLv() {
		return playerData.decorations.KnightRestaurantLv;
	}

	public void upgradeDecoKnightRestaurantLv() {
		playerData.decorations.KnightRestaurantLv++;

		addMainCastleExp(playerData.decorations.KnightRestaurantLv);
	}

	public int getDecoAltarLv() {
		return playerData.decorations.AltarLv;
	}

	public void upgradeDecoAltarLv() {
		playerData.decorations.AltarLv++;

		addMainCastleExp(playerData.decorations.AltarLv);
	}

	public int getDecoStableLv() {
		return playerData.decorations.StableLv;
	}

	public void upgradeDecoStableLv() {
		playerData.decorations.StableLv++;

		addMainCastleExp(playerData.decorations.StableLv);
	}

	public int getDecoUtilityRoomLv() {
		return playerData.decorations.UtilityRoomLv;
	}

	public void upgradeDecoUtilityRoomLv() {
		playerData.decorations.UtilityRoomLv++;

		addMainCastleExp(playerData.decorations.UtilityRoomLv);
	}

	public int getDecoMageHallLv() {
		return playerData.decorations.MageHallLv;
	}

	public void upgradeDecoMageHallLv() {
		playerData.decorations.MageHallLv++;

		addMainCastleExp(playerData.decorations.MageHallLv);
	}

	public int getDecoTheaterLv() {
		return playerData.decorations.TheaterLv;
	}

	public void upgradeDecoTheaterLv() {
		playerData.decorations.TheaterLv++;

		addMainCastleExp(playerData.decorations.TheaterLv);
	}

	/// <summary>
	/// Scans the decoration CSV from the first row and takes castleLv from the first row whose
	/// cumulative allExp is greater than the current exp. With rows at allExp 10 and 30, exp 9
	/// stops at the first row and exp 10 at the second. When exp reaches every threshold, the
	/// default 30 is returned. The CSV is read again on each call.
	/// </summary>
	public int getMainCastleLevel() {
		GDEDecorationData decorData = playerData.decorations;
		int castleLv = 30;

		int exp = decorData.MainCastleExp;
		List<Dictionary<string, string>> csvData = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("decoration");
		for (int i = 0; i < csvData.Count; i++) {
			Dictionary<string, string> data = csvData[i];
			if (getInteger(data["allExp"]) > exp) {
				castleLv = getInteger(data["castleLv"]);
				break;
			}
		}

		return castleLv;
	}

	/// <summary>
	/// Uses the same row search as getMainCastleLevel, then subtracts the previous row's allExp, or
	/// 0 for the first row. With a previous allExp of 10 and exp 17, this gives 7. When no row
	/// exceeds exp, the result stays 0.
	/// </summary>
	public int getMainCastleNextLevelCurrExp() {
		GDEDecorationData decorData = playerData.decorations;
		int currExp = 0;

		int exp = decorData.MainCastleExp;
		List<Dictionary<string, string>> csvData = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("decoration");
		for (int i = 0; i < csvData.Count; i++) {
			Dictionary<string, string> data = csvData[i];
			if (getInteger(data["allExp"]) > exp) {
				int lastLvAllExp = i > 0 ? getInteger(csvData[i - 1]["allExp"]) : 0;

				currExp = exp - lastLvAllExp;
				break;
			}
		}

		return currExp;
	}

	/// <summary>
	/// Returns the reqExp column of the row getMainCastleLevel would pick, or 0 once exp is past
	/// every row. Together with the current-exp method it reads 0 of 0 at the top level.
	/// </summary>
	public int getMainCastleNextLevelReqExp() {
		GDEDecorationData decorData = playerData.decorations;
		int reqExp = 0;

		int exp = decorData.MainCastleExp;
		List<Dictionary<string, string>> csvData = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("decoration");
		for (int i = 0; i < csvData.Count; i++) {
			Dictionary<string, string> data = csvData[i];
			if (getInteger(data["allExp"]) > exp) {
				reqExp = getInteger(data["reqExp"]);
				break;
			}
		}

		return reqExp;
	}

	/// <summary>
	/// No upper bound is checked. Every decoration upgrade passes its new level through here.
	/// </summary>
	public void addMainCastleExp(int val) {
		GDEDecorationData decorData = playerData.decorations;
		decorData.MainCastleExp += val;
	}

	public int getUnlockedSoldierLv() {
		return playerData.league.unlockLvSoldier;
	}

	public void setUnlockedSoldierLv(int lv) {
		playerData.league.unlockLvSoldier = lv;
	}

	public int getUnlockedMageLv() {
		return playerData.league.unlockLvMage;
	}

	public void setUnlockedMageLv(int lv) {
		playerData.league.unlockLvMage = lv;
	}

	public int getUnlockedPriestLv() {
		return playerData.league.unlockLvPriest;
	}

	public void setUnlockedPriestLv(int lv) {
		playerData.league.unlockLvPriest = lv;
	}

	public int getUnlockedArcherLv() {
		return playerData.league.unlockLvArcher;
	}

	public void setUnlockedArcherLv(int lv) {
		playerData.league.unlockLvArcher = lv;
	}

	public int getUnlockedPaladinLv() {
		return playerData.league.unlockLvPaladin;
	}

	public void setUnlockedPaladinLv(int lv) {
		playerData.league.unlockLvPaladin = lv;
	}

	public int getUnlockedThiefLv() {
		return playerData.league.unlockLvThief;
	}

	public void setUnlockedThiefLv(int lv) {
		playerData.league.unlockLvThief = lv;
	}

	public int getUnlockedTrampLv() {
		return playerData.league.unlockLvTramp;
	}

	public void setUnlockedTrampLv(int lv) {
		playerData.league.unlockLvTramp = lv;
	}

	public int getUnlockedElfLv() {
		return playerData.league.unlockLvElf;
	}

	public void setUnlockedElfLv(int lv) {
		playerData.league.unlockLvElf = lv;
	}

	public int getUnlockedAngelLv() {
		return playerData.league.unlockLvAngel;
	}

	public void setUnlockedAngelLv(int lv) {
		playerData.league.unlockLvAngel = lv;
	}

	/// <summary>
	/// For each CareerUnlock row, the ten building requirement columns are read into reqWall
	/// through reqTheater and the level column into lv. The row's career column then picks which
	/// unlock level to raise. A missing column throws KeyNotFoundException from the dictionary
	/// indexer.
	/// </summary>
	public void checkCareerUnlocked() {
		List<Dictionary<string, string>> csvData = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("CareerUnlock");
		for (int i = 0; i < csvData.Count; i++) {
			Dictionary<string, string> data = csvData[i];

			int reqWall = getInteger(data["城墙"]);
			int reqGarden = getInteger(data["花园"]);
			int reqCongressHall = getInteger(data["议会大厅"]);
			int reqKnightResidence = getInteger(data["骑士住所"]);
			int reqKnightRestaurant = getInteger(data["骑士餐厅"]);
			int reqAltar = getInteger(data["祭坛"]);
			int reqStable = getInteger(data["马厩"]);
			int reqUtilityRoom = getInteger(data["杂物室"]);
			int reqMageHall = getInteger(data["魔法师大厅"]);
			int reqTheater = getInteger(data["剧院"]);

			// The row applies only when all ten requirements are met by the current decoration
			// levels.
			bool fitLvFlag = checkCareerUnlockLv(reqWall, reqGarden, reqCongressHall, reqKnightResidence, reqKnightRestaurant, reqAltar, reqStable, reqUtilityRoom, reqMageHall, reqTheater);
			
			int lv = getInteger(data["等级"]);

			// A level is only ever raised, never lowered, so row order does not matter. If rows
			// grant levels 2 and 5 and both fit, the career ends at 5 whichever row comes first.
			// Rows whose career text matches none of these branches are skipped.
			if (fitLvFlag) {
				//可解锁
				if (data["职业"] == "战士") {
					if (lv > PersistentSingleton<SDDataManager>.Instance.getUnlockedSoldierLv()) {
						PersistentSingleton<SDDataManager>.Instance.setUnlockedSoldierLv(lv);
					}
				} else if (data["职业"] == "法师") {
					if (lv > PersistentSingleton<SDDataManager>.Instance.getUnlockedMageLv()) {
						PersistentSingleton<SDDataManager>.Instance.setUnlockedMageLv(lv);
					}
				} else if (data["职业"] == "牧师") {
					if (lv > PersistentSingleton<SDDataManager>.Instance.getUnlockedPriestLv()) {
						PersistentSingleton<SDDataManager>.Instance.setUnlockedPriestLv(lv);
					}
				} else if (data["职业"] == "弓箭手") {
					if (lv > PersistentSingleton<SDDataManager>.Instance.getUnlockedArcherLv()) {
						PersistentSingleton<SDDataManager>.Instance.setUnlockedArcherLv(lv);
					}
				} else if (data["职业"] == "圣骑士") {
					if (lv > PersistentSingleton<SDDataManager>.Instance.getUnlockedPaladinLv()) {
						PersistentSingleton<SDDataManager>.Instance.setUnlockedPaladinLv(lv);
					}
				} else if (data["职业"] == "盗贼") {
					if (lv > PersistentSingleton<SDDataManager>.Instance.getUnlockedThiefLv()) {
						PersistentSingleton<SDDataManager>.Instance.setUnlockedThiefLv(lv);
					}
				} else if (data["职业"] == "流浪汉") {
					if (lv > PersistentSingleton<SDDataManager>.Instance.getUnlockedTrampLv()) {
						PersistentSingleton<SDDataManager>.Instance.setUnlockedTrampLv(lv);
					}
				} else if (data["职业"] == "精灵") {
					if (lv > PersistentSingleton<SDDataManager>.Instance.getUnlockedElfLv()) {
						PersistentSingleton<SDDataManager>.Instance.setUnlockedElfLv(lv);
					}
				} else if (data["职业"] == "天使") {
					if (lv > PersistentSingleton<SDDataManager>.Instance.getUnlockedAngelLv()) {
						PersistentSingleton<SDDataManager>.Instance.setUnlockedAngelLv(lv);
					}
				}
			}
		}
	}

	public bool checkCareerUnlockLv(int reqWall, int reqGarden, int reqCongressHall,
		int reqKnightResidence, int reqKnightRestaurant, int reqAltar,
		int reqStable, int reqUtilityRoom, int reqMageHall, int reqTheater) {
		// A requirement of 0 is met by any level of 0 or more, so a row can leave buildings it
		// does not depend on at 0.
		if (reqWall <= PersistentSingleton<SDDataManager>.Instance.getDecoWallLv()
		    && reqGarden <= PersistentSingleton<SDDataManager>.Instance.getDecoGardenLv()
		    && reqCongressHall <= PersistentSingleton<SDDataManager>.Instance.getDecoCongressHallLv()
		    && reqKnightResidence <= PersistentSingleton<SDDataManager>.Instance.getDecoKnightResidenceLv()
		    && reqKnightRestaurant <= PersistentSingleton<SDDataManager>.Instance.getDecoKnightRestaurantLv()
		    && reqAltar <= PersistentSingleton<SDDataManager>.Instance.getDecoAltarLv()
		    && reqStable <= PersistentSingleton<SDDataManager>.Instance.getDecoStableLv()
		    && reqUtilityRoom <= PersistentSingleton<SDDataManager>.Instance.getDecoUtilityRoomLv()
		    && reqMageHall <= PersistentSingleton<SDDataManager>.Instance.getDecoMageHallLv()
		    && reqTheater <= PersistentSingleton<SDDataManager>.Instance.getDecoTheaterLv()) {
			return true;
		}

		return false;
	}

	public int getWoodNum() {
		return playerData.dispatch.WoodNum;
	}

	/// <summary>
	/// The add happens only when it cannot pass int.MaxValue. With WoodNum at int.MaxValue - 5,
	/// adding 10 is skipped with no error, while a negative val always passes the check. The stone
	/// and copper counters below use the same guard.
	/// </summary>
	public void changeWoodNum(int val) {
		if (val <= (int.MaxValue - playerData.dispatch.WoodNum)) {
			playerData.dispatch.WoodNum += val;
		}
	}

	public int getStoneNum() {
		return playerData.dispatch.StoneNum;
	}

	public void changeStoneNum(int val) {
		if (val <= (int.MaxValue - playerData.dispatch.StoneNum)) {
			playerData.dispatch.StoneNum += val;
		}
	}

	public int getCopperNum() {
		return playerData.dispatch.CopperNum;
	}

	public void changeCopperNum(int val) {
		if (val <= (int.MaxValue - playerData.dispatch.CopperNum)) {
			playerData.dispatch.CopperNum += val;
		}
	}

	public int getWoodMineLv() {
		return playerData.dispatch.WoodMineLv;
	}

	/// <summary>
	/// Mine levels rise by one with no cap. The level also serves as the production speed in the
	/// speed methods below.
	/// </summary>
	public void upgradeWoodMineLv() {
		playerData.dispatch.WoodMineLv++;
	}

	public int getStoneMineLv() {
		return playerData.dispatch.StoneMineLv;
	}

	public void upgradeStoneMineLv() {
		playerData.dispatch.StoneMineLv++;
	}

	public int getCopperMineLv() {
		return playerData.dispatch.CopperMineLv;
	}

	public void upgradeCopperMineLv() {
		playerData.dispatch.CopperMineLv++;
	}

	/// <summary>
	/// getOfflineSeconds reads the cap through this method, so changing this value changes the
	/// offline limit.
	/// </summary>
	public int getMaxOfflineBonusHours() {
		return 8;
	}

	/// <summary>
	/// lastDispatchCalculateTime is a stored string parsed by Convert.ToDateTime, which throws
	/// FormatException for text it cannot parse. The elapsed time is capped at the bonus hours: a
	/// last time of 10:00 and a now of 20:30 is 10.5 hours, above 8, so the result is 28800
	/// seconds, while 2 hours gives 7200. A current time earlier than the stored one yields a
	/// negative count.
	/// </summary>
	public int getOfflineSeconds() {
		int offlineSeconds = 0;

		string lastTime = PersistentSingleton<SDDataManager>.Instance.settingData.lastDispatchCalculateTime;
		DateTime lastTimedt = System.Convert.ToDateTime(lastTime);
		DateTime nowTimedt = getMyCurrTime();
		// Both times become TimeSpans built from their tick counts, so their difference is the
		// elapsed span.
		TimeSpan lastTimets = new TimeSpan(lastTimedt.Ticks);
		TimeSpan nowTimets = new TimeSpan(nowTimedt.Ticks);
		TimeSpan newts = nowTimets.Subtract(lastTimets);
		int hours = PersistentSingleton<SDDataManager>.Instance.getMaxOfflineBonusHours();
		if (newts.TotalSeconds > 3600 * hours) {
			offlineSeconds = 3600 * hours;
		} else {
			offlineSeconds = (int)newts.TotalSeconds;
		}

		return offlineSeconds;
	}

	// Get Mine Product Speed
	public int getWoodMineSpeed() {
		// Wood is produced only once pass level 1 is reached and the mine has a level. The speed
		// then equals the mine level, so level 4 gives 4.
		int speed = 0;

		if (GetMaxPassLevel() >= 1 && getWoodMineLv() != 0) {
			speed = getWoodMineLv();
		}

		return speed;
	}

	public int getStoneMineSpeed() {
		int speed = 0;

		// Stone needs max pass level 5, so a stone mine at level 3 still gives 0 while the pass
		// level is 4.
		if (GetMaxPassLevel() >= 5 && getStoneMineLv() != 0) {
			speed = getStoneMineLv();
		}

		return speed;
	}

	public int getCopperMineSpeed() {
		int speed = 0;

		// Copper follows the same rule with a threshold of max pass level 10.
		if (GetMaxPassLevel() >= 10 && getCopperMineLv() != 0) {
			speed = getCopperMineLv();
		}

		return speed;
	}

	/// <summary>
	/// Targets are looked up by NPCID. The first match is returned, or null when the NPC has none.
	/// </summary>
	public GDETargetData getTarget(int npcId) {
		foreach (GDETargetData targetData in playerData.targets) {
			if (targetData.NPCID == npcId) {
				return targetData;
			}
		}

		return null;
	}

	/// <summary>
	/// The key is built left to right, so NPCId + 1 is summed before the text is appended: NPCId 2
	/// gives "3target". Progress starts at 0. Nothing stops a second target for the same NPC, and
	/// the lookups then see only the first.
	/// </summary>
	public void addToTargetList(int id, string targetType, int targetId, string missionType, int NPCId) {
		GDETargetData targetData = new GDETargetData(NPCId + 1 + "target");
		targetData.id = id;
		targetData.targetNum = 0;
		targetData.targetID = targetId;
		targetData.targetType = targetType;
		targetData.missionType = missionType;
		targetData.NPCID = NPCId;
		playerData.targets.Add(targetData); 
		playerData.Set_targets();
	}

	/// <summary>
	/// The break is required because removing from a List while enumerating it makes the next
	/// MoveNext throw InvalidOperationException. It also means only the first target of that NPC is
	/// removed. Set_targets runs even when nothing matched.
	/// </summary>
	public void removeTargetFromTargetList(int npcId) {
		foreach (GDETargetData targetData in playerData.targets) {
			if (targetData.NPCID == npcId) {
				playerData.targets.Remove(targetData);
				break;
			}
		}
		playerData.Set_targets();
	}

	public List<GDETargetData> getTargets() {
		return playerData.targets;
	}

	/// <summary>
	/// The parameter is compared with NPCID, whatever its name suggests. Returns 0 when that NPC
	/// has no target.
	/// </summary>
	public int getTargetProgressNum(int targetIndex) {
		foreach (GDETargetData targetData in playerData.targets) {
			if (targetData.NPCID == targetIndex) {
				return targetData.targetNum;
			}
		}

		return 0;
	}

	public int getMainTargetProgressNum() {
		return playerData.mainTarget.targetNum;
	}

	/// <summary>
	/// An NPC can take a target only while no entry in the target list carries its NPCID.
	/// </summary>
	public bool checkIfNpcCanDispatchTarget(int npcId) {
		bool ret = true;
		foreach (GDETargetData targetData in playerData.targets) {
			if (targetData.NPCID == npcId) {
				ret = false;
				break;
			}
		}

		return ret;
	}

	/// <summary>
	/// "enemyAll" targets count every kill, while "enemy" targets count only kills whose unityId
	/// equals their targetID. The main target is checked separately by the same rule.
	/// </summary>
	public void addTargetkilledMonsterNum(int unityId) {
		foreach (GDETargetData targetData in playerData.targets) {
			if (targetData.missionType == "enemyAll") {
				targetData.targetNum++;
			} else if (targetData.missionType == "enemy" && targetData.targetID == unityId) {
				targetData.targetNum++;
			}
		}

		if (playerData.mainTarget.missionType == "enemyAll") {
			playerData.mainTarget.targetNum += 1;
		} else if (playerData.mainTarget.missionType == "enemy" && playerData.mainTarget.targetID == unityId) {
			playerData.mainTarget.targetNum += 1;
		}
	}

	/// <summary>
	/// Mission type strings are compared verbatim, so only entries stored as "coucilTarget"
	/// advance.
	/// </summary>
	public void addTargetCoucilTargetCompleteNum() {
		foreach (GDETargetData targetData in playerData.targets) {
			if (targetData.missionType == "coucilTarget") {
				targetData.targetNum++;
			}
		}

		if (playerData.mainTarget.missionType == "coucilTarget") {
			playerData.mainTarget.targetNum++;
		}
	}

	/// <summary>
	/// Boss targets keep the boss level in targetID, and only an exact level match counts.
	/// </summary>
	public void addTargetkilledBossNum(int lv) {
		foreach (GDETargetData targetData in playerData.targets) {
			if (targetData.missionType == "killBoss" && targetData.targetID == lv) {
				targetData.targetNum++;
			}
		}

		if (playerData.mainTarget.missionType == "killBoss" && playerData.mainTarget.targetID == lv) {
			playerData.mainTarget.targetNum++;
		}
	}

	/// <summary>
	/// forgeNum lets one call credit a batch: forging 5 at once adds 5 to each "forge" target whose
	/// targetType equals forgeType.
	/// </summary>
	public void addTargetForgeNum(string forgeType, int forgeNum = 1) {
		foreach (GDETargetData targetData in playerData.targets) {
			if (targetData.missionType == "forge" && targetData.targetType == forgeType) {
				targetData.targetNum += forgeNum;
			}
		}

		if (playerData.mainTarget.missionType == "forge" && playerData.mainTarget.targetType == forgeType) {
			playerData.mainTarget.targetNum += forgeNum;
		}
	}

	/// <summary>
	/// A target counts only when mission type, weapon type string and level all match. Forging a
	/// bow at level 3 advances "forgeWeapon" targets with targetType "forgeBow" and targetID 3.
	/// </summary>
	public void addTargetForgeWeaponNum(SDConstants.HandheldType type, int forgeLevel, int forgeNum = 1) {
		foreach (GDETargetData targetData in playerData.targets) {
			if (targetData.missionType == "forgeWeapon" && targetData.targetType == getTargetHandheldForgeType(type) && targetData.targetID == forgeLevel) {
				targetData.targetNum += forgeNum;
			}
		}

		if (playerData.mainTarget.missionType == "forgeWeapon" && playerData.mainTarget.targetType == getTargetHandheldForgeType(type) && playerData.mainTarget.targetID == forgeLevel) {
			playerData.mainTarget.targetNum += forgeNum;
		}
	}

	/// <summary>
	/// A handheld type outside these branches maps to the empty string, which then matches only
	/// targets whose targetType is empty.
	/// </summary>
	public string getTargetHandheldForgeType(SDConstants.HandheldType type) {
		string strType = string.Empty;

		if (type == SDConstants.HandheldType.Sword) {
			strType = "forgeSword";
		} else if (type == SDConstants.HandheldType.Knife) {
			strType = "forgeKnife";
		} else if (type == SDConstants.HandheldType.Wand) {
			strType = "forgeWand";
		} else if (type == SDConstants.HandheldType.Bow) {
			strType = "forgeBow";
		} else if (type == SDConstants.HandheldType.Gun) {
			strType = "forgeGun";
		} else if (type == SDConstants.HandheldType.Shield) {
			strType = "forgeShield";
		} else if (type == SDConstants.HandheldType.MagicBall) {
			strType = "forgeMagicBall";
		}

		return strType;
	}

	public void addTargetHireNum() {
		foreach (GDETargetData targetData in playerData.targets) {
			if (targetData.missionType == "hire") {
				targetData.targetNum++;
			}
		}

		if (playerData.mainTarget.missionType == "hire") {
			playerData.mainTarget.targetNum++;
		}
	}

	/// <summary>
	/// careerType is a mission type string such as those from getCareerHireType. "hireKnight"
	/// targets advance on every career hire, and career-specific ones only on their own.
	/// </summary>
	public void addCareerHireNum(string careerType) {
		foreach (GDETargetData targetData in playerData.targets) {
			if (targetData.missionType == careerType || targetData.missionType == "hireKnight") {
				targetData.targetNum++;
			}
		}

		if (playerData.mainTarget.missionType == careerType || playerData.mainTarget.missionType == "hireKnight") {
			playerData.mainTarget.targetNum++;
		}
	}

	/// <summary>
	/// The returned strings are matched verbatim against mission types in addCareerHireNum, so they
	/// must equal the stored mission data exactly. An unlisted career gives the empty string.
	/// </summary>
	public string getCareerHireType(SDConstants.CareerType careerType) {
		string strType = string.Empty;

		if (careerType == SDConstants.CareerType.Angel) {
			strType = "hireAngle";
		} else if (careerType == SDConstants.CareerType.Archer) {
			strType = "hireArcher";
		} else if (careerType == SDConstants.CareerType.Elf) {
			strType = "hireElf";
		} else if (careerType == SDConstants.CareerType.Mage) {
			strType = "hireMage";
		} else if (careerType == SDConstants.CareerType.Paladin) {
			strType = "hirePaladin";
		} else if (careerType == SDConstants.CareerType.Priest) {
			strType = "hirePriest";
		} else if (careerType == SDConstants.CareerType.Soldier) {
			strType = "hireSoldier";
		} else if (careerType == SDConstants.CareerType.Thief) {
			strType = "hireThief";
		} else if (careerType == SDConstants.CareerType.Tramp) {
			strType = "hireTramp";
		}

		return strType;
	}

	public void addTrainKnightNum() {
		foreach (GDETargetData targetData in playerData.targets) {
			if (targetData.missionType == "trainKnight") {
				targetData.targetNum++;
			}
		}

		if (playerData.mainTarget.missionType == "trainKnight") {
			playerData.mainTarget.targetNum++;
		}
	}

	/// <summary>
	/// Each call adds exactly one, so the caller decides which hires qualify for "hireRarity"
	/// targets.
	/// </summary>
	public void addRarity3HireNum() {
		foreach (GDETargetData targetData in playerData.targets) {
			if (targetData.missionType == "hireRarity") {
				targetData.targetNum++;
			}
		}

		if (playerData.mainTarget.missionType == "hireRarity") {
			playerData.mainTarget.targetNum++;
		}
	}

	public void addTargetBuyNum() {
		foreach (GDETargetData targetData in playerData.targets) {
			if (targetData.missionType == "buy") {
				targetData.targetNum++;
			}
		}

		if (playerData.mainTarget.missionType == "buy") {
			playerData.mainTarget.targetNum++;
		}
	}

	/// <summary>
	/// Only the Main dimension checks anything; in any other dimension the result is true. There,
	/// any target whose NPCID is at or above the numeric value of JobType.Alloy makes the result
	/// false.
	/// </summary>
	public bool checkIfPlayerFinishGuideTarget() {
		bool ret = true;

		if (GetDimension() == (int)SDConstants.DimensionType.Main) {
			foreach (GDETargetData targetData in playerData.targets) {
				if (targetData.NPCID >= (int)SDConstants.JobType.Alloy) {
					ret = false;
					break;
				}
			}
		}

		return ret;
	}

	/// <summary>
	/// Uses the same scan as the castle level, but over the forgeLvUp CSV and forgeExp. The first
	/// row whose allExp exceeds forgeExp supplies lv, and 10 is returned when forgeExp reaches
	/// every row.
	/// </summary>
	public int getForgeLevel() {
		int level = 10;

		List<Dictionary<string, string>> csvData = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("forgeLvUp");
		for (int i = 0; i < csvData.Count; i++) {
			Dictionary<string, string> data = csvData[i];
			if (PersistentSingleton<SDDataManager>.Instance.getInteger(data["allExp"]) > playerData.forge.forgeExp) {
				level = PersistentSingleton<SDDataManager>.Instance.getInteger(data["lv"]);
				break;
			}
		}

		return level;
	}

	public void addForgeExp(int addExp) {
		playerData.forge.forgeExp += addExp;
	}

	/// <summary>
	/// The remaining experience is getNextForgeLvExp minus getCurrentForgeLvExp.
	/// </summary>
	public int getNextForgeLvLackExp() {
		return getNextForgeLvExp() - getCurrentForgeLvExp();
	}
}
