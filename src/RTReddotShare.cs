/*
 * Shows the share dot at random on 20 percent of checks, since Random.Range returns 0 to 99 here.
 */
using UnityEngine;
using GameDataEditor;

public class RTReddotShare : RTBasicRedDotController
{    
	    
	public override void CheckRedDot() 
	{
		Debug.Log("Pelnolix CheckRedDot:Train");
		hideRedDot();

		if (Random.Range (0, 100) < 20) {
			showRedDot();
		}
	}
}
