/*
 * Restores and backs up the player's save through the LeanCloud "gameData" table, keyed by the
 * user id held in RTObmeLioPay. downloadData and uploadData run their queries asynchronously, and
 * their continuations only set fields. Update polls those fields each frame and does the
 * Unity-side work, checking upload success first, then a fetched record, then a download failure,
 * one branch per frame. A fetched record either replaces the local GDE save or is ignored. Each
 * download outcome that enters the game goes through IEEnterGame, which hides the loading panel,
 * taps start and stamps the current user id onto the local save.
 */
using DG.Tweening;
using LeanCloud;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RTObmeLioLeanCloud : MonoBehaviour
{
    public Transform loadingPanel;
    public Text loadingText;

    /// <summary>
    /// Set by the upload continuation after SaveAsync succeeds; Update clears it together with
    /// isUploadingData.
    /// </summary>
    bool uploadDataSuccessFlag = false;
    /// <summary>
    /// Raised by downloadData on a cancelled or faulted query, a caught exception, or no first
    /// record; Update handles it once and clears it.
    /// </summary>
    bool downloadDataFailFlag = false;
    /// <summary>
    /// Marks that gameDataFetched holds a newly downloaded record waiting for Update to apply it.
    /// </summary>
    bool savingData = false;
    /// <summary>
    /// Set in IEEnterGame just before startBtnTapped; nothing in this class clears it.
    /// </summary>
    public bool canEnterGameFlag = false;
    AVObject gameDataFetched;

    public RTStartScene startScene;
    /// <summary>
    /// Keeps uploadData to one query-and-save at a time; failure paths clear it directly, while
    /// success clears it in Update.
    /// </summary>
    bool isUploadingData = false;
    // Start is called before the first frame update
    void Start()
    {
    }

    /// <summary>
    /// The cloud userName key is RTObmeLioPay.p_userId, so it is whatever that field holds when the
    /// query is built.
    /// </summary>
    public string getUserUniqId()
    {
        return PersistentSingleton<RTObmeLioPay>.Instance.p_userId;
    }

    /// <summary>
    /// Shows the loading panel, then looks up the user's gameData record; the outcome reaches
    /// Update only through savingData or downloadDataFailFlag.
    /// </summary>
    public void downloadData()
    {
        loadingText.text = SDGameManager.T("正在获取云端存档...");
        showLoading();

        AVQuery<AVObject> query = new AVQuery<AVObject>("gameData")
        .WhereEqualTo("userName", getUserUniqId());

        try
        {
            // The continuation makes no Unity calls; it only stores the record and flags, and
            // Update acts on them on the main thread.
            query.FindAsync().ContinueWith(t =>
            {
                if (t.IsCanceled || t.IsFaulted)
                {
                    downloadDataFailFlag = true;
                    Debug.Log("Cathy获取云端存档失败1");
                    return;
                }
                IEnumerable<AVObject> result = t.Result;
                if (result != null)
                {
                    IEnumerator<AVObject> e = result.GetEnumerator();
                    // Only the first match is read; a null Current after MoveNext is treated as no
                    // saved record.
                    e.MoveNext();
                    AVObject record = e.Current;
                    if (record != null)
                    {
                        gameDataFetched = record;
                        savingData = true;
                    }
                    else
                    {
                        Debug.Log("Cathy获取云端存档失败2");
                        downloadDataFailFlag = true;
                    }
                }
                else
                {
                    Debug.Log("Cathy获取云端存档失败3");
                    downloadDataFailFlag = true;
                }
            });
        }
        catch (AVException)
        {
            // This catch sees only exceptions thrown while starting the query; failures inside the
            // task arrive through IsFaulted above.
            Debug.Log("Cathy获取云端存档失败4");
            downloadDataFailFlag = true;
        }
    }

    public void showLoading()
    {
        loadingPanel.gameObject.SetActive(true);
        // Closes the panel after 30 seconds even if no result arrives; each call queues its own
        // delayed hide.
        Invoke("hideLoading", 30);
    }

    public void hideLoading()
    {
        loadingPanel.gameObject.SetActive(false);
    }

    public void popOutMsg(string msg)
    {
        string contextStr = msg;
        SLPopoutController.CreatePopoutAlert(string.Empty, contextStr, 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimMessage, null, string.Empty);
    }

    /// <summary>
    /// The auto-save's upload (RTSaveDataPerMin, every minute on OBMELIO): the save and the synced
    /// settings go to the player's "gameData" record with the fields RTSaveManager uploads, the
    /// record being made on the first upload. One upload at a time; a failed one lets the next run.
    /// </summary>
    public void uploadData()
    {
        if (isUploadingData)
        {
            return;
        }
        isUploadingData = true;
        // Every value is read here, before the query starts, so the continuation writes a snapshot
        // taken at call time and never touches SDDataManager.
        string gdesaveStr = GameDataEditor.GDEDataManager.GetSavedData();
        int onlineTime = PersistentSingleton<SDDataManager>.Instance.GetPlayerOnlineTime();
        int gem = PersistentSingleton<SDDataManager>.Instance.GetGem();
        int firstTimePass100 = PersistentSingleton<SDDataManager>.Instance.settingData.firstTimePass100;
        int firstTimePass500 = PersistentSingleton<SDDataManager>.Instance.settingData.firstTimePass500;
        int tut_reborn = PersistentSingleton<SDDataManager>.Instance.settingData.tut_reborn;
        int tut_ending = PersistentSingleton<SDDataManager>.Instance.settingData.tut_ending;
        int jobsLocked = PersistentSingleton<SDDataManager>.Instance.settingData.JobsLockState;
        int forgeLocked = PersistentSingleton<SDDataManager>.Instance.settingData.ForgeLockState;
        int missionPro = PersistentSingleton<SDDataManager>.Instance.settingData.mainMissionProgress;
        int tut_reborn_congress = PersistentSingleton<SDDataManager>.Instance.settingData.tut_reborn_enter_congress;
        string userId = getUserUniqId();

        AVQuery<AVObject> query = new AVQuery<AVObject>("gameData")
        .WhereEqualTo("userName", userId);

        try
        {
            query.FindAsync().ContinueWith(t =>
            {
                if (t.IsCanceled || t.IsFaulted)
                {
                    Debug.Log("Cathy自动上传数据失败1");
                    isUploadingData = false;
                    return;
                }
                AVObject record = null;
                if (t.Result != null)
                {
                    IEnumerator<AVObject> e = t.Result.GetEnumerator();
                    e.MoveNext();
                    record = e.Current;
                }
                if (record == null)
                {
                    record = new AVObject("gameData");
                }
                // userName is rewritten on new and existing records alike, keeping the key the
                // query matches on; coin is always stored as 0.
                record["userName"] = userId;
                record["coin"] = 0;
                record["onlineTime"] = onlineTime;
                record["gem"] = gem;
                record["GDEData"] = gdesaveStr;
                record["firstTimePass100"] = firstTimePass100;
                record["firstTimePass500"] = firstTimePass500;
                record["tut_reborn"] = tut_reborn;
                record["tut_ending"] = tut_ending;
                record["JobsLockState"] = jobsLocked;
                record["ForgeLockState"] = forgeLocked;
                record["mainMissionProgress"] = missionPro;
                record["tut_reborn_enter_congress"] = tut_reborn_congress;
                record.SaveAsync().ContinueWith(t2 =>
                {
                    if (t2.IsCanceled || t2.IsFaulted)
                    {
                        Debug.Log("Cathy自动上传数据失败2");
                        isUploadingData = false;
                        return;
                    }
                    // Success leaves isUploadingData set until Update sees this flag, so a new
                    // upload can start only after that frame.
                    uploadDataSuccessFlag = true;
                });
            });
        }
        catch (AVException)
        {
            Debug.Log("Cathy自动上传数据失败3");
            isUploadingData = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Only one branch runs per frame, in this order, so a fetched record or a download failure
        // waits a frame behind an upload success.
        if (uploadDataSuccessFlag)
        {
            uploadDataSuccessFlag = false;
            isUploadingData = false;
            Debug.Log("Cathy自动上传数据成功！");
        }
        else if (savingData)
        {
            savingData = false;
            if (gameDataFetched != null)
            {
                int onlineTime = gameDataFetched.Get<int>("onlineTime");
                string gdesaveStr = gameDataFetched.Get<string>("GDEData");
                int firstTimePass100 = gameDataFetched.Get<int>("firstTimePass100");
                int firstTimePass500 = gameDataFetched.Get<int>("firstTimePass500");
                int tut_reborn = gameDataFetched.Get<int>("tut_reborn");
                int tut_ending = gameDataFetched.Get<int>("tut_ending");
                int jobsLocked = gameDataFetched.Get<int>("JobsLockState");
                int forgeLocked = gameDataFetched.Get<int>("ForgeLockState");
                int missionPro = gameDataFetched.Get<int>("mainMissionProgress");
                int tut_reborn_congress = gameDataFetched.Get<int>("tut_reborn_enter_congress");
                // The cloud save wins only when its online time is at least 60 above local: cloud
                // 1000 against local 930 gives 1000 >= 990 and loads it, while local 950 needs
                // 1010 and keeps the local save.
                if (onlineTime >= PersistentSingleton<SDDataManager>.Instance.GetPlayerOnlineTime() + 60)
                {
                    Debug.Log("Cathy获取云端" + onlineTime + "比本地存档要新" + (PersistentSingleton<SDDataManager>.Instance.GetPlayerOnlineTime() + 60));
                    GameDataEditor.GDEDataManager.SaveByLeanCloudDData(gdesaveStr);

                    // IESaveData takes 3.5 s (2 s, save, 1.5 s, reload), so the 5 s entry delay
                    // lets the imported data be saved and reloaded first.
                    StartCoroutine(IESaveData());
                    enterGame(5);
                }
                else if (PersistentSingleton<RTObmeLioPay>.Instance.p_userId != PersistentSingleton<SDDataManager>.Instance.playerData.ZYAccount)
                {
                    // When the local save is stamped with a different account than the signed-in
                    // one, the cloud record replaces it regardless of online time.
                    GameDataEditor.GDEDataManager.SaveByLeanCloudDData(gdesaveStr);
                    StartCoroutine(IESaveData());

                    enterGame(5f);
                }
                else
                {
                    // Same account and cloud not 60 ahead: the local save is kept and the game
                    // opens almost at once.
                    enterGame(.1f);
                }
            }
        }
        else if (downloadDataFailFlag)
        {
            hideLoading();
            downloadDataFailFlag = false;
            Debug.Log("Cathy获取云端存档失败");
            // A save stamped with another account is wiped and reset, and the naming panel opens
            // for the current user. Otherwise a save with a kingdom name goes through
            // enterGameWithEmptySaveData, and one without a name only opens the naming panel.
            if (PersistentSingleton<SDDataManager>.Instance.playerData.ZYAccount != string.Empty && PersistentSingleton<RTObmeLioPay>.Instance.p_userId != PersistentSingleton<SDDataManager>.Instance.playerData.ZYAccount)
            {
                //本地存档数据 和 云端的数据不一致。
                PersistentSingleton<SDDataManager>.Instance.playerData.kingdomName = string.Empty;
                startScene.kingdomNamePanel.gameObject.SetActive(true);
                PlayerPrefs.DeleteAll();

                GameDataEditor.GDEDataManager.ClearSaved();
                PersistentSingleton<SDDataManager>.Instance.SetupDatas();
                // Stamping the current id here means a later pass through this check sees matching
                // accounts.
                PersistentSingleton<SDDataManager>.Instance.playerData.ZYAccount = PersistentSingleton<RTObmeLioPay>.Instance.p_userId;
            }
            else if (PersistentSingleton<SDDataManager>.Instance.playerData.kingdomName != string.Empty)
            {
                enterGameWithEmptySaveData(PersistentSingleton<SDDataManager>.Instance.playerData.kingdomName);
            }
            else
            {
                startScene.kingdomNamePanel.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Wipes PlayerPrefs and the GDE save, rebuilds default data with SetupDatas, then restores
    /// only the given kingdom name before entering. Setting the name after SetupDatas puts it on
    /// the data that reset produced.
    /// </summary>
    public void enterGameWithEmptySaveData(string kingdomName)
    {
        PlayerPrefs.DeleteAll();

        GameDataEditor.GDEDataManager.ClearSaved();
        PersistentSingleton<SDDataManager>.Instance.SetupDatas();
        PersistentSingleton<SDDataManager>.Instance.playerData.kingdomName = kingdomName;
        enterGame(.1f);
    }

    public void enterGame(float delayTime)
    {
        StartCoroutine(IEEnterGame(delayTime));
    }

    /// <summary>
    /// Waits 2 s, saves the GDE data, waits 1.5 s, then reinitialises GDE from "gde_data" and
    /// rebuilds SDDataManager from it. Callers pair it with a 5 s enterGame so it finishes first.
    /// </summary>
    public IEnumerator IESaveData()
    {
        yield return new WaitForSeconds(2);
        GameDataEditor.GDEDataManager.Save();
        yield return new WaitForSeconds(1.5f);
        GameDataEditor.GDEDataManager.Init("gde_data", false);
        PersistentSingleton<SDDataManager>.Instance.SetupDatas();
    }
    /// <summary>
    /// After delayTime it hides loading, sets canEnterGameFlag and taps start. Only then does it
    /// record the current user id as the save's account, which Update compares on later downloads.
    /// </summary>
    public IEnumerator IEEnterGame(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        hideLoading();
        canEnterGameFlag = true;
        startScene.startBtnTapped();
        PersistentSingleton<SDDataManager>.Instance.playerData.ZYAccount = PersistentSingleton<RTObmeLioPay>.Instance.p_userId;
    }
}
