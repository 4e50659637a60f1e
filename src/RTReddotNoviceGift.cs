/*
 * Tracks three novice gifts unlocked at best pass levels 15, 30 and 50, each open for one day. A
 * gift not yet shown is marked shown with its start time once the level is reached. A shown,
 * unfinished gift either shows the dot or, after a full day, is marked finished. Gifts are checked
 * in order and any dot ends the check, so a later gift is not started while an earlier one is
 * still open.
 */
using UnityEngine;
using GameDataEditor;
using System;
using System.Globalization;

public class RTRedDotNoviceGift : RTBasicRedDotController
{    
	    
	public override void CheckRedDot() 
	{
		hideRedDot();

		//gift1
		int maxLevel = PersistentSingleton<SDDataManager>.Instance.GetMaxPassLevel();
		if (PersistentSingleton<SDDataManager>.Instance.settingData.NoviceGift1Showed == 0) {
			// Showing the gift stamps the start time in yyyyMMddHHmmss, which the one-day expiry
			// below reads back.
			if (maxLevel >= 15) {
				PersistentSingleton<SDDataManager>.Instance.settingData.NoviceGift1Showed = 1;
				string myTime = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime().ToString("yyyyMMddHHmmss");
				PersistentSingleton<SDDataManager>.Instance.settingData.NoviceGift1StartTTime = myTime;
				showRedDot();
				return;
			}
		} else {//Showed
			if( PersistentSingleton<SDDataManager>.Instance.settingData.NoviceGift1Finish==0	){
				DateTime startTime;

				DateTime gameTime = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime();
				// On a parse failure startTime is DateTime.MinValue, so the day count is large and
				// the gift is marked finished.
				DateTime.TryParseExact(PersistentSingleton<SDDataManager>.Instance.settingData.NoviceGift1StartTTime, "yyyyMMddHHmmss", CultureInfo.CurrentCulture, DateTimeStyles.None, out startTime);
				TimeSpan diff = gameTime.Subtract (startTime);
				int  days = diff.Days; 
				// Only whole days count. Started at 10:00, a check at 09:00 the next day gives 0
				// days and shows the dot, while 10:00 gives 1 and finishes the gift.
				if (days >=	1 ) {
					//expired
					PersistentSingleton<SDDataManager>.Instance.settingData.NoviceGift1Finish = 1;
				} else {
					//not expried but not finish
					showRedDot();
					return;
				}
			}
		}

		//gift2
		if (PersistentSingleton<SDDataManager>.Instance.settingData.NoviceGift2Showed == 0) {
			// Gift 2 follows the same steps with its own fields and a level 30 threshold.
			if (maxLevel >= 30) {
				PersistentSingleton<SDDataManager>.Instance.settingData.NoviceGift2Showed = 1;
				string myTime = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime().ToString("yyyyMMddHHmmss");
				PersistentSingleton<SDDataManager>.Instance.settingData.NoviceGift2StartTTime = myTime;
				showRedDot();
				return;
			}
		} else {//Showed
			if( PersistentSingleton<SDDataManager>.Instance.settingData.NoviceGift2Finish==0	){
				DateTime startTime;

				DateTime gameTime = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime();
				DateTime.TryParseExact(PersistentSingleton<SDDataManager>.Instance.settingData.NoviceGift2StartTTime, "yyyyMMddHHmmss", CultureInfo.CurrentCulture, DateTimeStyles.None, out startTime);
				TimeSpan diff = gameTime.Subtract (startTime);
				int  days = diff.Days; 
				if (days >=	1 ) {
					//expired
					PersistentSingleton<SDDataManager>.Instance.settingData.NoviceGift2Finish = 1;
				} else {
					//not expried but not finish
					showRedDot();
					return;
				}
			}
		}

		//gift3
		if (PersistentSingleton<SDDataManager>.Instance.settingData.NoviceGift3Showed == 0) {
			// This is reached only when gifts 1 and 2 are finished or not yet due.
			if (maxLevel >= 50) {
				PersistentSingleton<SDDataManager>.Instance.settingData.NoviceGift3Showed = 1;
				string myTime = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime().ToString("yyyyMMddHHmmss");
				PersistentSingleton<SDDataManager>.Instance.settingData.NoviceGift3StartTTime = myTime;

				showRedDot();
				return;
			}
		} else {//Showed
			if( PersistentSingleton<SDDataManager>.Instance.settingData.NoviceGift3Finish==0	){
				DateTime startTime;

				DateTime gameTime = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime();
				DateTime.TryParseExact(PersistentSingleton<SDDataManager>.Instance.settingData.NoviceGift3StartTTime, "yyyyMMddHHmmss", CultureInfo.CurrentCulture, DateTimeStyles.None, out startTime);
				TimeSpan diff = gameTime.Subtract (startTime);
				int  days = diff.Days; 
				if (days >=	1 ) {
					//expired
					PersistentSingleton<SDDataManager>.Instance.settingData.NoviceGift3Finish = 1;
				} else {
					//not expried but not finish
					showRedDot();
					return;
				}
			}
		}
	}

	
}
