/*
 * Shows the red dot when owned heroes are left out of a battle team that is below
 * getCurrKnightBattleNum. For example, 5 heroes with 3 in the team and a limit of 4 qualifies.
 */
using UnityEngine;

public class RTRedDotAutoEquipKnight : RTBasicRedDotController
{
	public override void CheckRedDot(){
		Debug.Log ("Dana CheckRedDot:AutoEquipKnight");
		hideRedDot ();
		int totalHeroNum = PersistentSingleton<SDDataManager>.Instance.GetHeroOwned ().Count;
		int currBattleNum = PersistentSingleton<SDDataManager>.Instance.GetHeroInBattleTeamNum ();
		if (totalHeroNum > currBattleNum && currBattleNum < PersistentSingleton<SDDataManager>.Instance.getCurrKnightBattleNum()) {
			showRedDot ();
		}
	}
}
