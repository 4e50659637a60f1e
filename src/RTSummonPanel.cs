/*
 * Handles the summon panel. At Start it picks a logo sprite for the current language.
 * summonBtnTapped checks that the player has at least price gems and that no equipment or potion
 * inventory is full, showing a popup and returning early if either check fails. summonSuccess
 * starts IESummon, which fades in the animation, shows the result panel after one second and
 * initializes it, then hides the animation one second later.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class RTSummonPanel : MonoBehaviour {
	public Image logoImg;
	public Sprite[] logoSps;
	/// <summary>
	/// Gem cost compared against the balance in summonBtnTapped.
	/// </summary>
	int price = 50;
	public Transform summonPanel;
	public Transform summonAnim;


	void Start () {
		refreshLogo();
	}

	public void summonBtnTapped(){
		
		if(PersistentSingleton<SDDataManager>.Instance.GetGem() < price){
			string tempStr = SDGameManager.T("DiamondNotEnough");
            SLPopoutController.CreatePopoutMessage(tempStr, 901, null);
			return;
		}
		if(PersistentSingleton<SDDataManager>.Instance.checkHandheldUnequipedUpToMaxNum(false)
		|| PersistentSingleton<SDDataManager>.Instance.checkArmorUnequipedUpToMaxNum(false)
		|| PersistentSingleton<SDDataManager>.Instance.checkStoneUnequipedUpToMaxNum(false)
		|| PersistentSingleton<SDDataManager>.Instance.checkPotionUpToMaxNum(2)
		){
			string message = SDGameManager.T("Inventory_Full_Buy");
            SLPopoutController.CreatePopoutMessage(message, 901, null);
			return;
		}
	}
	
	public void summonSuccess(){
		Debug.Log("Robin summonSuccess......");
		StartCoroutine(IESummon());
	}

	/// <summary>
	/// Scales are set to one before each fade-in so the transforms appear at full size whatever
	/// scale they were left at. summonPanel must carry an RTSummonResult component.
	/// </summary>
	public IEnumerator IESummon(){
		Debug.Log("Robin summonSuccess 1");
		summonAnim.localScale = Vector3.one;
		PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(summonAnim);
		yield return new WaitForSeconds(1f);
		summonPanel.localScale = Vector3.one;
		PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(summonPanel);
		Debug.Log("Robin summonSuccess 2");
		RTSummonResult result = summonPanel.GetComponent<RTSummonResult>();
		result.initSummonStone();
		yield return new WaitForSeconds(1f);
		PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(summonAnim);
	}

	public void summonInfoBtnTapped(){
		 string message = SDGameManager.T("SpecialOfferInfo");
		SLPopoutController.CreatePopoutAlert(String.Empty,message, 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimMessage, null, String.Empty);
		return;
	}
	

	/// <summary>
	/// English uses logoSps[1], Traditional Chinese uses logoSps[2], and every other language uses
	/// logoSps[0]. The array therefore needs at least three sprites.
	/// </summary>
	public void refreshLogo(){
		if(I2.Loc.LocalizationManager.CurrentLanguage == "English"){
			logoImg.sprite = logoSps[1];
		}else{
			logoImg.sprite = logoSps[0];
			if(I2.Loc.LocalizationManager.CurrentLanguage == "Chinese (Traditional)")
			logoImg.sprite = logoSps[2];
		}
	}

}
