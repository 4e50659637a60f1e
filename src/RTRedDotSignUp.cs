/*
 * Decides whether the sign-up entry needs a red dot and keeps the sign-up cycle in settingData.
 * CheckRedDot compares the whole days since firstDaySignUpTime with signUpTimes and may restart
 * the cycle by writing today and zero back. It also shows the dot when the daily sign-up item, the
 * daily gem or a fund reward is still open.
 */
using UnityEngine;
using GameDataEditor;
using System;
using System.Globalization;

public class RTRedDotSignUp : RTBasicRedDotController {

	public override void CheckRedDot()
	{
		hideRedDot();

		string firstDay = PersistentSingleton<SDDataManager>.Instance.settingData.firstDaySignUpTime;

		DateTime firstDayDt = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime();
		// TryParseExact sets its out value to DateTime.MinValue on failure, which replaces the
		// current time assigned above. An unreadable day therefore gives a very large day count.
		DateTime.TryParseExact(firstDay, "yyyyMMdd", CultureInfo.CurrentCulture, DateTimeStyles.None, out firstDayDt);	

		int signTime =  PersistentSingleton<SDDataManager>.Instance.settingData.signUpTimes;
		DateTime gameTime = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime();
		TimeSpan diff = gameTime.Subtract (firstDayDt);

		int  days = diff.Days; 
		// With signUpTimes 2, a gap of 2 days shows the dot. A gap of 3 shows it and restarts the
		// cycle in the else branch, and a gap of 1 shows nothing here.
		if (signTime == 0 || days == signTime) {
			showRedDot ();
			if (signTime == 0) {
				PersistentSingleton<SDDataManager>.Instance.settingData.firstDaySignUpTime = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime().ToString("yyyyMMdd");
			}
			// A gap of seven or more days, or a day in the future, restarts the cycle from today
			// with a zero count.
			if (days >= 7 || days < 0) {
				PersistentSingleton<SDDataManager>.Instance.settingData.firstDaySignUpTime = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime().ToString("yyyyMMdd");
				PersistentSingleton<SDDataManager>.Instance.settingData.signUpTimes = 0;
			}
		} else {
			if (days > signTime) {
				showRedDot ();
				PersistentSingleton<SDDataManager>.Instance.settingData.firstDaySignUpTime = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime().ToString("yyyyMMdd");
				PersistentSingleton<SDDataManager>.Instance.settingData.signUpTimes = 0;
			}
		}


		if (checkSignUp7Item () || checkDailyGem () || checkFond ()) {
			showRedDot ();
		}
	}

	public bool checkSignUp7Item(){
		// An empty stored day is replaced with a fixed day string and saved, so the comparison
		// below returns true.
		if (PersistentSingleton<SDDataManager>.Instance.settingData.lastSignUpTime == string.Empty) {
			PersistentSingleton<SDDataManager>.Instance.settingData.lastSignUpTime = "19700101";
		}
		string lastSignUp7Time = PersistentSingleton<SDDataManager>.Instance.settingData.lastSignUpTime;
		if (lastSignUp7Time == PersistentSingleton<SDDataManager> .Instance.getMyCurrTime().ToString("yyyyMMdd")) {
			return false;
		} else {
			return true;
		}
	}

	public bool checkDailyGem(){
		if (PersistentSingleton<SDDataManager>.Instance.settingData.lastGetDailyGem5Time == string.Empty) {
			PersistentSingleton<SDDataManager>.Instance.settingData.lastGetDailyGem5Time = "19700101";
		}
		string lastGetDailyGem5Time = PersistentSingleton<SDDataManager>.Instance.settingData.lastGetDailyGem5Time;
		if (PersistentSingleton<SDDataManager>.Instance.getMyCurrTime().ToString("yyyyMMdd") == lastGetDailyGem5Time) {
			return false;
		} else {
			return true;
		}
	}

	public bool checkFond(){
		if (PersistentSingleton<SDDataManager>.Instance.settingData.fondPurchaseState == false) {
			return false;
		}

		// The loop checks the first ten thresholds. With best level 250, entries 0 to 2 qualify,
		// and any of those still marked 0 in fondGotState returns true.
		int[] fondLevel = new int[]{0,100,200,300,400,500,600,700,800,900,1000};

		int currLevel = PersistentSingleton<SDDataManager>.Instance.GetNewBestLevel();
		for (int i = 0; i < 10; i++) {
			if (currLevel >= fondLevel [i] && PersistentSingleton<SDDataManager> .Instance.settingData.fondGotState [i] == 0) {
				return true;
			}
		}
		return false;
	}

}
