/*
 * Schedules local notifications when the app is paused and clears them when focus returns. Pauses
 * step through a 10-minute reminder, then a 20-minute reminder, then a daily one, as the
 * PushNoti10 and PushNoti20 settings move from 0 to 1. All scheduling and clearing goes through
 * the current activity, which is looked up once and cached.
 */
using UnityEngine;

/// <summary>
/// Picks which local notification to use on pause and hands it to the device's notifier; clears
/// notifications on focus.
/// </summary>
public class RTPushManager : MonoBehaviour {

	private AndroidJavaObject m_ANObj = null;


	public int id = 0 ;

	public void OnApplicationPause (bool pause) {
		// Nothing is scheduled unless enablePush is on. For example, the first pause sets
		// PushNoti10 to 1 and schedules the 10-minute reminder. The second sets PushNoti20 to 1
		// and schedules the 20-minute one, and every later pause schedules the daily one.
		if (pause) {
			Debug.Log("Nora OnApplicationPause true");
			if( PersistentSingleton<SDDataManager>.Instance.settingData.enablePush ){
				if (PersistentSingleton<SDDataManager>.Instance.settingData.PushPermission == 0) {
					// PushPermission is also moved from 0 to 1 once. On that same pause, the
					// 10-minute reminder is requested again by the branch below if PushNoti10 is
					// still 0.
					PersistentSingleton<SDDataManager>.Instance.settingData.PushPermission = 1 ;
					pushNotiAfter10Min();
				}
                if (PersistentSingleton<SDDataManager>.Instance.settingData.PushNoti10 == 0)
                {
                    PersistentSingleton<SDDataManager>.Instance.settingData.PushNoti10 = 1;
                    pushNotiAfter10Min();
                }else if (PersistentSingleton<SDDataManager>.Instance.settingData.PushNoti20 == 0)
				{
                    PersistentSingleton<SDDataManager>.Instance.settingData.PushNoti20 = 1;
					pushNotiAfter20Min();
                }else{
					pushNotiDaily();
				}
			}
		} else {
			Debug.Log ("Nora OnApplicationPause false");
		}
		
	}
		
	public void OnApplicationFocus (bool focus) {
		if (focus) {
			Debug.Log ("Nora OnApplicationFocus true");
			clearPush ();
		} else {
			Debug.Log ("Nora OnApplicationFocus false");
		}
	}

	/// <summary>
	/// Builds the localized title and text and schedules them on the device.
	/// </summary>
	public void pushNotiAfter10Min() {
		string title =  SDGameManager.T ("NOTI_TITLE_HERO") ;
		string content =  SDGameManager.T ("NOTI_1"); 
		// 600, 1200 and 86400 are 10 minutes, 20 minutes and one day counted in seconds, matching
		// the three method names.
		if (InitNotificator ()) m_ANObj.Call ("pushNotification", title, content, 600);
    }
		
	public void pushNotiAfter20Min() {
		string title = SDGameManager.T ("NOTI_TITLE");
		string content =  SDGameManager.T ("NOTI_2"); 
		if (InitNotificator ()) m_ANObj.Call ("pushNotification", title, content, 1200);
	}
		
	public void pushNotiDaily() {
		string title = SDGameManager.T ("NOTI_TITLE") ;
		string content = SDGameManager.T ("NOTI_3") ;
		if (InitNotificator ()) m_ANObj.Call ("pushNotification", title, content, 86400);
	}

	public void clearPush () {
		if (InitNotificator ()) m_ANObj.Call ("clearNotification");
	}

	public void requestPushPermission(){

	}


	/// <summary>
	/// Caches the activity, and returns false only when the lookup throws.
	/// </summary>
	private bool InitNotificator ()
	{
		if (m_ANObj == null)
		{
			try
			{
				AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				m_ANObj = up.GetStatic<AndroidJavaObject>("currentActivity");
			}
			catch
			{
				return false;
			}
		}
		return true ;
	}
}
