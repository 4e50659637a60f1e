/*
 * Handles the fail screen's two buttons: return to the home scene, or restart the game scene from
 * the start level.
 */
using UnityEngine;
using UnityEngine.UI;

public class SDGameFail : MonoBehaviour {

	// Use this for initialization
	void Start () {
        
	}

    public void homeBtnTapped () {
		SLLoadingSceneController.loadingScenePreAnimationName = string.Empty;
        SLLoadingSceneController.LoadScene ("HomeScene");
		PersistentSingleton<SDGameManager>.Instance.isShowInteAds = true;
    }

    /// <summary>
    /// Resets currentLevel to startLevel before loading, so the replay begins where the run
    /// started.
    /// </summary>
    public void replayBtnTapped () {
        PersistentSingleton<SDGameManager>.Instance.currentLevel = PersistentSingleton<SDGameManager>.Instance.startLevel;
		SLLoadingSceneController.loadingScenePreAnimationName = string.Empty;
        SLLoadingSceneController.LoadScene ("GameScene");
    }

}
