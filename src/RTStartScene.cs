using UnityEngine;

/// <summary>
/// The start scene: its start button enters the home scene; on OBMELIO it first runs the cloud sync,
/// whose end taps it again. The device checks of the login flow and the kingdom-name panel live here.
/// </summary>
public class RTStartScene : MonoBehaviour
{
	public Transform kingdomNamePanel;
	public bool isDeviceSupportGooglePlay;
	public bool isAllPermissionOK;
	public RTObmeLioLeanCloud obmeLioLeanCloud;

	public void startBtnTapped()
	{
		if (PersistentSingleton<SDGameManager>.Instance.channelType == SDConstants.ChannelType.OBMELIO && !obmeLioLeanCloud.canEnterGameFlag)
		{
			obmeLioLeanCloud.downloadData();
			return;
		}
		SLLoadingSceneController.loadingScenePreAnimationName = string.Empty;
		SLLoadingSceneController.LoadScene("HomeScene");
	}
}
