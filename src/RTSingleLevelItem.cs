using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One entry in the floor list, covering ten floors starting at startLv.
/// </summary>
public class RTSingleLevelItem : MonoBehaviour {

    /// <summary>
    /// The level text.
    /// </summary>
    public Text levelText;

    public int startLv;

    /// <summary>
    /// The lock image.
    /// </summary>
    public Image lockImg;

    /// <summary>
    /// Determines if is level locked.
    /// </summary>
    /// <returns><c>true</c> if is level locked; otherwise, <c>false</c>.</returns>
    public bool isLevelLocked;

    /// <summary>
    /// The BGC anvas group.
    /// </summary>
    public CanvasGroup bgCanvasGroup;

    /// <summary>
    /// The bg image.
    /// </summary>
    public Image bgImage;

    public Sprite[] bgSprites;

    // Use this for initialization
    void Start() {
    }

    /// <summary>
    /// Inits the single level item.
    /// </summary>
    public void initSingleLevelItem() {
        // 调整等级文本
        levelText.text = startLv + "-" + (startLv + 9) + "F";
        // 随机生成敌人
        creatRandomEnemyByLevel();

        if (isLevelLocked) {
            lockImg.gameObject.SetActive(true);
            bgImage.sprite = bgSprites[1];
            bgCanvasGroup.alpha = 1;
        } else {
            lockImg.gameObject.SetActive(false);
            int maxPass = PersistentSingleton<SDDataManager>.Instance.GetMaxPassLevel();
            // The in-progress background marks the range that holds the highest cleared floor.
            // Example: startLv 11 covers 11-20.
            if (maxPass <= this.startLv + 9 && maxPass >= this.startLv) {
                bgImage.sprite = bgSprites[2];
            } else {
                bgImage.sprite = bgSprites[0];
            }
            bgCanvasGroup.alpha = 1;
        }
    }

    /// <summary>
    /// Levels the button tapped.
    /// </summary>
    public void levelBtnTapped() {
        // enter game scene 
        if (isLevelLocked) {
            string str = SDGameManager.T("PassLevelFirst");            
            SLPopoutController.CreatePopoutMessage(str, 901, null);
            return;
        }

        // A run cannot start without at least one hero in the team.
        if (PersistentSingleton<SDDataManager>.Instance.checkIFHeroTeamEmpty()) {
			// select at least 1 knight
			string str = SDGameManager.T ("Select1Knight");					
			SLPopoutController.CreatePopoutMessage (str, 901, null);
			return;
		}

        PersistentSingleton<SDGameManager>.Instance.gameType = SDConstants.GameType.Normal;
        // The coin count at the start of the run is saved so the run's earnings can be measured
        // against it later.
        PersistentSingleton<SDGameManager>.Instance.gameStartGoldNum = PersistentSingleton<SDDataManager>.Instance.GetCoin();

        // 记录数据
        PersistentSingleton<SDGameManager>.Instance.isGameFinished = false;
        // Per-run counters are reset before the scene loads, so nothing carries over from an
        // earlier run.
        PersistentSingleton<SDGameManager>.Instance.dropMaterials = new int[SDConstants.materialTypeNum];
        for (int i = 0; i < SDConstants.materialTypeNum; ++i) {
            PersistentSingleton<SDGameManager>.Instance.dropMaterials[i] = 0;
        }
        PersistentSingleton<SDGameManager>.Instance.freeCoinGetTimes = 0;
        PersistentSingleton<SDGameManager>.Instance.lastMaxPassLevel = PersistentSingleton<SDDataManager>.Instance.GetMaxPassLevel();

        // Both the start floor and the current floor begin at the first floor of this range.
        PersistentSingleton<SDGameManager>.Instance.startLevel = this.startLv;
        PersistentSingleton<SDGameManager>.Instance.currentLevel = this.startLv;


        SLLoadingSceneController.loadingScenePreAnimationName = string.Empty;
        SLLoadingSceneController.LoadScene("GameScene");
    }

    public void creatRandomEnemyByLevel() {
    }
}
