/*
 * Shows the red dot for the owned hero picked by hashcode when an equipment slot is empty and an
 * unequipped item for the hero's career exists. Slots are checked in order: armor, then both hands
 * together, then the first stone. A second stone is checked only when the hero's current data
 * allows two. The first hit shows the dot and returns.
 */
using System.Collections.Generic;
using UnityEngine;
using GameDataEditor;
using DG.Tweening;



public class RTRedDotAutoEquip : RTBasicRedDotController
{
	/// <summary>
	/// Must match an owned hero, because heroData is used without a null check.
	/// </summary>
	public int hashcode;

	public override void CheckRedDot(){
		Debug.Log ("Dana CheckRedDot:Auto Equip");
		hideRedDot ();
		GDEHeroData heroData = PersistentSingleton<SDDataManager>.Instance.GetHeroOwnedByHashcode (hashcode);
		SDDataManager.ROHeroData heroCurrData =  PersistentSingleton<SDDataManager>.Instance.GetHeroDataByID (heroData.id, heroData.starNumUpgradeTimes);
		SDConstants.CareerType careerType = (SDConstants.CareerType)PersistentSingleton<SDDataManager>.Instance.getHeroCareerById(heroData.id);
		GDEEquipmentData armor = PersistentSingleton<SDDataManager>.Instance.GetHeroEquipArmor(hashcode);
		if (armor == null || armor.equipId == 0) {
			List<GDEArmorData> unEquipArmors = PersistentSingleton<SDDataManager>.Instance.GetAllUnequipArmorsByCareerType (careerType, false);
			if (unEquipArmors != null && unEquipArmors.Count > 0) {
				showRedDot ();
				return;
			}
		}
		GDEEquipmentData masterHand = PersistentSingleton<SDDataManager>.Instance.GetHeroEquipMasterHand(hashcode);
		GDEEquipmentData slaveHand = PersistentSingleton<SDDataManager>.Instance.GetHeroEquipSlaveHand(hashcode);
		// A slot counts as empty when it has no data or equipId is 0. Either hand being empty
		// triggers the handheld check.
		if (masterHand == null || masterHand.equipId == 0||slaveHand == null || slaveHand.equipId == 0) {
			List<GDEHandheldData> handhelds = PersistentSingleton<SDDataManager>.Instance.GetAllUnequipHandheldsByCareerType (careerType, false);
			if (handhelds != null && handhelds.Count > 0) {
				showRedDot ();
				return;
			}
		}
		GDEEquipmentData stone01 = PersistentSingleton<SDDataManager>.Instance.GetHeroEquipStone (hashcode, false);
		if (stone01 == null || stone01.equipId == 0) {
			List<GDEStoneData> stones = PersistentSingleton<SDDataManager>.Instance.GetAllUnequipStonesByCareerType (careerType, false);
			if (stones != null && stones.Count > 0) {
				showRedDot ();
				return;
			}
		}
		// The second stone reuses the same unequipped stone list as the first.
		if (heroCurrData.canEquipTwoStones) {
			GDEEquipmentData stone02 = PersistentSingleton<SDDataManager>.Instance.GetHeroEquipStone (hashcode, true);
			if (stone02 == null || stone02.equipId == 0) {
				List<GDEStoneData> stones = PersistentSingleton<SDDataManager>.Instance.GetAllUnequipStonesByCareerType (careerType, false);
				if (stones != null && stones.Count > 0) {
					showRedDot ();
					return;
				}
			}
		}
	}
}
