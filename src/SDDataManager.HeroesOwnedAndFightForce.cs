/*
 * Manages the heroes, equipment and items stored in the shared playerData inside the SDDataManager
 * singleton, and computes fight force from hero stats and equipment. New heroes get the lowest
 * free index from 1 to 199 through a linear scan, and that index also names each hero's five
 * equipment slot records (armor, master hand, slave hand, two stones). Heroes are then found again
 * by hashCode to equip, read, validate, fire or sum into team power. Slots are created on hero
 * creation or on first equip, and an equipId of 0 marks a slot as empty throughout. Fight force is
 * the base stats plus potion bonuses plus relic effects, run through SDBasicProperty, plus
 * table-driven equipment bonuses read from the armor, handheld and stone CSV tables.
 */
using UnityEngine;
using System.Collections.Generic;
using GameDataEditor;

public partial class SDDataManager : PersistentSingleton<SDDataManager>
{
	/// <summary>
	/// Uses up num of the first armor stack whose id and upLv both match: it lowers the count if
	/// more than num remain, otherwise drops the whole stack, so asking for more than the stack
	/// holds just removes it. Only the removal path calls Set_armors. The early break is required,
	/// because removing from a List during foreach would make the next iteration throw
	/// InvalidOperationException.
	/// </summary>
	public void sellArmor(int id, int upLv, int num=1)
	{
		if(playerData.armors.Count!=0)
		{
			foreach(GDEArmorData aData in playerData.armors)
			{
				if(aData.id == id && aData.upLv == upLv)
				{
					if(aData.num > num)
						aData.num -= num;
					else
					{
						playerData.armors.Remove(aData);
						playerData.Set_armors();
					}
					
					break;
				}
			}
		}
		
	} 
	
	/// <summary>
	/// Same stack rule as sellArmor, applied to handhelds: a match needs both id and upLv, and the
	/// stack is removed once num reaches or exceeds its count.
	/// </summary>
	public void sellHandheld(int id, int upLv, int num=1)
	{
		if(playerData.handhelds.Count!=0)
		{
			foreach(GDEHandheldData aData in playerData.handhelds)
			{
				if(aData.id == id && aData.upLv == upLv)
				{
					if(aData.num > num)
						aData.num -= num;
					else
					{
						playerData.handhelds.Remove(aData);
						playerData.Set_handhelds();
					}
					
					break;
				}
			}
		}
		
	}
	
	/// <summary>
	/// Same stack rule as sellArmor, applied to stones. For example, a stack of 3 with num 1 leaves
	/// 2, and a stack of 1 with num 1 is removed and the list is saved.
	/// </summary>
	public void sellStone(int id, int upLv, int num=1)
	{
		if(playerData.stones.Count!=0)
		{
			foreach(GDEStoneData aData in playerData.stones)
			{
				if(aData.id == id && aData.upLv == upLv)
				{
					if(aData.num > num)
						aData.num -= num;
					else
					{
						playerData.stones.Remove(aData);
						playerData.Set_stones();
					}
					
					break;
				}
			}
		}
	}

	/// <summary>
	/// Returns false (hide) with probability 0.92 for ids in the inclusive range 10078..10089,
	/// which is 12 ids. Every other id always returns true. The string id is turned into an int by
	/// getInteger before the check.
	/// </summary>
	public bool showPermanetPotion(string id)
	{
		int potionID = Instance.getInteger(id);	//永久药水包括血·力·防·法的低中高, 以及全属性的低中高
		if((potionID>=10078 && potionID<=10089) && Random.Range(0f,1f)<0.92f)
		{
			return false;
		}
		else
		{
			return true;
		}
	}

	/// <summary>
	/// Creates and stores a brand-new hero at the lowest free index. It records exp and fightForce
	/// as strings through Number, sets every potion bonus to "0" and the state to idle, and builds
	/// all five empty equipment slots up front. It also flags rare knight ownership and may update
	/// the fight force achievement.
	/// </summary>
	public void setHeroOwned(int id, int lv, Number exp, int hashCode, string name, Number fightForce, int starNumUpgradeTimes=0)
	{
		//增加英雄索引序列  
		//打算尝试看看解决副本中可能重复出现相同ID英雄的问题, 副本中可能
		//2013.4.8---存储length 好像有问题, 未解决, 不得不使用扫描的方法
		int index = GetNewHeroIndex();

		// The record key is "hero" plus the index, so the index must be unique among owned heroes.
		// GetNewHeroIndex ensures this while fewer than 199 heroes hold indexes 1..199.
		GDEHeroData heroData = new GDEHeroData( "hero" + index);
		heroData.id = id;
		heroData.index = index;
		heroData.n_exp = exp.ConvertNumberToString(exp);
		heroData.lv = lv;
		heroData.name = name;
		heroData.n_fightForce = fightForce.ConvertNumberToString(fightForce);
		heroData.state = 0;	//0: idle; 1: battle; 2: dispatch; 3: mission; 4: employ
		heroData.hashCode = hashCode;
		heroData.n_hpPotionAdd = "0";
		heroData.n_mpPotionAdd = "0";
		heroData.n_defPotionAdd = "0";
		heroData.n_strPotionAdd = "0";
		heroData.n_mgDamagePotionAdd = "0";
		heroData.starNumUpgradeTimes = starNumUpgradeTimes;


		// The slot key is the slot name plus the hero index, and equipArmor rebuilds the same key
		// when a slot is missing. Each slot is added to playerData.equipments and saved before it
		// is linked to the hero.
		GDEEquipmentData armorData = new GDEEquipmentData ("heroEquipedArmor"+heroData.index);
		armorData.equipId = 0;
		armorData.equipLv = 0;
		armorData.equipUpLv = 0;
		armorData.equipType = 0;
		armorData.equipFightForce = 0;
		playerData.equipments.Add (armorData);
		playerData.Set_equipments();
		heroData.equipedArmor = armorData;

		GDEEquipmentData masterHandData = new GDEEquipmentData ("heroEquipedMasterHandheld"+heroData.index);
		masterHandData.equipId = 0;
		masterHandData.equipLv = 0;
		masterHandData.equipUpLv = 0;
		masterHandData.equipType = 0;
		masterHandData.equipFightForce = 0;
		playerData.equipments.Add (masterHandData);
		playerData.Set_equipments();
		heroData.equipedMasterHand = masterHandData;

		GDEEquipmentData slaveHandData = new GDEEquipmentData ("heroEquipedSlaveHandheld"+heroData.index);
		slaveHandData.equipId = 0;
		slaveHandData.equipLv = 0;
		slaveHandData.equipUpLv = 0;
		slaveHandData.equipType = 0;
		slaveHandData.equipFightForce = 0;
		playerData.equipments.Add (slaveHandData);
		playerData.Set_equipments();
		heroData.equipedSlaveHand = slaveHandData;

		GDEEquipmentData stone1Data = new GDEEquipmentData ("heroEquipedStone1"+heroData.index);
		stone1Data.equipId = 0;
		stone1Data.equipLv = 0;
		stone1Data.equipUpLv = 0;
		stone1Data.equipType = 0;
		stone1Data.equipFightForce = 0;
		playerData.equipments.Add (stone1Data);
		playerData.Set_equipments();
		heroData.equipedStone1 = stone1Data;

		GDEEquipmentData stone2Data = new GDEEquipmentData ("heroEquipedStone2"+heroData.index);
		stone2Data.equipId = 0;
		stone2Data.equipLv = 0;
		stone2Data.equipUpLv = 0;
		stone2Data.equipType = 0;
		stone2Data.equipFightForce = 0;
		playerData.equipments.Add (stone2Data);
		playerData.Set_equipments();
		heroData.equipedStone2 = stone2Data;

		// The hero is added and saved only after all five slots exist, so readers such as
		// getHeroWithEquipFightForce see a hero whose slots are already linked.
		playerData.heroesOwned.Add(heroData);
		playerData.Set_heroesOwned();

		// Only the five ids 10000001..10000005 set a rare ownership flag, each its own flag.
		// getHeroCareerById also treats these same ids as special cases.
		if(id == 10000001){
			PersistentSingleton<SDDataManager>.Instance.playerData.rareKnight1Owned = true;
		}else if(id == 10000002){
			PersistentSingleton<SDDataManager>.Instance.playerData.rareKnight2Owned = true;
		}else if(id == 10000003){
			PersistentSingleton<SDDataManager>.Instance.playerData.rareKnight3Owned = true;
		}else if(id == 10000004){
			PersistentSingleton<SDDataManager>.Instance.playerData.rareKnight4Owned = true;
		}else if(id == 10000005){
			PersistentSingleton<SDDataManager>.Instance.playerData.rareKnight5Owned = true;
		}
		
		// 1,000,000,000 is below int.MaxValue (2,147,483,647), so fightForce is only passed to
		// ConvertNumberToInt when the result fits in an int.
		if(fightForce < 1000000000)
		{
			addAchievementDataByType("ownKnightFightForce", fightForce.ConvertNumberToInt(fightForce));
		}
		
		// Listeners subscribed to "KnightsNumberChanged" are told that the owned hero list has
		// grown. fireHeroOwned posts the same notification when the list shrinks.
		NotificationCenter.DefaultCenter.PostNotification(this, "KnightsNumberChanged");
	}
	
	//通过ID获取英雄职业信息
	public int getHeroCareerById(int id)
	{
		// The default career is the id integer-divided by 100000; for example 10300005 / 100000 =
		// 103. The five rare ids would otherwise all give 100, so each one is mapped to its own
		// value below.
		int career = id/100000;	
		if(id == 10000001){	
			career = 0;
		}else if(id == 10000002){
			career = 5;
		}else if(id == 10000003){
			career = 4;
		}else if(id == 10000004){
			career = 3;
		}else if(id == 10000005){
			career = 1;
		}
		return career;
	}
	
	//设定一个类似 设置勇士的接口
	//传入参数有升星信息(星星数量), 药水信息(各项药水提升的情况)
	public void setHeroRebornOwned(int id, int lv, Number exp, int hashCode, string potionAdd, string name, Number fightForce, int starNumUpgradeTimes=0)
	{
		//增加英雄索引序列  
		//打算尝试看看解决副本中可能重复出现相同ID英雄的问题, 副本中可能
		//2013.4.8---存储length 好像有问题, 未解决, 不得不使用扫描的方法
		int index = GetNewHeroIndex();

		GDEHeroData heroData = new GDEHeroData( "hero" + index);
		heroData.id = id;
		heroData.index = index;
		heroData.n_exp = exp.ConvertNumberToString(exp);
		heroData.lv = lv;
		heroData.name = name;
		heroData.n_fightForce = fightForce.ConvertNumberToString(fightForce);
		heroData.state = 0;	//0: idle; 1: battle; 2: dispatch; 3: mission; 4: employ
		heroData.hashCode = hashCode;
		heroData.starNumUpgradeTimes = starNumUpgradeTimes;

		//需确保该英雄身上无任何装备或者药水
		//直接在这里实现
		if(heroData.equipedArmor != null)
		{
			heroData.equipedArmor.equipId = 0;
		}
		if(heroData.equipedMasterHand != null)
		{
			heroData.equipedMasterHand.equipId = 0;
		}
		if(heroData.equipedSlaveHand != null)
		{
			heroData.equipedSlaveHand.equipId = 0;
		}
		if(heroData.equipedStone1 != null)
		{
			heroData.equipedStone1.equipId = 0;
		}
		if(heroData.equipedStone2 != null)
		{
			heroData.equipedStone2.equipId = 0;
		}
		
		// potionAdd must hold at least five '|'-separated values in the order hp, str, def, mp,
		// mgDamage, for example "10|5|0|0|3". With fewer parts, the indexing below throws
		// IndexOutOfRangeException.
		string[] tmpStrArr = potionAdd.Split('|');
		// baseNum only serves as the instance on which ConvertNumberToString is called; the value
		// converted is the parsed Number passed in.
		Number baseNum = Number.Zero;
		heroData.n_hpPotionAdd = baseNum.ConvertNumberToString(new Number(tmpStrArr[0]));
		heroData.n_strPotionAdd = baseNum.ConvertNumberToString(new Number(tmpStrArr[1]));
		heroData.n_defPotionAdd = baseNum.ConvertNumberToString(new Number(tmpStrArr[2]));
		heroData.n_mpPotionAdd = baseNum.ConvertNumberToString(new Number(tmpStrArr[3]));
		heroData.n_mgDamagePotionAdd = baseNum.ConvertNumberToString(new Number(tmpStrArr[4]));

		playerData.heroesOwned.Add(heroData);
		playerData.Set_heroesOwned();

		if(fightForce < new Number("1000000000"))
		{
			addAchievementDataByType("ownKnightFightForce", fightForce.ConvertNumberToInt(fightForce));
		}
		
		NotificationCenter.DefaultCenter.PostNotification(this, "KnightsNumberChanged");
	}
	
	/// <summary>
	/// Logs the armor slot of the one hero whose hashCode equals the hard-coded constant. It then
	/// reschedules itself with MonoBehaviour.Invoke, so once called it repeats every 0.5 seconds
	/// while this component stays enabled.
	/// </summary>
	public void Debug_Equips_Bug()
	{
		foreach (GDEHeroData hero in playerData.heroesOwned) 
		{
			if(hero.hashCode == -1393158758)
			{
				if(hero.equipedArmor == null)
					Debug.Log("====================equipedArmor:null");
				else
					Debug.Log("====================equipedArmor:"+hero.equipedArmor.equipId);
			}
		}
		Invoke("Debug_Equips_Bug", 0.5f);
	}
		
	/// <summary>
	/// 修复索引bug
	/// </summary>
	public void fixHeroIndexBug()
	{
		// Heroes with index 0 get the lowest free index. Because each assignment happens before
		// the next hero is checked, two zero-index heroes receive different values, such as 3 and
		// then 5 when 4 is taken.
		foreach (GDEHeroData hero in playerData.heroesOwned) 
		{
			if(hero.index == 0)
			{
				hero.index = GetNewHeroIndex();
			}
		}	
	}

	/// <summary>
	/// Applies the same zero-index repair to handhelds, armors, stones and potions, each against
	/// its own list through its own Get*Index scan.
	/// </summary>
	public void fixEquipmentsIndexBug()
	{
		foreach (GDEHandheldData item in playerData.handhelds) 
		{
			if(item.index == 0)
			{
				item.index = GetNewHandheldIndex();
			}
		}

		foreach (GDEArmorData item in playerData.armors) 
		{
			if(item.index == 0)
			{
				item.index = GetNewArmorIndex();
			}
		}

		foreach (GDEStoneData item in playerData.stones) 
		{
			if(item.index == 0)
			{
				item.index = GetNewStoneIndex();
			}
		}

		foreach (GDEPotionData item in playerData.potions) 
		{
			if(item.index == 0)
			{
				item.index = GetNewPotionIndex();
			}
		}
	}
	
	//重写索引计算方法：通过扫描查找空缺位置 2013.04.28
	public int GetNewHandheldIndex()
	{
		bool exist = false;
		for(int i = 1; i<200; i++)
		{
			exist = false;
			foreach(GDEHandheldData _handheld in playerData.handhelds)
			{
				if(_handheld.index == i)
				{
					exist = true;
					break;
				}
			}
			
			if(!exist)
				return i;
		}
		
		return 0;
	}
	
	//重写索引计算方法：通过扫描查找空缺位置 2013.04.28
	public int GetNewArmorIndex()
	{
		bool exist = false;
		for(int i = 1; i<200; i++)
		{
			exist = false;
			foreach(GDEArmorData _armor in playerData.armors)
			{
				if(_armor.index == i)
				{
					exist = true;
					break;
				}
			}
			
			if(!exist)
				return i;
		}
		
		return 0;
	}
	
	//重写索引计算方法：通过扫描查找空缺位置 2013.04.28
	public int GetNewStoneIndex()
	{
		bool exist = false;
		for(int i = 1; i<200; i++)
		{
			exist = false;
			foreach(GDEStoneData _stone in playerData.stones)
			{
				if(_stone.index == i)
				{
					exist = true;
					break;
				}
			}
			
			if(!exist)
				return i;
		}
		
		return 0;
	}
	
	//重写索引计算方法：通过扫描查找空缺位置 2013.04.28
	public int GetNewPotionIndex()
	{
		bool exist = false;
		for(int i = 1; i<200; i++)
		{
			exist = false;
			foreach(GDEPotionData _potion in playerData.potions)
			{
				if(_potion.index == i)
				{
					exist = true;
					break;
				}
			}
			
			if(!exist)
				return i;
		}
		
		return 0;
	}
	
	//重写索引计算方法：通过扫描查找空缺位置 2013.04.28
	public int GetNewHeroIndex()
	{
		bool exist = false;
		for(int i = 1; i<200; i++)
		{
			exist = false;
			foreach(GDEHeroData _hero in playerData.heroesOwned)
			{
				if(_hero.index == i)
				{
					exist = true;
					break;
				}
			}
			
			if(!exist)
				return i;
		}
		
		return 0;
	}
		
	/// <summary>
	/// Gets the knight power.
	/// 计算英雄的战斗力：（血+力量*2+法伤/2+魔力）/10*Lv
	/// </summary>
	/// <returns>
	/// 英雄的战斗力
	/// </returns>
	/// <param name='HP'>
	/// 血
	/// </param>
	/// <param name='STR'>
	/// 力量
	/// </param>
	/// <param name='MGDamage'>
	/// 法术伤害
	/// </param>
	/// <param name='MP'>
	/// 魔力
	/// </param>
	/// <param name='Lv'>
	/// 等级
	/// </param>
	public Number getKnightPower(Number HP, Number STR, Number MGDamage, Number MP, int Lv)
	{
		// Worked example: HP 1000, STR 100, MGDamage 40, MP 60 at Lv 5 gives (1000 + 200 + 20 +
		// 60) / 10 * 5 = 640. Lv 0 gives 0.
		Number fightForce = (HP + STR*2f + MGDamage/2f + MP)/10f * (float)Lv;
		return fightForce;
	}

	/// <summary>
	/// 获取装备战斗力
	/// </summary>
	/// <returns>
	/// 装备战斗力
	/// 2013.4.1 取消小数位数
	/// </returns>
	/// <param name='HP'>
	/// 血
	/// </param>
	/// <param name='STR'>
	/// 力量
	/// </param>
	/// <param name='MGDamage'>
	/// 法术伤害
	/// </param>
	/// <param name='MP'>
	/// 魔力
	/// </param>
	/// <param name='Lv'>
	/// 装备等级
	/// </param>
	public int getEquipPower(int HP, int STR, int MGDamage, int MP, int Lv)
	{
		// Integer math, so MGDamage/2 truncates and nothing is divided by 10. For example, HP 100,
		// STR 10, MGDamage 5, MP 0 at Lv 3 gives (100 + 20 + 2 + 0) * 3 = 366.
		int power = (HP + 2*STR + MGDamage/2 + MP) * Lv;
		return power;
	}	
	
	//计算骑士队伍总战斗力
	public Number GetHeroTeamFightForce()
	{
		// Adds up getHeroWithEquipFightForce for every non-zero entry in heroesTeam. A 0 entry is
		// an empty team position, the same value fireHeroOwned rejects as a hashCode. Each call
		// also triggers that method's achievement update.
		Number power = Number.Zero;
		
		foreach(int heroHashcode in playerData.heroesTeam)
		{
			if(heroHashcode != 0)
			{
				Number heroPower = getHeroWithEquipFightForce(heroHashcode);
				power += heroPower;
			}
		}
		
		return power;
	}
	
	//通过hashcode计算骑士带装备的战斗力
	public Number getHeroWithEquipFightForce(int heroHashcode)
	{
		// An SDBasicProperty component on this GameObject is created on first use and then reused
		// as a scratch calculator. Every call overwrites its state through initHeroData.
		if (_hero == null) 
		{
			gameObject.AddComponent<SDBasicProperty>();	
			_hero = GetComponent<SDBasicProperty>();
		}

		Number fightForce = Number.Zero;
		
		int heroID = getHeroIdByHashCode(heroHashcode);
		GDEHeroData heroData = Instance.GetHeroOwnedByHashcode(heroHashcode);
		int heroCareer =getHeroCareerById(heroID);
		// Base stats depend on both the hero id and starNumUpgradeTimes, and the level is derived
		// from stored exp, not taken from the lv field.
		ROHeroData roHeroData = Instance.GetHeroDataByID(heroID, heroData.starNumUpgradeTimes);
		int heroLv = Instance.getLevelByExp(new Number(heroData.n_exp));
		
		// Potion bonuses stored as strings are added onto the base hp, str, mgDamage and mp before
		// the component computes final stats. def has no bonus added here even though
		// n_defPotionAdd is stored.
		_hero.initHeroData((SDConstants.CareerType)heroCareer, heroLv, roHeroData.starNum, 
		                   roHeroData.hp+new Number(heroData.n_hpPotionAdd), 
		                   roHeroData.str+new Number(heroData.n_strPotionAdd), 
		                   roHeroData.def, 
		                   roHeroData.speed, 
		                   roHeroData.cri, 
		                   roHeroData.criDmg, 
		                   roHeroData.dodge, 
		                   roHeroData.dmgReduction, 
		                   roHeroData.dmgReflection, 
		                   roHeroData.goldRate,
		                   roHeroData.mgDamage+new Number(heroData.n_mgDamagePotionAdd), 
		                   roHeroData.mgRate, 
		                   roHeroData.mp+new Number(heroData.n_mpPotionAdd),
		                   roHeroData.hpRegenPerTurn, roHeroData.heroid, roHeroData.name, heroData.wakeNum);
							
		// Relic effects are applied after initHeroData, so the HP, STR, MGDamage and MP read later
		// already include them.
		_hero.addRelicEffect();

		Number armorHP = Number.Zero;
		Number armorSTR = Number.Zero;
		Number handMP = Number.Zero;
		Number handMGDamage = Number.Zero;
						
		// All three tables are read on every call, before any slot is checked.
		List<Dictionary<string,string>> armorData = Instance.ReadFromCSV ("armor");
		List<Dictionary<string,string>> handheldData = Instance.ReadFromCSV ("handheld");
		List<Dictionary<string,string>> stoneData = Instance.ReadFromCSV ("stone");
		// A slot counts only if it exists and its equipId is non-zero. Every table row whose "id"
		// text equals the equipId adds its hp, str, mp and mgDamage, each scaled by (percent +
		// 100) / 100. For example, hp 200 with getHpPerc() 20 adds 240.
		if (heroData.equipedArmor != null && heroData.equipedArmor.equipId != 0)
		{
			int armorID = heroData.equipedArmor.equipId;
			for (int i=0; i<armorData.Count; i++)
			{
				Dictionary<string,string> item = armorData[i];
				if (item["id"] == armorID.ToString())
				{
					armorHP += new Number(item["hp"])*(float)(Instance.getHpPerc()+100)/100f;
					armorSTR += new Number(item["str"])*(float)(Instance.getStrPerc()+100)/100f;
					handMP += new Number(item["mp"])*(float)(Instance.getMpPerc()+100)/100f;
					handMGDamage += new Number(item["mgDamage"])*(float)(Instance.getMgDmgPerc()+100)/100f;
				}
			}
		}
		// Master and slave hand slots both look up the handheld table, and their values go into
		// the same four running totals as the armor.
		if (heroData.equipedMasterHand != null && heroData.equipedMasterHand.equipId != 0)
		{
			int masterHandID = heroData.equipedMasterHand.equipId;
			for (int i=0; i<handheldData.Count; i++)
			{
				Dictionary<string,string> item = handheldData[i];
				if (item["id"] == masterHandID.ToString())
				{
					armorHP += new Number(item["hp"])*(float)(Instance.getHpPerc()+100)/100f;
					armorSTR += new Number(item["str"])*(float)(Instance.getStrPerc()+100)/100f;
					handMP += new Number(item["mp"])*(float)(Instance.getMpPerc()+100)/100f;
					handMGDamage += new Number(item["mgDamage"])*(float)(Instance.getMgDmgPerc()+100)/100f;
				}
			}
		}
		if (heroData.equipedSlaveHand != null && heroData.equipedSlaveHand.equipId != 0)
		{
			int slaveHandID = heroData.equipedSlaveHand.equipId;
			for (int i=0; i<handheldData.Count; i++)
			{
				Dictionary<string,string> item = handheldData[i];
				if (item["id"] == slaveHandID.ToString())
				{
					armorHP += new Number(item["hp"])*(float)(Instance.getHpPerc()+100)/100f;
					armorSTR += new Number(item["str"])*(float)(Instance.getStrPerc()+100)/100f;
					handMP += new Number(item["mp"])*(float)(Instance.getMpPerc()+100)/100f;
					handMGDamage += new Number(item["mgDamage"])*(float)(Instance.getMgDmgPerc()+100)/100f;
				}
			}
		}
		// Both stone slots look up the stone table and add into the same totals.
		if (heroData.equipedStone1 != null && heroData.equipedStone1.equipId != 0)
		{
			int stone1ID = heroData.equipedStone1.equipId;
			for (int i=0; i<stoneData.Count; i++)
			{
				Dictionary<string,string> item = stoneData[i];
				if (item["id"] == stone1ID.ToString())
				{
					armorHP += new Number(item["hp"])*(float)(Instance.getHpPerc()+100)/100f;
					armorSTR += new Number(item["str"])*(float)(Instance.getStrPerc()+100)/100f;
					handMP += new Number(item["mp"])*(float)(Instance.getMpPerc()+100)/100f;
					handMGDamage += new Number(item["mgDamage"])*(float)(Instance.getMgDmgPerc()+100)/100f;
				}
			}
		}
		if (heroData.equipedStone2 != null && heroData.equipedStone2.equipId != 0)
		{
			int stone2ID = heroData.equipedStone2.equipId;
			for (int i=0; i<stoneData.Count; i++)
			{
				Dictionary<string,string> item = stoneData[i];
				if (item["id"] == stone2ID.ToString())
				{
					armorHP += new Number(item["hp"])*(float)(Instance.getHpPerc()+100)/100f;
					armorSTR += new Number(item["str"])*(float)(Instance.getStrPerc()+100)/100f;
					handMP += new Number(item["mp"])*(float)(Instance.getMpPerc()+100)/100f;
					handMGDamage += new Number(item["mgDamage"])*(float)(Instance.getMgDmgPerc()+100)/100f;
				}
			}
		}	
		
		// The hero part is scaled by level, while the equipment part uses the same weights divided
		// by 10 with no level factor. For example, totals hp 240, str 20, mgDamage 10 and mp 0 add
		// (240 + 40 + 5 + 0) / 10 = 28.5.
		Number knightFightForce = getKnightPower(_hero.HP, _hero.STR, _hero.MGDamage, _hero.MP, heroLv);
		fightForce += knightFightForce;
		fightForce += (armorHP+armorSTR*2f+handMGDamage/2f+handMP)/10f;
		
		// This check uses <= while the creation methods use <. Either way, any value that passes
		// stays below int.MaxValue.
		if(fightForce <= new Number("1000000000"))
		{
			addAchievementDataByType("ownKnightFightForce", fightForce.ConvertNumberToInt(fightForce));
		}
		
		return fightForce;
	}
	
	/// <summary>
	/// Returns the equipFightForce stored on the first hero with this hashCode. It returns 0 when
	/// no hero matches, the slot is missing, or equipId is 0.
	/// </summary>
	public int getHeroEquipedArmorFightForce(int heroHashcode)
	{
		int fightForce = 0;
		foreach(GDEHeroData heroData in playerData.heroesOwned)
		{
			if(heroData.hashCode == heroHashcode)
			{
				if (heroData.equipedArmor != null && heroData.equipedArmor.equipId != 0)
				{	
					fightForce = heroData.equipedArmor.equipFightForce;
				}
				break;
			}
		}
		return fightForce;
	}
	
	/// <summary>
	/// Same lookup as getHeroEquipedArmorFightForce, for the master hand slot.
	/// </summary>
	public int getHeroEquipedMasterHandFightForce(int heroHashcode)
	{
		int fightForce = 0;
		foreach(GDEHeroData heroData in playerData.heroesOwned)
		{
			if(heroData.hashCode == heroHashcode)
			{
				if (heroData.equipedMasterHand != null && heroData.equipedMasterHand.equipId != 0)
				{
					fightForce = heroData.equipedMasterHand.equipFightForce;
				}
				break;
			}
		}
		return fightForce;
	}
	
	/// <summary>
	/// Same lookup as getHeroEquipedArmorFightForce, for the slave hand slot.
	/// </summary>
	public int getHeroEquipedSlaveHandFightForce(int heroHashcode)
	{
		int fightForce = 0;
		foreach(GDEHeroData heroData in playerData.heroesOwned)
		{
			if(heroData.hashCode == heroHashcode)
			{
				if (heroData.equipedSlaveHand != null && heroData.equipedSlaveHand.equipId != 0)
				{
					fightForce = heroData.equipedSlaveHand.equipFightForce;
				}
				break;
			}
		}
		return fightForce;
	}
	
	/// <summary>
	/// Same lookup as getHeroEquipedArmorFightForce, for the first stone slot.
	/// </summary>
	public int getHeroEquipedStone1FightForce(int heroHashcode)
	{
		int fightForce = 0;
		foreach(GDEHeroData heroData in playerData.heroesOwned)
		{
			if(heroData.hashCode == heroHashcode)
			{
				if (heroData.equipedStone1 != null && heroData.equipedStone1.equipId != 0)
				{
					fightForce = heroData.equipedStone1.equipFightForce;
				}
				break;
			}
		}
		return fightForce;
	}
	
	/// <summary>
	/// Same lookup as getHeroEquipedArmorFightForce, for the second stone slot.
	/// </summary>
	public int getHeroEquipedStone2FightForce(int heroHashcode)
	{
		int fightForce = 0;
		foreach(GDEHeroData heroData in playerData.heroesOwned)
		{
			if(heroData.hashCode == heroHashcode)
			{
				if (heroData.equipedStone2 != null && heroData.equipedStone2.equipId != 0)
				{
					fightForce = heroData.equipedStone2.equipFightForce;
				}
				break;
			}
		}
		return fightForce;
	}	

	/// <summary>
	/// 查询英雄是否已经被购买
	/// 按照ID查询
	/// </summary>
	/// <returns>true为已经购买，false为没有购买</returns>
	/// <param name="heroId">英雄Id</param>
	public bool checkHeroOwned(int heroId)
	{
		bool belongs = false;
		
		// Matches on the hero type id, not the hashCode, so any one copy of that hero type makes
		// the result true.
		foreach(GDEHeroData currentHero in this.playerData.heroesOwned)
		{
			if(currentHero.id == heroId)
			{
				belongs = true;
				break;
			}
		}
		
		return belongs;
	}
	
	/// <summary>
	/// 遣散英雄
	/// 按照hashCode删除
	/// </summary>
	/// <param name="hashCode">英雄hashCode</param>
	public void fireHeroOwned(int hashCode)
	{
		// 0 is refused because it is the hashCode that fired records are reset to, and the value
		// empty team entries hold.
		if (hashCode == 0) 
		{
			Debug.Log ("Mira FireHeroOwned :" + hashCode + " return null.");
			return;
		}
		foreach(GDEHeroData currentHero in this.playerData.heroesOwned)
		{
			if(currentHero.hashCode == hashCode)
			{
				// state selects which team list the hero is taken out of (1 battle, 2 dispatch, 3
				// mission, 4 employ). State 0 (idle) needs no team removal.
				if (currentHero.state == 1) 
				{
					removeHeroFromBattleTeam(hashCode);
				}	
				else if (currentHero.state == 2) 
				{
					removeHeroFromDispatchTeam(hashCode);
				}	
				else if (currentHero.state == 3) 
				{
					removeHeroFromMissionTeam(hashCode);
				}	
				else if (currentHero.state == 4) 
				{
					removeHeroFromEmployeeTeam(hashCode);
				}
				
				// The hero leaves the owned list first, and the loop must end with the break below
				// because the list was changed during foreach.
				this.playerData.heroesOwned.Remove(currentHero);
					
				// The removed record object is reset to blank values, and each of its existing
				// slots is emptied by setting equipId to 0, so any code still holding this object
				// or its slots sees an empty hero.
				currentHero.id = 0;
				currentHero.index = 0;
				currentHero.n_exp = "0";
				currentHero.lv = 0;
				currentHero.name = string.Empty;
				currentHero.n_fightForce = "0";
				currentHero.state = 0;
				currentHero.hashCode = 0;
				currentHero.starNumUpgradeTimes = 0;
				currentHero.n_hpPotionAdd = "0";
				currentHero.n_mpPotionAdd = "0";
				currentHero.n_defPotionAdd = "0";
				currentHero.n_strPotionAdd = "0";
				currentHero.n_mgDamagePotionAdd = "0";
				Debug.Log("Mira FireHeroOwned");
				if(currentHero.equipedArmor != null)
				{
					currentHero.equipedArmor.equipId = 0;
				}
				if(currentHero.equipedMasterHand != null)
				{
					currentHero.equipedMasterHand.equipId = 0;
				}
				if(currentHero.equipedSlaveHand != null)
				{
					currentHero.equipedSlaveHand.equipId = 0;
				}
				if(currentHero.equipedStone1 != null)
				{
					currentHero.equipedStone1.equipId = 0;
				}
				if(currentHero.equipedStone2 != null)
				{
					currentHero.equipedStone2.equipId = 0;
				}
				// The notification goes out before heroesOwned is saved, so listeners read the
				// already shortened in-memory list.
				NotificationCenter.DefaultCenter.PostNotification(this, "KnightsNumberChanged");
				playerData.Set_heroesOwned();
				Debug.Log("Mira FireHeroOwned success");
				break;
			}
		}
	}
	
	/// <summary>
	/// Takes the first hero with this hashCode out of whichever team its state names. Unlike
	/// fireHeroOwned, it keeps the hero owned and leaves its state field unchanged.
	/// </summary>
	public void removeFromTeam(int hashCode)
	{	
		foreach(GDEHeroData currentHero in this.playerData.heroesOwned)
		{
			if(currentHero.hashCode == hashCode)
			{
				if (currentHero.state == 1) 
				{
					removeHeroFromBattleTeam(hashCode);
				}	
				else if (currentHero.state == 2) 
				{
					removeHeroFromDispatchTeam(hashCode);
				}	
				else if (currentHero.state == 3) 
				{
					removeHeroFromMissionTeam(hashCode);
				}	
				else if (currentHero.state == 4) 
				{
					removeHeroFromEmployeeTeam(hashCode);
				}
				
				break;
			}
		}
	}
	
	//设置某一英雄的装备
	public void equipArmor(int heroHashcode, int armorId, int armorLevel, int armorUpLv, int armorType, int fightForce)
	{
		// No break, so every owned hero with a matching hashCode is updated. A missing slot is
		// created first under the same key format setHeroOwned uses, then all five slot fields are
		// overwritten.
		foreach (GDEHeroData heroData in playerData.heroesOwned) 
		{
			if(heroData.hashCode == heroHashcode)
			{
				if(heroData.equipedArmor == null)
				{
					GDEEquipmentData armorData = new GDEEquipmentData ("heroEquipedArmor"+heroData.index);
					armorData.equipId = 0;
					armorData.equipLv = 0;
					armorData.equipUpLv = 0;
					armorData.equipType = 0;
					armorData.equipFightForce = 0;
					playerData.equipments.Add (armorData);
					playerData.Set_equipments();
					heroData.equipedArmor = armorData;
				}
				heroData.equipedArmor.equipId = armorId;
				heroData.equipedArmor.equipLv = armorLevel;
				heroData.equipedArmor.equipUpLv = armorUpLv;
				heroData.equipedArmor.equipType = armorType;
				heroData.equipedArmor.equipFightForce = fightForce;
			}
		}
	}
	
	//设置某一英雄的装备
	public void equipHandheld(int heroHashcode, int handheldId, int handheldLv, int handheldUpLv, int handheldType, int fightForce, bool isMasterHand = true)
	{
		foreach (GDEHeroData heroData in playerData.heroesOwned) 
		{
			if(heroData.hashCode == heroHashcode)
			{
				// isMasterHand picks the slot: true (the default) writes the master hand and false
				// writes the slave hand. Each is created on demand as in equipArmor.
				if (isMasterHand)
				{
					if(heroData.equipedMasterHand == null)
					{
						GDEEquipmentData masterHandData = new GDEEquipmentData ("heroEquipedMasterHandheld"+heroData.index);
						masterHandData.equipId = 0;
						masterHandData.equipLv = 0;
						masterHandData.equipUpLv = 0;
						masterHandData.equipType = 0;
						masterHandData.equipFightForce = 0;
						playerData.equipments.Add (masterHandData);
						playerData.Set_equipments();
						heroData.equipedMasterHand = masterHandData;
					}
					heroData.equipedMasterHand.equipId = handheldId;
					heroData.equipedMasterHand.equipLv = handheldLv;
					heroData.equipedMasterHand.equipUpLv = handheldUpLv;
					heroData.equipedMasterHand.equipType = handheldType;
					heroData.equipedMasterHand.equipFightForce = fightForce;
				}
				else
				{
					if(heroData.equipedSlaveHand == null)
					{
						GDEEquipmentData slaveHandData = new GDEEquipmentData ("heroEquipedSlaveHandheld"+heroData.index);
						slaveHandData.equipId = 0;
						slaveHandData.equipLv = 0;
						slaveHandData.equipUpLv = 0;
						slaveHandData.equipType = 0;
						slaveHandData.equipFightForce = 0;
						playerData.equipments.Add (slaveHandData);
						playerData.Set_equipments();
						heroData.equipedSlaveHand = slaveHandData;
					}	
					heroData.equipedSlaveHand.equipId = handheldId;
					heroData.equipedSlaveHand.equipLv = handheldLv;
					heroData.equipedSlaveHand.equipUpLv = handheldUpLv;
					heroData.equipedSlaveHand.equipType = handheldType;
					heroData.equipedSlaveHand.equipFightForce = fightForce;
				}
			}
		}
	}
	
	//设置某一英雄的装备
	public void equipStone(int heroHashcode, int stoneId, int stoneLevel, int stoneUpLv, int stoneType, int fightForce, bool isSecondStone = false)
	{
		foreach (GDEHeroData heroData in playerData.heroesOwned) 
		{
			if(heroData.hashCode == heroHashcode)
			{
				// isSecondStone picks the slot: false (the default) writes stone 1 and true writes
				// stone 2. Each is created on demand as in equipArmor.
				if (!isSecondStone)
				{
					if(heroData.equipedStone1 == null)
					{
						GDEEquipmentData stone1Data = new GDEEquipmentData ("heroEquipedStone1"+heroData.index);
						stone1Data.equipId = 0;
						stone1Data.equipLv = 0;
						stone1Data.equipUpLv = 0;
						stone1Data.equipType = 0;
						stone1Data.equipFightForce = 0;
						playerData.equipments.Add (stone1Data);
						playerData.Set_equipments();
						heroData.equipedStone1 = stone1Data;
					}
					heroData.equipedStone1.equipId = stoneId;
					heroData.equipedStone1.equipLv = stoneLevel;
					heroData.equipedStone1.equipUpLv = stoneUpLv;
					heroData.equipedStone1.equipType = stoneType;
					heroData.equipedStone1.equipFightForce = fightForce;
				}
				else
				{
					if(heroData.equipedStone2 == null)
					{
						GDEEquipmentData stone2Data = new GDEEquipmentData ("heroEquipedStone2"+heroData.index);
						stone2Data.equipId = 0;
						stone2Data.equipLv = 0;
						stone2Data.equipUpLv = 0;
						stone2Data.equipType = 0;
						stone2Data.equipFightForce = 0;
						playerData.equipments.Add (stone2Data);
						playerData.Set_equipments();
						heroData.equipedStone2 = stone2Data;
					}
					heroData.equipedStone2.equipId = stoneId;
					heroData.equipedStone2.equipLv = stoneLevel;
					heroData.equipedStone2.equipUpLv = stoneUpLv;
					heroData.equipedStone2.equipType = stoneType;
					heroData.equipedStone2.equipFightForce = fightForce;				
				}
			}
		}
	}
	
	//卸下装备之前，先检查当前装备库是否已经有了
	//如果没有，则卸下的时候把装备清除
	public GDEEquipmentData GetHeroEquipArmor(int heroHashcode)
	{
		foreach(GDEHeroData heroData in playerData.heroesOwned)
		{
			if(heroData.hashCode == heroHashcode && heroData.equipedArmor != null)
			{	
				bool exist = false;				
				foreach(GDEArmorData data in playerData.armors)
				{
					if(data.id == heroData.equipedArmor.equipId
					   && data.upLv == heroData.equipedArmor.equipUpLv)
					{
						exist = true;
					}
				}
				
				// The slot is returned whether or not it was cleared, so the caller must check
				// equipId to tell a kept item from an emptied slot.
				if(exist)
				{
					return heroData.equipedArmor;
				}
				else
				{
					heroData.equipedArmor.equipId = 0;
					heroData.equipedArmor.equipLv = 0;
					heroData.equipedArmor.equipType = 0;
					heroData.equipedArmor.equipUpLv = 0;
					heroData.equipedArmor.equipFightForce = 0;
					return heroData.equipedArmor;
				}
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Same check as GetHeroEquipArmor, for the master hand slot against the handheld inventory.
	/// </summary>
	public GDEEquipmentData GetHeroEquipMasterHand(int heroHashcode)
	{
		foreach(GDEHeroData heroData in playerData.heroesOwned)
		{
			if(heroData.hashCode == heroHashcode && heroData.equipedMasterHand != null)
			{	
				bool exist = false;				
				foreach(GDEHandheldData data in playerData.handhelds)
				{
					if(data.id == heroData.equipedMasterHand.equipId
					   && data.upLv == heroData.equipedMasterHand.equipUpLv)
					{
						exist = true;
					}
				}
				
				if(exist)
				{
					return heroData.equipedMasterHand;
				}
				else
				{
					heroData.equipedMasterHand.equipId = 0;
					heroData.equipedMasterHand.equipLv = 0;
					heroData.equipedMasterHand.equipType = 0;
					heroData.equipedMasterHand.equipUpLv = 0;
					heroData.equipedMasterHand.equipFightForce = 0;
					return heroData.equipedMasterHand;
				}
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Same check as GetHeroEquipArmor, for the slave hand slot against the handheld inventory.
	/// Both hand slots test the same handhelds list, so one matching stack lets both slots keep the
	/// same item.
	/// </summary>
	public GDEEquipmentData GetHeroEquipSlaveHand(int heroHashcode)
	{
		foreach(GDEHeroData heroData in playerData.heroesOwned)
		{
			if(heroData.hashCode == heroHashcode && heroData.equipedSlaveHand != null)
			{	
				bool exist = false;				
				foreach(GDEHandheldData data in playerData.handhelds)
				{
					if(data.id == heroData.equipedSlaveHand.equipId
					   && data.upLv == heroData.equipedSlaveHand.equipUpLv)
					{
						exist = true;
					}
				}
				
				if(exist)
				{
					return heroData.equipedSlaveHand;
				}
				else
				{
					heroData.equipedSlaveHand.equipId = 0;
					heroData.equipedSlaveHand.equipLv = 0;
					heroData.equipedSlaveHand.equipType = 0;
					heroData.equipedSlaveHand.equipUpLv = 0;
					heroData.equipedSlaveHand.equipFightForce = 0;
					return heroData.equipedSlaveHand;
				}
			}
		}
		
		return null;
	}
}
