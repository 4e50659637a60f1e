/*
 * Runs the settings screen's account, cloud-save and invite features on top of LeanCloud: phone
 * login by SMS code, uploading and downloading the player's save to a gameData record keyed by the
 * user id, and creating and redeeming invite codes. Each server call goes through FindAsync or
 * SaveAsync with ContinueWith, and most continuations only record the outcome in a private bool
 * flag or a shared field. Update polls those flags once per frame in a fixed else-if order, clears
 * the one it handles and then does the UI work, so most results reach the screen through Update
 * rather than from the callbacks. Calls chain in set orders: a download first checks the record's
 * upload time and daily count, then asks the player, then fetches and applies the data; an inviter
 * code first raises the owner's counter and only then is stored on the player's own record.
 * isPlayerLogin gates most buttons, and getUserUniqId supplies the userName that every player
 * query matches on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using GameDataEditor;
using LeanCloud;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


/// <summary>
/// Inspector references are used by the methods below; Start calls inviteBtn without a null check,
/// while checkUserLogInState treats inviteBtn and the countdowns as optional.
/// </summary>
public class RTSaveManager : MonoBehaviour{


    public string UserUniqId=string.Empty;

    /// <summary>
    /// Update time of the player's cloud record as text, filled by checkLastUploadDataTime and
    /// shown in the download confirmation. While it is non-empty the check skips the server query;
    /// it is cleared after an upload, after a download and when the daily limit is hit, so the next
    /// download queries again.
    /// </summary>
    public string lastUploadTime= string.Empty;

    /// <summary>
    /// userName written only by testUpload, so its sample record is kept apart from real players'
    /// ids.
    /// </summary>
    public string TEST_USER_UPLAD_NAME="pelnolix00001";

    /// <summary>
    /// Set by upload save continuations; Update consumes it to hide loading, restart the upload
    /// countdown and show the success message.
    /// </summary>
    private bool uploadDataSuccessFlag;

    /// <summary>
    /// Shared failure flag despite its name: upload, download and every invite request set it on an
    /// error or a missing record, and Update answers with the generic failure popup.
    /// </summary>
    private bool downloadDataFailFlag;

    /// <summary>
    /// Set when the record's time and daily count allow a download; Update then asks the player to
    /// confirm.
    /// </summary>
    private bool getLastUploadTimeSuccess;

    /// <summary>
    /// Set when the player has no cloud record or reading it failed; Update shows the no-data
    /// popup.
    /// </summary>
    private bool getLastUploadTimeFail;

    /// <summary>
    /// Set when the record already shows two downloads today; Update shows the daily limit message.
    /// </summary>
    private bool downloadLimitFlag;

    /// <summary>
    /// Set after downloadData has saved the incremented count; Update then applies gameDataFetched
    /// to local data.
    /// </summary>
    private bool savingData;

    /// <summary>
    /// Record fetched by downloadData, kept so Update can read its fields on the main loop.
    /// </summary>
    private AVObject gameDataFetched;

    /// <summary>
    /// Set once the invite fields below hold the player's values; Update then opens and fills the
    /// invite panel.
    /// </summary>
    private bool inviteDataSuccessFlag;

    /// <summary>
    /// Player's own 12-character code, read from the server or made by GetRandomInviteCode.
    /// </summary>
    public string myInviteCode = string.Empty;

    /// <summary>
    /// Code of the player who invited this one; empty when none has been entered.
    /// </summary>
    public string inviterCode = string.Empty;

    /// <summary>
    /// Copy of the record's inviteCodeNum, the count of players who entered this player's code.
    /// </summary>
    public int inviteNum;

    /// <summary>
    /// Copy of the record's inviteCodeGetNum, the count of invite rewards already claimed.
    /// </summary>
    public int inviteRewardGetNum;

    /// <summary>
    /// Set once the inviter code is saved on the player's own record; Update then grants the reward
    /// gems.
    /// </summary>
    private bool inviterCodeSuccessFlag;

    /// <summary>
    /// Set once the entered code matched another record and that record's count was raised; Update
    /// then runs setInviterCode as the second step.
    /// </summary>
    private bool inviterCodeExistFlag;

    /// <summary>
    /// Set once inviteCodeGetNum was raised on the server; Update grants gems and bumps the panel's
    /// count.
    /// </summary>
    private bool inviteRewardAddNumSuccessFlag;

    /// <summary>
    /// True when the gameParam row has state 1; together with login it decides whether the invite
    /// button is enabled.
    /// </summary>
    public bool inviteOpenState;


    /// <summary>
    /// Set once the gameParam row was read, so Update refreshes the invite button on the main loop.
    /// </summary>
    private bool inviteOpenDataSuccess;

    /// <summary>
    /// Gems per invite reward; 500 until checkInviteOpenState reads the server value.
    /// </summary>
    public int inviteRewardGemNum = 500;

    public Transform loginBtn;

    public Transform accountBtn;


    public Text accountText;

    public Transform loadingPanel;

    public Image basicSettingImg;


    public Image accountSettingImg;

    /// <summary>
    /// Tab sprites swapped by refreshSavePanelState; indexes 0 and 1 are read, so at least two
    /// entries are needed.
    /// </summary>
    public Sprite[] btSprites;

    public Transform savePanel;

    /// <summary>
    /// Which settings tab is shown: true for the save/account panel, false for the basic tab.
    /// </summary>
    private bool showSavePanel;

    public Text loadingText;

    /// <summary>
    /// When true, isPlayerLogin reports logged in and getUserUniqId returns a fixed id, bypassing
    /// the channel checks.
    /// </summary>
    private bool isDebugAccount;

    public Text accountTitle;

    /// <summary>
    /// Countdowns gate the upload, download and SMS-code buttons; each is restarted with
    /// saveRefreshTime followed by initState after its action succeeds or a code is sent.
    /// </summary>
    public RTCountDown uploadCD;

    public RTCountDown downloadCD;

    public RTCountDown getCodeCD;

    public Transform loginPanel;

    public Text phoneHintText;

    public Text codeHintText;

    public Text phoneText;

    public Text codeText;

    public RTInvitePanel invitePanel;

    public RTCountDown inviteBtn;

    /// <summary>
    /// Hidden when the invite button is tapped; a null reference is allowed there.
    /// </summary>
    public RTBasicRedDotController redDotController;

    public RTSettingPanel settingPanel;


    /// <summary>
    /// Clears the upload success and shared failure flags, sets the account widgets from the
    /// current login, and starts the gameParam query whose answer Update applies later.
    /// AVClient.HttpLog routes LeanCloud HTTP logging to the Unity console. The account title
    /// depends on the channel, with OBMELIO getting its own label.
    /// </summary>
    void Start()
    {
        uploadDataSuccessFlag=false;
        downloadDataFailFlag=false;
        // The invite button starts disabled; checkUserLogInState enables it on login alone, and
        // the gameParam answer sets its final state through Update.
        inviteBtn.refreshBtnState(false);
        checkUserLogInState();
        checkInviteOpenState();
        refreshSavePanelState();
        AVClient.HttpLog(Debug.Log);
        this.accountTitle.text = SDGameManager.T("手机账号");
        if (PersistentSingleton<SDGameManager>.Instance.channelType == SDConstants.ChannelType.OBMELIO)
        {
            this.accountTitle.text = SDGameManager.T("切换账号");
        }
    }

    /// <summary>
    /// Hides both hint texts so old validation errors disappear, and lets the SMS countdown show
    /// whatever state it has saved.
    /// </summary>
    public void showLoginPanel()
    {
        PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(this.loginPanel);
        this.phoneHintText.gameObject.SetActive(false);
        this.codeHintText.gameObject.SetActive(false);
        this.getCodeCD.initState();
    }

    public void closeLoginPanel()
    {
        PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(this.loginPanel);
    }

    /// <summary>
    /// Limits SMS code requests to five per day with a date stamp and counter kept in playerData.
    /// When the stored date (yyyyMMdd) differs from today the counter restarts at 0. Example:
    /// stored date yesterday with counter 5 → reset to 0, request allowed, counter becomes 1; same
    /// day with counter 5 → refused with a message. The counter rises only when the phone number
    /// passes checkPhoneRight.
    /// </summary>
    public void getCodeBtnTapped()
    {
        string lastGetCodeTimes = PersistentSingleton<SDDataManager>.Instance.playerData.lastGetCodeTimes;
        string today = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime().ToString("yyyyMMdd");
        if (lastGetCodeTimes != today)
        {
            PersistentSingleton<SDDataManager>.Instance.playerData.lastGetCodeTimes = today;
            PersistentSingleton<SDDataManager>.Instance.playerData.getCodeTimes = 0;
        }
        if (PersistentSingleton<SDDataManager>.Instance.playerData.getCodeTimes < 5)
        {
            if (this.checkPhoneRight())
            {
                PersistentSingleton<SDDataManager>.Instance.playerData.getCodeTimes++;
                // The returned task is not awaited, so the countdown starts at once regardless of
                // how the request turns out.
                AVCloud.RequestSMSCodeAsync(this.phoneText.text);
                this.getCodeCD.saveRefreshTime();
                this.getCodeCD.initState();
                this.phoneHintText.gameObject.SetActive(false);
            }
            else
            {
                this.phoneHintText.gameObject.SetActive(true);
            }
        }
        else
        {
            this.popOutMsg(SDGameManager.T("验证码获取次数过多"));
        }
    }

    /// <summary>
    /// Matches text that starts with 1, then one character from the bracket set, then nine digits,
    /// e.g. 13812345678; the pattern has no end anchor, so only the first eleven characters are
    /// tested.
    /// </summary>
    public bool checkPhoneRight()
    {
        return System.Text.RegularExpressions.Regex.IsMatch(this.phoneText.text, "^1[3,4,5,7,8]\\d{9}");
    }

    /// <summary>
    /// True when six consecutive digits appear anywhere in the text, e.g. 123456; the pattern has
    /// no anchors.
    /// </summary>
    public bool checkCodeRight()
    {
        return System.Text.RegularExpressions.Regex.IsMatch(this.codeText.text, "\\d{6}");
    }


    /// <summary>
    /// Validates the phone number and then the code locally, showing the matching hint on failure,
    /// and only then asks LeanCloud to verify the SMS code. When the task completes, the phone
    /// number becomes lastLoginPhoneNumber, which isPlayerLogin and getUserUniqId read, so the
    /// widgets switch to the logged-in state and the panel closes.
    /// </summary>
    public void loginByPhone()
    {
        if (this.checkPhoneRight())
        {
            this.phoneHintText.gameObject.SetActive(false);
            if (this.checkCodeRight())
            {
                this.codeHintText.gameObject.SetActive(false);
                try
                {
                    AVCloud.VerifySmsCodeAsync(this.codeText.text, this.phoneText.text).ContinueWith(delegate(Task<bool> t2)
                    {
                        // A cancelled or faulted verification shows the code hint and leaves the
                        // stored login unchanged.
                        if (t2.IsCanceled || t2.IsFaulted)
                        {
                            Debug.Log("codeException" + t2.IsCanceled + "," + t2.IsFaulted);
                            this.codeHintText.gameObject.SetActive(true);
                            return;
                        }
                        // The returned bool is only logged; storing the number depends on the task
                        // not being cancelled or faulted.
                        bool result = t2.Result;
                        Debug.Log("pelnolix code result:" + result);
                        PersistentSingleton<SDDataManager>.Instance.playerData.lastLoginPhoneNumber = this.phoneText.text;
                        this.checkUserLogInState();
                        this.closeLoginPanel();
                    });
                }
                catch (AVException ex)
                {
                    // Covers an AVException thrown while starting the request; errors inside the
                    // task reach the continuation's IsFaulted check instead.
                    Debug.Log("codeException" + ex);
                    this.codeHintText.gameObject.SetActive(true);
                }
            }
            else
            {
                this.codeHintText.gameObject.SetActive(true);
            }
        }
        else
        {
            this.phoneHintText.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Shows or hides the save panel and swaps the tab sprites, so the tab being shown gets
    /// btSprites[1] and the other tab btSprites[0].
    /// </summary>
    public void refreshSavePanelState()
    {
        if (this.showSavePanel)
        {
            this.savePanel.gameObject.SetActive(true);
            this.basicSettingImg.sprite = this.btSprites[0];
            this.accountSettingImg.sprite = this.btSprites[1];
        }
        else
        {
            this.savePanel.gameObject.SetActive(false);
            this.basicSettingImg.sprite = this.btSprites[1];
            this.accountSettingImg.sprite = this.btSprites[0];
        }
    }

    /// <summary>
    /// Switches to the basic tab and re-reads the login state so the buttons match it.
    /// </summary>
    public void basicSettingBtnTapped()
    {
        this.showSavePanel = false;
        this.refreshSavePanelState();
        this.checkUserLogInState();
    }

    /// <summary>
    /// Switches to the save/account tab and re-reads the login state so upload and download buttons
    /// match it.
    /// </summary>
    public void accountSettingBtnTapped()
    {

        this.showSavePanel = true;
        this.refreshSavePanelState();
        this.checkUserLogInState();
    }

    /// <summary>
    /// Sets the account widgets from isPlayerLogin. Logged in shows the account button with the
    /// user id, enables invite and lets the upload and download countdowns decide their own state;
    /// logged out shows the login button and disables all three. The null checks make inviteBtn and
    /// the countdowns optional here.
    /// </summary>
    public void checkUserLogInState()
    {
        if (this.isPlayerLogin())
        {
            this.loginBtn.gameObject.SetActive(false);
            this.accountBtn.gameObject.SetActive(true);
            this.accountText.text = this.getUserUniqId();

            if (this.inviteBtn != null)
            {
                this.inviteBtn.refreshBtnState(true);
            }
            if (this.uploadCD != null)
            {
                this.uploadCD.initState();
            }
            if (this.downloadCD != null)
            {
                this.downloadCD.initState();
            }
        }
        else
        {
            this.loginBtn.gameObject.SetActive(true);
            this.accountBtn.gameObject.SetActive(false);
            if (this.uploadCD != null)
            {
                this.uploadCD.refreshBtnState(false);
            }
            if (this.downloadCD != null)
            {
                this.downloadCD.refreshBtnState(false);
            }

            if (this.inviteBtn != null)
            {
                this.inviteBtn.refreshBtnState(false);
            }
        }
    }

    /// <summary>
    /// Login rules by channel: the debug account counts as logged in; OBMELIO needs a non-empty
    /// p_userId from RTObmeLioPay; every other channel needs a stored lastLoginPhoneNumber. Logging
    /// out by phone clears that number, which turns this false.
    /// </summary>
    public bool isPlayerLogin()
    {
        if (isDebugAccount)
        {
            return true;
        }
        if (PersistentSingleton<SDGameManager>.Instance.channelType == SDConstants.ChannelType.OBMELIO)
        {
            if (PersistentSingleton<RTObmeLioPay>.Instance.p_userId != string.Empty)
            {
                return true;
            }
        }
        else if (PersistentSingleton<SDDataManager>.Instance.playerData.lastLoginPhoneNumber != string.Empty)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Opens the phone login panel; the state refresh here only updates the buttons, since the
    /// login itself completes later in loginByPhone.
    /// </summary>
    public void login()
    {
        this.showLoginPanel();
        this.checkUserLogInState();
    }

    /// <summary>
    /// Takes an ISN_Result; a success refreshes the account widgets and a failure is only logged.
    /// </summary>
    private void OnAuthFinished(ISN_Result res)
    {
        if (res.IsSucceeded)
        {
            this.checkUserLogInState();
            return;
        }
        Debug.Log("Game Center login failed");
    }

    /// <summary>
    /// A success refreshes the account widgets; a failure does nothing.
    /// </summary>
    private void HandleAction(bool success)
    {
        if (success)
        {
            Debug.Log("Pelnolix Google Play Login Success.");
            checkUserLogInState();
        }
    }



    public void loginBtnTapped()
    {
        this.login();
    }

    /// <summary>
    /// Asks the player to confirm leaving the account, with a channel-specific message. Confirm on
    /// OBMELIO marks an account change, clears isZYLogin and loads the Open scene; confirm
    /// elsewhere clears the stored phone number and refreshes the widgets. Cancel does nothing on
    /// other channels; on OBMELIO it routes by active scene to the settings panel or the uploading
    /// message.
    /// </summary>
    public void logoutBtnTapped()
    {
        string content = string.Empty;
        content = SDGameManager.T("是否退出当前登录手机号？");
        if (PersistentSingleton<SDGameManager>.Instance.channelType == SDConstants.ChannelType.OBMELIO)
        {
            content = SDGameManager.T("切换账号前请使用云存档功能手动上传游戏数据，以避免游戏存档丢失。是否要切换账号？");
        }
        SLPopoutController.CreatePopoutAlert(string.Empty, content, 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimOrCancel, delegate (SLPopoutController c, SLPopoutController.PopoutWindowAlertActionType d)
        {
            if (d == SLPopoutController.PopoutWindowAlertActionType.OnConfirm)
            {
                //杀豊登出
                if (PersistentSingleton<SDGameManager>.Instance.channelType == SDConstants.ChannelType.OBMELIO)
                {
                    PersistentSingleton<SDGameManager>.Instance.isChangeZYAccount = true;
                    SLLoadingSceneController.LoadScene("Open");
                    SLLoadingSceneController.loadingScenePreAnimationName = string.Empty;
                    PersistentSingleton<SDGameManager>.Instance.isZYLogin = false;
                }
                else//手机登出
                {
                    // An empty number is what makes isPlayerLogin return false for the phone
                    // channel.
                    PersistentSingleton<SDDataManager>.Instance.playerData.lastLoginPhoneNumber = string.Empty;
                    this.checkUserLogInState();
                }
            }
            else if (d == SLPopoutController.PopoutWindowAlertActionType.OnCancel)
            {
                //杀豊登出
                if (PersistentSingleton<SDGameManager>.Instance.channelType == SDConstants.ChannelType.OBMELIO)
                {
                    // Only HomeScene and GameScene are handled; in any other scene cancel has no
                    // effect.
                    string sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
                    if (sceneName == "HomeScene")
                    {
                        PersistentSingleton<SDGameManager>.Instance.gotoSettingPanelObmeLio();
                    }
                    else if (sceneName == "GameScene")
                    {
                        PersistentSingleton<SDGameManager>.Instance.popUpploadingMessage();
                    }

                }
            }

        }, "con");
    }


    /// <summary>
    /// Reads the first gameParam row whose Param is ALL; its inviteRewardGemNum sets the reward
    /// size and a state of 1 turns invites on. Failures and an empty result are ignored, leaving
    /// 500 gems and invites off. The continuation only writes fields and raises
    /// inviteOpenDataSuccess, so the button change happens in Update.
    /// </summary>
    public void checkInviteOpenState()
    {
        AVQuery<AVObject> query = new AVQuery<AVObject>("gameParam");
        query=query.WhereEqualTo("Param","ALL");

        try
        {
            query.FindAsync().ContinueWith(delegate (Task<IEnumerable<AVObject>> t)
            {
                if (t.IsCanceled || t.IsFaulted)
                {
                    return;
                }
                IEnumerable<AVObject> result = t.Result;
                if (result != null)
                {
                    // Only the first match is used; a null Current is treated as no row.
                    IEnumerator<AVObject> enumerator = result.GetEnumerator();
                    enumerator.MoveNext();
                    AVObject current = enumerator.Current;
                    if (current != null)
                    {
                        Debug.Log("checkLastUploadDataTime current data exist ");
                        inviteRewardGemNum = current.Get<int>("inviteRewardGemNum");
                        inviteOpenState = current.Get<int>("state") == 1;
                        inviteOpenDataSuccess = true;
                    }
                }
            });
        }
        catch (AVException ex)
        {
            Debug.Log("avException" + ex);
        }
    }

    /// <summary>
    /// First step of a download: finds the player's gameData record and decides whether a download
    /// is allowed today, at two per calendar day, using downloadTimes and lastDownloadTime
    /// (yyyy-MM-dd). Example: downloadTimes 2 with lastDownloadTime today → downloadLimitFlag;
    /// downloadTimes 2 from yesterday → count reset to 0 and saved, then allowed; downloadTimes 1
    /// today → allowed. A cached lastUploadTime skips the query and goes straight to the allowed
    /// path. When not logged in no flag is raised at all.
    /// </summary>
    public void checkLastUploadDataTime()
    {
        if (lastUploadTime == string.Empty)
        {
            if (isPlayerLogin()){
                AVQuery<AVObject> query = new AVQuery<AVObject>("gameData");
                query=query.WhereEqualTo("userName",getUserUniqId());

                try
                {
                    query.FindAsync().ContinueWith(delegate (Task<IEnumerable<AVObject>> t)
                    {
                        Debug.Log("checkLastUploadDataTime  result");
                        if (t.IsCanceled || t.IsFaulted){
                            return;
                        }
                        IEnumerable<AVObject> result = t.Result;
                        Debug.Log("checkLastUploadDataTime result success");
                        if (result != null)
                        {
                            Debug.Log("checkLastUploadData exist");
                            IEnumerator<AVObject> enumerator = result.GetEnumerator();
                            enumerator.MoveNext();
                            AVObject current = enumerator.Current;
                            if (current == null)
                            {
                                Debug.Log("checkLastUploadDataTime current data not exist ");
                                getLastUploadTimeFail = true;
                            }
                            else
                            {
                                Debug.Log("checkLastUploadDataTime current data exist ");
                                try
                                {
                                    // The string form of UpdatedAt is what the confirmation popup
                                    // shows as the last upload time.
                                    lastUploadTime = current.UpdatedAt.ToString();
                                    int downloadTimes = current.Get<int>("downloadTimes");
                                    if (downloadTimes > 0)
                                    {
                                        string thelastime = current.Get<string>("lastDownloadTime");
                                        string nowtime = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime().ToString("yyyy-MM-dd");
                                        if (thelastime != nowtime)
                                        {
                                            // A new day resets the count on the server before
                                            // allowing, so today's downloads start again from 0;
                                            // the flag is raised once that save finishes, whatever
                                            // its outcome.
                                            current["downloadTimes"] = 0;
                                            current["lastDownloadTime"] = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime().ToString("yyyy-MM-dd");
                                            current.SaveAsync().ContinueWith(delegate (Task t6)
                                            {
                                                getLastUploadTimeSuccess = true;

                                            });
                                        }
                                        else
                                        {
                                            if (downloadTimes >= 2)
                                            {
                                                downloadLimitFlag = true;
                                                // Clearing the cache makes the next attempt query
                                                // again instead of taking the allowed path directly.
                                                lastUploadTime = string.Empty;
                                            }
                                            else
                                            {
                                                getLastUploadTimeSuccess = true;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        getLastUploadTimeSuccess = true;
                                    }
                                }
                                catch (AVException ex) 
                                {
                                    Debug.Log("avException" + ex);
                                    getLastUploadTimeFail = true;
                                }
                            }
                        }
                        else
                        {
                            Debug.Log("uploadData not exist ");
                            getLastUploadTimeFail = true;
                        }
                    });
                }
                catch (AVException ex)
                {
                    Debug.Log("avException" + ex);
                    getLastUploadTimeFail = true;
                }

            }

        }
        else
        {
            getLastUploadTimeSuccess = true;
        }
    }

    /// <summary>
    /// Main-loop side of every server call: continuations raise flags and this method turns them
    /// into UI work. The else-if chain handles at most one flag per frame, in the order written,
    /// and clears it so the work runs once. Example: if an upload success and the invite-open
    /// answer arrive in the same frame, the upload message shows now and the invite button updates
    /// on the next frame.
    /// </summary>
    void Update()
    {
        if (uploadDataSuccessFlag)
        {
            hideLoading();
            // Clearing the cached time forces the next download check to read the newly updated
            // record.
            lastUploadTime = string.Empty;
            uploadDataSuccessFlag = false;
            if (this.uploadCD != null)
            {
                this.uploadCD.saveRefreshTime();
                this.uploadCD.initState();
            }
            popUploadSuccessMsg();
        }
        else if(downloadDataFailFlag)
        {
            hideLoading();
            downloadDataFailFlag = false;
            popOutFailMsg();
        }else if(getLastUploadTimeSuccess){
            hideLoading();
            getLastUploadTimeSuccess = false;
            createGetDownloadTimePopout();
        }else if(getLastUploadTimeFail){
            hideLoading();
            getLastUploadTimeFail = false;
            createNoDownloadTimePopout();
        }else if(downloadLimitFlag){
            hideLoading();
            downloadLimitFlag = false;
            popOutMsg(SDGameManager.T("一天只能同步两次数据"));
        }else if(savingData){
            // The loading panel is left up here; the popup from savePlayerPrefsData quits the app
            // when confirmed.
            savingData = false;
            if (gameDataFetched != null)
            {
                // The keys read here must match those uploadData writes, and the argument order
                // must match savePlayerPrefsData's parameters.
                string gdeData = gameDataFetched.Get<string>("GDEData");
                int firstTimePass100 = gameDataFetched.Get<int>("firstTimePass100");
                int firstTimePass500 = gameDataFetched.Get<int>("firstTimePass500");
                int tut_reborn = gameDataFetched.Get<int>("tut_reborn");
                int tut_ending = gameDataFetched.Get<int>("tut_ending");
                int JobsLockState = gameDataFetched.Get<int>("JobsLockState");
                int ForgeLockState = gameDataFetched.Get<int>("ForgeLockState");
                int mainMissionProgress = gameDataFetched.Get<int>("mainMissionProgress");
                int tut_reborn_enter_congress = gameDataFetched.Get<int>("tut_reborn_enter_congress");

                savePlayerPrefsData(gdeData, firstTimePass100, firstTimePass500, tut_reborn, tut_ending, JobsLockState,ForgeLockState, mainMissionProgress, tut_reborn_enter_congress);
            }
        }else if (inviteDataSuccessFlag)
        {
            hideLoading();
            inviteDataSuccessFlag = false;
            // The invite values are copied into the panel before initInvitePanel so it draws the
            // fetched numbers.
            PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(this.invitePanel.transform);
            invitePanel.inviteNum = inviteNum;
            invitePanel.inviteRewardGetNum = inviteRewardGetNum;
            invitePanel.myInviteCode = myInviteCode;
            invitePanel.inviterCode = inviterCode;
            invitePanel.initInvitePanel();
        }
        else if (inviterCodeExistFlag)
        {
            // Second step of entering an inviter code; loading stays visible until setInviterCode
            // leads to inviterCodeSuccessFlag or a failure.
            inviterCodeExistFlag = false;
            setInviterCode();
        }
        else if (inviterCodeSuccessFlag)
        {
            hideLoading();
            inviterCodeSuccessFlag = false;
            this.getGem(inviteRewardGemNum);
        }
        else if(inviteRewardAddNumSuccessFlag){
            hideLoading();
            inviteRewardAddNumSuccessFlag = false;
            this.getGem(inviteRewardGemNum);
            // The panel's claimed count is raised locally to mirror the server increment instead
            // of fetching the record again.
            invitePanel.inviteRewardGetNum++;
            invitePanel.initInvitePanel();
        }else if(inviteOpenDataSuccess){
            inviteOpenDataSuccess = false;
            // Invites are enabled only when the player is logged in and the gameParam state is 1.
            if (this.isPlayerLogin() && inviteOpenState)
            {
                inviteBtn.refreshBtnState(true);
            }
            else
            {
                inviteBtn.refreshBtnState(false);
            }
        }
    }


    /// <summary>
    /// Shown when the player has no cloud record or it could not be read; confirm and cancel both
    /// just close it.
    /// </summary>
    public void createNoDownloadTimePopout()
    {
        SLPopoutController.CreatePopoutAlert(SDGameManager.T("ac_NoDataTitle"), SDGameManager.T("ac_NoDataMsg"), 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimOrCancel, delegate (SLPopoutController c, SLPopoutController.PopoutWindowAlertActionType d)
        {
            if (d == SLPopoutController.PopoutWindowAlertActionType.OnConfirm)
            {

            }
        }, "con");
    }
    /// <summary>
    /// lastUploadTime fills the format slot in the two joined localized lines; confirming starts
    /// the actual fetch.
    /// </summary>
    public void createGetDownloadTimePopout()
    {
        string str = string.Format(SDGameManager.T("ac_data_updateTime") + "\n" + SDGameManager.T("ac_data_updateTime2"), lastUploadTime);
        SLPopoutController.CreatePopoutAlert(string.Empty, str, 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimOrCancel, delegate (SLPopoutController c, SLPopoutController.PopoutWindowAlertActionType d)
        {
            if (d == SLPopoutController.PopoutWindowAlertActionType.OnConfirm)
            {
                checkUserLogInStateToDownload();
            }
        }, "con");
    }

    /// <summary>
    /// The id used as userName on every player query and shown on the account button; it follows
    /// the same channel rules as isPlayerLogin, returning a fixed id for the debug account.
    /// </summary>
    public string getUserUniqId()
    {
        if (isDebugAccount){
            return "pelnolix@qq.com";
        }

        if (PersistentSingleton<SDGameManager>.Instance.channelType == SDConstants.ChannelType.OBMELIO)
        {
            return PersistentSingleton<RTObmeLioPay>.Instance.p_userId;
        }
        return PersistentSingleton<SDDataManager>.Instance.playerData.lastLoginPhoneNumber;
    }

    /// <summary>
    /// An upload starts only after the player confirms the hint popup, and then passes the login
    /// check.
    /// </summary>
    public void uploadBtnTapped()
    {
        SLPopoutController.CreatePopoutAlert(string.Empty, SDGameManager.T("UPLOAD_DATA_HINT"), 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimOrCancel, delegate (SLPopoutController c, SLPopoutController.PopoutWindowAlertActionType d)
        {
            if (d == SLPopoutController.PopoutWindowAlertActionType.OnConfirm)
            {
                this.checkUserLogInStateToUpload();
            }
        }, "con");

    }

    /// <summary>
    /// Download entry point: needs login, backs up local data through GDEDataManager before
    /// anything changes, shows loading and runs the daily-limit check; the fetch itself waits for
    /// the player's confirmation.
    /// </summary>
    public void downloladBtnTapped()
    {
        if (!this.isPlayerLogin())
        {
            this.popOutMsg(SDGameManager.T("NOT_LOGIN"));
        }
        else
        {
            //先保存本地数据备份
            GDEDataManager.SaveDownloadingBackup();
         

            loadingText.text = SDGameManager.T("ac_downloading");
            this.showLoading();
            checkLastUploadDataTime();
        }
    }

    /// <summary>
    /// Writes a sample gameData record under TEST_USER_UPLAD_NAME and raises uploadDataSuccessFlag
    /// once the save finishes, whatever its result.
    /// </summary>
    public void testUpload()
    {
        AVObject avObject = new AVObject("gameData");
        avObject["userName"] = TEST_USER_UPLAD_NAME;
        avObject["coin"] = 20;
        avObject["gem"] = 123456;

        avObject.SaveAsync().ContinueWith(delegate (Task t2)
        {
            uploadDataSuccessFlag = true;
        });
        Debug.Log(avObject.ObjectId);
    }

    /// <summary>
    /// Uploads the local save: the GDE data string plus eight settingData values, read before the
    /// query starts. It finds the player's record by userName and overwrites it, or creates one
    /// when none matched; coin is written as 0, and onlineTime and gem are read from SDDataManager
    /// inside the continuation. A cancelled or faulted query or save raises the shared failure
    /// flag, otherwise uploadDataSuccessFlag.
    /// </summary>
    public void uploadData()
    {
        Debug.Log("uploadData");
        string data = GDEDataManager.GetSavedData();
        int firstTimePass100 = PersistentSingleton<SDDataManager>.Instance.settingData.firstTimePass100;
        int firstTimePass500 = PersistentSingleton<SDDataManager>.Instance.settingData.firstTimePass500;
        int tut_reborn = PersistentSingleton<SDDataManager>.Instance.settingData.tut_reborn;
        int tut_ending = PersistentSingleton<SDDataManager>.Instance.settingData.tut_ending;
        int JobsLockState = PersistentSingleton<SDDataManager>.Instance.settingData.JobsLockState;
        int ForgeLockState = PersistentSingleton<SDDataManager>.Instance.settingData.ForgeLockState;
        int mainMissionProgress = PersistentSingleton<SDDataManager>.Instance.settingData.mainMissionProgress;
        int tut_reborn_enter_congress= PersistentSingleton<SDDataManager>.Instance.settingData.tut_reborn_enter_congress;
        AVQuery<AVObject> query = new AVQuery<AVObject>("gameData");
        query=query.WhereEqualTo("userName",this.getUserUniqId());
        try
        {
            query.FindAsync().ContinueWith(delegate (Task<IEnumerable<AVObject>> t)
            {
                Debug.Log("uploadData  result");
                if (t.IsCanceled || t.IsFaulted)
                {
                    downloadDataFailFlag = true;
                }
                else
                {

                    IEnumerable<AVObject> result = t.Result;
                    Debug.Log("uploadData result success");
                    if (result != null)
                    {
                        Debug.Log("uploadData exist");
                        IEnumerator<AVObject> enumerator = result.GetEnumerator();
                        enumerator.MoveNext();
                        AVObject current = enumerator.Current;
                        
                        if (current == null)
                        {
                            Debug.Log("uploadData current data not exist ");

                            // No matching record: a fresh one is created with the same keys the
                            // update branch writes.
                            AVObject avObject = new AVObject("gameData");
                            avObject.Add("userName", this.getUserUniqId());
                            avObject.Add("coin", 0);
                            avObject.Add("onlineTime", PersistentSingleton<SDDataManager>.Instance.GetPlayerOnlineTime());
                            avObject.Add("gem", PersistentSingleton<SDDataManager>.Instance.GetGem());
                            avObject.Add("GDEData", data);
                            avObject.Add("firstTimePass100", firstTimePass100);
                            avObject.Add("firstTimePass500", firstTimePass500);
                            avObject.Add("tut_reborn", tut_reborn);
                            avObject.Add("tut_ending", tut_ending);
                            avObject.Add("JobsLockState", JobsLockState);
                            avObject.Add("ForgeLockState", ForgeLockState);
                            avObject.Add("mainMissionProgress", mainMissionProgress);
                            avObject.Add("tut_reborn_enter_congress", tut_reborn_enter_congress);
                            avObject.SaveAsync().ContinueWith(delegate (Task t2)
                            {
                                if (t2.IsCanceled || t2.IsFaulted) { downloadDataFailFlag = true; return; }
                                uploadDataSuccessFlag = true;
                            });
                        }
                        else
                        {
                            Debug.Log("uploadData current data exist ");

                            // Only the listed keys are overwritten; keys such as downloadTimes or
                            // inviteCode keep their stored values.
                            current["userName"] = getUserUniqId();
                            current["coin"] = 0;
                            current["onlineTime"] = PersistentSingleton<SDDataManager>.Instance.GetPlayerOnlineTime();
                            current["gem"] = PersistentSingleton<SDDataManager>.Instance.GetGem();
                            current["GDEData"] = data;
                            current["firstTimePass100"] = firstTimePass100;
                            current["firstTimePass500"] = firstTimePass500;
                            current["tut_reborn"] = tut_reborn;
                            current["tut_ending"] = tut_ending;
                            current["JobsLockState"] = JobsLockState;
                            current["ForgeLockState"] = ForgeLockState;
                            current["mainMissionProgress"] = mainMissionProgress;
                            current["tut_reborn_enter_congress"] = tut_reborn_enter_congress;
                            current.SaveAsync().ContinueWith(delegate (Task t4)
                            {
                                if (t4.IsCanceled || t4.IsFaulted) { downloadDataFailFlag = true; return; }
                                uploadDataSuccessFlag = true;
                            });
                        }
                    }
                    else
                    {
                        Debug.Log("uploadData not exist ");

                        // A null result is handled like an empty one, by creating a new record.
                        AVObject avObject = new AVObject("gameData");
                        avObject.Add("userName",getUserUniqId());
                        avObject.Add("coin", 0);
                        avObject.Add("onlineTime", PersistentSingleton<SDDataManager>.Instance.GetPlayerOnlineTime());
                        avObject.Add("gem", PersistentSingleton<SDDataManager>.Instance.GetGem());
                        avObject.Add("GDEData", data);
                        avObject.Add("firstTimePass100", firstTimePass100);
                        avObject.Add("firstTimePass500", firstTimePass500);
                        avObject.Add("tut_reborn", tut_reborn);
                        avObject.Add("tut_ending", tut_ending);
                        avObject.Add("JobsLockState", JobsLockState);
                        avObject.Add("ForgeLockState", ForgeLockState);
                        avObject.Add("mainMissionProgress", mainMissionProgress);
                        avObject.Add("tut_reborn_enter_congress", tut_reborn_enter_congress);
                        avObject.SaveAsync().ContinueWith(delegate (Task t5)
                        {
                            if (t5.IsCanceled || t5.IsFaulted) { downloadDataFailFlag = true; return; }
                            uploadDataSuccessFlag = true;
                        });
                    }
                }
            });
        }
        catch (AVException)
        {
            downloadDataFailFlag = true;
        }
    }

    public void popUploadSuccessMsg()
    {
        // Called from Update after an upload succeeds; logs and shows the localized success text.
        Debug.Log("上传数据成功");
        popOutMsg(SDGameManager.T("UPLOAD_DATA_SUCCESS_HINT"));
    }


    /// <summary>
    /// Fetches the player's record and, before anything is applied, adds 1 to downloadTimes and
    /// stamps today's date so the daily limit counts this download. Example: downloadTimes 1
    /// becomes 2, so a later check the same day hits the limit. The record is kept in
    /// gameDataFetched, and savingData is raised after that save finishes, whatever its outcome;
    /// lastUploadTime is cleared so the next check reads the record again. A failed query or a
    /// missing record raises the shared failure flag.
    /// </summary>
    public void downloadData()
    {
        Debug.Log("downloadData");
        AVQuery<AVObject> query = new AVQuery<AVObject>("gameData");
        query=query.WhereEqualTo("userName",getUserUniqId());
        Debug.Log("query 1" + query);
        try
        {
            query.FindAsync().ContinueWith(delegate (Task<IEnumerable<AVObject>> t)
            {
                Debug.Log("query 2" + query.Condition);
                if (t.IsCanceled || t.IsFaulted)
                {
                    Debug.Log("download fail"+ t);
                    downloadDataFailFlag = true;
                    return;
                }
                Debug.Log("download result" + t.Result);
                IEnumerable<AVObject> result = t.Result;
                if (result != null)
                {
                    IEnumerator<AVObject> enumerator = result.GetEnumerator();
                    enumerator.MoveNext();
                    AVObject current = enumerator.Current;
                    if (current != null)
                    {
                        gameDataFetched = current;
                        current["downloadTimes"] = current.Get<int>("downloadTimes") + 1;
                        current["lastDownloadTime"] = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime().ToString("yyyy-MM-dd");
                        current.SaveAsync().ContinueWith(delegate (Task t6)
                        {
                            lastUploadTime = string.Empty;
                            savingData = true;
                        });
                    }
                    else
                    {
                        downloadDataFailFlag = true;
                    }
                }
                else
                {
                    downloadDataFailFlag = true;
                }
            });
        }
        catch (AVException ex)
        {
            downloadDataFailFlag = true;
        }
    }

    public void popOutFailMsg()
    {
        // Shared by every failed request; logs and shows the localized failure text.
        Debug.Log("操作失败");
        popOutMsg(SDGameManager.T("OP_FAIL"));
    }

    /// <summary>
    /// Applies downloaded data locally: imports the GDE string, overwrites the eight settingData
    /// values, restarts the download countdown and saves with GDEDataManager.Save. The message that
    /// follows quits the application when the player confirms it.
    /// </summary>
    public void savePlayerPrefsData(string GDEData, int firstTimePass100, int firstTimePass500, int tut_reborn, int tut_ending, int JobsLockState, int ForgeLockState, int mainMissionProgress, int tut_reborn_enter_congress)
    {
        GDEDataManager.SaveByLeanCloudDData(GDEData);
        PersistentSingleton<SDDataManager>.Instance.settingData.firstTimePass100 = firstTimePass100;
        PersistentSingleton<SDDataManager>.Instance.settingData.firstTimePass500 = firstTimePass500;
        PersistentSingleton<SDDataManager>.Instance.settingData.tut_reborn = tut_reborn;
        PersistentSingleton<SDDataManager>.Instance.settingData.tut_ending = tut_ending;
        PersistentSingleton<SDDataManager>.Instance.settingData.JobsLockState = JobsLockState;
        PersistentSingleton<SDDataManager>.Instance.settingData.ForgeLockState = ForgeLockState;
        PersistentSingleton<SDDataManager>.Instance.settingData.mainMissionProgress = mainMissionProgress;
        PersistentSingleton<SDDataManager>.Instance.settingData.tut_reborn_enter_congress = tut_reborn_enter_congress;
        if (this.downloadCD != null)
        {
            this.downloadCD.saveRefreshTime();
            this.downloadCD.initState();
        }

        string content = SDGameManager.T("DOWNLOAD_DATA_SUCCESS_HINT");
        GDEDataManager.Save();
        SLPopoutController.CreatePopoutAlert(string.Empty, content, 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimMessage, delegate (SLPopoutController c, SLPopoutController.PopoutWindowAlertActionType d)
        {
            if (d == SLPopoutController.PopoutWindowAlertActionType.OnConfirm)
            {
                Application.Quit();
            }
        }, string.Empty);
    }

    /// <summary>
    /// Feeds an empty payload through the same import call that savePlayerPrefsData uses.
    /// </summary>
    public void DEBUG_SAVE_GDEData()
    {
         
        string data = string.Empty;
        GDEDataManager.SaveByLeanCloudDData(data);
    }

    /// <summary>
    /// Signs up a LeanCloud AVUser whose username and email are both the current user id, with a
    /// fixed password; the continuation reads the new ObjectId and does nothing further with it.
    /// </summary>
    public void registerUser()
    {
        Debug.Log("registerUser");
        string email = this.getUserUniqId();
        string password = "leancloud";
        string email2 = this.getUserUniqId();
        AVUser user = new AVUser();
        user.Username = email;
        user.Password = password;
        user.Email = email2;
        user.SignUpAsync().ContinueWith(delegate (Task t)
        {
            string objectId = user.ObjectId;
        });
    }

    /// <summary>
    /// Upload guard: shows the not-logged-in message, or shows loading and starts uploadData.
    /// </summary>
    public void checkUserLogInStateToUpload(){
        Debug.Log("checkUserLogInStateToUpload");
        //检查账户
        if (!this.isPlayerLogin())
        {
            this.popOutMsg(SDGameManager.T("NOT_LOGIN"));
        } else {
            loadingText.text = SDGameManager.T("ac_uploading");
            this.showLoading();
            this.uploadData();
        }
    }

    /// <summary>
    /// Runs after the player confirms the download popup; login was already checked in
    /// downloladBtnTapped.
    /// </summary>
    public void checkUserLogInStateToDownload()
    {
        Debug.Log("checkUserLogInStateToDownload");
        loadingText.text = SDGameManager.T("ac_downloading");
        this.showLoading();
        this.downloadData();
    }

    /// <summary>
    /// Opens the invite panel after loading or creating invite data on the player's record,
    /// clearing the invite red dots first. With no record a new one is created holding a fresh code
    /// and zero counts; with a record the counts and codes are read, and a missing code or one not
    /// 12 characters long is replaced with a fresh one and saved. Each successful path ends in
    /// inviteDataSuccessFlag, so Update opens the panel.
    /// </summary>
    public void inviteBtnTapped(){
        if (!this.isPlayerLogin())
        {
            this.popOutMsg(SDGameManager.T("NOT_LOGIN"));
        }
        else
        {
            //当点击了就消除全部红点
            PersistentSingleton<SDGameManager>.Instance.DEBUG_SHOW_INVITE = false;
            if (redDotController != null)
            {
                redDotController.hideRedDot();
            }
            if (settingPanel.inviteRedDot1 != null)
            {
                settingPanel.inviteRedDot1.hideRedDot();
            }
            if (settingPanel.inviteRedDot2 != null)
            {
                settingPanel.inviteRedDot2.hideRedDot();
            }
            loadingText.text = SDGameManager.T("LOADING");
            this.showLoading();


            AVQuery<AVObject> query = new AVQuery<AVObject>("gameData");
            query= query.WhereEqualTo("userName",getUserUniqId());

            try
            {
                query.FindAsync().ContinueWith(delegate (Task<IEnumerable<AVObject>> t)
                {
                    if (t.IsCanceled || t.IsFaulted)
                    {
                        downloadDataFailFlag = true;
                        return;
                    }
                    IEnumerable<AVObject> result = t.Result;
                    if (result != null)
                    {
                        IEnumerator<AVObject> enumerator = result.GetEnumerator();
                        enumerator.MoveNext();
                        AVObject current = enumerator.Current;
                        if (current == null)
                        {
                            //首次试玩用户
                            string randomInviteCode = GetRandomInviteCode();
                            AVObject avObject = new AVObject("gameData");
                            avObject.Add("userName", getUserUniqId());
                            avObject.Add("inviteCode", randomInviteCode);
                            avObject.Add("inviterCode", string.Empty);
                            avObject.Add("inviteCodeNum", 0);
                            avObject.Add("inviteCodeGetNum", 0);
                            // The fields are filled before the save so Update finds them ready
                            // when the flag arrives.
                            inviteNum = 0;
                            inviteRewardGetNum = 0;
                            myInviteCode = randomInviteCode;
                            inviterCode = string.Empty;
                            avObject.SaveAsync().ContinueWith(delegate (Task t2)
                            {
                                inviteDataSuccessFlag = true;
                            });
                        }
                        else
                        {
                            inviteNum = current.Get<int>("inviteCodeNum");
                            inviteRewardGetNum = current.Get<int>("inviteCodeGetNum");
                            // Null server strings become empty strings, so the panel and the
                            // length check get non-null values.
                            if (current.Get<string>("inviteCode") != null)
                            {
                                myInviteCode = current.Get<string>("inviteCode");
                            }
                            else
                            {
                                myInviteCode = string.Empty;
                            }
                            if (current.Get<string>("inviterCode") != null)
                            {
                                inviterCode = current.Get<string>("inviterCode");
                            }
                            else
                            {
                                inviterCode = string.Empty;
                            }
                            //已有邀请码
                            if (myInviteCode != null && myInviteCode.Length == 12)
                            {
                                // Twelve characters is the length GetRandomInviteCode produces, so
                                // such a code is kept as is.
                                inviteDataSuccessFlag = true;
                            }
                            else{
                            //没有邀请码
                                string randomInviteCode = GetRandomInviteCode();
                                // Only inviteCode is written back; the counters read above stay as
                                // stored.
                                current["inviteCode"] = randomInviteCode;
                                myInviteCode = randomInviteCode;
                                current.SaveAsync().ContinueWith(delegate (Task t6)
                                {
                                    inviteDataSuccessFlag = true;
                                });
                            }
                        }
                    }
                    else
                    {
                        //第一次邀请
                        string randomInviteCode = GetRandomInviteCode();
                        AVObject avObject = new AVObject("gameData");
                        avObject.Add("userName", getUserUniqId());
                        avObject.Add("inviteCode", randomInviteCode);
                        avObject.Add("inviterCode", string.Empty);
                        avObject.Add("inviteCodeNum", 0);
                        avObject.Add("inviteCodeGetNum", 0);
                        inviteNum = 0;
                        inviteRewardGetNum = 0;
                        myInviteCode = randomInviteCode;
                        inviterCode = string.Empty;
                        avObject.SaveAsync().ContinueWith(delegate (Task t2)
                        {
                            inviteDataSuccessFlag = true;
                        });
                    }
                });
            }
            catch (AVException ex)
            {
                downloadDataFailFlag = true;
            }
        }
    }

    /// <summary>
    /// Enters another player's invite code in two server steps: this method finds the record owning
    /// the code and adds 1 to its inviteCodeNum, then Update calls setInviterCode to store the code
    /// on the player's own record. An active loading panel means a request is already running, so
    /// the tap is ignored. The code is held in inviterCode between the two steps, and an unknown
    /// code raises the shared failure flag.
    /// </summary>
    public void inputInviterCode(string code)
    {
        if (loadingPanel.gameObject.active)
        {
            return;
        }
        inviterCode = code;
        loadingText.text = SDGameManager.T("LOADING");
        this.showLoading();
        AVQuery<AVObject> query = new AVQuery<AVObject>("gameData");
        query=query.WhereEqualTo("inviteCode",inviterCode);//输入的邀请码

        try
        {
            query.FindAsync().ContinueWith(delegate (Task<IEnumerable<AVObject>> t)
            {
                if (t.IsCanceled || t.IsFaulted)
                {
                    downloadDataFailFlag = true;
                    return;
                }
                IEnumerable<AVObject> result = t.Result;
                if (result != null)
                {
                    IEnumerator<AVObject> enumerator = result.GetEnumerator();
                    enumerator.MoveNext();
                    AVObject current = enumerator.Current;
                    if (current == null)
                    {
                        downloadDataFailFlag = true;
                    }
                    else
                    {
                        // The owner's count is saved first; setInviterCode runs only after this
                        // save completes and Update sees the flag.
                        current["inviteCodeNum"] = current.Get<int>("inviteCodeNum") + 1;
                        current.SaveAsync().ContinueWith(delegate (Task t6)
                        {
                            inviterCodeExistFlag = true;
                        });
                    }
                }
                else
                {
                    downloadDataFailFlag = true;
                }
            });
        }
        catch (AVException ex)
        {
            downloadDataFailFlag = true;
        }
    }

    /// <summary>
    /// Second step of entering an inviter code: writes inviterCode onto the player's own gameData
    /// record. After the save, inviterCodeSuccessFlag leads Update to grant inviteRewardGemNum
    /// gems, and the panel's inviterCode is updated.
    /// </summary>
    public void setInviterCode()
    {
        AVQuery<AVObject> query= new AVQuery<AVObject>("gameData");
        query=query.WhereEqualTo("userName",getUserUniqId());//当前登录手机账号

        try
        {
            query.FindAsync().ContinueWith(delegate (Task<IEnumerable<AVObject>> t)
            {
                if (t.IsCanceled || t.IsFaulted)
                {
                    downloadDataFailFlag = true;
                    return;
                }
                IEnumerable<AVObject> result = t.Result;
                if (result != null)
                {
                    IEnumerator<AVObject> enumerator = result.GetEnumerator();
                    enumerator.MoveNext();
                    AVObject current = enumerator.Current;
                    if (current == null)
                    {
                        downloadDataFailFlag = true;
                    }
                    else
                    {
                        current["inviterCode"] = inviterCode;
                        current.SaveAsync().ContinueWith(delegate (Task t6)
                        {
                            inviterCodeSuccessFlag = true;
                            invitePanel.inviterCode = inviterCode;
                        });
                    }
                }
                else
                {
                    downloadDataFailFlag = true;
                }
            });
        }
        catch (AVException ex)
        {
            downloadDataFailFlag = true;
        }
    }

    /// <summary>
    /// Claims one invite reward by adding 1 to inviteCodeGetNum on the player's record; Update then
    /// grants inviteRewardGemNum gems and raises the panel's count. While the loading panel is up
    /// the tap is ignored, so a second tap cannot start another increment.
    /// </summary>
    public void addInviteNum(){
        if (loadingPanel.gameObject.active)
        {
            return;
        }
        loadingText.text = SDGameManager.T("LOADING");
        this.showLoading();
        AVQuery<AVObject> query= new AVQuery<AVObject>("gameData");
        query=query.WhereEqualTo("userName",getUserUniqId());

        try
        {
            query.FindAsync().ContinueWith(delegate (Task<IEnumerable<AVObject>> t)
            {
                if (t.IsCanceled || t.IsFaulted)
                {
                    downloadDataFailFlag = true;
                    return;
                }
                IEnumerable<AVObject> result = t.Result;
                if (result != null)
                {
                    IEnumerator<AVObject> enumerator = result.GetEnumerator();
                    enumerator.MoveNext();
                    AVObject current = enumerator.Current;
                    if (current == null)
                    {
                        downloadDataFailFlag = true;
                    }
                    else
                    {
                        current["inviteCodeGetNum"] = current.Get<int>("inviteCodeGetNum") + 1;
                        current.SaveAsync().ContinueWith(delegate (Task t6)
                        {
                            inviteRewardAddNumSuccessFlag = true;
                        });
                    }
                }
                else
                {
                    downloadDataFailFlag = true;
                }
            });
        }
        catch (AVException ex)
        {
            downloadDataFailFlag = true;
        }
    }

    /// <summary>
    /// Shows the gem reward popup with the amount appended to a fixed coloured prefix, then adds
    /// num gems through ChangeGem.
    /// </summary>
    public void getGem(int num){

        string mscontent = "<color=#FFFFFF>②</color>" + num;
        SLPopoutController.CreateGemRewardsPopoutAlert(SDGameManager.T("YouGetRewards"), mscontent, 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimMessage, null, "Windows/PopoutGemRewardConfirmCon");
        PersistentSingleton<SDDataManager>.Instance.ChangeGem(num);
    }

    /// <summary>
    /// Builds a 12-character code from a 57-character set that leaves out i, o, I, O and 0. Each
    /// character's index comes from SDDataManager.Rand given 0 and pattern.Length, seeded by a new
    /// Guid's hash. The length is what inviteBtnTapped checks to decide whether a stored code is
    /// kept.
    /// </summary>
    public string GetRandomInviteCode(){
        string pattern = "abcdefghjklmnpqrstuvwxyzABCDEFGHJKLMNPQRSTUVWXYZ123456789";
        string str = string.Empty;
         for(int i=0;i<12;i++){

            int rand=SDDataManager.Rand(0,pattern.Length, 1, Guid.NewGuid().GetHashCode());
            str+=pattern[rand];
        }
        return str;
    }

    /// <summary>
    /// Shows the loading panel and schedules hideLoading after 30 seconds, so the panel closes even
    /// if no result flag reaches Update.
    /// </summary>
    public void showLoading(){
        loadingPanel.gameObject.SetActive(true);
        base.Invoke("hideLoading", 30f);
    }

    /// <summary>
    /// Also reached from the 30-second timer; it only hides the panel and leaves all result flags
    /// alone.
    /// </summary>
    public void hideLoading(){
        loadingPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Single-button message popup with no title and no callback.
    /// </summary>
    public void popOutMsg(string msg){
        string content = msg;
        SLPopoutController.CreatePopoutAlert(string.Empty, content, 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimMessage, null, string.Empty);
    }
}
