/*
 * Backs up and restores game progress in a LeanCloud "gameData" table, keyed by the Game Center
 * player id. Upload and download start from confirm popups, check that the player is
 * authenticated, then query the table asynchronously. The task continuations only set fields
 * (success and failure flags, a pending time string, a pending restore action), and Update reads
 * and clears these on Unity's main thread to show popups or apply data. Upload either updates the
 * first matching row or creates one holding the GDE save string, coin, gem and eight settingData
 * ints. Download reads the same ints and save string back, restores them, then shows a popup whose
 * confirm quits.
 */
using UnityEngine;
using System;
using LeanCloud;
using UnityEngine.UI;

public class RTLeanCloudManager : MonoBehaviour {
	/// <summary>
	/// Set by a save continuation only after the cloud save succeeds; Update clears it and shows
	/// the success popup.
	/// </summary>
	bool uploadDataSuccessFlag;
	/// <summary>
	/// Set when a query, a save or the download lookup fails; Update clears it and shows the
	/// failure popup.
	/// </summary>
	bool downloadDataFailFlag;
	/// <summary>
	/// Written by a task continuation and read in Update, hence volatile; null means nothing is
	/// waiting.
	/// </summary>
	volatile string pendingUploadTimeText;
	/// <summary>
	/// Queued by downloadData so that savePlayerPrefsData runs in Update rather than inside the
	/// continuation.
	/// </summary>
	volatile Action pendingDownloadRestore;
	/// <summary>
	/// Cache for the Game Center id, filled by getUserUniqId on its first authenticated call.
	/// </summary>
	public string UserUniqId=string.Empty;

	public Text uploadDataTimeText;

	// Use this for initialization
	void Start () {
		uploadDataSuccessFlag=false;
		downloadDataFailFlag=false;
		refreshLastUploadDataTime();
	}

	public void refreshLastUploadDataTime()
	{
		// The text is cleared first, so it stays empty when the player isn't authenticated, the
		// query fails or no row is found.
		if(uploadDataTimeText!=null)
		{
			uploadDataTimeText.text=string.Empty;

			if (GameCenterManager.IsPlayerAuthenticated)
			{
				//try上传时间
				var query = new AVQuery<AVObject>("gameData")
				.WhereEqualTo("userName", getUserUniqId());

				// The try only covers starting the query; a failure inside the task shows up as
				// IsFaulted in the continuation, not here.
				try
				{
					query.FindAsync().ContinueWith(t =>
						{
							Debug.Log("checkuploadData  result");
							if (t.IsCanceled || t.IsFaulted)
							{
								//failed
								return;
							}
							
							var results = t.Result;
							Debug.Log("uploadData result success");

							if (results!=null)
							{
								Debug.Log("uploadData exist");
								var enumerator = results.GetEnumerator();
								
								// Only the first matching row is read.
								enumerator.MoveNext();
								var currentPlayerMaped = enumerator.Current;
								if (currentPlayerMaped==null) {
									Debug.Log("uploadData current data not exist ");
								}else{
									Debug.Log("uploadData current data exist ");
									// The time is handed to Update, which sets the UI Text on the main thread.
									pendingUploadTimeText=currentPlayerMaped["updatedAt"].ToString();
								}
							}else{
								Debug.Log("uploadData not exist ");
							}
							return;
						});
				}
				catch (AVException e)
				{
					Debug.Log("avException"+e);
				}

			}
		}

	}

	// Update is called once per frame
	void Update () {
		// Each handoff field is cleared once applied, so a result is shown or restored only once.
		if (pendingUploadTimeText!=null) {
			uploadDataTimeText.text=pendingUploadTimeText;
			pendingUploadTimeText=null;
		}
		if (pendingDownloadRestore!=null) {
			// The field is cleared before the action runs, so the same restore is not run again on
			// a later frame.
			Action restore=pendingDownloadRestore;
			pendingDownloadRestore=null;
			restore();
		}
		// If both flags are set, success is shown this frame and failure on the next.
		if (uploadDataSuccessFlag) {
			uploadDataSuccessFlag=false;	
			popUploadSuccessMsg();
		}else if (downloadDataFailFlag) {
			downloadDataFailFlag=false;
			popOutFailMsg();
		}
	}
	/// <summary>
	/// Returns empty when not authenticated; the check methods below and refreshLastUploadDataTime
	/// test authentication before querying by this id.
	/// </summary>
	public string getUserUniqId(){
		if (!GameCenterManager.IsPlayerAuthenticated) {
			return string.Empty;
		}
		if (UserUniqId == string.Empty) {
			UserUniqId = GameCenterManager.Player.Id;
		}
		return  UserUniqId;
	}
	
	/// <summary>
	/// Only OnConfirm leads on to the login check and upload; cancel does nothing.
	/// </summary>
	public void uploadBtnTapped(){
		SLPopoutController.CreatePopoutAlert(string.Empty, SDGameManager.T("UPLOAD_DATA_HINT"), 901, true,SLPopoutController.PopoutWindowAlertType.ConfrimOrCancel, (SLPopoutController c, SLPopoutController.PopoutWindowAlertActionType ty) =>{
			if (ty==SLPopoutController.PopoutWindowAlertActionType.OnConfirm)
			{
				//do something when confirm tapped
				checkUserLogInStateToUpload();
			}else if (ty==SLPopoutController.PopoutWindowAlertActionType.OnCancel){
				//do something when cancel tapped
			}
		}, "con");
	}

	/// <summary>
	/// Same confirm flow as uploadBtnTapped, leading to the download check.
	/// </summary>
	public void downloladBtnTapped(){
		SLPopoutController.CreatePopoutAlert(string.Empty, SDGameManager.T("DOWNLOAD_DATA_HINT"), 901, true,SLPopoutController.PopoutWindowAlertType.ConfrimOrCancel,(SLPopoutController c, SLPopoutController.PopoutWindowAlertActionType ty) =>{
			if (ty==SLPopoutController.PopoutWindowAlertActionType.OnConfirm)
			{
				//do something when confirm tapped
				checkUserLogInStateToDownload();
			}else if (ty==SLPopoutController.PopoutWindowAlertActionType.OnCancel){
				//do something when cancel tapped
			}
		}, "con");
	}

	/// <summary>
	/// The GDE save string and the eight settingData ints are read here on the calling thread and
	/// captured by the continuation, while coin and gem are read later inside it.
	/// </summary>
	public void uploadData(){
		Debug.Log("uploadData");
		string data = GameDataEditor.GDEDataManager.GetSavedData();
		int firstTimePass100,firstTimePass500,tut_reborn,tut_ending,JobsLockState, ForgeLockState, mainMissionProgress, tut_reborn_enter_congress;

		firstTimePass100=PersistentSingleton<SDDataManager>.Instance.settingData.firstTimePass100;
		firstTimePass500=PersistentSingleton<SDDataManager>.Instance.settingData.firstTimePass500;
		tut_reborn=PersistentSingleton<SDDataManager>.Instance.settingData.tut_reborn;
		tut_ending=PersistentSingleton<SDDataManager>.Instance.settingData.tut_ending;
		JobsLockState=PersistentSingleton<SDDataManager>.Instance.settingData.JobsLockState;
		ForgeLockState=PersistentSingleton<SDDataManager>.Instance.settingData.ForgeLockState;
		mainMissionProgress=PersistentSingleton<SDDataManager>.Instance.settingData.mainMissionProgress;
		tut_reborn_enter_congress=PersistentSingleton<SDDataManager>.Instance.settingData.tut_reborn_enter_congress;

		//try上传
		var query = new AVQuery<AVObject>("gameData")
		.WhereEqualTo("userName", getUserUniqId());

		try{
			query.FindAsync().ContinueWith(t =>// 这个方法会异步执行，不会卡住UI线程。
				{
					Debug.Log("uploadData  result");
					// Any failed query or save in this method sets the failure flag, so the player
					// sees the generic failure popup.
					if (t.IsCanceled || t.IsFaulted)
					{
						//failed
						downloadDataFailFlag=true;
						return;
					}

					var results = t.Result;// 这个 Result 一定要线程完成后才能通过，所以无需担心卡UI线程。
					Debug.Log("uploadData result success");

					if (results!=null)
					{
						Debug.Log("uploadData exist");
						var enumerator = results.GetEnumerator();
						
						enumerator.MoveNext();
						var currentPlayerMaped = enumerator.Current;
						// No row for this id: a new gameData object is created with the same
						// fields that the update branch writes.
						if (currentPlayerMaped==null) {
							Debug.Log("uploadData current data not exist ");
							AVObject avPlayerMaped = new AVObject("gameData");
							avPlayerMaped.Add("userName", getUserUniqId());
							avPlayerMaped.Add("coin", PersistentSingleton<SDDataManager>.Instance.GetCoin());
							avPlayerMaped.Add("gem", PersistentSingleton<SDDataManager>.Instance.GetGem());
							avPlayerMaped.Add("GDEData", data);
							//dic
							avPlayerMaped.Add("firstTimePass100",firstTimePass100);
							avPlayerMaped.Add("firstTimePass500",firstTimePass500);
							avPlayerMaped.Add("tut_reborn",tut_reborn);
							avPlayerMaped.Add("tut_ending",tut_ending);
							avPlayerMaped.Add("JobsLockState",JobsLockState);
							avPlayerMaped.Add("ForgeLockState",ForgeLockState);
							avPlayerMaped.Add("mainMissionProgress",mainMissionProgress);
							avPlayerMaped.Add("tut_reborn_enter_congress",tut_reborn_enter_congress);

							// The success flag is set only when the save completes without error.
							avPlayerMaped.SaveAsync().ContinueWith(t2 =>
								{
									if (t2.IsCanceled || t2.IsFaulted) { downloadDataFailFlag=true; return; }
									uploadDataSuccessFlag=true;

								});
						}else{
							Debug.Log("uploadData current data exist ");
							// 异步更新数据
							currentPlayerMaped["userName"] = getUserUniqId();
							currentPlayerMaped["coin"] = PersistentSingleton<SDDataManager>.Instance.GetCoin();
							currentPlayerMaped["gem"] = PersistentSingleton<SDDataManager>.Instance.GetGem();
							currentPlayerMaped["GDEData"]=data;
							//dic
							currentPlayerMaped["firstTimePass100"]=firstTimePass100;
							currentPlayerMaped["firstTimePass500"]=firstTimePass500;
							currentPlayerMaped["tut_reborn"]=tut_reborn;
							currentPlayerMaped["tut_ending"]=tut_ending;
							currentPlayerMaped["JobsLockState"]=JobsLockState;
							currentPlayerMaped["ForgeLockState"]=ForgeLockState;
							currentPlayerMaped["mainMissionProgress"]=mainMissionProgress;
							currentPlayerMaped["tut_reborn_enter_congress"]=tut_reborn_enter_congress;
							currentPlayerMaped.SaveAsync().ContinueWith(t4 =>
								{
								if (t4.IsCanceled || t4.IsFaulted) { downloadDataFailFlag=true; return; }
								uploadDataSuccessFlag=true;
								
								});
						}
						
					}else{
						// Null results take the same create path as an empty result.
						Debug.Log("uploadData not exist ");
						AVObject avPlayerMaped = new AVObject("gameData");
						avPlayerMaped.Add("userName", getUserUniqId());
						avPlayerMaped.Add("coin", PersistentSingleton<SDDataManager>.Instance.GetCoin());
						avPlayerMaped.Add("gem", PersistentSingleton<SDDataManager>.Instance.GetGem());
						avPlayerMaped.Add("GDEData", data);
						//dic
						avPlayerMaped.Add("firstTimePass100",firstTimePass100);
						avPlayerMaped.Add("firstTimePass500",firstTimePass500);
						avPlayerMaped.Add("tut_reborn",tut_reborn);
						avPlayerMaped.Add("tut_ending",tut_ending);
						avPlayerMaped.Add("JobsLockState",JobsLockState);
						avPlayerMaped.Add("ForgeLockState",ForgeLockState);
						avPlayerMaped.Add("mainMissionProgress",mainMissionProgress);
						avPlayerMaped.Add("tut_reborn_enter_congress",tut_reborn_enter_congress);
						
						avPlayerMaped.SaveAsync().ContinueWith(t5 =>
							{
								if (t5.IsCanceled || t5.IsFaulted) { downloadDataFailFlag=true; return; }
								uploadDataSuccessFlag=true;
							});
					}
				});
		}catch (AVException)
		{
			// Reached only when starting the query throws an AVException.
			downloadDataFailFlag=true;
		}

	}

	public void popUploadSuccessMsg()
	{
		Debug.Log("上传数据成功");
		popOutMsg(SDGameManager.T("UPLOAD_DATA_SUCCESS_HINT"));
	}


	/// <summary>
	/// Reads the first row for this id; a failed query, null results or no row set the failure flag
	/// instead of queuing a restore.
	/// </summary>
	public void downloadData(){
		Debug.Log("downloadData");

		var query = new AVQuery<AVObject>("gameData")
			.WhereEqualTo("userName", getUserUniqId());
		Debug.Log("query 1"+query);

		try{
			query.FindAsync().ContinueWith(t =>
				{
				Debug.Log("query 2"+query.Condition);
				if (t.IsCanceled || t.IsFaulted)
				{
					Debug.Log("download fail"+t);
					//failed
					downloadDataFailFlag=true;
					return;
				}
				
				// do stuff with results
				Debug.Log("download result"+t.Result);
				// 这个 Result 一定要线程完成后才能通过，所以无需担心卡UI线程。
				var results = t.Result;

				if (results!=null)
				{
					var enumerator = results.GetEnumerator();
					
					enumerator.MoveNext();
					var currentPlayerMaped = enumerator.Current;
					if (currentPlayerMaped!=null) {
						// Each field that uploadData writes, except coin and gem, is read back
						// into a local, so the queued lambda carries the values to the main
						// thread.
						string GDEData = currentPlayerMaped.Get<String>("GDEData");
						int firstTimePass100 = currentPlayerMaped.Get<int>("firstTimePass100");
						int firstTimePass500 = currentPlayerMaped.Get<int>("firstTimePass500");
						int tut_reborn = currentPlayerMaped.Get<int>("tut_reborn");
						int tut_ending = currentPlayerMaped.Get<int>("tut_ending");
						int JobsLockState = currentPlayerMaped.Get<int>("JobsLockState");
						int ForgeLockState = currentPlayerMaped.Get<int>("ForgeLockState");
						int mainMissionProgress = currentPlayerMaped.Get<int>("mainMissionProgress");
						int tut_reborn_enter_congress = currentPlayerMaped.Get<int>("tut_reborn_enter_congress");
						pendingDownloadRestore = () => savePlayerPrefsData(GDEData,firstTimePass100,  firstTimePass500,  tut_reborn,  tut_ending, JobsLockState, ForgeLockState, mainMissionProgress, tut_reborn_enter_congress);
					}else{
						downloadDataFailFlag=true;
					}
				}else{
					downloadDataFailFlag=true;
				}

				});
		}catch (AVException)
		{
			downloadDataFailFlag=true;
		}

	}

	public void popOutFailMsg()
	{
		Debug.Log("操作失败");
		popOutMsg(SDGameManager.T("OP_FAIL"));
	}

	/// <summary>
	/// Hands the GDE string to GDEDataManager, overwrites the eight settingData fields, then shows
	/// a popup whose confirm quits the application.
	/// </summary>
	public void savePlayerPrefsData(string GDEData, int firstTimePass100, int firstTimePass500, int tut_reborn, int tut_ending, int JobsLockState, int ForgeLockState, int mainMissionProgress, int tut_reborn_enter_congress){

		GameDataEditor.GDEDataManager.SaveByLeanCloudDData(GDEData);
		PersistentSingleton<SDDataManager>.Instance.settingData.firstTimePass100 = firstTimePass100;
		PersistentSingleton<SDDataManager>.Instance.settingData.firstTimePass500 = firstTimePass500;
		PersistentSingleton<SDDataManager>.Instance.settingData.tut_reborn = tut_reborn;
		PersistentSingleton<SDDataManager>.Instance.settingData.tut_ending = tut_ending;
		PersistentSingleton<SDDataManager>.Instance.settingData.JobsLockState = JobsLockState;
		PersistentSingleton<SDDataManager>.Instance.settingData.ForgeLockState = ForgeLockState;
		PersistentSingleton<SDDataManager>.Instance.settingData.mainMissionProgress = mainMissionProgress;
		PersistentSingleton<SDDataManager>.Instance.settingData.tut_reborn_enter_congress = tut_reborn_enter_congress;
		
		string msgContent=SDGameManager.T("DOWNLOAD_DATA_SUCCESS_HINT");
		// This popup is raised on the main thread, since the download path runs this from Update.
		SLPopoutController.CreatePopoutAlert(string.Empty, msgContent, 901, true,SLPopoutController.PopoutWindowAlertType.ConfrimMessage, (SLPopoutController c, SLPopoutController.PopoutWindowAlertActionType ty) =>{
			if (ty==SLPopoutController.PopoutWindowAlertActionType.OnConfirm)
			{
				Application.Quit();
			}
		}, string.Empty);
	}

	public void DEBUG_SAVE_GDEData(){
		string GDEData = "";
		GameDataEditor.GDEDataManager.SaveByLeanCloudDData(GDEData);
	}

	
	/// <summary>
	/// Signs up an AVUser whose username and email are both the Game Center id, with a fixed
	/// password.
	/// </summary>
	public void registerUser()
	{
		Debug.Log("registerUser");
		string uname = getUserUniqId();
		string upwd = "<USER_PASSWORD>";
		string uemail = getUserUniqId();

		AVUser user = new AVUser();
		user.Username = uname;
		user.Password = upwd;
		user.Email = uemail;
		
		user.SignUpAsync().ContinueWith(t => {
			var objectID = user.ObjectId;
			});
	}

	/// <summary>
	/// Unauthenticated players get a popup instead of an upload; downloads are guarded the same way
	/// below.
	/// </summary>
	public void checkUserLogInStateToUpload()
	{
		Debug.Log("checkUserLogInStateToUpload");
		if (!GameCenterManager.IsPlayerAuthenticated) {
			popOutMsg(SDGameManager.T("NOT_LOGIN_GAME_CENTER"));
			return;
		}
		uploadData();

	}

	public void checkUserLogInStateToDownload()
	{
		Debug.Log("checkUserLogInStateToDownload");

		if (!GameCenterManager.IsPlayerAuthenticated) {
			popOutMsg(SDGameManager.T("NOT_LOGIN_GAME_CENTER"));
			return;
		}

		downloadData();
	}

	public void deliveryGiftToAllUser()
	{
	}

	/// <summary>
	/// Shows a message popup with no callback, used for the success, failure and login hints.
	/// </summary>
	public void popOutMsg(string msg){
		string msgContent=msg;
		SLPopoutController.CreatePopoutAlert(string.Empty, msgContent, 901, true,SLPopoutController.PopoutWindowAlertType.ConfrimMessage, null, string.Empty);
	}
}
