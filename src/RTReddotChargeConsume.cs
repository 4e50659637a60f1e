/*
 * Shows the red dot when either the charge total or the gems consumed reach a tier whose claimed
 * flag is still 0.
 */
using UnityEngine;

public class RTReddotChargeConsume : RTBasicRedDotController
{
	public override void CheckRedDot(){
		hideRedDot ();
		if (checkCharge () || checkConsume ()) {
			showRedDot ();
		}
	}
	public bool checkCharge(){
		// Tier i pairs with chargeGotState[i]. For example, a charge total of 60 reaches tiers 0
		// to 2, so any of those flags at 0 qualifies.
		int[] reqNum = { 6, 28, 50, 100, 300, 500, 1000, 2000, 3000, 5000 };
		int currNum = PersistentSingleton<SDDataManager>.Instance.playerData.playerChargeNum;
		for (int i = 0; i < 10; i ++) {
			if (currNum >= reqNum [i] && PersistentSingleton<SDDataManager>.Instance.settingData.chargeGotState [i] == 0) {
				return true;
			}
		}
		return false;
	}

	public bool checkConsume(){
		int[] reqNum = { 100, 500, 1000, 3000, 5000, 10000, 20000, 30000, 40000, 50000 };
		int currNum = PersistentSingleton<SDDataManager>.Instance.playerData.playerConsumeGemNum;
		for (int i = 0; i < 10; i ++) {
			if (currNum >= reqNum [i] && PersistentSingleton<SDDataManager>.Instance.settingData.consumeGotState [i] == 0) {
				return true;
			}
		}
		return false;
	}
}
