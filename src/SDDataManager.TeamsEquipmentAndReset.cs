using UnityEngine;
using System;
using System.Collections.Generic;
using GameDataEditor;


public partial class SDDataManager : PersistentSingleton<SDDataManager> 
{
	/// <summary>
	/// Returns the hero's stone slot record, and may change it. If the slot points at a stone that
	/// playerData.stones no longer holds (matched on id and upLv only), the slot is zeroed in place
	/// before being returned. Returns null when no hero has the hashcode or the chosen slot is
	/// null.
	/// </summary>
	public GDEEquipmentData GetHeroEquipStone(int heroHashcode, bool isSecondStone = false)
	{
		foreach (GDEHeroData item in playerData.heroesOwned)
		{
			if (item.hashCode == heroHashcode)
			{
				if (!isSecondStone)
				{
					if (item.equipedStone1 != null)
					{
						bool flag = false;
						foreach (GDEStoneData item2 in playerData.stones)
						{
							if (item2.id == item.equipedStone1.equipId && item2.upLv == item.equipedStone1.equipUpLv)
							{
								flag = true;
							}
						}
						if (!flag)
						{
							item.equipedStone1.equipId = 0;
							item.equipedStone1.equipLv = 0;
							item.equipedStone1.equipType = 0;
							item.equipedStone1.equipUpLv = 0;
							item.equipedStone1.equipFightForce = 0;
						}
						return item.equipedStone1;
					}
					// An empty first slot does not end the search. Other heroes with the same
					// hashcode are still checked, and null is returned if none has the slot.
					continue;
				}
				if (item.equipedStone2 != null)
				{
					bool flag2 = false;
					foreach (GDEStoneData item3 in playerData.stones)
					{
						if (item3.id == item.equipedStone2.equipId && item3.upLv == item.equipedStone2.equipUpLv)
						{
							flag2 = true;
						}
					}
					if (!flag2)
					{
						item.equipedStone2.equipId = 0;
						item.equipedStone2.equipLv = 0;
						item.equipedStone2.equipType = 0;
						item.equipedStone2.equipUpLv = 0;
						item.equipedStone2.equipFightForce = 0;
					}
					return item.equipedStone2;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Zero arguments clear the slot.
	/// </summary>
	public void removeEquipedArmor(int heroHashcode)
	{
		equipArmor(heroHashcode, 0, 0, 0, 0, 0);
	}

	public void removeEquipedMasterHand(int heroHashcode)
	{
		// The last argument picks the slot: true is the master hand, false the slave hand.
		equipHandheld(heroHashcode, 0, 0, 0, 0, 0, true);
	}

	public void removeEquipedSlaveHand(int heroHashcode)
	{
		equipHandheld(heroHashcode, 0, 0, 0, 0, 0, false);
	}

	public void removeEquipedStone1(int heroHashcode)
	{
		// The last argument picks the slot: false is stone 1, true is stone 2.
		equipStone(heroHashcode, 0, 0, 0, 0, 0, false);
	}

	public void removeEquipedStone2(int heroHashcode)
	{
		equipStone(heroHashcode, 0, 0, 0, 0, 0, true);
	}

	public List<int> GetHeroTeam()
	{
		// Returns the live list itself, so changes made by the caller change player data.
		return playerData.heroesTeam;
	}

	public int GetHeroInBattleTeamNum()
	{
		int num = 0;
		foreach (int item in playerData.heroesTeam)
		{
			// 0 marks an empty team slot.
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
	/// Sorts by effective level, lv + starNumUpgradeTimes, highest first. For example, lv 10 with 2
	/// star upgrades counts as 12. Levels [3, 5, 5] give hero order 1, 2, 0. An empty list gives an
	/// empty result.
	/// </summary>
	public List<GDEHeroData> GetHeroOwnedByLevel()
	{
		List<GDEHeroData> heroesOwned = playerData.heroesOwned;
		List<GDEHeroData> list = new List<GDEHeroData>();
		int[] array = new int[heroesOwned.Count];
		int[] array2 = new int[heroesOwned.Count];
		for (int i = 0; i < heroesOwned.Count; i++)
		{
			array2[i] = i;
		}
		for (int j = 0; j < heroesOwned.Count; j++)
		{
			GDEHeroData gDEHeroData = heroesOwned[j];
			array[j] = gDEHeroData.lv + gDEHeroData.starNumUpgradeTimes;
		}
		for (int k = 0; k < heroesOwned.Count; k++)
		{
			for (int l = k + 1; l < heroesOwned.Count; l++)
			{
				if (array[k] < array[l])
				{
					int num = array[k];
					array[k] = array[l];
					array[l] = num;
					int num2 = array2[k];
					array2[k] = array2[l];
					array2[l] = num2;
				}
			}
		}
		for (int m = 0; m < heroesOwned.Count; m++)
		{
			list.Add(heroesOwned[array2[m]]);
		}
		return list;
	}
	
	public List<GDEHeroData> GetLevelHeroOwnedIdle(int level)
	{
		List<GDEHeroData> heroesOwned = playerData.heroesOwned;
		List<GDEHeroData> list = new List<GDEHeroData>();
		for (int i = 0; i < heroesOwned.Count; i++)
		{
			// Keeps only idle heroes (state 0) at or below the level. Ids 10000001 through
			// 10000005 inclusive are always left out.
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
		// Seat 0 is always counted and entries 1 to 5 are added on. With seats 1 and 2 set to 1
		// the result is 3. If every entry is 1 it reaches 6, the slot count clearKnights gives
		// heroesTeam.
		int num = 1;
		num += PersistentSingleton<SDDataManager>.Instance.settingData.seatUnlocked[1];
		num += PersistentSingleton<SDDataManager>.Instance.settingData.seatUnlocked[2];
		num += PersistentSingleton<SDDataManager>.Instance.settingData.seatUnlocked[3];
		num += PersistentSingleton<SDDataManager>.Instance.settingData.seatUnlocked[4];
		num += PersistentSingleton<SDDataManager>.Instance.settingData.seatUnlocked[5];
		return num;
	}

	public void autoChooseKnightToBattle()
	{
		int currKnightBattleNum = getCurrKnightBattleNum();
		List<GDEHeroData> heroOwnedByFightForce = GetHeroOwnedByFightForce();
		// Every hero now in the battle team (state 1) is taken out first, so the refill below
		// starts from known-free slots.
		for (int i = 0; i < heroOwnedByFightForce.Count; i++)
		{
			if (heroOwnedByFightForce[i].state == 1)
			{
				removeFromTeam(heroOwnedByFightForce[i].hashCode);
			}
		}
		int num = 0;
		int num2 = 0;
		while (num2 < heroOwnedByFightForce.Count)
		{
			// Heroes on a mine dispatch (state 2) are skipped, so they stay with their mine. Slots
			// from the battle count upward are not written here.
			if (heroOwnedByFightForce[num2].state != 2)
			{
				removeFromTeam(heroOwnedByFightForce[num2].hashCode);
				SetHeroTeam(num, heroOwnedByFightForce[num2].hashCode);
				num++;
				if (num >= currKnightBattleNum)
				{
					break;
				}
			}
			num2++;
		}
	}

	/// <summary>
	/// Ranks heroes by getHeroWithEquipFightForce, highest first, using Number's &lt; operator.
	/// That value is computed once per hero on every call.
	/// </summary>
	public List<GDEHeroData> GetHeroOwnedByFightForce()
	{
		List<GDEHeroData> heroesOwned = playerData.heroesOwned;
		List<GDEHeroData> list = new List<GDEHeroData>();
		Number[] array = new Number[heroesOwned.Count];
		int[] array2 = new int[heroesOwned.Count];
		for (int i = 0; i < heroesOwned.Count; i++)
		{
			array2[i] = i;
		}
		for (int j = 0; j < heroesOwned.Count; j++)
		{
			GDEHeroData hero = heroesOwned[j];
			array[j] = getHeroWithEquipFightForce(hero.hashCode);
		}
		for (int k = 0; k < heroesOwned.Count; k++)
		{
			for (int l = k + 1; l < heroesOwned.Count; l++)
			{
				if (array[k] < array[l])
				{
					Number tmp = array[k];
					array[k] = array[l];
					array[l] = tmp;
					int num = array2[k];
					array2[k] = array2[l];
					array2[l] = num;
				}
			}
		}
		for (int m = 0; m < heroesOwned.Count; m++)
		{
			list.Add(heroesOwned[array2[m]]);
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
	
	public void SetHeroTeam(int index, int hashcode)
	{
		// There is no bounds check: index must be below heroesTeam.Count or the list indexer
		// throws. Only the first hero with this hashcode is marked state 1.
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
	/// Returns 0 when no hero has the hashcode.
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
	/// Returns 0 for an unknown hashcode, which is the same as idle. State 1 is the battle team and
	/// 2 is a mine dispatch.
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
	
	public void removeHeroFromBattleTeam(int hashcode)
	{
		// Only the first slot holding the hashcode is cleared. The team is saved only when a slot
		// was found.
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
	
	public void removeHeroFromEmployeeTeam(int hashcode)
	{
		// The else-if chain clears only the first employee slot that holds the hashcode.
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

	public bool checkHeroInTeam(int heroHashcode)
	{
		foreach (int hashcode in playerData.heroesTeam)
		{
			// Passing 0 returns true whenever any slot is empty.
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

	public List<GDEArmorData> GetAllUnequipArmors(bool listOrder = false)
	{
		List<GDEArmorData> list = new List<GDEArmorData>();
		for (int i = 0; i < playerData.armors.Count; i++)
		{
			// These are copies, so decrementing num below never touches the stored inventory
			// counts.
			GDEArmorData gDEArmorData = new GDEArmorData("armorTmp" + playerData.armors[i].index);
			gDEArmorData.id = playerData.armors[i].id;
			gDEArmorData.lv = playerData.armors[i].lv;
			gDEArmorData.upLv = playerData.armors[i].upLv;
			gDEArmorData.armorType = playerData.armors[i].armorType;
			gDEArmorData.num = playerData.armors[i].num;
			list.Add(gDEArmorData);
		}
		foreach (GDEHeroData item in playerData.heroesOwned)
		{
			if (item.equipedArmor == null || item.equipedArmor.equipId == 0)
			{
				continue;
			}
			// Each equipped item uses up one matching stack (same id, lv and upLv), and a stack is
			// dropped when its last unit is used. An equipped item with no matching stack changes
			// nothing.
			foreach (GDEArmorData item2 in list)
			{
				if (item2.id == item.equipedArmor.equipId && item2.lv == item.equipedArmor.equipLv && item2.upLv == item.equipedArmor.equipUpLv)
				{
					if (item2.num > 1)
					{
						item2.num--;
					}
					else
					{
						list.Remove(item2);
					}
					// This break must directly follow Remove. Carrying on with the foreach after
					// the list changed would throw InvalidOperationException.
					break;
				}
			}
		}
		if (listOrder)
		{
			List<GDEArmorData> list2 = new List<GDEArmorData>();
			int[] array = new int[list.Count];
			int[] array2 = new int[list.Count];
			for (int j = 0; j < list.Count; j++)
			{
				array2[j] = j;
			}
			List<Dictionary<string, string>> list3 = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("armor");
			for (int k = 0; k < list.Count; k++)
			{
				GDEArmorData gDEArmorData2 = list[k];
				for (int l = 0; l < list3.Count; l++)
				{
					Dictionary<string, string> dictionary = list3[l];
					if (dictionary["id"] == gDEArmorData2.id.ToString())
					{
						// Sort score is (upLv + lv) * (hp + str + mp) from the CSV row with this
						// id. For example, lv 2, upLv 1 and hp 10, str 5, mp 0 give 3 * 15 = 45.
						// An item with no row keeps score 0 and sorts last.
						array[k] = (gDEArmorData2.upLv + gDEArmorData2.lv) * (getInteger(dictionary["hp"]) + getInteger(dictionary["str"]) + getInteger(dictionary["mp"]));
						break;
					}
				}
			}
			// Exchange sort, highest score first, O(n²). It is not stable, so equal scores can
			// come out in a different order from the input.
			for (int m = 0; m < list.Count; m++)
			{
				for (int n = m + 1; n < list.Count; n++)
				{
					if (array[m] < array[n])
					{
						int num = array[m];
						array[m] = array[n];
						array[n] = num;
						int num2 = array2[m];
						array2[m] = array2[n];
						array2[n] = num2;
					}
				}
			}
			for (int num3 = 0; num3 < list.Count; num3++)
			{
				list2.Add(list[array2[num3]]);
			}
			return list2;
		}
		return list;
	}
	
	public List<GDEStoneData> GetAllUnequipStones(bool listOrder = false)
	{
		List<GDEStoneData> list = new List<GDEStoneData>();
		for (int i = 0; i < playerData.stones.Count; i++)
		{
			GDEStoneData gDEStoneData = new GDEStoneData("stoneTmp" + playerData.stones[i].index);
			gDEStoneData.id = playerData.stones[i].id;
			gDEStoneData.lv = playerData.stones[i].lv;
			gDEStoneData.upLv = playerData.stones[i].upLv;
			gDEStoneData.stoneType = playerData.stones[i].stoneType;
			gDEStoneData.num = playerData.stones[i].num;
			list.Add(gDEStoneData);
		}
		// Stone 2 slots are deducted before stone 1 slots. Both use id, lv and upLv, while
		// GetHeroEquipStone matches on id and upLv only.
		foreach (GDEHeroData item in playerData.heroesOwned)
		{
			if (item.equipedStone2 == null || item.equipedStone2.equipId == 0)
			{
				continue;
			}
			foreach (GDEStoneData item2 in list)
			{
				if (item2.id == item.equipedStone2.equipId && item2.lv == item.equipedStone2.equipLv && item2.upLv == item.equipedStone2.equipUpLv)
				{
					if (item2.num > 1)
					{
						item2.num--;
					}
					else
					{
						list.Remove(item2);
					}
					break;
				}
			}
		}
		foreach (GDEHeroData item3 in playerData.heroesOwned)
		{
			if (item3.equipedStone1 == null || item3.equipedStone1.equipId == 0)
			{
				continue;
			}
			foreach (GDEStoneData item4 in list)
			{
				if (item4.id == item3.equipedStone1.equipId && item4.lv == item3.equipedStone1.equipLv && item4.upLv == item3.equipedStone1.equipUpLv)
				{
					if (item4.num > 1)
					{
						item4.num--;
					}
					else
					{
						list.Remove(item4);
					}
					break;
				}
			}
		}
		if (listOrder)
		{
			List<GDEStoneData> list2 = new List<GDEStoneData>();
			int[] array = new int[list.Count];
			int[] array2 = new int[list.Count];
			for (int j = 0; j < list.Count; j++)
			{
				array2[j] = j;
			}
			List<Dictionary<string, string>> list3 = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("stone");
			for (int k = 0; k < list.Count; k++)
			{
				GDEStoneData gDEStoneData2 = list[k];
				for (int l = 0; l < list3.Count; l++)
				{
					Dictionary<string, string> dictionary = list3[l];
					if (dictionary["id"] == gDEStoneData2.id.ToString())
					{
						array[k] = (gDEStoneData2.lv + gDEStoneData2.upLv) * (getInteger(dictionary["hp"]) + getInteger(dictionary["str"]) + getInteger(dictionary["mp"]));
						break;
					}
				}
			}
			for (int m = 0; m < list.Count; m++)
			{
				for (int n = m + 1; n < list.Count; n++)
				{
					if (array[m] < array[n])
					{
						int num = array[m];
						array[m] = array[n];
						array[n] = num;
						int num2 = array2[m];
						array2[m] = array2[n];
						array2[n] = num2;
					}
				}
			}
			for (int num3 = 0; num3 < list.Count; num3++)
			{
				list2.Add(list[array2[num3]]);
			}
			return list2;
		}
		return list;
	}
	
	public List<GDEHandheldData> GetAllUnequipHandheld(bool listOrder = false)
	{
		List<GDEHandheldData> list = new List<GDEHandheldData>();
		for (int i = 0; i < playerData.handhelds.Count; i++)
		{
			GDEHandheldData gDEHandheldData = new GDEHandheldData("handheldTmp" + playerData.handhelds[i].index);
			gDEHandheldData.id = playerData.handhelds[i].id;
			gDEHandheldData.lv = playerData.handhelds[i].lv;
			gDEHandheldData.upLv = playerData.handhelds[i].upLv;
			gDEHandheldData.num = playerData.handhelds[i].num;
			gDEHandheldData.handheldType = playerData.handhelds[i].handheldType;
			list.Add(gDEHandheldData);
		}
		foreach (GDEHeroData item in playerData.heroesOwned)
		{
			if (item.equipedMasterHand != null && item.equipedMasterHand.equipId != 0)
			{
				foreach (GDEHandheldData item2 in list)
				{
					if (item2.id == item.equipedMasterHand.equipId && item2.lv == item.equipedMasterHand.equipLv && item2.upLv == item.equipedMasterHand.equipUpLv)
					{
						if (item2.num > 1)
						{
							item2.num--;
						}
						else
						{
							list.Remove(item2);
						}
						break;
					}
				}
			}
			if (item.equipedSlaveHand != null && item.equipedSlaveHand.equipId != 0)
			{
				foreach (GDEHandheldData item3 in list)
				{
					if (item3.id == item.equipedSlaveHand.equipId && item3.lv == item.equipedSlaveHand.equipLv && item3.upLv == item.equipedSlaveHand.equipUpLv)
					{
						if (item3.num > 1)
						{
							item3.num--;
						}
						else
						{
							list.Remove(item3);
						}
						break;
					}
				}
			}
		}
		if (listOrder)
		{
			List<GDEHandheldData> list2 = new List<GDEHandheldData>();
			int[] array = new int[list.Count];
			int[] array2 = new int[list.Count];
			for (int j = 0; j < list.Count; j++)
			{
				array2[j] = j;
			}
			List<Dictionary<string, string>> list3 = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("handheld");
			for (int k = 0; k < list.Count; k++)
			{
				GDEHandheldData gDEHandheldData2 = list[k];
				for (int l = 0; l < list3.Count; l++)
				{
					Dictionary<string, string> dictionary = list3[l];
					if (dictionary["id"] == gDEHandheldData2.id.ToString())
					{
						array[k] = (gDEHandheldData2.upLv + gDEHandheldData2.lv) * (getInteger(dictionary["hp"]) + getInteger(dictionary["str"]) + getInteger(dictionary["mp"]));
						break;
					}
				}
			}
			for (int m = 0; m < list.Count; m++)
			{
				for (int n = m + 1; n < list.Count; n++)
				{
					if (array[m] < array[n])
					{
						int num = array[m];
						array[m] = array[n];
						array[n] = num;
						int num2 = array2[m];
						array2[m] = array2[n];
						array2[n] = num2;
					}
				}
			}
			for (int num3 = 0; num3 < list.Count; num3++)
			{
				list2.Add(list[array2[num3]]);
			}
			return list2;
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
	/// Counts stacks, not units. One armor stack with num 3 adds 1.
	/// </summary>
	public int getEquipNumUnequiped()
	{
		int num = 0;
		num += GetAllUnequipArmors().Count;
		num += GetAllUnequipHandheld().Count;
		return num + GetAllUnequipStones().Count;
	}

	public List<GDERelicData> getRelicsNotOwned()
	{
		List<GDERelicData> list = new List<GDERelicData>();
		// Returns at most the first three unowned relics, in list order.
		int num = 3;
		for (int i = 0; i < playerData.relics.Count; i++)
		{
			GDERelicData gDERelicData = playerData.relics[i];
			if (!gDERelicData.isOwned)
			{
				list.Add(gDERelicData);
				num--;
				if (num <= 0)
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
			GDERelicData gDERelicData = playerData.relics[i];
			if (gDERelicData.isOwned)
			{
				list.Add(gDERelicData);
			}
		}
		return list;
	}
	
	public void setRelicOwned(int id)
	{
		foreach (GDERelicData item in playerData.relics)
		{
			// Every relic with this id is marked owned, not just the first.
			if (item.id == id)
			{
				item.isOwned = true;
			}
		}
	}

	public void resetPlayerData()
	{
		// The coins are zeroed before the notification is posted, so listeners read the new value.
		PersistentSingleton<SDDataManager>.Instance.SetCoin(Number.Zero);
		NotificationCenter.DefaultCenter.PostNotification(this, "CoinsNumberChanged");
		resetKnightsToLevel1();
		clearBuildings();
		// v1.109 改成強制觸發員工申請
		PersistentSingleton<SDDataManager>.Instance.settingData.RefreshEmployersOnce = 1;
	}
	public void resetKnightsToLevel1()
	{
		for (int i = 0; i < playerData.heroesOwned.Count; i++)
		{
			GDEHeroData gDEHeroData = playerData.heroesOwned[i];
			// Only exp is reset, stored as the string "1". lv is left as it is, and the list is
			// saved once after the loop.
			gDEHeroData.n_exp = "1";
		}
		playerData.Set_heroesOwned();
	}

	public void clearKnights()
	{
		// All rank ids are taken before any hero is cleared, because clearing changes the ranking.
		// Each call sorts the whole hero list again. A rank past the hero count gives id 0, which
		// matches nothing kept.
		int heroOwnedByPower = getHeroOwnedByPower(1);
		int heroOwnedByPower2 = getHeroOwnedByPower(2);
		int heroOwnedByPower3 = getHeroOwnedByPower(3);
		int heroStarNumUpgradeTimesByPower = getHeroStarNumUpgradeTimesByPower(1);
		int heroStarNumUpgradeTimesByPower2 = getHeroStarNumUpgradeTimesByPower(2);
		int heroStarNumUpgradeTimesByPower3 = getHeroStarNumUpgradeTimesByPower(3);
		string heroPotionAddStrByPower = getHeroPotionAddStrByPower(1);
		string heroPotionAddStrByPower2 = getHeroPotionAddStrByPower(2);
		string heroPotionAddStrByPower3 = getHeroPotionAddStrByPower(3);
		int heroOwnedByPower4 = getHeroOwnedByPower(4);
		int heroOwnedByPower5 = getHeroOwnedByPower(5);
		int heroOwnedByPower6 = getHeroOwnedByPower(6);
		int heroStarNumUpgradeTimesByPower4 = getHeroStarNumUpgradeTimesByPower(4);
		int heroStarNumUpgradeTimesByPower5 = getHeroStarNumUpgradeTimesByPower(5);
		int heroStarNumUpgradeTimesByPower6 = getHeroStarNumUpgradeTimesByPower(6);
		string heroPotionAddStrByPower4 = getHeroPotionAddStrByPower(4);
		string heroPotionAddStrByPower5 = getHeroPotionAddStrByPower(5);
		string heroPotionAddStrByPower6 = getHeroPotionAddStrByPower(6);
		if (PersistentSingleton<SDGameManager>.Instance.DEBUG_KEEP_SIX_KNIGHT)
		{
			clearKnightsOwnedKeepSix(heroOwnedByPower, heroOwnedByPower2, heroOwnedByPower3, heroOwnedByPower4, heroOwnedByPower5, heroOwnedByPower6);
		}
		else
		{
			clearKnightsOwnedKeepThree(heroOwnedByPower, heroOwnedByPower2, heroOwnedByPower3);
		}
		// The team is rebuilt as six empty slots, whatever its previous length.
		playerData.heroesTeam.Clear();
		for (int i = 0; i < 6; i++)
		{
			playerData.heroesTeam.Add(0);
		}
		playerData.Set_heroesTeam();
	}
	
	/// <summary>
	/// Heroes are kept by id, not hashCode, so any other owned hero sharing a kept id survives too.
	/// Kept heroes go back to exp "1" and have every equipment slot's equipId cleared, so all their
	/// items show as unequipped again. Other heroes are zeroed and dropped, and entries with id 0
	/// are dropped as well.
	/// </summary>
	public void clearKnightsOwnedKeepThree(int h1Id, int h2Id, int h3Id)
	{
		int num = h1Id;
		int num2 = h2Id;
		int num3 = h3Id;
		List<GDEHeroData> list = new List<GDEHeroData>();
		for (int i = 0; i < playerData.heroesOwned.Count; i++)
		{
			GDEHeroData gDEHeroData = playerData.heroesOwned[i];
			int id = gDEHeroData.id;
			if (id != num && id != num2 && id != num3 && id != 0)
			{
				gDEHeroData.id = 0;
				gDEHeroData.index = 0;
				gDEHeroData.n_exp = "0";
				gDEHeroData.lv = 0;
				gDEHeroData.name = string.Empty;
				gDEHeroData.n_fightForce = "0";
				gDEHeroData.state = 0;
				gDEHeroData.hashCode = 0;
				gDEHeroData.n_hpPotionAdd = "0";
				gDEHeroData.n_mpPotionAdd = "0";
				gDEHeroData.n_defPotionAdd = "0";
				gDEHeroData.n_strPotionAdd = "0";
				gDEHeroData.n_mgDamagePotionAdd = "0";
				gDEHeroData.starNumUpgradeTimes = 0;
				if (gDEHeroData.equipedArmor != null)
				{
					gDEHeroData.equipedArmor.equipId = 0;
				}
				if (gDEHeroData.equipedMasterHand != null)
				{
					gDEHeroData.equipedMasterHand.equipId = 0;
				}
				if (gDEHeroData.equipedSlaveHand != null)
				{
					gDEHeroData.equipedSlaveHand.equipId = 0;
				}
				if (gDEHeroData.equipedStone1 != null)
				{
					gDEHeroData.equipedStone1.equipId = 0;
				}
				if (gDEHeroData.equipedStone2 != null)
				{
					gDEHeroData.equipedStone2.equipId = 0;
				}
				playerData.Set_heroesOwned();
			}
			else if (id != 0)
			{
				gDEHeroData.n_exp = "1";
				if (gDEHeroData.equipedArmor != null)
				{
					gDEHeroData.equipedArmor.equipId = 0;
				}
				if (gDEHeroData.equipedMasterHand != null)
				{
					gDEHeroData.equipedMasterHand.equipId = 0;
				}
				if (gDEHeroData.equipedSlaveHand != null)
				{
					gDEHeroData.equipedSlaveHand.equipId = 0;
				}
				if (gDEHeroData.equipedStone1 != null)
				{
					gDEHeroData.equipedStone1.equipId = 0;
				}
				if (gDEHeroData.equipedStone2 != null)
				{
					gDEHeroData.equipedStone2.equipId = 0;
				}
				playerData.Set_heroesOwned();
				list.Add(gDEHeroData);
			}
		}
		// The list is rebuilt from the kept heroes, so the owned order follows the original order.
		playerData.heroesOwned.Clear();
		foreach (GDEHeroData item in list)
		{
			playerData.heroesOwned.Add(item);
		}
		playerData.Set_heroesOwned();
	}
	
	/// <summary>
	/// Same rules as clearKnightsOwnedKeepThree with six kept ids. Dropped heroes' potion fields
	/// are not reset here.
	/// </summary>
	public void clearKnightsOwnedKeepSix(int h1Id, int h2Id, int h3Id, int h4Id, int h5Id, int h6Id)
	{
		int num = h1Id;
		int num2 = h2Id;
		int num3 = h3Id;
		int num4 = h4Id;
		int num5 = h5Id;
		int num6 = h6Id;
		List<GDEHeroData> list = new List<GDEHeroData>();
		for (int i = 0; i < playerData.heroesOwned.Count; i++)
		{
			GDEHeroData gDEHeroData = playerData.heroesOwned[i];
			int id = gDEHeroData.id;
			if (id != num && id != num2 && id != num3 && id != num4 && id != num5 && id != num6 && id != 0)
			{
				gDEHeroData.id = 0;
				gDEHeroData.index = 0;
				gDEHeroData.n_exp = "0";
				gDEHeroData.lv = 0;
				gDEHeroData.name = string.Empty;
				gDEHeroData.n_fightForce = "0";
				gDEHeroData.state = 0;
				gDEHeroData.hashCode = 0;
				gDEHeroData.starNumUpgradeTimes = 0;
				if (gDEHeroData.equipedArmor != null)
				{
					gDEHeroData.equipedArmor.equipId = 0;
				}
				if (gDEHeroData.equipedMasterHand != null)
				{
					gDEHeroData.equipedMasterHand.equipId = 0;
				}
				if (gDEHeroData.equipedSlaveHand != null)
				{
					gDEHeroData.equipedSlaveHand.equipId = 0;
				}
				if (gDEHeroData.equipedStone1 != null)
				{
					gDEHeroData.equipedStone1.equipId = 0;
				}
				if (gDEHeroData.equipedStone2 != null)
				{
					gDEHeroData.equipedStone2.equipId = 0;
				}
				playerData.Set_heroesOwned();
			}
			else if (id != 0)
			{
				gDEHeroData.n_exp = "1";
				if (gDEHeroData.equipedArmor != null)
				{
					gDEHeroData.equipedArmor.equipId = 0;
				}
				if (gDEHeroData.equipedMasterHand != null)
				{
					gDEHeroData.equipedMasterHand.equipId = 0;
				}
				if (gDEHeroData.equipedSlaveHand != null)
				{
					gDEHeroData.equipedSlaveHand.equipId = 0;
				}
				if (gDEHeroData.equipedStone1 != null)
				{
					gDEHeroData.equipedStone1.equipId = 0;
				}
				if (gDEHeroData.equipedStone2 != null)
				{
					gDEHeroData.equipedStone2.equipId = 0;
				}
				playerData.Set_heroesOwned();
				list.Add(gDEHeroData);
			}
		}
		playerData.heroesOwned.Clear();
		foreach (GDEHeroData item in list)
		{
			playerData.heroesOwned.Add(item);
		}
		playerData.Set_heroesOwned();
	}

	// added in v1.15
	public int getKnightUniqHashcode(string uniqueHashStr)
	{
		// A hero's hashCode comes from this string's GetHashCode. If an owned hero already has
		// that value, it is bumped by one and returned with no second check. For example, a taken
		// 1000 gives 1001. A null string throws, and int.MaxValue wraps to int.MinValue.
		int num = uniqueHashStr.GetHashCode();
		bool flag = false;
		foreach (GDEHeroData item in playerData.heroesOwned)
		{
			if (item.hashCode == num)
			{
				flag = true;
				break;
			}
		}
		if (flag)
		{
			Debug.Log("=====Hashcode exist!=====");
			num++;
		}
		return num;
	}

	public int getHeroOwnedByPower(int order)
	{
		int result = 0;
		List<GDEHeroData> heroOwnedByFightForce = GetHeroOwnedByFightForce();
		// order is 1-based, and 0 is returned when there are fewer heroes than order. order must
		// be at least 1, or the index goes negative and throws.
		if (heroOwnedByFightForce != null && heroOwnedByFightForce.Count >= order)
		{
			result = heroOwnedByFightForce[order - 1].id;
		}
		return result;
	}
	
	public string getHeroPotionAddStrByPower(int order)
	{
		// The field order is hp|str|def|mp|mgDamage. With too few heroes the default has five
		// zeros.
		string result = "0|0|0|0|0";
		List<GDEHeroData> heroOwnedByFightForce = GetHeroOwnedByFightForce();
		if (heroOwnedByFightForce != null && heroOwnedByFightForce.Count >= order)
		{
			result = heroOwnedByFightForce[order - 1].n_hpPotionAdd + "|" + heroOwnedByFightForce[order - 1].n_strPotionAdd + "|" + heroOwnedByFightForce[order - 1].n_defPotionAdd + "|" + heroOwnedByFightForce[order - 1].n_mpPotionAdd + "|" + heroOwnedByFightForce[order - 1].n_mgDamagePotionAdd;
		}
		return result;
	}
}
