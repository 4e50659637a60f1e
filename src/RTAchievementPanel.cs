/*
 * Builds a scrollable list of achievement rows from the achievements that SDDataManager returns.
 * Each row gets its id and reward state, and the scroll content is sized to fit. The rows are then
 * reordered so that finished but unclaimed achievements sit at the top and claimed ones at the
 * bottom. initAchievePanel first clears old rows and then calls sortAchievements at its end.
 * Closing the panel rechecks the red dot before fading it out.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using GameDataEditor;

public class RTAchievementPanel : MonoBehaviour {

	public Transform singleAchievePrefab;
	public Transform achieveParent;
	public ScrollRect scrollRect;
	public	RTBasicRedDotController redDotController;

	/// <summary>
	/// Fixed row height used to size the scroll content. For example, 10 achievements give a
	/// content height of 1500.
	/// </summary>
	int singlePrefHeight = 150;
	// Use this for initialization
	void Start () {
		
	}

	public void initAchievePanel ()
	{
		// Old rows are destroyed first, so calling initAchievePanel again does not stack duplicate
		// rows.
		foreach (Transform tr in achieveParent) {
			Destroy (tr.gameObject);
		}

		var achievements = PersistentSingleton<SDDataManager>.Instance.getAchievements ();

		for (int i = 0; i < achievements.Count; i++) {
			GDEAchievementData aData = achievements [i];

			Transform itemTrans = Instantiate (singleAchievePrefab);
			itemTrans.parent = achieveParent;
			itemTrans.localPosition = Vector3.zero;
			itemTrans.localScale = Vector3.one;
			RTSingleAchieve item = itemTrans.GetComponent<RTSingleAchieve> ();
			item.id = aData.id;
			item.isAchieveReceived = aData.isRewardReceived;
			item.initAchieve ();
		}

		RectTransform scoll = scrollRect.content.GetComponent<RectTransform> ();
		// Only the height changes; the width stays as set in the layout.
		scoll.sizeDelta = new Vector2 (scoll.sizeDelta.x, singlePrefHeight * achievements.Count);

		this.sortAchievements ();
	}

	public void sortAchievements ()
	{
		RTSingleAchieve[] items = scrollRect.content.GetComponentsInChildren<RTSingleAchieve> ();
		// Items are visited in their current order. A received item goes to the end and a
		// finished, unreceived one goes to the front, so a later-visited item ends up ahead of
		// earlier ones in its group. Items that are neither keep their relative place in the
		// middle.
		for (int i = 0; i < items.Length; i++) {
			if (items [i].isAchieveReceived) {
				items [i].transform.SetAsLastSibling ();
			} else if (items [i].isAchieveFinished) {
				items [i].transform.SetAsFirstSibling ();
			} 
		}
	}

	public void resetScollViewPosition ()
	{
		scrollRect.content.localPosition = Vector3.zero;
	}

	public void closeBtnTapped ()
	{
		redDotController.CheckRedDot ();
		PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut (this.transform);
	}
}
