/*
 * Below main castle level 30, each check flips settingData.showDecoReddot and shows the dot only
 * when it was 0, so the dot appears on alternate checks.
 */
using UnityEngine;

public class RTRedDotDeco : RTBasicRedDotController
{
	public override void CheckRedDot(){
		hideRedDot ();
		if (PersistentSingleton<SDDataManager>.Instance.getMainCastleLevel () >= 30) {
			return;
		}
		if (PersistentSingleton<SDDataManager>.Instance.settingData.showDecoReddot == 0) {
			PersistentSingleton<SDDataManager>.Instance.settingData.showDecoReddot = 1;
			showRedDot ();
		} else {
			PersistentSingleton<SDDataManager>.Instance.settingData.showDecoReddot = 0;
		}
	}
}
