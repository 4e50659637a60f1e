/*
 * Saves the GDE data locally every 60 s and writes a backup every 401 s, counting only while
 * SDDataManager and its playerData exist. Each 60 s save also starts IESaveToLeanCloudAuto. Local
 * saves also happen when the app loses focus or is paused.
 */
using UnityEngine;
using System.Collections;

public class RTSaveDataPerMin : MonoBehaviour {

    public RTObmeLioLeanCloud saveManager;
	public float t=60f;
	public float backupt=401f;

	void Update () {
        if (PersistentSingleton<SDDataManager>.Instance && PersistentSingleton<SDDataManager>.Instance.playerData != null)
		{
			// Unscaled time keeps both timers running when Time.timeScale is 0.
			t-=Time.unscaledDeltaTime;
			if(t<=0){
				t=60f;
				GameDataEditor.GDEDataManager.Save();

				StartCoroutine(IESaveToLeanCloudAuto());
            }
			backupt-=Time.unscaledDeltaTime;
		}
		// The backup check sits outside the guard, but backupt only decreases inside it.
		if(backupt<=0){
			backupt=401f;
			GameDataEditor.GDEDataManager.SaveBackup();
		}
	}

	public IEnumerator IESaveToLeanCloudAuto(){
		// The cloud upload waits 3 s after the local save and only runs on the OBMELIO channel for
		// a player with a user id.
		yield return new WaitForSeconds(3);
		if (PersistentSingleton<SDGameManager>.Instance.channelType == SDConstants.ChannelType.OBMELIO && PersistentSingleton<RTObmeLioPay>.Instance.p_userId != string.Empty && saveManager != null)
        {
            saveManager.uploadData();
        }
	}

	void OnApplicationFocus(bool focus)
	{
		if (PersistentSingleton<SDDataManager>.Instance && PersistentSingleton<SDDataManager>.Instance.playerData != null && !focus)
		{
			GameDataEditor.GDEDataManager.Save();
		}
	}
	void OnApplicationPause(bool pauseStatus)
	{
		if (PersistentSingleton<SDDataManager>.Instance && PersistentSingleton<SDDataManager>.Instance.playerData != null && pauseStatus)
		{
			GameDataEditor.GDEDataManager.Save();
		}
	}
}
