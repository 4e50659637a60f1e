/*
 * Shows and toggles the push-notification setting. The label shows localized ON or OFF from
 * settingData.enablePush, and a tap flips that flag and refreshes the label.
 */
using UnityEngine;
using UnityEngine.UI;

public class RTAndroidPush : MonoBehaviour
{
	public Text stateText;
	public RTPushManager pushManager;
	
	// Use this for initialization
	void Start ()
	{
		UpdatePushState();
	}

	public void UpdatePushState()
	{
		if(PersistentSingleton<SDDataManager>.Instance.settingData.enablePush)
		{
			stateText.text = SDGameManager.T("ON");
		}else
		{
			stateText.text = SDGameManager.T("OFF");
		}
	}
	
	/// <summary>
	/// Changes only the in-memory setting, then redraws the label.
	/// </summary>
	public void pushBtnTapped()
	{
		if(PersistentSingleton<SDDataManager>.Instance.settingData.enablePush)
		{
			PersistentSingleton<SDDataManager>.Instance.settingData.enablePush = false;
		}else
		{
			PersistentSingleton<SDDataManager>.Instance.settingData.enablePush = true;
		}
		UpdatePushState();
	}
}
