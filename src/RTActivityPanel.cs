/*
 * Drives the activity panel and the pass-level reward panel, fading each in or out through
 * UIEffectManager. Opening the reward panel gives every RTPassLvItem its array index, has it
 * refresh itself, and then redraws the segmented progress bar from the player's best level.
 * Closing the reward panel rechecks the red dot.
 */
using UnityEngine;
using GameDataEditor;

public class RTActivityPanel : MonoBehaviour
{

    public Transform activityPanel;
    public Transform passLvRewardPanel;
	public RTPassLvItem[] passLvItems;

	public Transform rareHeroInfoPanel;
	public Transform getKnightAnim;

	public Transform[] progressItems;

	public RTBasicRedDotController redDot;

	void Start ()
	{
        
	}

    #region Button Event

    public void ActivityBtnTapped(){
        PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(activityPanel);
    }

    public void closeActivityBtnTapped(){
        PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(activityPanel);
    }

    public void VersionContentBtnTapped(){
        PersistentSingleton<SDGameManager>.Instance.popVersionContent();
    }

    public void passLvRewardBtnTapped(){
        PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(passLvRewardPanel);
		this.initPassLvReward ();
    }

    public void closePassLvRewardBtnTapped(){
        PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(passLvRewardPanel);
		redDot.CheckRedDot ();
    }

    #endregion

	public void initPassLvReward ()
	{
		for (int i = 0; i < passLvItems.Length; i++) {
			RTPassLvItem item = passLvItems [i];
			// The index decides which reward tier the item shows, so passLvItems must be ordered
			// like the thresholds in refreshProgressBar.
			item.lvIndex = i;
			item.initPassLvRewardItem ();
		}

		this.refreshProgressBar ();
	}

	public void refreshProgressBar ()
	{
		int bestLv = PersistentSingleton<SDDataManager>.Instance.GetNewBestLevel ();
		// One threshold per progress segment; progressItems may hold at most these 8 entries.
		int[] passLvArr = new int[] { 20, 50, 100, 200, 300, 500, 700, 1000 };
		for (int i = 0; i < progressItems.Length; i++) {
			float progress = 0;
			// Each segment fills only the span between the previous threshold and its own. For
			// example, with bestLv 75, segment 2 (50 to 100) gets (75 - 50) / 50 = 0.5, and
			// segments 0 and 1 are full. A best level exactly equal to a threshold gets a ratio of
			// 1 through the else branch.
			if (bestLv > passLvArr [i]) {
				progress = 1;
			} else {
				if (i > 0) {
					if (bestLv < passLvArr [i-1]) {
						progress = 0;
					} else {
						progress = (float)(bestLv - passLvArr [i-1])/(float)(passLvArr[i] - passLvArr[i-1]);
					}
				} else {
					// The first segment starts from level 0, so bestLv 10 gives 10 / 20 = 0.5.
					progress = (float)bestLv / (float)passLvArr [i];
				}
			}

			Transform item = progressItems [i];
			// The fill is drawn by scaling x, so a segment at 0 collapses and one at 1 shows at
			// full width.
			item.localScale = new Vector3 (progress, 1, 1);
		}
	}
}
