/*
 * Refreshes the jobs panel, then shows the dot if any job's current gold has reached its maximum.
 */
using UnityEngine;
using GameDataEditor;

public class RTRedDotJobs : RTBasicRedDotController
{    
	public RTJobsPanel jobsPanel;
	    
	public override void CheckRedDot() 
	{
		Debug.Log("Pelnolix CheckRedDot:Jobs");
		hideRedDot();

		jobsPanel.initJobsPanel();

		foreach (RTSingleJob job in jobsPanel.jobs) {
			if (job.goldCurrNum >= job.goldMaxNum) {
				showRedDot ();
				break;
			}
		}
	}

}
