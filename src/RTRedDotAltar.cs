/*
 * Shows the red dot when the stock of any of the materials 10021 to 10024 reaches getReqNum for
 * star 1 to 4.
 */
using UnityEngine;

public class RTRedDotAltar : RTBasicRedDotController
{
	public override void CheckRedDot(){
		Debug.Log ("Dana CheckRedDot:Altar");
		hideRedDot ();
		for (int i = 0; i < 4; i ++) {
			int materialId = 10021 + i;
			int currMaterialNum = PersistentSingleton<SDDataManager>.Instance.getMaterialNum (materialId);
			int reqMaterialNum =  getReqNum(i+1);
			if(currMaterialNum >= reqMaterialNum){
				showRedDot ();
				break;
			}
		}

	}


	/// <summary>
	/// Star 1, or any other value, needs 20; stars 2, 3 and 4 need 80, 150 and 300.
	/// </summary>
	public int getReqNum(int starNum){
		int reqMaterialNum = 20;
		if (starNum == 2) {
			reqMaterialNum = 80;
		}
		if (starNum == 3) {
			reqMaterialNum = 150;
		}
		if (starNum == 4) {
			reqMaterialNum = 300;
		}
		return reqMaterialNum;
	}
}
