/*
 * Handles the Android back key and scene-level back navigation for a persistent singleton. Update
 * polls Escape behind a short cooldown, and only for the OBMELIO channel: it either exits through
 * the current Android activity or asks first. The exit call goes through InitGP, which fetches the
 * activity once and caches it. popStacks is a list of Transforms used as a stack, with add and
 * remove-last helpers. changeScene picks a back action from the active scene's name, and
 * resumeGame sets the pause flag from whether the game has finished.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class RTAndroidBackController : PersistentSingleton<RTAndroidBackController>
{
	public bool enableBackBtn = true;
	public List<Transform> popStacks;
	private AndroidJavaObject m_ANObj;

	/// <summary>
	/// Update ignores input while cdTime is above zero, and each handled Escape resets it to 0.3.
	/// For example, a second release 0.1 s after the first is dropped. The initial value also
	/// blocks input briefly after startup.
	/// </summary>
	public float cdTime = 0.3f;
	void Start()
	{
		// Discards any Transforms assigned before Start runs.
		popStacks.Clear();
	}
	void Update()
	{
		if (cdTime > 0) {
			cdTime -= Time.deltaTime;
			return;
		}
		if(!enableBackBtn)
		{
			return;
		}
		if (Input.GetKeyUp (KeyCode.Escape))
		{
			cdTime = 0.3f;
			// On any other channel, Escape does nothing here.
			if (PersistentSingleton<SDGameManager>.Instance.channelType == SDConstants.ChannelType.OBMELIO)
			{
				// When isFirstTimePopExit is true, the game exits with no prompt.
				if(PersistentSingleton<SDGameManager>.Instance.isFirstTimePopExit)
				{
					exitZY();
				}else {
					string content = SDGameManager.T("退出游戏前请使用云存档功能上传数据，以避免游戏进度丢失。是否要退出游戏？");
					SLPopoutController.CreatePopoutAlert(string.Empty, content, 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimOrCancel, (SLPopoutController c, SLPopoutController.PopoutWindowAlertActionType type) => {
                        if (type == SLPopoutController.PopoutWindowAlertActionType.OnConfirm)
						{
							exitZY();
						}else{
							// On cancel, HomeScene opens the settings panel and GameScene calls
							// popUpploadingMessage. In any other scene, cancelling only closes the
							// alert.
							string scenename = SceneManager.GetActiveScene().name;
							if(scenename == "HomeScene" ){
								PersistentSingleton<SDGameManager>.Instance.gotoSettingPanelObmeLio();
							}else if(scenename == "GameScene"){
								PersistentSingleton<SDGameManager>.Instance.popUpploadingMessage();
							}
						}
					}, "con");
				}
			}
		}
	}
	public void exitZY()
	{
		// If the activity cannot be obtained, nothing happens and no message is shown.
		if(InitGP()){
			m_ANObj.Call ("exitZY", string.Empty);
		}
	}

	/// <summary>
	/// Gets the current activity from com.unity3d.player.UnityPlayer on first use and caches it in
	/// m_ANObj. Returns false if the lookup throws or yields null, in which case the next call
	/// retries.
	/// </summary>
	private bool InitGP() 
	{
		if (m_ANObj == null) 
		{
			try 
			{
				Debug.Log("Dana Init GP......");
				AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				m_ANObj = up.GetStatic<AndroidJavaObject>("currentActivity");
			} 
			catch
			{
				Debug.Log("Dana Init GP Fail");
				return false;
			}
		}

		if (m_ANObj == null)
		{
			Debug.Log("Dana Init GP Not Found");
			return false;
		}
		return true;
	}

	public void clearStack()
	{
		popStacks.Clear();
	}

	public void addToStack(Transform trans)
	{
		popStacks.Add(trans);
	}

	public void removeFromStack()
	{
		// On an empty list this does nothing.
		if (popStacks.Count >= 1)
		{
			// List.Remove deletes the first equal entry. That is the last entry unless the same
			// Transform was also added earlier.
			popStacks.Remove(popStacks[popStacks.Count-1]);
		}
	}

	public void changeScene()
	{
		string scenename = SceneManager.GetActiveScene().name;
		// HomeScene goes straight to the Open scene with no confirmation, clearing the stack
		// first.
		if(scenename == "HomeScene" ){
			clearStack();
			SLLoadingSceneController.LoadScene( "Open" );
			SLLoadingSceneController.loadingScenePreAnimationName = string.Empty;
		}else if (scenename == "Open")
		{
			SLPopoutController.CreatePopoutAlert(string.Empty,  SDGameManager.T("ASK_QUIT_GAME"), 901,  true, SLPopoutController.PopoutWindowAlertType.ConfrimOrCancel, (SLPopoutController controller, SLPopoutController.PopoutWindowAlertActionType actionType) => {
				if (actionType == SLPopoutController.PopoutWindowAlertActionType.OnConfirm)
				{
					Debug.Log("==========================QUIT");
					Application.Quit();
				}
			}, "con");
		}else if(scenename == "GameScene"){
			// In GameScene, confirming clears the stack and loads HomeScene. It also resets the
			// game manager's goldRate to 1, turns off speed-3 mode and sets isShowInteAds back to
			// true.
			SLPopoutController.CreatePopoutAlert(string.Empty,  SDGameManager.T("BACK_HOME_HINT"), 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimOrCancel, (SLPopoutController controller, SLPopoutController.PopoutWindowAlertActionType actionType) => {
				if (actionType == SLPopoutController.PopoutWindowAlertActionType.OnConfirm)
				{
					clearStack();
					SLLoadingSceneController.loadingScenePreAnimationName = string.Empty;
					SLLoadingSceneController.LoadScene("HomeScene");
					PersistentSingleton<SDGameManager>.Instance.goldRate = 1;
					PersistentSingleton<SDGameManager>.Instance.isSpeed3ModeEnabled = false;
					PersistentSingleton<SDGameManager>.Instance.isShowInteAds = true;
				}
			}, "con");
		}
	}

	public void resumeGame()
	{
		string scenename = SceneManager.GetActiveScene().name;
		// Only GameScene is affected. A finished game stays paused; otherwise the pause is lifted.
		if(scenename == "GameScene" )
		{
			if (PersistentSingleton<SDGameManager>.Instance.isGameFinished)
			{
				PersistentSingleton<SDGameManager>.Instance.isGamePaused = true;
			} else
			{
				PersistentSingleton<SDGameManager>.Instance.isGamePaused = false;
			}
		}
	}
}
