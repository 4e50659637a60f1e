/*
 * Tracks the player's materials and potions, checks gear pools against unlocked slot limits,
 * matches gear types to careers, and reads level and experience thresholds from CSV tables.
 * Material and potion methods change entries in playerData's lists and then call Set_materials or
 * Set_potions. Capacity checks count only entries returned by the GetAllUnequip* methods with
 * false, and compare them to the matching get*UnlockedNum limit. Table lookups call ReadFromCSV on
 * every call and scan the rows in file order. Level lookups take the first row whose cumulative
 * allExp is above the current experience.
 */
using System.Collections.Generic;
using GLE;
using UnityEngine;
using GameDataEditor;
using LeanCloud;
using LeanCloud.Storage;

public partial class SDDataManager : PersistentSingleton<SDDataManager>
{
    /// <summary>
    /// Takes the first forgeLvUp row whose allExp is above the forge exp and subtracts the previous
    /// row's allExp, or 0 for the first row. With rows allExp 100 and 250 and forge exp 180, the
    /// second row matches and the result is 80. This is progress within a level only if rows rise
    /// by allExp, because the first match wins. At or past the last allExp, no row matches and the
    /// result is 0.
    /// </summary>
    public int getCurrentForgeLvExp() {
		int curLvExp = 0;
		int forgeLvExp = playerData.forge.forgeExp;
		List<Dictionary<string, string>> forgeExpList = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV ("forgeLvUp");
		for (int i = 0; i < forgeExpList.Count; i++) {
			Dictionary<string, string> dict = forgeExpList [i];
			if (getInteger (dict ["allExp"]) > forgeLvExp) {
				int preExp = i > 0 ? getInteger (forgeExpList [i - 1] ["allExp"]) : 0;
				curLvExp = forgeLvExp - preExp;
				break;
			}
		}
		return curLvExp;
	}

	/// <summary>
	/// Picks the same row as getCurrentForgeLvExp and returns its reqExp, so the two results share
	/// one level. It returns 0 once forge exp reaches the last allExp.
	/// </summary>
	public int getNextForgeLvExp() {
		int nextLvExp = 0;
		int forgeLvExp = playerData.forge.forgeExp;
		List<Dictionary<string, string>> forgeExpList = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV ("forgeLvUp");
		for (int i = 0; i < forgeExpList.Count; i++) {
			Dictionary<string, string> dict = forgeExpList [i];
			if (getInteger (dict ["allExp"]) > forgeLvExp) {
				nextLvExp = getInteger (dict ["reqExp"]);
				break;
			}
		}
		return nextLvExp;
	}
    
    /// <summary>
    /// Returns the player's own list rather than a copy, so a caller that edits it changes
    /// playerData directly without Set_materials being called.
    /// </summary>
    public List<GDERTMaterialData> getMaterials() {
		return playerData.materials;
	}
	
	/// <summary>
	/// Returns the count of the first entry with this id, or 0 when the player has none.
	/// </summary>
	public int getMaterialNum(int materialId) {
		int materialNum = 0;
		foreach (GDERTMaterialData material in playerData.materials) {
			if (material.id == materialId) {
				materialNum = material.num;
				break;
			}
		}
		return materialNum;
	}
    
    /// <summary>
    /// Entries stack by id: an existing entry grows by num, and only an unknown id creates a new
    /// entry.
    /// </summary>
    public void addMaterial(int materialId, int num = 1) {
		bool haveSameMaterialId = false;
		foreach (GDERTMaterialData materialData in playerData.materials) {
			if (materialData.id == materialId) {
				haveSameMaterialId = true;
				materialData.num += num;
				playerData.Set_materials ();
				break;
			}
		}
		// The new entry is added after the loop because adding to a List while foreach is walking
		// it throws.
		if (!haveSameMaterialId) {
			// The entry name is built from the material id, so it stays the same for one material.
			GDERTMaterialData materialData = new GDERTMaterialData ("Material" + materialId);
			materialData.id = materialId;
			materialData.num = num;
			playerData.materials.Add (materialData);
			playerData.Set_materials ();
		}
	}
	
	/// <summary>
	/// An unknown id changes nothing and skips Set_materials. Taking more than is held does not
	/// fail: the count goes to zero or below and the entry is removed.
	/// </summary>
	public void consumeMaterial(int materialId, int num = 1) {
		foreach (GDERTMaterialData materialData in playerData.materials) {
			if (materialData.id == materialId) {
				materialData.num -= num;
				if (materialData.num <= 0) {
					// The break right after this Remove is needed, because going on with the
					// foreach after removing from the list would throw.
					playerData.materials.Remove (materialData);
				}
				playerData.Set_materials ();
				break;
			}
		}
	}
    
    /// <summary>
    /// Returns the player's live list, as getMaterials does.
    /// </summary>
    public List<GDEPotionData> getPotions() {
		return playerData.potions;
	}
	
	/// <summary>
	/// Builds a new list of the potions flagged canUseInGame, in stored order. Edits to this list
	/// do not affect playerData.
	/// </summary>
	public List<GDEPotionData> getPotionsCanUseInGame() {
		List<GDEPotionData> potionDataList = new List<GDEPotionData>();
		foreach (GDEPotionData potionData in playerData.potions) {
			if (potionData.canUseInGame) {
				potionDataList.Add(potionData);
			}
		}
		return potionDataList;
	}
	
	/// <summary>
	/// Gives 0 when no potion with this id is held.
	/// </summary>
	public int getPotionNum(int potionId) {
		int potionNum = 0;
		foreach (GDEPotionData potion in playerData.potions) {
			if (potion.id == potionId) {
				potionNum = potion.num;
				break;
			}
		}
		return potionNum;
	}
	
	/// <summary>
	/// Stacks by id like addMaterial. For an existing potion, canUseInGame is overwritten by the
	/// value from the latest call.
	/// </summary>
	public void addPotion(int potionId, bool canUseInGame, int num = 1) {
		bool haveSamePotion = false;
		foreach (GDEPotionData potionData in playerData.potions) {
			if (potionData.id == potionId) {
				haveSamePotion = true;
				potionData.num += num;
				potionData.canUseInGame = canUseInGame;
				playerData.Set_potions ();
				break;
			}
		}
		if (!haveSamePotion) {
			// New entries are named and indexed by GetNewPotionIndex rather than by the potion id,
			// unlike materials.
			int curPotionIndex = GetNewPotionIndex();
			GDEPotionData potionData = new GDEPotionData ("Potion" + curPotionIndex);
			potionData.id = potionId;
			potionData.num = num;
			potionData.index = curPotionIndex;
			potionData.canUseInGame = canUseInGame;
			playerData.potions.Add (potionData);
			playerData.Set_potions ();
		}
	}
	
	/// <summary>
	/// Same rules as consumeMaterial: an unknown id is a no-op, and the entry is dropped at zero or
	/// below.
	/// </summary>
	public void consumePotion(int potionId, int num = 1) {
		foreach (GDEPotionData potionData in playerData.potions) {
			if (potionData.id == potionId) {
				potionData.num -= num;
				if (potionData.num <= 0) {
					// Removing inside the foreach is safe only because the break follows at once.
					playerData.potions.Remove (potionData);
				}
				playerData.Set_potions ();
				break;
			}
		}
	}
    
    /// <summary>
    /// Any int casts to the enum. Only Sword, Knife, Wand, Bow and Gun give true, so undefined
    /// values give false.
    /// </summary>
    public bool checkHandheldTypeIsSword(int type) {
		SDConstants.HandheldType handheldType = (SDConstants.HandheldType)type;
		if (handheldType == SDConstants.HandheldType.Sword || 
			handheldType == SDConstants.HandheldType.Knife || 
			handheldType == SDConstants.HandheldType.Wand || 
			handheldType == SDConstants.HandheldType.Bow || 
			handheldType == SDConstants.HandheldType.Gun) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Only Shield and MagicBall count; every other value, including undefined ones, gives false.
	/// </summary>
	public bool checkHandheldTypeIsShield(int type) {
		SDConstants.HandheldType handheldType = (SDConstants.HandheldType)type;
		if (handheldType == SDConstants.HandheldType.Shield || 
			handheldType == SDConstants.HandheldType.MagicBall) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Text that matches none of the labels, including null, falls back to LightArmor without
	/// error.
	/// </summary>
	public SDConstants.ArmorType getArmorTypeByString(string s) {
		if (s == "轻甲") {
			return SDConstants.ArmorType.LightArmor;
		} else if (s == "重甲") {
			return SDConstants.ArmorType.HeavyArmor;
		} else if (s == "皮甲") {
			return SDConstants.ArmorType.LeatherArmor;
		} else {
			return SDConstants.ArmorType.LightArmor;
		}
	}
	
	/// <summary>
	/// The first label is table text, while the other two compare against the literal names Stone2
	/// and Stone3. Anything unmatched becomes Stone1.
	/// </summary>
	public SDConstants.StoneType getStoneTypeByString(string s) {
		if (s == "戒指") {
			return SDConstants.StoneType.Stone1;
		} else if (s == "Stone2") {
			return SDConstants.StoneType.Stone2;
		} else if (s == "Stone3") {
			return SDConstants.StoneType.Stone3;
		} else {
			return SDConstants.StoneType.Stone1;
		}
	}
	
	/// <summary>
	/// Eight labels are recognised, and the last one maps to UnEquiped. Unknown text falls back to
	/// Sword.
	/// </summary>
	public SDConstants.HandheldType getHandheldTypeByString(string s) {
		if (s == "剑") {
			return SDConstants.HandheldType.Sword;
		} else if (s == "刀") {
			return SDConstants.HandheldType.Knife;
		} else if (s == "法杖") {
			return SDConstants.HandheldType.Wand;
		} else if (s == "弓") {
			return SDConstants.HandheldType.Bow;
		} else if (s == "手枪") {
			return SDConstants.HandheldType.Gun;
		} else if (s == "盾") {
			return SDConstants.HandheldType.Shield;
		} else if (s == "魔法球") {
			return SDConstants.HandheldType.MagicBall;
		} else if (s == "石中剑") {
			return SDConstants.HandheldType.UnEquiped;
		} else {
			return SDConstants.HandheldType.Sword;
		}
	}
	
	/// <summary>
	/// Null, empty or non-integer text all read as 0, such as "12.5", "abc" or a number beyond int
	/// range. Missing CSV cells therefore act as zero instead of throwing. int.TryParse accepts
	/// surrounding spaces and a leading sign.
	/// </summary>
	public int getInteger(string s) {
        int ret = 0;
        int result;
        if (s != null && s != string.Empty && int.TryParse(s, out result)) {
            ret = int.Parse(s);
        }
        return ret;
    }
    
    /// <summary>
    /// Only levels 1 to 5 at or below maxUnlockLv get a non-zero value. Each level's base is
    /// shifted by a multiple of maxUnlockLv. At maxUnlockLv 5 the five values are 0.355, 0.255,
    /// 0.312, 0.07 and 0.008, which sum to 1.0. At maxUnlockLv 3, levels 4 and 5 give 0. The result
    /// is not clamped, so level 1 goes below zero once maxUnlockLv passes 44.
    /// </summary>
    public float getKnightHireProb(int level, int maxUnlockLv) {
		float prob = 0f;
		int offset1 = maxUnlockLv;
		if (level <= maxUnlockLv) {
			if (level == 1) {
				prob = 0.4f - offset1 * 0.009f;
			} else if (level == 2) {
				prob = 0.3f - offset1 * 0.009f;
			} else if (level == 3) {
				prob = 0.267f + offset1 * 0.009f;
			} else if (level == 4) {
				prob = 0.03f + offset1 * 0.008f;
			} else if (level == 5) {
				prob = 0.003f + offset1 * 0.001f;
			}
		}
		return prob;
	}
    
    /// <summary>
    /// The bonus is stored as text. It is read into a Number, val is added, and the sum is written
    /// back through ConvertNumberToString. Only the first hero with a matching hashCode changes. An
    /// unknown hashcode changes nothing.
    /// </summary>
    public void addHeroPermanentHp(int heroHashcode, Number val) {
        foreach (GDEHeroData heroData in playerData.heroesOwned) {
            if (heroData.hashCode == heroHashcode) {
                heroData.n_hpPotionAdd = val.ConvertNumberToString (new Number (heroData.n_hpPotionAdd) + val);
                break;
            }
        }
    }
    
    /// <summary>
    /// Same read, add and write as addHeroPermanentHp, on the str bonus field.
    /// </summary>
    public void addHeroPermanentStr(int heroHashcode, Number val) {
		foreach (GDEHeroData heroData in playerData.heroesOwned) {
            if (heroData.hashCode == heroHashcode) {
                heroData.n_strPotionAdd = val.ConvertNumberToString (new Number (heroData.n_strPotionAdd) + val);
                break;
            }
        }
	}
	
	/// <summary>
	/// Same pattern, on the def bonus field.
	/// </summary>
	public void addHeroPermanentDef(int heroHashcode, Number val) {
		foreach (GDEHeroData heroData in playerData.heroesOwned) {
            if (heroData.hashCode == heroHashcode) {
                heroData.n_defPotionAdd = val.ConvertNumberToString (new Number (heroData.n_defPotionAdd) + val);
                break;
            }
        }
	}
	
	/// <summary>
	/// Same pattern, on the mp bonus field.
	/// </summary>
	public void addHeroPermanentMp(int heroHashcode, Number val) {
        foreach (GDEHeroData heroData in playerData.heroesOwned) {
            if (heroData.hashCode == heroHashcode) {
                heroData.n_mpPotionAdd = val.ConvertNumberToString (new Number (heroData.n_mpPotionAdd) + val);
                break;
            }
        }
	}
	
	/// <summary>
	/// Same pattern, on the mgDamage bonus field.
	/// </summary>
	public void addHeroPermanentMgDamage(int heroHashcode, Number val) {
		foreach (GDEHeroData heroData in playerData.heroesOwned) {
            if (heroData.hashCode == heroHashcode) {
                heroData.n_mgDamagePotionAdd = val.ConvertNumberToString (new Number (heroData.n_mgDamagePotionAdd) + val);
                break;
            }
        }
	}
    
    /// <summary>
    /// True when fewer than remainPos slots are free: 1 for a single draw or 10 for a ten-draw.
    /// With 50 unlocked and isTen, 40 potions gives 40 &gt; 40, which is false, so the batch fits.
    /// At 41 potions it is true.
    /// </summary>
    public bool checkPotionUpToMaxNum(bool isTen = false) {
		bool ret = false;
		int remainPos = isTen ? 10 : 1;
		if (getPotions().Count > getPotionUnlockedNum() - remainPos) {
			ret = true;
		}
		return ret;
	}
	
	/// <summary>
	/// Same test with any number of slots to keep free. With num 0 it is true only when the list is
	/// already over the limit.
	/// </summary>
	public bool checkPotionUpToMaxNum(int num) {
		bool ret = false;
		int remainPos = num;
		if (getPotions().Count > getPotionUnlockedNum() - remainPos) {
			ret = true;
		}
		return ret;
	}
	
	/// <summary>
	/// Uses &gt;= with no reserve, so it is true as soon as the list is exactly full.
	/// </summary>
	public bool checkMaterialUpToMaxNum() {
		bool ret = false;
		if (getMaterials().Count >= getMaterialUnlockedNum()) {
			ret = true;
		}
		return ret;
	}
	
	/// <summary>
	/// Only unequipped handhelds count toward the limit. isTen reserves 10 free slots instead of 1,
	/// as in checkPotionUpToMaxNum.
	/// </summary>
	public bool checkHandheldUnequipedUpToMaxNum(bool isTen = false) {
		bool ret = false;
		int remainPos = isTen ? 10 : 1;
		int totalNum = 0;
		totalNum += GetAllUnequipHandheld(false).Count;
		if (totalNum > getHandheldUnlockedNum() - remainPos) {
			ret = true;
		}
		return ret;
	}
	
	/// <summary>
	/// Same reserve rule for unequipped armor.
	/// </summary>
	public bool checkArmorUnequipedUpToMaxNum(bool isTen = false) {
		bool ret = false;
		int remainPos = isTen ? 10 : 1;
		int totalNum = 0;
		totalNum += GetAllUnequipArmors(false).Count;
		if (totalNum > getArmorUnlockedNum() - remainPos) {
			ret = true;
		}
		return ret;
	}
	
	/// <summary>
	/// Same reserve rule for unequipped stones.
	/// </summary>
	public bool checkStoneUnequipedUpToMaxNum(bool isTen = false) {
		bool ret = false;
		int remainPos = isTen ? 10 : 1;
		int totalNum = 0;
		totalNum += GetAllUnequipStones(false).Count;
		if (totalNum > getStoneUnlockedNum() - remainPos) {
			ret = true;
		}
		return ret;
	}
	
	/// <summary>
	/// Lets the caller choose how many free handheld slots must remain.
	/// </summary>
	public bool checkHandheldUnequipedUpToMaxNum(int remainPos) {
		bool ret = false;
		int totalNum = 0;
		totalNum += GetAllUnequipHandheld(false).Count;
		if (totalNum > getHandheldUnlockedNum() - remainPos) {
			ret = true;
		}
		return ret;
	}
	
	/// <summary>
	/// Caller-chosen reserve for armor.
	/// </summary>
	public bool checkArmorUnequipedUpToMaxNum(int remainPos) {
		bool ret = false;
		int totalNum = 0;
		totalNum += GetAllUnequipArmors(false).Count;
		if (totalNum > getArmorUnlockedNum() - remainPos) {
			ret = true;
		}
		return ret;
	}
	
	/// <summary>
	/// Caller-chosen reserve for stones.
	/// </summary>
	public bool checkStoneUnequipedUpToMaxNum(int remainPos) {
		bool ret = false;
		int totalNum = 0;
		totalNum += GetAllUnequipStones(false).Count;
		if (totalNum > getStoneUnlockedNum() - remainPos) {
			ret = true;
		}
		return ret;
	}
	
	/// <summary>
	/// An id of 0 means an empty slot and is skipped. For each filled slot, one of that item is
	/// sold while its pool is strictly over the limit. The check runs again before every sale, so
	/// the second stone is sold only if selling the first did not bring the pool within the limit.
	/// The order is stones, off hand, main hand, then armor.
	/// </summary>
	public void checkEquipsToDiscard(int armorId, int armorUpLv, int masterHandheldId, int masterHandheldUpLv, int slaveHandheldId, int slaveHandheldUpLv, int stone1Id, int stone1UpLv, int stone2Id, int stone2UpLv) {
		if (stone1Id != 0 && checkStoneUnequipedExceedMaxNum()) {
			sellStone(stone1Id, stone1UpLv, 1);
		}
		if (stone2Id != 0 && checkStoneUnequipedExceedMaxNum()) {
			sellStone(stone2Id, stone2UpLv, 1);
		}
		if (slaveHandheldId != 0 && checkHandheldUnequipedExceedMaxNum()) {
			sellHandheld(slaveHandheldId, slaveHandheldUpLv, 1);
		}
		if (masterHandheldId != 0 && checkHandheldUnequipedExceedMaxNum()) {
			sellHandheld(masterHandheldId, masterHandheldUpLv, 1);
		}
		if (armorId != 0 && checkArmorUnequipedExceedMaxNum()) {
			sellArmor(armorId, armorUpLv, 1);
		}
	}
	
	/// <summary>
	/// Strictly greater than the limit, unlike the UpTo checks, which keep slots free. It is true
	/// only when the pool is already overfull.
	/// </summary>
	public bool checkHandheldUnequipedExceedMaxNum() {
		bool ret = false;
		int totalNum = 0;
		totalNum += GetAllUnequipHandheld(false).Count;
		if (totalNum > getHandheldUnlockedNum()) {
			ret = true;
		}
		return ret;
	}
	
	/// <summary>
	/// Overfull test for the armor pool.
	/// </summary>
	public bool checkArmorUnequipedExceedMaxNum() {
		bool ret = false;
		int totalNum = 0;
		totalNum += GetAllUnequipArmors(false).Count;
		if (totalNum > getArmorUnlockedNum()) {
			ret = true;
		}
		return ret;
	}
	
	/// <summary>
	/// Overfull test for the stone pool.
	/// </summary>
	public bool checkStoneUnequipedExceedMaxNum() {
		bool ret = false;
		int totalNum = 0;
		totalNum += GetAllUnequipStones(false).Count;
		if (totalNum > getStoneUnlockedNum()) {
			ret = true;
		}
		return ret;
	}
	
	/// <summary>
	/// Works out whether removing all of a hero's gear into the pools would overfill any of them.
	/// It starts from the current pool sizes and adds one for each equipped piece whose id and upLv
	/// match no pooled entry. A missing hero, or one with id 0, logs and returns false.
	/// </summary>
	public bool checkFireHeroEquipsUnequipedUpToMaxNum(int heroHashcode) {
		bool ret = false;
		int totalNumArmors = 0;
		int totalNumHandhelds = 0;
		int totalNumStones = 0;
		totalNumArmors += GetAllUnequipArmors(false).Count;
		totalNumHandhelds += GetAllUnequipHandheld(false).Count;
		totalNumStones += GetAllUnequipStones(false).Count;
		GDEHeroData _heroData = GetHeroOwnedByHashcode(heroHashcode);
		if (_heroData == null || _heroData.id == 0) {
			Debug.Log ("Robin FireHeroOwned hero == null");
			return false;
		}
		if (_heroData.equipedArmor != null && _heroData.equipedArmor.equipId != 0 && !checkArmorInUnequipedArmors(_heroData.equipedArmor.equipId, _heroData.equipedArmor.equipUpLv)) {
			totalNumArmors++;
		}
		if (_heroData.equipedMasterHand != null && _heroData.equipedMasterHand.equipId != 0 && !checkHandheldInUnequipedHandhelds(_heroData.equipedMasterHand.equipId, _heroData.equipedMasterHand.equipUpLv)) {
			totalNumHandhelds++;
		}
		// An off-hand piece with the same id as the main hand is not counted again. Only the ids
		// are compared here, not upLv.
		if (_heroData.equipedSlaveHand != null && _heroData.equipedSlaveHand.equipId != 0 && _heroData.equipedMasterHand.equipId != _heroData.equipedSlaveHand.equipId && !checkHandheldInUnequipedHandhelds(_heroData.equipedSlaveHand.equipId, _heroData.equipedSlaveHand.equipUpLv)) {
			totalNumHandhelds++;
		}
		if (_heroData.equipedStone1 != null && _heroData.equipedStone1.equipId != 0 && !checkStoneInUnequipedStones(_heroData.equipedStone1.equipId, _heroData.equipedStone1.equipUpLv)) {
			totalNumStones++;
		}
		// The second stone is skipped when its id equals the first stone's, in the same way as the
		// off hand.
		if (_heroData.equipedStone2 != null && _heroData.equipedStone2.equipId != 0 && _heroData.equipedStone1.equipId != _heroData.equipedStone2.equipId && !checkStoneInUnequipedStones(_heroData.equipedStone2.equipId, _heroData.equipedStone2.equipUpLv)) {
			totalNumStones++;
		}
		// Any single category over its limit is enough to return true.
		if (totalNumArmors > getArmorUnlockedNum() || totalNumHandhelds > getHandheldUnlockedNum() || totalNumStones > getStoneUnlockedNum()) {
			ret = true;
		}
		return ret;
	}
	
	/// <summary>
	/// Unequipping one armor adds a pool entry only when no entry has the same id and upLv. It
	/// returns true if that would pass the limit.
	/// </summary>
	public bool checkRemoveArmorUpToMaxNum(int id, int upLv) {
		bool ret = false;
		int totalNum = 0;
		totalNum += GetAllUnequipArmors(false).Count;
		if (!checkArmorInUnequipedArmors(id, upLv)) {
			totalNum++;
		}
		if (totalNum > getArmorUnlockedNum()) {
			ret = true;
		}
		return ret;
	}
	
	/// <summary>
	/// Same one-piece removal test for a handheld.
	/// </summary>
	public bool checkRemoveHandheldUpToMaxNum(int id, int upLv) {
		bool ret = false;
		int totalNum = 0;
		totalNum += GetAllUnequipHandheld(false).Count;
		if (!checkHandheldInUnequipedHandhelds(id, upLv)) {
			totalNum++;
		}
		if (totalNum > getHandheldUnlockedNum()) {
			ret = true;
		}
		return ret;
	}
	
	/// <summary>
	/// Same one-piece removal test for a stone.
	/// </summary>
	public bool checkRemoveStoneUpToMaxNum(int id, int upLv) {
		bool ret = false;
		int totalNum = 0;
		totalNum += GetAllUnequipStones(false).Count;
		if (!checkStoneInUnequipedStones(id, upLv)) {
			totalNum++;
		}
		if (totalNum > getStoneUnlockedNum()) {
			ret = true;
		}
		return ret;
	}
	
	/// <summary>
	/// For a swap, the outgoing piece adds an entry only if not already pooled. The incoming
	/// piece's entry stays only if more than one is pooled. With limit 30 and 30 entries, an
	/// incoming count of 1 frees the slot the outgoing piece takes, so the total stays 30 and the
	/// result is false. A count of 2 gives 31, which is true.
	/// </summary>
	public bool checkReplaceArmorUpToMaxNum(int equipedId, int equipedUpLv, int willEquipId, int willEquipUpLv) {
		bool ret = false;
		int totalNum = 0;
		totalNum += GetAllUnequipArmors(false).Count;
		if (!checkArmorInUnequipedArmors(equipedId, equipedUpLv) && getUnequipedArmorNumById(willEquipId, willEquipUpLv) > 1) {
			totalNum++;
		}
		if (totalNum > getArmorUnlockedNum()) {
			ret = true;
		}
		return ret;
	}
	
	/// <summary>
	/// Same swap arithmetic for handhelds.
	/// </summary>
	public bool checkReplaceHandheldUpToMaxNum(int equipedId, int equipedUpLv, int willEquipId, int willEquipUpLv) {
		bool ret = false;
		int totalNum = 0;
		totalNum += GetAllUnequipHandheld(false).Count;
		if (!checkHandheldInUnequipedHandhelds(equipedId, equipedUpLv) && getUnequipedHandheldNumById(willEquipId, willEquipUpLv) > 1) {
			totalNum++;
		}
		if (totalNum > getHandheldUnlockedNum()) {
			ret = true;
		}
		return ret;
	}
	
	/// <summary>
	/// Same swap arithmetic for stones.
	/// </summary>
	public bool checkReplaceStoneUpToMaxNum(int equipedId, int equipedUpLv, int willEquipId, int willEquipUpLv) {
		bool ret = false;
		int totalNum = 0;
		totalNum += GetAllUnequipStones(false).Count;
		if (!checkStoneInUnequipedStones(equipedId, equipedUpLv) && getUnequipedStoneNumById(willEquipId, willEquipUpLv) > 1) {
			totalNum++;
		}
		if (totalNum > getStoneUnlockedNum()) {
			ret = true;
		}
		return ret;
	}
	
	/// <summary>
	/// Both id and upLv must match, so the same armor at another upgrade level is not found. The
	/// pool list is fetched again on every call.
	/// </summary>
	public bool checkArmorInUnequipedArmors(int id, int upLv) {
		bool ret = false;
		List<GDEArmorData> armorData = GetAllUnequipArmors(false);
		foreach (GDEArmorData data in armorData) {
			if (data.id == id && data.upLv == upLv) {
				ret = true;
				break;
			}
		}
		return ret;
	}
	
	/// <summary>
	/// Same id and upLv match over the handheld pool.
	/// </summary>
	public bool checkHandheldInUnequipedHandhelds(int id, int upLv) {
		bool ret = false;
		List<GDEHandheldData> handheldData = GetAllUnequipHandheld(false);
		foreach (GDEHandheldData data in handheldData) {
			if (data.id == id && data.upLv == upLv) {
				ret = true;
				break;
			}
		}
		return ret;
	}
	
	/// <summary>
	/// Same id and upLv match over the stone pool.
	/// </summary>
	public bool checkStoneInUnequipedStones(int id, int upLv) {
		bool ret = false;
		List<GDEStoneData> stoneData = GetAllUnequipStones(false);
		foreach (GDEStoneData data in stoneData) {
			if (data.id == id && data.upLv == upLv) {
				ret = true;
				break;
			}
		}
		return ret;
	}
	
	/// <summary>
	/// Keeps pooled armor that checkArmorSuitCareer accepts for the career, in the order
	/// GetAllUnequipArmors gives for listOrder.
	/// </summary>
	public List<GDEArmorData> GetAllUnequipArmorsByCareerType(SDConstants.CareerType careerType, bool listOrder = false) {
		List<GDEArmorData> equipArmors = new List<GDEArmorData>();
		List<GDEArmorData> armorDatas = PersistentSingleton<SDDataManager>.Instance.GetAllUnequipArmors(listOrder);
		foreach (GDEArmorData data in armorDatas) {
			if (checkArmorSuitCareer(data.armorType, careerType)) {
				equipArmors.Add(data);
			}
		}
		return equipArmors;
	}
	
	/// <summary>
	/// UnEquiped fits every career. LightArmor fits Soldier, Paladin and Angel, and LeatherArmor
	/// fits Archer, Thief and Angel. HeavyArmor and every other value fall through to false.
	/// getArmorSuitCareerText must change along with this mapping.
	/// </summary>
	public bool checkArmorSuitCareer(int armorType, SDConstants.CareerType careerType) {
		if (armorType == (int)SDConstants.ArmorType.UnEquiped) {
			return true;
		} else if (armorType == (int)SDConstants.ArmorType.LightArmor) {
			if (careerType == SDConstants.CareerType.Soldier || careerType == SDConstants.CareerType.Paladin || careerType == SDConstants.CareerType.Angel) {
				return true;
			}
		} else if (armorType == (int)SDConstants.ArmorType.LeatherArmor) {
			if (careerType == SDConstants.CareerType.Archer || careerType == SDConstants.CareerType.Thief || careerType == SDConstants.CareerType.Angel) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Builds the shown list from SDGameManager.T keys. The Thief career uses the key Theft here.
	/// Types with no case get only the prefix text.
	/// </summary>
	public string getArmorSuitCareerText(int armorType) {
		string ret = SDGameManager.T("SUIT_CAREER");
		if (armorType == (int)SDConstants.ArmorType.UnEquiped) {
			ret += SDGameManager.T("ALL_CAREER");
		} else if (armorType == (int)SDConstants.ArmorType.LightArmor) {
			ret += SDGameManager.T("Soldier") + " " + SDGameManager.T("Paladin") + " " + SDGameManager.T("Angel");
		} else if (armorType == (int)SDConstants.ArmorType.LeatherArmor) {
			ret += SDGameManager.T("Archer") + " " + SDGameManager.T("Theft") + " " + SDGameManager.T("Angel");
		}
		return ret;
	}
	
	/// <summary>
	/// Same filter for handhelds, using checkHandheldSuitCareer.
	/// </summary>
	public List<GDEHandheldData> GetAllUnequipHandheldsByCareerType(SDConstants.CareerType careerType, bool listOrder = false) {
		List<GDEHandheldData> equipHandhelds = new List<GDEHandheldData>();
		List<GDEHandheldData> handheldDatas = PersistentSingleton<SDDataManager>.Instance.GetAllUnequipHandheld(listOrder);
		foreach (GDEHandheldData data in handheldDatas) {
			if (checkHandheldSuitCareer(data.handheldType, careerType)) {
				equipHandhelds.Add(data);
			}
		}
		return equipHandhelds;
	}
	
	/// <summary>
	/// MagicBall fits every career, while UnEquiped matches no case here and gives false, unlike
	/// armor and stones. Angel appears in every group.
	/// </summary>
	public bool checkHandheldSuitCareer(int handheldType, SDConstants.CareerType careerType) {
		if (handheldType == (int)SDConstants.HandheldType.MagicBall) {
			return true;
		} else if (handheldType == (int)SDConstants.HandheldType.Sword) {
			if (careerType == SDConstants.CareerType.Soldier || careerType == SDConstants.CareerType.Paladin || careerType == SDConstants.CareerType.Angel) {
				return true;
			}
		} else if (handheldType == (int)SDConstants.HandheldType.Knife) {
			if (careerType == SDConstants.CareerType.Archer || careerType == SDConstants.CareerType.Thief || careerType == SDConstants.CareerType.Angel) {
				return true;
			}
		} else if (handheldType == (int)SDConstants.HandheldType.Wand) {
			if (careerType == SDConstants.CareerType.Mage || careerType == SDConstants.CareerType.Priest || careerType == SDConstants.CareerType.Elf || careerType == SDConstants.CareerType.Angel) {
				return true;
			}
		} else if (handheldType == (int)SDConstants.HandheldType.Bow) {
			if (careerType == SDConstants.CareerType.Archer || careerType == SDConstants.CareerType.Thief || careerType == SDConstants.CareerType.Angel) {
				return true;
			}
		} else if (handheldType == (int)SDConstants.HandheldType.Gun) {
			if (careerType == SDConstants.CareerType.Archer || careerType == SDConstants.CareerType.Thief || careerType == SDConstants.CareerType.Angel) {
				return true;
			}
		} else if (handheldType == (int)SDConstants.HandheldType.Shield) {
			if (careerType == SDConstants.CareerType.Mage || careerType == SDConstants.CareerType.Priest || careerType == SDConstants.CareerType.Elf || careerType == SDConstants.CareerType.Angel) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Mirrors checkHandheldSuitCareer's groups. Unmatched types append the NONE text.
	/// </summary>
	public string getHandheldSuitCareerText(int handheldType) {
		string ret = SDGameManager.T("SUIT_CAREER");
		if (handheldType == (int)SDConstants.HandheldType.MagicBall) {
			ret += SDGameManager.T("ALL_CAREER");
		} else if (handheldType == (int)SDConstants.HandheldType.Sword) {
			ret += SDGameManager.T("Soldier") + " " + SDGameManager.T("Paladin") + " " + SDGameManager.T("Angel");
		} else if (handheldType == (int)SDConstants.HandheldType.Knife) {
			ret += SDGameManager.T("Archer") + " " + SDGameManager.T("Theft") + " " + SDGameManager.T("Angel");
		} else if (handheldType == (int)SDConstants.HandheldType.Wand) {
			ret += SDGameManager.T("Mage") + " " + SDGameManager.T("Priest") + " " + SDGameManager.T("Elf") + " " + SDGameManager.T("Angel");
		} else if (handheldType == (int)SDConstants.HandheldType.Bow) {
			ret += SDGameManager.T("Archer") + " " + SDGameManager.T("Theft") + " " + SDGameManager.T("Angel");
		} else if (handheldType == (int)SDConstants.HandheldType.Gun) {
			ret += SDGameManager.T("Archer") + " " + SDGameManager.T("Theft") + " " + SDGameManager.T("Angel");
		} else if (handheldType == (int)SDConstants.HandheldType.Shield) {
			ret += SDGameManager.T("Mage") + " " + SDGameManager.T("Priest") + " " + SDGameManager.T("Elf") + " " + SDGameManager.T("Angel");
		} else {
			ret += SDGameManager.T("NONE");
		}
		return ret;
	}
	
	/// <summary>
	/// Same filter for stones, using checkStoneSuitCareer.
	/// </summary>
	public List<GDEStoneData> GetAllUnequipStonesByCareerType(SDConstants.CareerType careerType, bool listOrder = false) {
		List<GDEStoneData> equipStones = new List<GDEStoneData>();
		List<GDEStoneData> stoneDatas = PersistentSingleton<SDDataManager>.Instance.GetAllUnequipStones(listOrder);
		foreach (GDEStoneData data in stoneDatas) {
			if (checkStoneSuitCareer(data.stoneType, careerType)) {
				equipStones.Add(data);
			}
		}
		return equipStones;
	}
	
	/// <summary>
	/// UnEquiped fits all careers, Stone1 fits the melee group and Stone2 the Archer, Thief and
	/// Angel group. Stone3 matches no career.
	/// </summary>
	public bool checkStoneSuitCareer(int stoneType, SDConstants.CareerType careerType) {
		if (stoneType == (int)SDConstants.StoneType.UnEquiped) {
			return true;
		} else if (stoneType == (int)SDConstants.StoneType.Stone1) {
			if (careerType == SDConstants.CareerType.Soldier || careerType == SDConstants.CareerType.Paladin || careerType == SDConstants.CareerType.Angel) {
				return true;
			}
		} else if (stoneType == (int)SDConstants.StoneType.Stone2) {
			if (careerType == SDConstants.CareerType.Archer || careerType == SDConstants.CareerType.Thief || careerType == SDConstants.CareerType.Angel) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Text for the stone groups. Types with no case get only the prefix.
	/// </summary>
	public string getStoneSuitCareerText(int stoneType) {
		string ret = SDGameManager.T("SUIT_CAREER");
		if (stoneType == (int)SDConstants.StoneType.UnEquiped) {
			ret += SDGameManager.T("ALL_CAREER");
		} else if (stoneType == (int)SDConstants.StoneType.Stone1) {
			ret += SDGameManager.T("Soldier") + " " + SDGameManager.T("Paladin") + " " + SDGameManager.T("Angel");
		} else if (stoneType == (int)SDConstants.StoneType.Stone2) {
			ret += SDGameManager.T("Archer") + " " + SDGameManager.T("Theft") + " " + SDGameManager.T("Angel");
		}
		return ret;
	}

	/// <summary>
	/// Uses the first armor row with this id; an unknown id gives 0. Integer maths truncates twice:
	/// mgDamage is halved before the sum, and the sum is divided by 5. With hp 100, str 20, mp 10
	/// and mgDamage 15, that is 100 + 40 + 10 + 7 = 157, then 31.
	/// </summary>
	public int getArmorFightForce(int id, int upLv) {
		int ret = 0;
		List<Dictionary<string, string>> items = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV ("armor");
		for (int i = 0; i < items.Count; i++) {
			Dictionary<string, string> dict = items [i];
			if (getInteger (dict ["id"]) == id) {
				int base_hp = PersistentSingleton<SDDataManager>.Instance.getInteger (dict ["hp"]);
				int base_str = PersistentSingleton<SDDataManager>.Instance.getInteger (dict ["str"]);
				int base_mp = PersistentSingleton<SDDataManager>.Instance.getInteger (dict ["mp"]);
				int base_mgDamage = PersistentSingleton<SDDataManager>.Instance.getInteger (dict ["mgDamage"]);
				ret = 1 * base_hp + 2 * base_str + 1 * base_mp + 1 * base_mgDamage / 2;
				ret /= 5;
				break;
			}
		}
		return ret;
	}
	
	/// <summary>
	/// Same weighted sum and truncation over the handheld table.
	/// </summary>
	public int getHandheldFightForce(int id, int upLv) {
		int ret = 0;
		List<Dictionary<string, string>> items = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV ("handheld");
		for (int i = 0; i < items.Count; i++) {
			Dictionary<string, string> dict = items [i];
			if (PersistentSingleton<SDDataManager>.Instance.getInteger (dict ["id"]) == id) {
				int base_hp = PersistentSingleton<SDDataManager>.Instance.getInteger (dict ["hp"]);
				int base_str = PersistentSingleton<SDDataManager>.Instance.getInteger (dict ["str"]);
				int base_mp = PersistentSingleton<SDDataManager>.Instance.getInteger (dict ["mp"]);
				int base_mgDamage = PersistentSingleton<SDDataManager>.Instance.getInteger (dict ["mgDamage"]);
				ret = 1 * base_hp + 2 * base_str + 1 * base_mp + 1 * base_mgDamage / 2;
				ret /= 5;
				break;
			}
		}
		return ret;
	}
	
	/// <summary>
	/// Same weighted sum and truncation over the stone table.
	/// </summary>
	public int getStoneFightForce(int id, int upLv) {
		int ret = 0;
		List<Dictionary<string, string>> items = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV ("stone");
		for (int i = 0; i < items.Count; i++) {
			Dictionary<string, string> dict = items [i];
			if (PersistentSingleton<SDDataManager>.Instance.getInteger (dict ["id"]) == id) {
				int base_hp = PersistentSingleton<SDDataManager>.Instance.getInteger (dict ["hp"]);
				int base_str = PersistentSingleton<SDDataManager>.Instance.getInteger (dict ["str"]);
				int base_mp = PersistentSingleton<SDDataManager>.Instance.getInteger (dict ["mp"]);
				int base_mgDamage = PersistentSingleton<SDDataManager>.Instance.getInteger (dict ["mgDamage"]);
				ret = 1 * base_hp + 2 * base_str + 1 * base_mp + 1 * base_mgDamage / 2;
				ret /= 5;
				break;
			}
		}
		return ret;
	}
	
	/// <summary>
	/// The caller names the table. The price is read from the first row with a matching id in its
	/// buyPrice-gold column, and an unknown id gives Number.Zero.
	/// </summary>
	public Number getItemBuyPrice(string itemFileName, int id) {
		Number price = Number.Zero;
		List<Dictionary<string, string>> items = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV (itemFileName);
		for (int i = 0; i < items.Count; i++) {
			Dictionary<string, string> dict = items [i];
			if (getInteger (dict ["id"]) == id) {
				price = new Number(dict ["buyPrice-gold"]);
				break;
			}
		}
		return price;
	}
    
    /// <summary>
    /// Returns the lv of the first knightLvUp row whose allExp is above exp. With rows (lv 1,
    /// allExp 100) and (lv 2, allExp 300), an exp of 150 gives 2. Exp at or beyond every row gives
    /// 60.
    /// </summary>
    public int getLevelByExp(Number exp) {
		int curLv = 60;
		List<Dictionary<string, string>> curExpList = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV ("knightLvUp");
		for (int i = 0; i < curExpList.Count; i++) {
			Dictionary<string, string> dict = curExpList [i];
			if (new Number(dict ["allExp"]) > exp) {
				curLv = PersistentSingleton<SDDataManager>.Instance.getInteger (dict ["lv"]);
				break;
			}
		}
		return curLv;
	}
	
	/// <summary>
	/// Adds exp to the hero's stored text, then caps it at the cap for lv plus starNumUpgradeTimes.
	/// The hero is looked up by hashcode with GetHeroOwnedByHashcode.
	/// </summary>
	public void addKnightExp(int heroHashcode, Number expAdd) {
        GDEHeroData heroData = GetHeroOwnedByHashcode(heroHashcode);
        Number baseVal = Number.Zero;
		heroData.n_exp = baseVal.ConvertNumberToString (new Number(heroData.n_exp) + expAdd);
		// When getMaxExpByLv finds no row it returns zero, and this cap then sets any positive exp
		// to zero.
		if (new Number(heroData.n_exp) > getMaxExpByLv (heroData.lv + heroData.starNumUpgradeTimes)) {
            heroData.n_exp = baseVal.ConvertNumberToString(getMaxExpByLv(heroData.lv + heroData.starNumUpgradeTimes));
		}
	}
	
	/// <summary>
	/// Maps the argument to a level cap, then returns the allExp of the row whose lv is one below
	/// that cap. An argument of 2 gives a cap of 30 and the allExp of row lv 29. No such row gives
	/// Number.Zero.
	/// </summary>
	public Number getMaxExpByLv(int lv) {
		Number maxExp = Number.Zero;
        int maxLv = getMaxLvByRarity(lv);
		List<Dictionary<string, string>> curExpList = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV ("knightLvUp");
		for (int i = 0; i < curExpList.Count; i++) {
			Dictionary<string, string> dict = curExpList [i];
			if (getInteger (dict ["lv"]) == maxLv - 1) {
				maxExp = new Number(dict ["allExp"]);
				break;
			}
		}
		return maxExp;
	}
	
	/// <summary>
	/// A linear cap: 0 gives 10, 1 gives 20 and 2 gives 30.
	/// </summary>
	public int getMaxLvByRarity(int lv) {
        return lv * 10 + 10;
    }
	
	/// <summary>
	/// Knight version of getCurrentForgeLvExp. The row allExp is read with getInteger here, so a
	/// cell beyond int range counts as 0 in this comparison. getLevelByExp reads the same column as
	/// a Number.
	/// </summary>
	public Number getCurrentLvExp(Number exp) {
		Number curLvExp = Number.Zero;
		List<Dictionary<string, string>> curExpList = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV ("knightLvUp");
		for (int i = 0; i < curExpList.Count; i++) {
			Dictionary<string, string> dict = curExpList [i];
			if (getInteger (dict ["allExp"]) > exp) {
				Number preExp = i > 0 ? new Number(curExpList [i - 1] ["allExp"]) : Number.Zero;
				curLvExp = exp - preExp;
				break;
			}
		}
		return curLvExp;
	}
	
	/// <summary>
	/// Returns the reqExp of the row getCurrentLvExp picks, or zero once exp reaches every row's
	/// allExp.
	/// </summary>
	public Number getNextLvExp(Number exp) {
		Number nextLvExp = Number.Zero;
		List<Dictionary<string, string>> curExpList = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV ("knightLvUp");
		for (int i = 0; i < curExpList.Count; i++) {
			Dictionary<string, string> dict = curExpList [i];
			if (getInteger (dict ["allExp"]) > exp) {
				nextLvExp = new Number(dict ["reqExp"]);
				break;
			}
		}
		return nextLvExp;
	}
}
