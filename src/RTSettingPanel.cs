/*
 * Drives the settings panel: toggles for music, sound effects and haptics flip flags in the shared
 * SDDataManager settingData and then recolour their icons, a back-home button appears only in the
 * game scene, and there are intro and player-info sub-panels. initSettingPanel is the entry point
 * that brings every widget in line with the stored state. Kingdom names get a generation suffix
 * built by getKindomDimension, which writes the number in Chinese numerals unless the current
 * language is English. Opening the intro pauses the game through SDGameManager.isGamePaused, and
 * closing the intro or this panel clears that flag.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using UnityEngine.SceneManagement;
using DG.Tweening;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using UnityEngine.EventSystems;
using LeanCloud;

public class RTSettingPanel : MonoBehaviour {
    public Image musicImage;
    public Image soundImage;
    public Image hapticImage;
    public Image hapticBgImage;
    public Transform backHomeBtn;

    public Text playerInfoText;
    public Text playerInfoText2;
    public Transform introPanel;
    public Text kingdomNamePart1;
    public Text kingdomNamePart2;
    
    public Transform playerInfoPanel;
    public Text kingdomNameInfo1;
    public Text kingdomNameInfo2;

    public Text GameCenterIDText;

    public RTCountDown uploadCD;
    public RTCountDown downloadCD;
    public RTBasicRedDotController inviteRedDot1;
    public RTBasicRedDotController inviteRedDot2;

	void Start () {
	}

    /// <summary>
    /// Call this whenever the panel opens; each refresh reads the current stored values, so calling
    /// it again only redraws. The countdown and red-dot references are optional and skipped when
    /// unassigned, while the music, sound and back-home references are used without a check.
    /// </summary>
    public void initSettingPanel() {
        refreshMusicState();
        refreshBackHomeState();
        refreshHapticTouchBtnState();

        refreshKindomName();
        refreshGameCenterID();
        if (uploadCD != null) {
            uploadCD.initState();
        }
        if (downloadCD != null) {
            downloadCD.initState();
        }
        if (inviteRedDot1 != null) {
            inviteRedDot1.CheckRedDot();
        }
        if (inviteRedDot2 != null) {
            inviteRedDot2.CheckRedDot();
        }
    }

    public void refreshGameCenterID() {
    }

    /// <summary>
    /// Does nothing unless kingdomNamePart1 is assigned, and kingdomNamePart2 is then used without
    /// a check. Generation 0 shows no suffix; otherwise generation 3, for example, shows
    /// getKindomDimension(3) followed by the localized Generation text.
    /// </summary>
    public void refreshKindomName() {
        if (kingdomNamePart1 != null) {
            kingdomNamePart1.text = PersistentSingleton<SDDataManager>.Instance.playerData.kingdomName;
            int dimension = PersistentSingleton<SDDataManager>.Instance.GetDimension();
            if (dimension == 0) {
                kingdomNamePart2.text = string.Empty;
            }
            else {
                kingdomNamePart2.text = getKindomDimension(dimension) + SDGameManager.T("Generation");
            }
        }
    }

    /// <summary>
    /// Runs getKindomDimension over 0 to 1000 and discards the results, so its only effect is the
    /// log line written for each number on non-English languages.
    /// </summary>
    public void testKingdomName() {
        for (int i = 0; i < 1001; i++) {
            getKindomDimension(i);
        }
    }

    public void VersionContentBtnTapped() {
        PersistentSingleton<SDGameManager>.Instance.popVersionContent();
    }

    /// <summary>
    /// Outside English, numbers of 1000 or more stay as digits, and smaller ones are spelled with
    /// getChar digits plus the hundreds and tens markers. Traces: 5 gives one character; 12 gives
    /// one, ten marker, two; 105 gives one, hundreds marker, zero, five; 110 gives one, hundreds
    /// marker, one, ten marker; 100 stops after the hundreds marker. Negative numbers fall into the
    /// single-digit branch and return an empty string. The English result keeps a trailing space
    /// before the suffix.
    /// </summary>
    public string getKindomDimension(int dimension) {
        int number = dimension;
        string tmpStr=string.Empty;
        if (LocalizationManager.CurrentLanguage == "English") {
            return dimension + " ";
        }
        if (number >= 1000) {
            tmpStr = string.Empty + number;
        }
        else {
            if (number >= 100) {
                tmpStr += getChar(number / 100) + "百";
            }
            if (number >= 10) {
                int tens = number % 100 / 10;
                int units = number % 10;
                // A zero tens digit writes nothing unless a unit follows, and then the zero
                // character keeps the place.
                if (tens == 0) {
                    if (units != 0) {
                        tmpStr += getChar(tens);
                    }
                }
                else {
                    tmpStr += getChar(tens) + "十";
                }
                if (units != 0) {
                    tmpStr += getChar(units) + string.Empty;
                }
            }
            else {
                tmpStr += getChar(number);
            }
        }
        Debug.Log(number + ":" + tmpStr + "世");
        return tmpStr;
    }

    /// <summary>
    /// Maps 0 to 9 to single numeral characters; any other value returns an empty string.
    /// </summary>
    public string getChar(int i) {
        string result = string.Empty;
        if (i == 0) {
            result = "零";
        }
        if (i == 1) {
            result = "一";
        }
        if (i == 2) {
            result = "二";
        }
        if (i == 3) {
            result = "三";
        }
        if (i == 4) {
            result = "四";
        }
        if (i == 5) {
            result = "五";
        }
        if (i == 6) {
            result = "六";
        }
        if (i == 7) {
            result = "七";
        }
        if (i == 8) {
            result = "八";
        }
        if (i == 9) {
            result = "九";
        }
        return result;
    }

    public void showPlayerInfoPanel() {
        // The scale is reset to one before the fade-in, and the text is then rebuilt so the panel
        // shows current figures each time it opens.
        playerInfoPanel.localScale = Vector3.one;
        PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(playerInfoPanel);
        refreshPlayerInfoText();
    }

    public void hidePlayerInfoPanel() {
        PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(playerInfoPanel);
    }

    /// <summary>
    /// Converts the byte array to a dash-separated hex string, splits it, and parses each pair back
    /// into a new array of the same length; the result is neither stored nor returned.
    /// </summary>
    public void testBytesToString() {
        byte[] byteArr = new byte[] { 0x82, 0xC8, 0xEA ,0x17 };

        string str = BitConverter.ToString(byteArr);//调用内置转化成16进制字符串show:2f-3a-42
        string[] strArr = str.Split('-');
        byte[] newbyteArr = new byte[strArr.Length];//声明byte数组
        for (int i = 0; i < strArr.Length; i++) {
            newbyteArr[i] = Convert.ToByte(strArr[i], 16);//再使用内置方法转化成10进制
        }
    }

    public void refreshPlayerInfoText() {
        // The stored online time is divided by 60 and rounded to two decimals, so 125 becomes
        // 2.0833 and then 2.08.
        float onlineMinutes = PersistentSingleton<SDDataManager>.Instance.GetPlayerOnlineTime() / 60f;
        float roundedMinutes = Mathf.Round(onlineMinutes * 100f) / 100f;
        // Labels go into playerInfoText and values into playerInfoText2, one line each in the same
        // order (time, battles, max level), so the two texts read as aligned columns; changing the
        // order in one needs the same change in the other.
        this.playerInfoText.text = SDGameManager.T("PlayerGameTime") + "：\n";
        Text battleTimesLabel = this.playerInfoText;
        battleTimesLabel.text = battleTimesLabel.text + SDGameManager.T("PlayerBattleTimes") + "：\n";
        Text maxPassLevelLabel = this.playerInfoText;
        maxPassLevelLabel.text = maxPassLevelLabel.text + SDGameManager.T("PlayerMaxPassLevel") + "：\n";

        this.playerInfoText2.text = roundedMinutes + SDGameManager.T("MINUTE") + "\n";
        Text battleTimesValue = this.playerInfoText2;
        battleTimesValue.text = battleTimesValue.text + PersistentSingleton<SDDataManager>.Instance.settingData.battleTimes + "\n";
        Text maxPassLevelValue = this.playerInfoText2;
        maxPassLevelValue.text = maxPassLevelValue.text + PersistentSingleton<SDDataManager>.Instance.GetMaxPassLevel() + "\n";


        kingdomNameInfo1.text = PersistentSingleton<SDDataManager>.Instance.playerData.kingdomName;
        int dimension = PersistentSingleton<SDDataManager>.Instance.GetDimension();
        if (dimension == 0) {
            kingdomNameInfo2.text = string.Empty;
        } else {
            kingdomNameInfo2.text = getKindomDimension(dimension) + SDGameManager.T("Generation");
        }
    }


    /// <summary>
    /// The button is active only when the active scene is named GameScene; in any other scene it is
    /// hidden.
    /// </summary>
    public void refreshBackHomeState() {
        Debug.Log("Current Scene Name:" + SceneManager.GetActiveScene().name);
        if (SceneManager.GetActiveScene().name == "GameScene") {
            backHomeBtn.gameObject.SetActive(true);
        }
        else {
            backHomeBtn.gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// Each toggle flips its stored flag and then redraws. Music and sound share refreshMusicState,
	/// which also tells SDGameManager to apply the new state.
	/// </summary>
	public void musicBtnTapped() {
        if (PersistentSingleton<SDDataManager>.Instance.settingData.isMusicOn) {
            PersistentSingleton<SDDataManager>.Instance.settingData.isMusicOn = false;
        }
        else {
            PersistentSingleton<SDDataManager>.Instance.settingData.isMusicOn = true;
        }
        refreshMusicState();
    }

    public void soundEffectBtnTapped() {
        if (PersistentSingleton<SDDataManager>.Instance.settingData.isSoundEffectOn) {
            PersistentSingleton<SDDataManager>.Instance.settingData.isSoundEffectOn = false;
        }
        else {
            PersistentSingleton<SDDataManager>.Instance.settingData.isSoundEffectOn = true;
        }
        refreshMusicState();
    }

    public void hapticTouchBtnTapped() {
        if (PersistentSingleton<SDDataManager>.Instance.settingData.enableHapticTouch) {
            PersistentSingleton<SDDataManager>.Instance.settingData.enableHapticTouch = false;
        }
        else {
            PersistentSingleton<SDDataManager>.Instance.settingData.enableHapticTouch = true;
        }
        refreshHapticTouchBtnState();
    }

    public void backHomeBtnTapped() {
        // Only the confirm action does anything, and cancel leaves everything unchanged. Confirm
        // starts loading the home scene and resets the gold rate, triple-speed mode and ad flag on
        // SDGameManager.
        SLPopoutController.CreatePopoutAlert(string.Empty, SDGameManager.T("BACK_HOME_HINT"), 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimOrCancel, (controller, action) => {

            if (action == SLPopoutController.PopoutWindowAlertActionType.OnConfirm) {
                SLLoadingSceneController.loadingScenePreAnimationName = string.Empty;
                SLLoadingSceneController.LoadScene("HomeScene");
                PersistentSingleton<SDGameManager>.Instance.goldRate = 1.0f;
                PersistentSingleton<SDGameManager>.Instance.isSpeed3ModeEnabled = false;
                PersistentSingleton<SDGameManager>.Instance.isShowInteAds = true;
            }
        }, "con");

    }

    /// <summary>
    /// An enabled option shows its icon in full white, and a disabled one at alpha 125 of 255,
    /// about half opacity.
    /// </summary>
    public void refreshMusicState() {
        if (PersistentSingleton<SDDataManager>.Instance.settingData.isMusicOn) {
            musicImage.color = Color.white;
        }
        else {
            musicImage.color = new Color32(255,255,255,125);
        }

        if (PersistentSingleton<SDDataManager>.Instance.settingData.isSoundEffectOn) {
            soundImage.color = Color.white;
        }
        else {
            soundImage.color = new Color32(255, 255, 255, 125);
        }
        PersistentSingleton<SDGameManager>.Instance.UpdateMusicAndSoundState();
    }

    public void refreshHapticTouchBtnState() {
        // The haptic images are optional; if either is unassigned, nothing is recoloured.
        if (hapticImage != null && hapticBgImage != null) {
            if (PersistentSingleton<SDDataManager>.Instance.settingData.enableHapticTouch) {
                hapticImage.color = Color.white;
                hapticBgImage.color = Color.white;
            }
            else {
                hapticImage.color = new Color32(255, 255, 255, 125);
                hapticBgImage.color = new Color32(255, 255, 255, 125);
            }
        }

    }

    /// <summary>
    /// Hides this panel and shows the intro with the game paused; closing the intro unpauses but
    /// does not bring this panel back.
    /// </summary>
    public void introBtnTapped() {
        PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(this.transform);
        PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(introPanel);
        PersistentSingleton<SDGameManager>.Instance.isGamePaused = true;
    }

    public void introCloseBtnTapped() {
        PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(introPanel);
        PersistentSingleton<SDGameManager>.Instance.isGamePaused = false;
    }

    /// <summary>
    /// The pause flag is cleared before the fade-out, so closing always resumes the game whether or
    /// not the pause was set from here.
    /// </summary>
    public void closeBtnTapped() {
        PersistentSingleton<SDGameManager>.Instance.isGamePaused = false;
        PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(this.transform);

    }

}
