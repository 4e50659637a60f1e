/*
 * Shows the red dot when wood reaches 10, stone 50 or copper 500; any one of these is enough.
 */
using UnityEngine;

public class RTRedDotExchange : RTBasicRedDotController
{
	public override void CheckRedDot(){
		Debug.Log ("Dana CheckRedDot:Exchange");
		hideRedDot ();
		if (PersistentSingleton<SDDataManager>.Instance.getWoodNum() >= 10||PersistentSingleton<SDDataManager>.Instance.getStoneNum() >= 50||PersistentSingleton<SDDataManager>.Instance.getCopperNum() >= 500) {
			showRedDot ();
		}
	}
}
