/*
 * Records native login and permission results and runs the account-switch upload.
 * SwitchToOpenScene guards with isUploading, asks for confirmation in GameScene or HomeScene, and
 * hands off to uploadData. uploadData shows the loading panel, looks up the LeanCloud gameData
 * record whose userName is the last logged-in account, and then updates that record or creates a
 * new one. The LeanCloud continuations only set uploadDataSuccessFlag or uploadDataFailFlag.
 * Update polls these flags on the main thread, loads the Open scene or shows a failure popup, and
 * clears isUploading.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameDataEditor;
using LeanCloud;

public class RTGooglePlayManager : MonoBehaviour {

	// info about google play status
	public RTStartScene startScene ;
	/// <summary>
	/// Current Unity activity, fetched once by InitGP and reused by loginZY.
	/// </summary>
	private AndroidJavaObject m_ANObj = null;
	/// <summary>
	/// Raised by a save continuation. Update consumes it, marks the account as changing and loads
	/// the Open scene.
	/// </summary>
	public bool uploadDataSuccessFlag = false ;
	/// <summary>
	/// Blocks a second switch request while one is pending. It is cleared when the request is not
	/// confirmed or not allowed in this scene, when the query fails, or when Update handles a
	/// finished or failed save.
	/// </summary>
	public bool isUploading = false ;
	/// <summary>
	/// Set inside LeanCloud continuations when the query or save fails. Update polls it so the
	/// message is shown on the main thread.
	/// </summary>
	private bool uploadDataFailFlag = false ;

	/// <summary>
	/// uploadData shows this panel while it runs. popOutMsg hides it again, so a failure message
	/// also ends the loading state.
	/// </summary>
	public Transform loadingPanel ;

	public void showLoading() {
		loadingPanel.gameObject.SetActive( true ) ;
	}
	public void hideLoading () {
		loadingPanel.gameObject.SetActive( false ) ;
	}
	/// <summary>
	/// LoginFail and LoginSuccess do nothing when no start scene is set, so a result that arrives
	/// without one is dropped.
	/// </summary>
	public void LoginFail()
	{
		if( startScene != null )
		    startScene.isDeviceSupportGooglePlay = false ;
	}

	public void LoginSuccess()
	{
		if( startScene != null )
		    startScene.isDeviceSupportGooglePlay = true ;
	}

	public void ZYLoginFail()
	{
		PersistentSingleton<SDGameManager>.Instance.isZYLogin = false ;
	}
	
	/// <summary>
	/// Stores the user id on RTObmeLioPay before marking login done. RTIPAManager later passes this
	/// id when it requests an OBMELIO order.
	/// </summary>
	public void ZYLoginSuccess(string userId)
	{
		PersistentSingleton<RTObmeLioPay>.Instance.p_userId = userId ;
		PersistentSingleton<SDGameManager>.Instance.isZYLogin = true ;
	}

	public void CheckPermissionFail(string str)
	{
		if( startScene != null )
			startScene.isAllPermissionOK = false ;
	}

	public void CheckPermissionSuccess(string str)
	{
		if( startScene != null )
			startScene.isAllPermissionOK = true ;
		
	}

	/// <summary>
	/// The string argument is not read. Only GameScene and HomeScene offer the switch; in any other
	/// scene the guard is released at once and nothing is shown.
	/// </summary>
	public void SwitchToOpenScene(string str)
	{
		if (isUploading) {
			return ;
		}
		isUploading = true ;
		string sceneName =  UnityEngine.SceneManagement.SceneManager.GetActiveScene().name ;
		if( sceneName == "GameScene" || sceneName == "HomeScene" )
		{
			string msg = SDGameManager.T("点击“好的”后会自动上传当前账号的存档，上传成功后会自动回到游戏开始页，再进行账号切换。") ;
			// The callback runs later, so isUploading stays set until the user answers. Cancelling
			// releases it, and confirming passes the flag on to uploadData.
			SLPopoutController.CreatePopoutAlert(string.Empty, msg, 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimMessage, (c, d) =>
				{
					if (d == SLPopoutController.PopoutWindowAlertActionType.OnConfirm)
					{
						uploadData() ;
					}
					else
					{
						isUploading = false ;
					}
				}, string.Empty);
		}
		else
		{
			isUploading = false ;
		}
	}

	public void uploadData() {
		showLoading () ;
		Debug.Log ("Nora自动上传数据中...") ;
		// The serialized save data and the settings values are read here, before the query, so the
		// upload carries the state from the moment the switch was confirmed. The online time and
		// gem count are read later, inside the continuation.
		string gdeData = GDEDataManager.GetSavedData () ;

		int firstTimePass100 = PersistentSingleton<SDDataManager>.Instance.settingData.firstTimePass100;
		int firstTimePass500 = PersistentSingleton<SDDataManager>.Instance.settingData.firstTimePass500;
		int tut_reborn = PersistentSingleton<SDDataManager>.Instance.settingData.tut_reborn;
		int tut_ending = PersistentSingleton<SDDataManager>.Instance.settingData.tut_ending;
		int JobsLockState = PersistentSingleton<SDDataManager>.Instance.settingData.JobsLockState;
		int ForgeLockState = PersistentSingleton<SDDataManager>.Instance.settingData.ForgeLockState;
		int mainMissionProgress = PersistentSingleton<SDDataManager>.Instance.settingData.mainMissionProgress;
		int tut_reborn_enter_congress = PersistentSingleton<SDDataManager>.Instance.settingData.tut_reborn_enter_congress;

		Debug.Log ("Nora自动上传" + PersistentSingleton<SDGameManager>.Instance.lastZYLoginAccount + "数据中...") ;
		// Looks up gameData records whose userName matches the last logged-in account. Only the
		// first result is ever updated.
		AVQuery<AVObject> query = new AVQuery<AVObject>("gameData").WhereEqualTo("userName", PersistentSingleton<SDGameManager>.Instance.lastZYLoginAccount);
		try {
		// ContinueWith may run off the main thread, so the continuation only sets flags for Update
		// rather than touching UI itself.
		query.FindAsync().ContinueWith(t => 
			{
				// A failed or cancelled query clears isUploading here and leaves the failure
				// message to Update.
				if( t.IsCanceled || t.IsFaulted )
				{
					Debug.Log( "Nora自动上传数据失败1" ) ;
					uploadDataFailFlag = true ;
					isUploading = false ;
					return ;
				}

				var result = t.Result;
				Debug.Log("Nora uploadData result success") ;
				if( result != null )
				{
					Debug.Log("Nora uploadData exist") ;
					// Only the first result is read. If it is null, a new record is built below;
					// otherwise its fields are overwritten in place.
					IEnumerator<AVObject> e = result.GetEnumerator();
					e.MoveNext();
					AVObject current = e.Current ;
					if( current == null )
					{
						Debug.Log("Nora uploadData current data not exist ") ;
						AVObject saveData = new AVObject( "gameData" ) ;
						saveData.Add("userName", PersistentSingleton<SDGameManager>.Instance.lastZYLoginAccount) ;
						// coin is written as 0 in every branch, whatever the player holds.
						saveData.Add("coin", 0) ;
						saveData.Add("onlineTime", PersistentSingleton<SDDataManager>.Instance.GetPlayerOnlineTime( )) ;
						saveData.Add("gem", PersistentSingleton<SDDataManager>.Instance.GetGem()) ;
						saveData.Add("GDEData", gdeData) ;
						saveData.Add("firstTimePass100", firstTimePass100);
						saveData.Add("firstTimePass500", firstTimePass500);
						saveData.Add("tut_reborn", tut_reborn);
						saveData.Add("tut_ending", tut_ending);
						saveData.Add("JobsLockState", JobsLockState);
						saveData.Add("ForgeLockState", ForgeLockState);
						saveData.Add("mainMissionProgress", mainMissionProgress);
						saveData.Add("tut_reborn_enter_congress", tut_reborn_enter_congress);
						saveData.SaveAsync().ContinueWith(t2 => 
							{
								if( t2.IsCanceled || t2.IsFaulted )
									uploadDataFailFlag = true ;
								else
									uploadDataSuccessFlag = true ;
							});
					}
					else
					{
						Debug.Log("Nora uploadData current data exist ") ;
						current["userName"] =  PersistentSingleton<SDGameManager>.Instance.lastZYLoginAccount;
						current["coin"] = 0 ;
						current["onlineTime"] = PersistentSingleton<SDDataManager>.Instance.GetPlayerOnlineTime( ) ;
						current["gem"] = PersistentSingleton<SDDataManager>.Instance.GetGem() ;
						current["GDEData"] = gdeData ;
						current["firstTimePass100"] = firstTimePass100;
						current["firstTimePass500"] = firstTimePass500;
						current["tut_reborn"] = tut_reborn;
						current["tut_ending"] = tut_ending;
						current["JobsLockState"] = JobsLockState;
						current["ForgeLockState"] = ForgeLockState;
						current["mainMissionProgress"] = mainMissionProgress;
						current["tut_reborn_enter_congress"] = tut_reborn_enter_congress;
						// Success and failure of the save both go through the flags. isUploading
						// is cleared by Update, not here.
						current.SaveAsync().ContinueWith(t4 => 
							{
								if( t4.IsCanceled || t4.IsFaulted )
									uploadDataFailFlag = true ;
								else
								    uploadDataSuccessFlag = true ;
							});
					}
				}
				else
				{
					Debug.Log("Nora uploadData not exist ") ;
					// A null result gets the same new record as the branch above.
					AVObject saveData = new AVObject( "gameData" ) ;
					saveData.Add("userName", PersistentSingleton<SDGameManager>.Instance.lastZYLoginAccount) ;
					saveData.Add("coin", 0) ;
					saveData.Add("onlineTime", PersistentSingleton<SDDataManager>.Instance.GetPlayerOnlineTime( )) ;
					saveData.Add("gem", PersistentSingleton<SDDataManager>.Instance.GetGem()) ;
					saveData.Add("GDEData", gdeData) ;
					saveData.Add("firstTimePass100", firstTimePass100);
					saveData.Add("firstTimePass500", firstTimePass500);
					saveData.Add("tut_reborn", tut_reborn);
					saveData.Add("tut_ending", tut_ending);
					saveData.Add("JobsLockState", JobsLockState);
					saveData.Add("ForgeLockState", ForgeLockState);
					saveData.Add("mainMissionProgress", mainMissionProgress);
					saveData.Add("tut_reborn_enter_congress", tut_reborn_enter_congress);
					saveData.SaveAsync().ContinueWith(t5 => 
						{
							if( t5.IsCanceled || t5.IsFaulted )
								uploadDataFailFlag = true ;
							else
								uploadDataSuccessFlag = true ;
						});
				}
			});
		}
		catch( AVException ex )
		{
			// Only an AVException thrown while starting the query is caught here. Errors inside
			// the continuations arrive through the flags instead.
			Debug.Log( "Nora自动上传数据失败2" + ex ) ;
			popOutMsg( SDGameManager.T("OP_FAIL") ) ;
		}
	}


	/// <summary>
	/// Runs each frame and turns the flags set by the LeanCloud continuations into scene changes or
	/// popups. Each flag is cleared first, so each one is handled once.
	/// </summary>
	void Update()
	{
		if( uploadDataSuccessFlag )
		{
			uploadDataSuccessFlag = false ;
			// Set before the load, so the flag is already in place when the Open scene starts.
			PersistentSingleton<SDGameManager>.Instance.isChangeZYAccount = true ;
			SLLoadingSceneController.LoadScene("Open");
			SLLoadingSceneController.loadingScenePreAnimationName = string.Empty ;
			isUploading = false ;
		}
		if( uploadDataFailFlag )
		{
			uploadDataFailFlag = false ;
			popOutMsg( SDGameManager.T("OP_FAIL") ) ;
			isUploading = false ;
		}
	}

	/// <summary>
	/// Asks the activity to start login, and does nothing if the activity can't be reached.
	/// </summary>
	public void loginZY()
	{
		if (!InitGP ())
			return ;
		m_ANObj.Call ("loginBtnTapped" , new object[] { string.Empty });
	}

	public void popOutMsg( string msg ) {
		hideLoading () ;
		string str = msg ;
		SLPopoutController.CreatePopoutAlert(string.Empty, str, 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimMessage, null, string.Empty);
	}


	/// <summary>
	/// Caches the activity on the first successful lookup. It returns false when the lookup throws
	/// or yields null, and a later call then tries again.
	/// </summary>
	private bool InitGP ()
	{
		if (m_ANObj == null) {
			try {
				Debug.Log ("Nora Init GP......") ;
				AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
				m_ANObj = jc.GetStatic<AndroidJavaObject> ("currentActivity");
			} catch {
				Debug.Log ("Nora Init GP Fail") ;
				return false ;
			}
		}

		if (m_ANObj == null) {
			Debug.Log ("Nora Init GP Not Found") ;
			return false ;
		}
		return true ;
	}
}
