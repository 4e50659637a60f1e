/*
 * Shows the dot when the parent RTSingleJob has reached its gold maximum.
 */
using UnityEngine;
using GameDataEditor;

public class RTRedDotSingleJob : RTBasicRedDotController
{    
	protected RTSingleJob job;

    void Start () {
		if (job == null) {
			job = this.GetComponentInParent <RTSingleJob>();
		}
    }


	public override void CheckRedDot() 
	{	
		Debug.Log("Pelnolix CheckRedDot:SingleJob");
		// The lookup is repeated so that a check running before Start still finds the job.
		if (job == null) {
			job = this.GetComponentInParent <RTSingleJob>();
		}
		hideRedDot();		
		if (job != null) {
			if (job.goldCurrNum >= job.goldMaxNum) {
				showRedDot ();
			}
		}
	}

}
