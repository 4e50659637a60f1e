using UnityEngine;

/// <summary>
/// The start scene: its start button enters the home scene. The device checks of the login flow
/// and the kingdom-name panel live here.
/// </summary>
public class RTStartScene : MonoBehaviour
{
	public Transform kingdomNamePanel;
	public bool isDeviceSupportGooglePlay;
	public bool isAllPermissionOK;

	public void startBtnTapped()
	{
		SLLoadingSceneController.loadingScenePreAnimationName = string.Empty;
		SLLoadingSceneController.LoadScene("HomeScene");
	}
}
