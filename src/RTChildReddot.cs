/*
 * Copies parentReddot's isShowRedDot, so the parent must be assigned and already checked.
 */
using UnityEngine;

public class RTChildReddot : RTBasicRedDotController
{

	public RTBasicRedDotController parentReddot;
	public override void CheckRedDot(){
		if (parentReddot.isShowRedDot) {
			showRedDot ();
		} else {
			hideRedDot ();
		}
	}

}
