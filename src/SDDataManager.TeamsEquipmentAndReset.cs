/*
 * Works on the player's heroes, teams and gear, and resets all of these. Heroes are found by
 * hashCode, and a state field records where each one is: SetHeroTeam sets it to 1,
 * addToDispatchTeam sets it to 2, and the remove methods set it back to 0. The battle team is a
 * list of hashcodes in which 0 marks an empty seat. The mine teams and the employee team are each
 * held as three fixed slots. The unequipped-gear queries subtract what the heroes are wearing from
 * working copies of the inventory and can rank the result with stats read from CSV. The reset
 * methods keep the strongest heroes, wipe the rest and rebuild the team list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameDataEditor;


public partial class SDDataManager : PersistentSingleton<SDDataManager> 
{
	/// <summary>
	/// Returns the stone slot of the first hero with this hashcode whose requested slot is not
	/// null. If that slot is null the loop moves on to later heroes and can end with null. Before
	/// the slot is returned it is checked against the stone inventory by id and upLv only, not by
	/// lv. If nothing in the inventory matches, the slot's fields are zeroed in place, so a hero
	/// whose stone has left the inventory is shown as having no stone.
	/// </summary>
	public GDEEquipmentData GetHeroEquipStone(int heroHashcode, bool isSecondStone = false)
	{
		foreach (GDEHeroData hero in playerData.heroesOwned)
		{
			if (hero.hashCode == heroHashcode)
			{
				if (!isSecondStone)
				{
					if (hero.equipedStone1 != null)
					{
						bool stone1Found = false;
						foreach (GDEStoneData stone in playerData.stones)
						{
							if (stone.id == hero.equipedStone1.equipId && stone.upLv == hero.equipedStone1.equipUpLv)
							{
								stone1Found = true;
							}
						}
						if (!stone1Found)
						{
							hero.equipedStone1.equipId = 0;
							hero.equipedStone1.equipLv = 0;
							hero.equipedStone1.equipType = 0;
							hero.equipedStone1.equipUpLv = 0;
							hero.equipedStone1.equipFightForce = 0;
						}
						return hero.equipedStone1;
					}
					continue;
				}
				if (hero.equipedStone2 != null)
				{
					bool stone2Found = false;
					foreach (GDEStoneData stone in playerData.stones)
					{
						if (stone.id == hero.equipedStone2.equipId && stone.upLv == hero.equipedStone2.equipUpLv)
						{
							stone2Found = true;
						}
					}
					if (!stone2Found)
					{
						hero.equipedStone2.equipId = 0;
						hero.equipedStone2.equipLv = 0;
						hero.equipedStone2.equipType = 0;
						hero.equipedStone2.equipUpLv = 0;
						hero.equipedStone2.equipFightForce = 0;
					}
					return hero.equipedStone2;
				}
			}
		}
		return null;
	}

	public void removeEquipedArmor(int heroHashcode)
	{
		// Unequipping is done by equipping zeros. The other remove methods below pass zeros the
		// same way, and their trailing flag is true for the master hand, false for the slave hand,
		// false for stone 1 and true for stone 2.
		equipArmor(heroHashcode, 0, 0, 0, 0, 0);
	}

	public void removeEquipedMasterHand(int heroHashcode)
	{
		equipHandheld(heroHashcode, 0, 0, 0, 0, 0, true);
	}

	public void removeEquipedSlaveHand(int heroHashcode)
	{
		equipHandheld(heroHashcode, 0, 0, 0, 0, 0, false);
	}

	public void removeEquipedStone1(int heroHashcode)
	{
		equipStone(heroHashcode, 0, 0, 0, 0, 0, false);
	}

	public void removeEquipedStone2(int heroHashcode)
	{
		equipStone(heroHashcode, 0, 0, 0, 0, 0, true);
	}

	public List<int> GetHeroTeam()
	{
		return playerData.heroesTeam;
	}

	/// <summary>
	/// Counts the seats that are in use, since an empty seat holds 0. For example, [h1, 0, h3, 0,
	/// 0, 0] gives 2.
	/// </summary>
	public int GetHeroInBattleTeamNum()
	{
		int num = 0;
		foreach (int item in playerData.heroesTeam)
		{
			if (item != 0)
			{
				num++;
			}
		}
		return num;
	}

	public List<GDEHeroData> GetHeroOwned()
	{
		return playerData.heroesOwned;
	}
	
	/// <summary>
	/// Sorts the heroes by effective level (lv + starNumUpgradeTimes), highest first. It swaps the
	/// levels and a parallel index array together, so the owned list itself is never reordered. For
	/// example, levels [3,7,5] become [7,5,3] with indexes [1,2,0]. The exchange sort is not
	/// stable, so heroes with equal levels can come out in a different order from the owned list.
	/// </summary>
	public List<GDEHeroData> GetHeroOwnedByLevel()
	{
		List<GDEHeroData> heroesOwned = playerData.heroesOwned;
		List<GDEHeroData> list = new List<GDEHeroData>();
		int[] levels = new int[heroesOwned.Count];
		int[] heroIndexes = new int[heroesOwned.Count];
		for (int i = 0; i < heroesOwned.Count; i++)
		{
			heroIndexes[i] = i;
		}
		for (int j = 0; j < heroesOwned.Count; j++)
		{
			GDEHeroData hero = heroesOwned[j];
			levels[j] = hero.lv + hero.starNumUpgradeTimes;
		}
		for (int k = 0; k < heroesOwned.Count; k++)
		{
			for (int l = k + 1; l < heroesOwned.Count; l++)
			{
				if (levels[k] < levels[l])
				{
					int swapLevel = levels[k];
					levels[k] = levels[l];
					levels[l] = swapLevel;
					int swapIndex = heroIndexes[k];
					heroIndexes[k] = heroIndexes[l];
					heroIndexes[l] = swapIndex;
				}
			}
		}
		for (int m = 0; m < heroesOwned.Count; m++)
		{
			list.Add(heroesOwned[heroIndexes[m]]);
		}
		return list;
	}
	
	/// <summary>
	/// Picks idle heroes (state 0) whose effective level is at or below the given level. Ids from
	/// 10000001 to 10000005 inclusive are left out.
	/// </summary>
	public List<GDEHeroData> GetLevelHeroOwnedIdle(int level)
	{
		List<GDEHeroData> heroesOwned = playerData.heroesOwned;
		List<GDEHeroData> list = new List<GDEHeroData>();
		for (int i = 0; i < heroesOwned.Count; i++)
		{
			if (heroesOwned[i].lv + heroesOwned[i].starNumUpgradeTimes <= level && heroesOwned[i].state == 0 && (heroesOwned[i].id < 10000001 || heroesOwned[i].id > 10000005))
			{
				list.Add(heroesOwned[i]);
			}
		}
		return list;
	}
	
	// added v1.3 autoChooseKnightToBattle
	public int getCurrKnightBattleNum()
	{
		// Seat 0 is always counted. Entries 1 to 5 of seatUnlocked are added to it and entry 0 is
		// never read, so five entries of 1 give 6 seats, which matches the six-slot team list
		// built by clearKnights.
		int num = 1;
		num += PersistentSingleton<SDDataManager>.Instance.settingData.seatUnlocked[1];
		num += PersistentSingleton<SDDataManager>.Instance.settingData.seatUnlocked[2];
		num += PersistentSingleton<SDDataManager>.Instance.settingData.seatUnlocked[3];
		num += PersistentSingleton<SDDataManager>.Instance.settingData.seatUnlocked[4];
		num += PersistentSingleton<SDDataManager>.Instance.settingData.seatUnlocked[5];
		return num;
	}

	/// <summary>
	/// Rebuilds the battle team from the strongest heroes. It first calls removeFromTeam on every
	/// hero in state 1, then fills seats 0, 1, 2 and so on in fight-force order until the seat
	/// count is reached. Dispatched heroes (state 2) are skipped, so they keep their mine slots.
	/// </summary>
	public void autoChooseKnightToBattle()
	{
		int currKnightBattleNum = getCurrKnightBattleNum();
		List<GDEHeroData> heroOwnedByFightForce = GetHeroOwnedByFightForce();
		for (int i = 0; i < heroOwnedByFightForce.Count; i++)
		{
			if (heroOwnedByFightForce[i].state == 1)
			{
				removeFromTeam(heroOwnedByFightForce[i].hashCode);
			}
		}
		int teamIndex = 0;
		int heroIndex = 0;
		while (heroIndex < heroOwnedByFightForce.Count)
		{
			if (heroOwnedByFightForce[heroIndex].state != 2)
			{
				// Called again for each chosen hero, because SetHeroTeam only writes a seat and
				// marks the hero. It does not take the hero out of any other seat.
				removeFromTeam(heroOwnedByFightForce[heroIndex].hashCode);
				SetHeroTeam(teamIndex, heroOwnedByFightForce[heroIndex].hashCode);
				teamIndex++;
				if (teamIndex >= currKnightBattleNum)
				{
					break;
				}
			}
			heroIndex++;
		}
	}

	/// <summary>
	/// Same index-sort pattern as GetHeroOwnedByLevel, keyed on getHeroWithEquipFightForce and
	/// compared with Number's &lt; operator. Each call recomputes every hero's fight force, so
	/// callers that need several ranks pay for a full sort each time.
	/// </summary>
	public List<GDEHeroData> GetHeroOwnedByFightForce()
	{
		List<GDEHeroData> heroesOwned = playerData.heroesOwned;
		List<GDEHeroData> list = new List<GDEHeroData>();
		Number[] fightForces = new Number[heroesOwned.Count];
		int[] heroIndexes = new int[heroesOwned.Count];
		for (int i = 0; i < heroesOwned.Count; i++)
		{
			heroIndexes[i] = i;
		}
		for (int j = 0; j < heroesOwned.Count; j++)
		{
			GDEHeroData hero = heroesOwned[j];
			fightForces[j] = getHeroWithEquipFightForce(hero.hashCode);
		}
		for (int k = 0; k < heroesOwned.Count; k++)
		{
			for (int l = k + 1; l < heroesOwned.Count; l++)
			{
				if (fightForces[k] < fightForces[l])
				{
					Number tmp = fightForces[k];
					fightForces[k] = fightForces[l];
					fightForces[l] = tmp;
					int swapIndex = heroIndexes[k];
					heroIndexes[k] = heroIndexes[l];
					heroIndexes[l] = swapIndex;
				}
			}
		}
		for (int m = 0; m < heroesOwned.Count; m++)
		{
			list.Add(heroesOwned[heroIndexes[m]]);
		}
		return list;
	}
	
	public GDEHeroData GetHeroOwnedByHashcode(int hashcode)
	{
		foreach (GDEHeroData item in playerData.heroesOwned)
		{
			if (item.hashCode == hashcode)
			{
				return item;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Writes the hashcode into the seat and marks only the first matching hero as state 1, then
	/// stores the list through Set_heroesTeam. An index outside the list throws. The hero who held
	/// the seat before keeps its old state.
	/// </summary>
	public void SetHeroTeam(int index, int hashcode)
	{
		playerData.heroesTeam[index] = hashcode;
		foreach (GDEHeroData item in playerData.heroesOwned)
		{
			if (item.hashCode == hashcode)
			{
				item.state = 1;
				break;
			}
		}
		playerData.Set_heroesTeam();
	}

	public int GetHeroHashcodeByTeamIndex(int index)
	{
		return playerData.heroesTeam[index];
	}
	
	public int GetHeroIdByTeamIndex(int index)
	{
		int heroHashcode = playerData.heroesTeam[index];
		return getHeroIdByHashCode(heroHashcode);
	}

	/// <summary>
	/// Returns 0 when no hero has this hashcode. Otherwise it uses the same lv +
	/// starNumUpgradeTimes sum as the level sort.
	/// </summary>
	public int getHeroLevelByHashcode(int hashcode)
	{
		int result = 0;
		foreach (GDEHeroData item in playerData.heroesOwned)
		{
			if (item.hashCode == hashcode)
			{
				result = item.lv + item.starNumUpgradeTimes;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns 0 for an unknown hashcode, which cannot be told apart from an idle hero.
	/// </summary>
	public int GetHeroState(int hashcode)
	{
		int result = 0;
		foreach (GDEHeroData item in playerData.heroesOwned)
		{
			if (item.hashCode == hashcode)
			{
				result = item.state;
				break;
			}
		}
		return result;
	}
	
	/// <summary>
	/// Clears only the first seat holding this hashcode and stores the team only if such a seat was
	/// found. The state reset below runs either way and covers every hero with this hashcode.
	/// </summary>
	public void removeHeroFromBattleTeam(int hashcode)
	{
		for (int i = 0; i < playerData.heroesTeam.Count; i++)
		{
			if (playerData.heroesTeam[i] == hashcode)
			{
				playerData.heroesTeam[i] = 0;
				playerData.Set_heroesTeam();
				break;
			}
		}
		foreach (GDEHeroData item in playerData.heroesOwned)
		{
			if (item.hashCode == hashcode)
			{
				item.state = 0;
			}
		}
	}
	
	/// <summary>
	/// The else-if chain clears only the first of the three employee slots that matches.
	/// </summary>
	public void removeHeroFromEmployeeTeam(int hashcode)
	{
		if (playerData.employeeTeam.employee1Hashcode == hashcode)
		{
			playerData.employeeTeam.employee1Hashcode = 0;
		}
		else if (playerData.employeeTeam.employee2Hashcode == hashcode)
		{
			playerData.employeeTeam.employee2Hashcode = 0;
		}
		else if (playerData.employeeTeam.employee3Hashcode == hashcode)
		{
			playerData.employeeTeam.employee3Hashcode = 0;
		}
		foreach (GDEHeroData item in playerData.heroesOwned)
		{
			if (item.hashCode == hashcode)
			{
				item.state = 0;
			}
		}
	}
	
	/// <summary>
	/// Clears the hero from all three mine teams, whatever mine is current, so no slot is left
	/// pointing at it even if it was placed while a different mine was selected.
	/// </summary>
	public void removeHeroFromDispatchTeam(int hashcode)
	{
		// modified v1.05s
		removeHeroFromWoodTeam(hashcode);
		removeHeroFromStoneTeam(hashcode);
		removeHeroFromCopperTeam(hashcode);
		
		foreach (GDEHeroData item in playerData.heroesOwned)
		{
			if (item.hashCode == hashcode)
			{
				item.state = 0;
			}
		}
	}

	// added v1.05s
	public void removeHeroFromWoodTeam(int hashcode)
	{
		// As in the other mine-team removers, only the first matching slot is cleared.
		if (woodTeam.knight1Hashcode == hashcode)
		{
			woodTeam.knight1Hashcode = 0;
		}
		else if (woodTeam.knight2Hashcode == hashcode)
		{
			woodTeam.knight2Hashcode = 0;
		}
		else if (woodTeam.knight3Hashcode == hashcode)
		{
			woodTeam.knight3Hashcode = 0;
		}
	}

	public void removeHeroFromStoneTeam(int hashcode)
	{
		if (stoneTeam.knight1Hashcode == hashcode)
		{
			stoneTeam.knight1Hashcode = 0;
		}
		else if (stoneTeam.knight2Hashcode == hashcode)
		{
			stoneTeam.knight2Hashcode = 0;
		}
		else if (stoneTeam.knight3Hashcode == hashcode)
		{
			stoneTeam.knight3Hashcode = 0;
		}
		
	}

	public void removeHeroFromCopperTeam(int hashcode)
	{
			if (copperTeam.knight1Hashcode == hashcode)
			{
				copperTeam.knight1Hashcode = 0;
			}
			else if (copperTeam.knight2Hashcode == hashcode)
			{
				copperTeam.knight2Hashcode = 0;
			}
			else if (copperTeam.knight3Hashcode == hashcode)
			{
				copperTeam.knight3Hashcode = 0;
			}
	}
	
	/// <summary>
	/// The current mine type on SDGameManager decides which team gets the hero. For any other mine
	/// type no slot is written, yet the hero is still marked state 2.
	/// </summary>
	public void addToDispatchTeam(int index, int hashcode)
	{
		// modified v1.05s
		if (PersistentSingleton<SDGameManager>.Instance.currentMineType == SDConstants.MineType.WoodMine)
		{
			addHeroToWoodTeam(index, hashcode);
		}
		else if (PersistentSingleton<SDGameManager>.Instance.currentMineType == SDConstants.MineType.StoneMine)
		{
			addHeroToStoneTeam(index, hashcode);
		}
		else if (PersistentSingleton<SDGameManager>.Instance.currentMineType == SDConstants.MineType.CopperMine)
		{
			addHeroToCopperTeam(index, hashcode);
		}
		
		foreach (GDEHeroData item in playerData.heroesOwned)
		{
			if (item.hashCode == hashcode)
			{
				item.state = 2;
				break;
			}
		}
	}

	// added v1.04
	public void addHeroToWoodTeam(int index, int hashcode)
	{
		// Indexes 0 to 2 map to knight slots 1 to 3. Any other index writes nothing, here and in
		// the stone and copper versions.
		if (index == 0)
		{
			woodTeam.knight1Hashcode = hashcode;
		}
		else if (index == 1)
		{
			woodTeam.knight2Hashcode = hashcode;
		}
		else if (index == 2)
		{
			woodTeam.knight3Hashcode = hashcode;
		}
	}
	public void addHeroToStoneTeam(int index, int hashcode)
	{
		if (index == 0)
		{
			stoneTeam.knight1Hashcode = hashcode;
		}
		else if (index == 1)
		{
			stoneTeam.knight2Hashcode = hashcode;
		}
		else if (index == 2)
		{
			stoneTeam.knight3Hashcode = hashcode;
		}
	}
	public void addHeroToCopperTeam(int index, int hashcode)
	{
		if (index == 0)
		{
			copperTeam.knight1Hashcode = hashcode;
		}
		else if (index == 1)
		{
			copperTeam.knight2Hashcode = hashcode;
		}
		else if (index == 2)
		{
			copperTeam.knight3Hashcode = hashcode;
		}
	}

	public void removeHeroFromMissionTeam(int hashcode)
	{
	}

	/// <summary>
	/// Looks only at the battle team, not the mine or employee teams.
	/// </summary>
	public bool checkHeroInTeam(int heroHashcode)
	{
		foreach (int hashcode in playerData.heroesTeam)
		{
			if (hashcode == heroHashcode)
			{
				return true;
			}
		}
		
		return false;
	}


	public List<GDEArmorData> GetAllArmors()
	{
		return playerData.armors;
	}

	/// <summary>
	/// Copies every armor stack into a new GDEArmorData (keyed "armorTmp" + index), so that
	/// counting down equipped pieces never changes the real inventory. Each hero's equipped armor
	/// then uses up one unit of the first stack that matches id, lv and upLv, and a stack is
	/// removed once its last unit is in use.
	/// </summary>
	public List<GDEArmorData> GetAllUnequipArmors(bool listOrder = false)
	{
		List<GDEArmorData> list = new List<GDEArmorData>();
		for (int i = 0; i < playerData.armors.Count; i++)
		{
			GDEArmorData armorCopy = new GDEArmorData("armorTmp" + playerData.armors[i].index);
			armorCopy.id = playerData.armors[i].id;
			armorCopy.lv = playerData.armors[i].lv;
			armorCopy.upLv = playerData.armors[i].upLv;
			armorCopy.armorType = playerData.armors[i].armorType;
			armorCopy.num = playerData.armors[i].num;
			list.Add(armorCopy);
		}
		foreach (GDEHeroData hero in playerData.heroesOwned)
		{
			if (hero.equipedArmor == null || hero.equipedArmor.equipId == 0)
			{
				continue;
			}
			foreach (GDEArmorData armor in list)
			{
				if (armor.id == hero.equipedArmor.equipId && armor.lv == hero.equipedArmor.equipLv && armor.upLv == hero.equipedArmor.equipUpLv)
				{
					if (armor.num > 1)
					{
						armor.num--;
					}
					else
					{
						list.Remove(armor);
					}
					// The break is required. Removing from the list inside the foreach would make
					// the next step of the enumerator throw InvalidOperationException.
					break;
				}
			}
		}
		// Ranking score = (upLv + lv) × (hp + str + mp) from the CSV row with the same id. For
		// example, lv 2, upLv 1 and stats 10, 5, 0 give 3 × 15 = 45. Stacks with no CSV row score
		// 0 and fall to the end. The sort is descending and not stable.
		if (listOrder)
		{
			List<GDEArmorData> sortedList = new List<GDEArmorData>();
			int[] scores = new int[list.Count];
			int[] indexes = new int[list.Count];
			for (int j = 0; j < list.Count; j++)
			{
				indexes[j] = j;
			}
			List<Dictionary<string, string>> armorRows = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("armor");
			for (int k = 0; k < list.Count; k++)
			{
				GDEArmorData armor = list[k];
				for (int l = 0; l < armorRows.Count; l++)
				{
					Dictionary<string, string> row = armorRows[l];
					if (row["id"] == armor.id.ToString())
					{
						scores[k] = (armor.upLv + armor.lv) * (getInteger(row["hp"]) + getInteger(row["str"]) + getInteger(row["mp"]));
						break;
					}
				}
			}
			for (int m = 0; m < list.Count; m++)
			{
				for (int n = m + 1; n < list.Count; n++)
				{
					if (scores[m] < scores[n])
					{
						int swapScore = scores[m];
						scores[m] = scores[n];
						scores[n] = swapScore;
						int swapIndex = indexes[m];
						indexes[m] = indexes[n];
						indexes[n] = swapIndex;
					}
				}
			}
			for (int i = 0; i < list.Count; i++)
			{
				sortedList.Add(list[indexes[i]]);
			}
			return sortedList;
		}
		return list;
	}
	
	/// <summary>
	/// Same approach as GetAllUnequipArmors. Both stone slots use up inventory: every hero's stone
	/// 2 is subtracted first, then every stone 1. This matching also compares lv, unlike the
	/// id-and-upLv check in GetHeroEquipStone.
	/// </summary>
	public List<GDEStoneData> GetAllUnequipStones(bool listOrder = false)
	{
		List<GDEStoneData> list = new List<GDEStoneData>();
		for (int i = 0; i < playerData.stones.Count; i++)
		{
			GDEStoneData stoneCopy = new GDEStoneData("stoneTmp" + playerData.stones[i].index);
			stoneCopy.id = playerData.stones[i].id;
			stoneCopy.lv = playerData.stones[i].lv;
			stoneCopy.upLv = playerData.stones[i].upLv;
			stoneCopy.stoneType = playerData.stones[i].stoneType;
			stoneCopy.num = playerData.stones[i].num;
			list.Add(stoneCopy);
		}
		foreach (GDEHeroData hero in playerData.heroesOwned)
		{
			if (hero.equipedStone2 == null || hero.equipedStone2.equipId == 0)
			{
				continue;
			}
			foreach (GDEStoneData stone in list)
			{
				if (stone.id == hero.equipedStone2.equipId && stone.lv == hero.equipedStone2.equipLv && stone.upLv == hero.equipedStone2.equipUpLv)
				{
					if (stone.num > 1)
					{
						stone.num--;
					}
					else
					{
						list.Remove(stone);
					}
					break;
				}
			}
		}
		foreach (GDEHeroData hero in playerData.heroesOwned)
		{
			if (hero.equipedStone1 == null || hero.equipedStone1.equipId == 0)
			{
				continue;
			}
			foreach (GDEStoneData stone in list)
			{
				if (stone.id == hero.equipedStone1.equipId && stone.lv == hero.equipedStone1.equipLv && stone.upLv == hero.equipedStone1.equipUpLv)
				{
					if (stone.num > 1)
					{
						stone.num--;
					}
					else
					{
						list.Remove(stone);
					}
					break;
				}
			}
		}
		if (listOrder)
		{
			List<GDEStoneData> sortedList = new List<GDEStoneData>();
			int[] scores = new int[list.Count];
			int[] indexes = new int[list.Count];
			for (int j = 0; j < list.Count; j++)
			{
				indexes[j] = j;
			}
			List<Dictionary<string, string>> stoneRows = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("stone");
			for (int k = 0; k < list.Count; k++)
			{
				GDEStoneData stone = list[k];
				for (int l = 0; l < stoneRows.Count; l++)
				{
					Dictionary<string, string> row = stoneRows[l];
					if (row["id"] == stone.id.ToString())
					{
						scores[k] = (stone.lv + stone.upLv) * (getInteger(row["hp"]) + getInteger(row["str"]) + getInteger(row["mp"]));
						break;
					}
				}
			}
			for (int m = 0; m < list.Count; m++)
			{
				for (int n = m + 1; n < list.Count; n++)
				{
					if (scores[m] < scores[n])
					{
						int swapScore = scores[m];
						scores[m] = scores[n];
						scores[n] = swapScore;
						int swapIndex = indexes[m];
						indexes[m] = indexes[n];
						indexes[n] = swapIndex;
					}
				}
			}
			for (int i = 0; i < list.Count; i++)
			{
				sortedList.Add(list[indexes[i]]);
			}
			return sortedList;
		}
		return list;
	}
	
	/// <summary>
	/// Each hero can use up two handheld units, one for the master hand and one for the slave hand,
	/// and each is matched on id, lv and upLv against the working copies.
	/// </summary>
	public List<GDEHandheldData> GetAllUnequipHandheld(bool listOrder = false)
	{
		List<GDEHandheldData> list = new List<GDEHandheldData>();
		for (int i = 0; i < playerData.handhelds.Count; i++)
		{
			GDEHandheldData handheldCopy = new GDEHandheldData("handheldTmp" + playerData.handhelds[i].index);
			handheldCopy.id = playerData.handhelds[i].id;
			handheldCopy.lv = playerData.handhelds[i].lv;
			handheldCopy.upLv = playerData.handhelds[i].upLv;
			handheldCopy.num = playerData.handhelds[i].num;
			handheldCopy.handheldType = playerData.handhelds[i].handheldType;
			list.Add(handheldCopy);
		}
		foreach (GDEHeroData hero in playerData.heroesOwned)
		{
			if (hero.equipedMasterHand != null && hero.equipedMasterHand.equipId != 0)
			{
				foreach (GDEHandheldData handheld in list)
				{
					if (handheld.id == hero.equipedMasterHand.equipId && handheld.lv == hero.equipedMasterHand.equipLv && handheld.upLv == hero.equipedMasterHand.equipUpLv)
					{
						if (handheld.num > 1)
						{
							handheld.num--;
						}
						else
						{
							list.Remove(handheld);
						}
						break;
					}
				}
			}
			if (hero.equipedSlaveHand != null && hero.equipedSlaveHand.equipId != 0)
			{
				foreach (GDEHandheldData handheld in list)
				{
					if (handheld.id == hero.equipedSlaveHand.equipId && handheld.lv == hero.equipedSlaveHand.equipLv && handheld.upLv == hero.equipedSlaveHand.equipUpLv)
					{
						if (handheld.num > 1)
						{
							handheld.num--;
						}
						else
						{
							list.Remove(handheld);
						}
						break;
					}
				}
			}
		}
		if (listOrder)
		{
			List<GDEHandheldData> sortedList = new List<GDEHandheldData>();
			int[] scores = new int[list.Count];
			int[] indexes = new int[list.Count];
			for (int j = 0; j < list.Count; j++)
			{
				indexes[j] = j;
			}
			// Handheld ranking uses the same (upLv + lv) × (hp + str + mp) score, read from the
			// "handheld" table.
			List<Dictionary<string, string>> handheldRows = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("handheld");
			for (int k = 0; k < list.Count; k++)
			{
				GDEHandheldData handheld = list[k];
				for (int l = 0; l < handheldRows.Count; l++)
				{
					Dictionary<string, string> row = handheldRows[l];
					if (row["id"] == handheld.id.ToString())
					{
						scores[k] = (handheld.upLv + handheld.lv) * (getInteger(row["hp"]) + getInteger(row["str"]) + getInteger(row["mp"]));
						break;
					}
				}
			}
			for (int m = 0; m < list.Count; m++)
			{
				for (int n = m + 1; n < list.Count; n++)
				{
					if (scores[m] < scores[n])
					{
						int swapScore = scores[m];
						scores[m] = scores[n];
						scores[n] = swapScore;
						int swapIndex = indexes[m];
						indexes[m] = indexes[n];
						indexes[n] = swapIndex;
					}
				}
			}
			for (int i = 0; i < list.Count; i++)
			{
				sortedList.Add(list[indexes[i]]);
			}
			return sortedList;
		}
		return list;
	}
	
	public List<GDEHandheldData> GetAllHandHelds()
	{
		return playerData.handhelds;
	}
	
	public List<GDEStoneData> GetAllStones()
	{
		return playerData.stones;
	}

	/// <summary>
	/// Counts list entries, that is stacks, not units. An unequipped stack with num 3 adds 1.
	/// </summary>
	public int getEquipNumUnequiped()
	{
		int num = 0;
		num += GetAllUnequipArmors().Count;
		num += GetAllUnequipHandheld().Count;
		return num + GetAllUnequipStones().Count;
	}

	/// <summary>
	/// Returns at most three relics that are not owned, in the order of the relic list. The counter
	/// stops the scan once three are found.
	/// </summary>
	public List<GDERelicData> getRelicsNotOwned()
	{
		List<GDERelicData> list = new List<GDERelicData>();
		int remaining = 3;
		for (int i = 0; i < playerData.relics.Count; i++)
		{
			GDERelicData relic = playerData.relics[i];
			if (!relic.isOwned)
			{
				list.Add(relic);
				remaining--;
				if (remaining <= 0)
				{
					break;
				}
			}
		}
		return list;
	}

	public List<GDERelicData> getRelicsOwned()
	{
		List<GDERelicData> list = new List<GDERelicData>();
		for (int i = 0; i < playerData.relics.Count; i++)
		{
			GDERelicData relic = playerData.relics[i];
			if (relic.isOwned)
			{
				list.Add(relic);
			}
		}
		return list;
	}
	
	/// <summary>
	/// Marks every relic carrying this id, not just the first.
	/// </summary>
	public void setRelicOwned(int id)
	{
		foreach (GDERelicData item in playerData.relics)
		{
			if (item.id == id)
			{
				item.isOwned = true;
			}
		}
	}

	/// <summary>
	/// Sets coins to zero and posts CoinsNumberChanged so listeners can refresh. It then resets
	/// hero experience, clears buildings and sets the one-shot flag that forces an employee
	/// refresh.
	/// </summary>
	public void resetPlayerData()
	{
		PersistentSingleton<SDDataManager>.Instance.SetCoin(Number.Zero);
		NotificationCenter.DefaultCenter.PostNotification(this, "CoinsNumberChanged");
		resetKnightsToLevel1();
		clearBuildings();
		// v1.109 改成強制觸發員工申請
		PersistentSingleton<SDDataManager>.Instance.settingData.RefreshEmployersOnce = 1;
	}
	/// <summary>
	/// Sets each hero's n_exp string to "1" and stores the list once. No other hero field is
	/// touched here.
	/// </summary>
	public void resetKnightsToLevel1()
	{
		for (int i = 0; i < playerData.heroesOwned.Count; i++)
		{
			GDEHeroData hero = playerData.heroesOwned[i];
			hero.n_exp = "1";
		}
		playerData.Set_heroesOwned();
	}

	/// <summary>
	/// Each getHeroOwnedByPower and getHeroPotionAddStrByPower call re-sorts all heroes by fight
	/// force. The debug flag then decides whether the top three or top six ids survive. Afterwards
	/// the battle team is replaced by six empty seats and stored.
	/// </summary>
	public void clearKnights()
	{
		int hero1Id = getHeroOwnedByPower(1);
		int hero2Id = getHeroOwnedByPower(2);
		int hero3Id = getHeroOwnedByPower(3);
		int hero1StarNumUpgradeTimes = getHeroStarNumUpgradeTimesByPower(1);
		int hero2StarNumUpgradeTimes = getHeroStarNumUpgradeTimesByPower(2);
		int hero3StarNumUpgradeTimes = getHeroStarNumUpgradeTimesByPower(3);
		string hero1PotionAddStr = getHeroPotionAddStrByPower(1);
		string hero2PotionAddStr = getHeroPotionAddStrByPower(2);
		string hero3PotionAddStr = getHeroPotionAddStrByPower(3);
		int hero4Id = getHeroOwnedByPower(4);
		int hero5Id = getHeroOwnedByPower(5);
		int hero6Id = getHeroOwnedByPower(6);
		int hero4StarNumUpgradeTimes = getHeroStarNumUpgradeTimesByPower(4);
		int hero5StarNumUpgradeTimes = getHeroStarNumUpgradeTimesByPower(5);
		int hero6StarNumUpgradeTimes = getHeroStarNumUpgradeTimesByPower(6);
		string hero4PotionAddStr = getHeroPotionAddStrByPower(4);
		string hero5PotionAddStr = getHeroPotionAddStrByPower(5);
		string hero6PotionAddStr = getHeroPotionAddStrByPower(6);
		if (PersistentSingleton<SDGameManager>.Instance.DEBUG_KEEP_SIX_KNIGHT)
		{
			clearKnightsOwnedKeepSix(hero1Id, hero2Id, hero3Id, hero4Id, hero5Id, hero6Id);
		}
		else
		{
			clearKnightsOwnedKeepThree(hero1Id, hero2Id, hero3Id);
		}
		playerData.heroesTeam.Clear();
		for (int i = 0; i < 6; i++)
		{
			playerData.heroesTeam.Add(0);
		}
		playerData.Set_heroesTeam();
	}
	
	/// <summary>
	/// Heroes are kept by id, not hashcode, so every owned hero whose id equals a kept id survives.
	/// Heroes with id 0 are always dropped. When fewer than three heroes exist, the missing ranks
	/// pass 0, which the id != 0 checks already exclude.
	/// </summary>
	public void clearKnightsOwnedKeepThree(int h1Id, int h2Id, int h3Id)
	{
		List<GDEHeroData> keptHeroes = new List<GDEHeroData>();
		for (int i = 0; i < playerData.heroesOwned.Count; i++)
		{
			GDEHeroData hero = playerData.heroesOwned[i];
			int id = hero.id;
			// A dropped hero has its fields zeroed, including its potion strings and equipment
			// ids, and is then left out of the rebuilt list.
			if (id != h1Id && id != h2Id && id != h3Id && id != 0)
			{
				hero.id = 0;
				hero.index = 0;
				hero.n_exp = "0";
				hero.lv = 0;
				hero.name = string.Empty;
				hero.n_fightForce = "0";
				hero.state = 0;
				hero.hashCode = 0;
				hero.n_hpPotionAdd = "0";
				hero.n_mpPotionAdd = "0";
				hero.n_defPotionAdd = "0";
				hero.n_strPotionAdd = "0";
				hero.n_mgDamagePotionAdd = "0";
				hero.starNumUpgradeTimes = 0;
				if (hero.equipedArmor != null)
				{
					hero.equipedArmor.equipId = 0;
				}
				if (hero.equipedMasterHand != null)
				{
					hero.equipedMasterHand.equipId = 0;
				}
				if (hero.equipedSlaveHand != null)
				{
					hero.equipedSlaveHand.equipId = 0;
				}
				if (hero.equipedStone1 != null)
				{
					hero.equipedStone1.equipId = 0;
				}
				if (hero.equipedStone2 != null)
				{
					hero.equipedStone2.equipId = 0;
				}
				playerData.Set_heroesOwned();
			}
			else if (id != 0)
			{
				hero.n_exp = "1";
				if (hero.equipedArmor != null)
				{
					hero.equipedArmor.equipId = 0;
				}
				if (hero.equipedMasterHand != null)
				{
					hero.equipedMasterHand.equipId = 0;
				}
				if (hero.equipedSlaveHand != null)
				{
					hero.equipedSlaveHand.equipId = 0;
				}
				if (hero.equipedStone1 != null)
				{
					hero.equipedStone1.equipId = 0;
				}
				if (hero.equipedStone2 != null)
				{
					hero.equipedStone2.equipId = 0;
				}
				playerData.Set_heroesOwned();
				keptHeroes.Add(hero);
			}
		}
		// The owned list is rebuilt from keptHeroes after the loop, because removing entries while
		// indexing through it would skip heroes.
		playerData.heroesOwned.Clear();
		foreach (GDEHeroData hero in keptHeroes)
		{
			playerData.heroesOwned.Add(hero);
		}
		playerData.Set_heroesOwned();
	}
	
	/// <summary>
	/// Same as clearKnightsOwnedKeepThree but with six ids. Unlike that method, dropped heroes do
	/// not have their potion-add fields reset here.
	/// </summary>
	public void clearKnightsOwnedKeepSix(int h1Id, int h2Id, int h3Id, int h4Id, int h5Id, int h6Id)
	{
		List<GDEHeroData> keptHeroes = new List<GDEHeroData>();
		for (int i = 0; i < playerData.heroesOwned.Count; i++)
		{
			GDEHeroData hero = playerData.heroesOwned[i];
			int id = hero.id;
			if (id != h1Id && id != h2Id && id != h3Id && id != h4Id && id != h5Id && id != h6Id && id != 0)
			{
				hero.id = 0;
				hero.index = 0;
				hero.n_exp = "0";
				hero.lv = 0;
				hero.name = string.Empty;
				hero.n_fightForce = "0";
				hero.state = 0;
				hero.hashCode = 0;
				hero.starNumUpgradeTimes = 0;
				if (hero.equipedArmor != null)
				{
					hero.equipedArmor.equipId = 0;
				}
				if (hero.equipedMasterHand != null)
				{
					hero.equipedMasterHand.equipId = 0;
				}
				if (hero.equipedSlaveHand != null)
				{
					hero.equipedSlaveHand.equipId = 0;
				}
				if (hero.equipedStone1 != null)
				{
					hero.equipedStone1.equipId = 0;
				}
				if (hero.equipedStone2 != null)
				{
					hero.equipedStone2.equipId = 0;
				}
				playerData.Set_heroesOwned();
			}
			else if (id != 0)
			{
				hero.n_exp = "1";
				if (hero.equipedArmor != null)
				{
					hero.equipedArmor.equipId = 0;
				}
				if (hero.equipedMasterHand != null)
				{
					hero.equipedMasterHand.equipId = 0;
				}
				if (hero.equipedSlaveHand != null)
				{
					hero.equipedSlaveHand.equipId = 0;
				}
				if (hero.equipedStone1 != null)
				{
					hero.equipedStone1.equipId = 0;
				}
				if (hero.equipedStone2 != null)
				{
					hero.equipedStone2.equipId = 0;
				}
				playerData.Set_heroesOwned();
				keptHeroes.Add(hero);
			}
		}
		playerData.heroesOwned.Clear();
		foreach (GDEHeroData hero in keptHeroes)
		{
			playerData.heroesOwned.Add(hero);
		}
		playerData.Set_heroesOwned();
	}

	// added in v1.15
	public int getKnightUniqHashcode(string uniqueHashStr)
	{
		// Starts from string.GetHashCode of the given text. If an owned hero already holds that
		// value, it is bumped by one once and returned without a second check. Because arithmetic
		// is unchecked by default, int.MaxValue wraps to int.MinValue.
		int hashcode = uniqueHashStr.GetHashCode();
		bool hashcodeTaken = false;
		foreach (GDEHeroData item in playerData.heroesOwned)
		{
			if (item.hashCode == hashcode)
			{
				hashcodeTaken = true;
				break;
			}
		}
		if (hashcodeTaken)
		{
			Debug.Log("=====Hashcode exist!=====");
			hashcode++;
		}
		return hashcode;
	}

	/// <summary>
	/// order is 1-based: 1 gives the strongest hero's id. If there are fewer heroes than order, 0
	/// is returned. An order of 0 or less passes the Count check and then indexes at -1, which
	/// throws.
	/// </summary>
	public int getHeroOwnedByPower(int order)
	{
		int result = 0;
		List<GDEHeroData> heroOwnedByFightForce = GetHeroOwnedByFightForce();
		if (heroOwnedByFightForce != null && heroOwnedByFightForce.Count >= order)
		{
			result = heroOwnedByFightForce[order - 1].id;
		}
		return result;
	}
	
	public string getHeroPotionAddStrByPower(int order)
	{
		// The fields are joined in the order hp|str|def|mp|mgDamage. When the rank does not exist,
		// five zeros in that shape are returned instead.
		string result = "0|0|0|0|0";
		List<GDEHeroData> heroOwnedByFightForce = GetHeroOwnedByFightForce();
		if (heroOwnedByFightForce != null && heroOwnedByFightForce.Count >= order)
		{
			result = heroOwnedByFightForce[order - 1].n_hpPotionAdd + "|" + heroOwnedByFightForce[order - 1].n_strPotionAdd + "|" + heroOwnedByFightForce[order - 1].n_defPotionAdd + "|" + heroOwnedByFightForce[order - 1].n_mpPotionAdd + "|" + heroOwnedByFightForce[order - 1].n_mgDamagePotionAdd;
		}
		return result;
	}
}
