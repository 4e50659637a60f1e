using UnityEngine;

/// <summary>
/// Picks which local notification to use on pause and clears notifications on focus. The
/// notification methods build text only.
/// </summary>
public class RTPushManager : MonoBehaviour {

	private AndroidJavaObject m_ANObj = null;


	public int id = 0 ;

	public void OnApplicationPause (bool pause) {
		// With push enabled, pauses step through a 10-minute, then a 20-minute, then a daily
		// notice, marking each step in settingData. On the first pause both PushPermission and
		// PushNoti10 are 0, so pushNotiAfter10Min runs twice.
		if (pause) {
			Debug.Log("Nora OnApplicationPause true");
			if( PersistentSingleton<SDDataManager>.Instance.settingData.enablePush ){
				if (PersistentSingleton<SDDataManager>.Instance.settingData.PushPermission == 0) {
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
	/// Only builds the localized title and text; nothing is scheduled here.
	/// </summary>
	public void pushNotiAfter10Min() {
		string title =  SDGameManager.T ("NOTI_TITLE_HERO") ;
		string content =  SDGameManager.T ("NOTI_1"); 
    }
		
	public void pushNotiAfter20Min() {
		string title = SDGameManager.T ("NOTI_TITLE");
		string content =  SDGameManager.T ("NOTI_2"); 
		
	}
		
	public void pushNotiDaily() {
		string title = SDGameManager.T ("NOTI_TITLE") ;
		string content = SDGameManager.T ("NOTI_3") ;
	}

	public void clearPush () {

	}

	public void requestPushPermission(){

	}


	private bool InitNotificator ()
	{
		return true ;
	}
}
