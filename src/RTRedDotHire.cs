/*
 * Shows the hire red dot once at least knightsRefreshSeconds have passed since
 * employersRefreshTime, which is stored as yyyyMMddHHmmss.
 */
using UnityEngine;
using GameDataEditor;
using System;
using System.Globalization;

public class RTRedDotHire : RTBasicRedDotController
{
    public override void CheckRedDot()
    {
		hideRedDot();
		string goodsRefreshTime = PersistentSingleton<SDDataManager>.Instance.settingData.employersRefreshTime;
		// ParseExact throws FormatException when the stored string does not match this format.
		DateTime goodsRefreshTimeD = DateTime.ParseExact(goodsRefreshTime, "yyyyMMddHHmmss", CultureInfo.CurrentCulture);
		DateTime gameTime = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime();
		TimeSpan diff = gameTime.Subtract (goodsRefreshTimeD);
		double diffTime = diff.TotalSeconds;
		if (diffTime>=SDConstants.knightsRefreshSeconds) {
			showRedDot();
		} 
	
    }
}
