/*
 * Runs the invite screen: it shows the player's invite code, switches between a reward tab and a
 * code-entry tab, binds an inviter code through RTSaveManager, copies the code and shares it
 * through the Android activity. Entering a code needs a best level of at least 150, a 12-character
 * code that isn't the player's own, and no inviter code already stored. Sharing calls
 * checkPermission and then ShareApp on the current Unity activity, which InitNotificator looks up
 * once and caches.
 */
using UnityEngine;
using UnityEngine.UI;

public class RTInvitePanel : MonoBehaviour
{
    public string myInviteCode = string.Empty;
    public string inviterCode = string.Empty;

    public int inviteNum = 0;
    public int inviteRewardGetNum = 0;
    public RTSingleInvite[] invites;

    public Image inputCodeImg, rewardImg;
    public Sprite[] btSprites;
    private bool showInputPanel = false;
    public Transform inputPanel;
    public Text myCodeText;
    public Text inputCodeHint;
    public Text code;
    public RTSaveManager saveManager;

    public int rewardGemNum = 100;
    public Text rewardGemHint, inputRewardGemHint;

    private AndroidJavaObject m_ANObj;

    // Use this for initialization
    void Start()
    {
    }

    public void initInvitePanel()
    {
        this.rewardGemHint.text = string.Format (SDGameManager.T("Invite_1"), string.Empty);
        this.inputRewardGemHint.text = string.Format (SDGameManager.T("Invite_2"), rewardGemNum);

        // Each invite slot gets reqNum i + 1, and rewardGemNum takes the table entry for its index
        // before initInvite runs. The table has six entries, so a seventh slot would index past
        // it. After the loop, rewardGemNum holds the last slot's value, which the share text later
        // uses.
        int[] rewardGems = new int[]{ 100, 100, 200, 200, 300, 300 };
        for (int i=0; i<invites.Length; i++)
        {
            RTSingleInvite itemInvite = invites[i];
            itemInvite.reqNum = i+1;
            rewardGemNum = rewardGems [i];
            itemInvite.initInvite ();
        }

        myCodeText.text = SDGameManager.T("Invite_11") + myInviteCode;
    }

    public void refreshInputPanelState()
    {
        // btSprites[1] marks the selected tab and btSprites[0] the other one. Showing the input
        // tab also clears the previous hint.
        if(showInputPanel)
        {
            this.inputPanel.gameObject.SetActive(true);
            inputCodeHint.text = string.Empty;
            rewardImg.sprite = btSprites[0];
            inputCodeImg.sprite = btSprites[1];
        }
        else
        {
            this.inputPanel.gameObject.SetActive(false);
            rewardImg.sprite = btSprites[1];
            inputCodeImg.sprite = btSprites[0];
        }
    }

    public void rewardBtnTapped()
    {
        showInputPanel = false;
        this.refreshInputPanelState();
    }

    public void inputBtnTapped()
    {
        showInputPanel = true;
        this.refreshInputPanelState();
    }

    public void inputCode()
    {
        string enteredCode = code.text;

        // A best level below 150 shows the PassLevelMsg popup and leaves the code unchecked.
        if(PersistentSingleton<SDDataManager>.Instance.GetNewBestLevel() < 150)
        {
            string tipsStr = string.Format(SDGameManager.T("PassLevelMsg"), 150);
            SLPopoutController.CreatePopoutMessage(tipsStr, 901, null);
            return;
        }

        // An 11-character code, or the player's own code, shows Invite_3. A valid code shows
        // Invite_4 instead of being saved when inviterCode already has 12 characters.
        if (enteredCode == null || enteredCode.Length != 12 || enteredCode == this.myInviteCode)
        {
            this.inputCodeHint.text = SDGameManager.T("Invite_3");
        }
        else
        {
            if (this.inviterCode != null && this.inviterCode.Length == 12)
            {
                this.inputCodeHint.text = SDGameManager.T("Invite_4");
            }
            else
            {
                this.saveManager.inputInviterCode(enteredCode);
            }
        }
    }

    public void copyBtnTapped()
    {
        GUIUtility.systemCopyBuffer = this.myInviteCode;
        string tipsStr = SDGameManager.T("Invite_5");
        SLPopoutController.CreatePopoutMessage(tipsStr, 901, null);
    }

    public void closeBtnTapped()
    {
        PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(transform);
    }

    public void inviteNowBtnTapped()
    {
        string androidUrl = "http://www.zalrelixgames.example/infiniteknights";
        // The TAPTAP channel swaps in its own store link. The chosen link is appended to the
        // localized template, whose {0} takes the invite code and {1} takes rewardGemNum.
        if(PersistentSingleton<SDGameManager>.Instance.channelType == SDConstants.ChannelType.TAPTAP)
        {
            androidUrl = "https://www.taptap.com/app/APP_ID";
        }
        string shareContent = string.Format (SDGameManager.T("Invite_6") + androidUrl, myInviteCode, rewardGemNum);
        checkPermission();

        string shareTitle = SDGameManager.T("Share");
        if (InitNotificator())
        {
            this.m_ANObj.Call("ShareApp", new object[] { shareContent, shareTitle, string.Empty });
        }
    }

    public void checkPermission()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");  

        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");  

        // Either Chinese variant passes "cn" to the activity's checkPermission method; every other
        // language passes "en".
        if (I2.Loc.LocalizationManager.CurrentLanguage == "Chinese (Simplified)" || I2.Loc.LocalizationManager.CurrentLanguage == "Chinese (Traditional)")
        {
            jo.Call("checkPermission".ToString(), new object[] {"cn"} );
        }
        else
        {
            jo.Call("checkPermission".ToString(), new object[] {"en"} );
        }
    }
    private bool InitNotificator()
    {
        // The activity is fetched once and cached in m_ANObj. A failed lookup or a null result
        // returns false, and the share is then skipped.
        if (this.m_ANObj == null)
        {
            try
            {
                Debug.Log("Dana Init AndroidNotificator......");
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");  
                this.m_ANObj = jc.GetStatic<AndroidJavaObject>("currentActivity");  
            }
            catch
            {
                Debug.Log("Dana Init AndroidNotificator Fail");
                return false;
            }
        }
        if (this.m_ANObj == null)
        {
            Debug.Log("Dana Init AndroidNotificator Not Found");
            return false;
        }
        return true;
    }
}
