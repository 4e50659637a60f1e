/*
 * Alternates the stored showTrainReddot flag, so the train dot shows on every other check,
 * starting with the first check after a zero flag.
 */
using UnityEngine;
using GameDataEditor;

public class RTReddotTrain : RTBasicRedDotController
{    
	    
	public override void CheckRedDot() 
	{
		hideRedDot();

		if (PersistentSingleton<SDDataManager>.Instance.settingData.showTrainReddot == 0) {
			PersistentSingleton<SDDataManager>.Instance.settingData.showTrainReddot = 1;
			showRedDot();
		} else {
			PersistentSingleton<SDDataManager>.Instance.settingData.showTrainReddot = 0;
		}
	}
}
