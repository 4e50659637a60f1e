/*
 * Shows the red dot when the best level has reached a milestone whose firstTimePassLvReward entry
 * at the same index is still 0. For example, best level 60 reaches index 1 (level 50), so entry 1
 * being 0 qualifies.
 */
using UnityEngine;

public class RTReddotActivity : RTBasicRedDotController
{
	public override void CheckRedDot(){
		hideRedDot ();
		if (checkFirstTimePassLevel ()) {
			showRedDot ();
		}
	}

	public bool checkFirstTimePassLevel(){
		int bestLevel = PersistentSingleton<SDDataManager>.Instance.GetNewBestLevel ();
		int[] lvArray = new int[] { 20, 50, 100, 200, 300, 500, 700, 1000 };
		for(int i = 0;i < 8;i ++){
            int lv = lvArray[i];
            if (bestLevel >= lv && PersistentSingleton<SDDataManager>.Instance.playerData.firstTimePassLvReward [i] == 0) {
				return true;
			}
		}
		return false;
	}
}
