/*
 * CheckRedDot only hides the dot. getReqNum maps stars 2, 3 and 4 to 80, 150 and 300, and any
 * other value to 20.
 */
using UnityEngine;

public class RTRedDotField : RTBasicRedDotController
{
	public override void CheckRedDot(){
		Debug.Log ("Dana CheckRedDot:Field");
		hideRedDot ();
	}
		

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
