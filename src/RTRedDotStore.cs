/*
 * Shows the store dot when the random goods have not been refreshed today and at least one of the
 * armor, handheld or stone unequipped lists is below its maximum.
 */
using UnityEngine;
using GameDataEditor;

public class RTRedDotStore : RTBasicRedDotController
{    
	    
	public override void CheckRedDot() 
	{
		Debug.Log("Pelnolix CheckRedDot:Store");
		hideRedDot();

		bool armorFull = PersistentSingleton<SDDataManager>.Instance.checkArmorUnequipedUpToMaxNum (false);
		bool handheldFull = PersistentSingleton<SDDataManager>.Instance.checkHandheldUnequipedUpToMaxNum (false);
		bool stoneFull = PersistentSingleton<SDDataManager>.Instance.checkStoneUnequipedUpToMaxNum (false);

		if (checkLastGetEquipTime ()) {
			if (!armorFull || !handheldFull || !stoneFull) {			
				showRedDot ();
			}
		}

	}


	public bool checkLastGetEquipTime(){
		bool notGot = false;
		string refreshDay = PersistentSingleton<SDDataManager>.Instance.settingData.randomGoodsRefreshTime;
		string gameDay = PersistentSingleton<SDDataManager> .Instance.getMyCurrTime().ToString("yyyyMMdd");

		// Any mismatch with today's yyyyMMdd, earlier or later, counts as not yet got.
		if (refreshDay != gameDay) {
			notGot = true;
		}
		return notGot;
	}
}
