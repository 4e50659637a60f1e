/*
 * Shows the forge dot when the player holds enough materials for some forge type at the current
 * forge level. For each type 0 to 3 in order, CheckRedDot finds the "forgeMaterial" row for that
 * level and type, lets parseMaterials load up to four id and count slots into the public fields,
 * and compares holdings. The first type that passes is stored in forgeType and ends the check. The
 * material fields are working state rewritten on each pass.
 */
using UnityEngine;
using System.Collections.Generic;
using GameDataEditor;

public class RTReddotForge : RTBasicRedDotController
{    
	public int materialId1;
	public int materialReqNum1;
	public int materialId2;
	public int materialReqNum2;
	public int materialId3;
	public int materialReqNum3;
	public int materialId4;
	public int materialReqNum4;
	public SDConstants.ForgeType forgeType;
	    
	public override void CheckRedDot() 
	{
		Debug.Log("Pelnolix CheckRedDot:Forge");
		hideRedDot();


		int level = PersistentSingleton<SDDataManager>.Instance.getForgeLevel();

		List<Dictionary<string, string>> shopDatas = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("forgeMaterial");

		for(int i=0;i<4;i++){
			for (int k=0;k<shopDatas.Count;k++) {
				Dictionary<string, string> shopData = shopDatas [k];
				// When no row matches, parseMaterials is skipped and the slots keep the values
				// from the previous pass or call.
				if (PersistentSingleton<SDDataManager>.Instance.getInteger (shopData ["level"]) == level) {
					if (PersistentSingleton<SDDataManager>.Instance.getInteger (shopData ["type"]) == i) { 
						parseMaterials (shopData ["materials"]);
						break;
					}
				}
			}

			int haveNum1 = PersistentSingleton<SDDataManager>.Instance.getMaterialNum (materialId1);
			int haveNum2 = PersistentSingleton<SDDataManager>.Instance.getMaterialNum (materialId2);
			int haveNum3 = PersistentSingleton<SDDataManager>.Instance.getMaterialNum (materialId3);
			int haveNum4 = PersistentSingleton<SDDataManager>.Instance.getMaterialNum (materialId4);
			// Slots cleared to id 0 require 0, so they pass whenever getMaterialNum returns zero
			// or more.
			if (haveNum1 >= materialReqNum1 && haveNum2 >= materialReqNum2 && haveNum3 >= materialReqNum3 && haveNum4 >= materialReqNum4) {
				// The loop index becomes the enum value, matching the CSV type numbers 0 to 3.
				forgeType = (SDConstants.ForgeType)i;
				showRedDot();
				break;
			}
		}
	}


	/// <summary>
	/// The format is "id:count|id:count". For example, "3:10|7:2" sets slot 1 to id 3 needing 10
	/// and slot 2 to id 7 needing 2. Slots 2 to 4 are cleared first and are set only when
	/// the string has that many entries. Entries after the fourth are ignored.
	/// </summary>
	public void parseMaterials(string forgeMaterialStr){
		string[] materials = forgeMaterialStr.Split('|');

		materialId2 = 0;
		materialReqNum2 = 0;
		materialId3 = 0;
		materialReqNum3 = 0;
		materialId4 = 0;
		materialReqNum4 = 0;

		for(int i=0;i<materials.Length;i++){
			string[] materialSplit = materials [i].Split (':');

			if (i == 0) {
				// Each entry needs an id and a count separated by a colon. A missing count throws
				// IndexOutOfRangeException.
				materialId1 = PersistentSingleton<SDDataManager>.Instance.getInteger (materialSplit [0]);
				materialReqNum1 = PersistentSingleton<SDDataManager>.Instance.getInteger (materialSplit [1]);
			} else if (i == 1) {
				materialId2 = PersistentSingleton<SDDataManager>.Instance.getInteger (materialSplit [0]);
				materialReqNum2 = PersistentSingleton<SDDataManager>.Instance.getInteger (materialSplit [1]);
			} else if (i == 2) {
				materialId3 = PersistentSingleton<SDDataManager>.Instance.getInteger (materialSplit [0]);
				materialReqNum3 = PersistentSingleton<SDDataManager>.Instance.getInteger (materialSplit [1]);
			} else if (i == 3) {
				materialId4 = PersistentSingleton<SDDataManager>.Instance.getInteger (materialSplit [0]);
				materialReqNum4 = PersistentSingleton<SDDataManager>.Instance.getInteger (materialSplit [1]);
			}
		}
	}
}
