using UnityEngine;

/// <summary>
/// The revive panel shown when the team falls, once a run: its revive button plays the ad
/// (RTAdsController.watchAdsForRevive), whose reward closes the panel and revives every hero
/// (RTAdsInit.revive); closing it gives the run up.
/// </summary>
public class RTGameRevive : MonoBehaviour
{
	public SDBattleManager battleManager;

	public void closeBtnTapped()
	{
		PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(transform);
		battleManager.gameOver();
	}
}
