/*
 * Drives a two-tab rebate panel. The tabs show charge and gem-consumption milestones, and the
 * consumption tab has a countdown. Opening the panel reads the player's charge and consume totals
 * into every row item, then selects the charge tab. Update ticks the remaining time down each
 * frame. When the time runs out, it zeroes the stored consume total and rebuilds the consumption
 * tab. The rebuild reads the end time again, so the countdown only restarts if that stored end
 * time is still in the future.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Globalization;

public class RTRebatePanel : MonoBehaviour {

	public RTSingleCharge[] chargeItems;
	public RTSingleConsumeGem[] consumeItems;
	public Image[] btnImgs;	
	public Sprite[] btnSps;
	public Transform consumePanel;
	public Text chargeNumText;
	public Text consumeNumText;
	public int chargeNum;
	public int consumeNum;
	public Transform rareHeroInfoPanel;
	public Transform getKnightAnim;

	private float t;
	public double remainT;
	public Text cdTimeText;
	public RTBasicRedDotController redDot;

	void Start(){
	}

	public void rebateBtnTapped(){
		PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(transform);
		initRebatePanel();

	}

	/// <summary>
	/// Index 0 is the charge tab button and index 1 the consume tab button; the selected tab gets
	/// btnSps[1] and the other btnSps[0], and consumeBtnTapped swaps them back.
	/// </summary>
	public void chargeBtnTapped(){
		btnImgs[0].sprite = btnSps[1];
		btnImgs[1].sprite = btnSps[0];
		if(consumePanel.gameObject.activeSelf){
			consumePanel.gameObject.SetActive(false);
		}
	}

	public void consumeBtnTapped(){
		btnImgs[0].sprite = btnSps[0];
		btnImgs[1].sprite = btnSps[1];
		if(!consumePanel.gameObject.activeSelf){
			consumePanel.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Both tabs are filled before chargeBtnTapped runs, so the panel always opens on the charge
	/// tab with the consumption content already prepared but hidden.
	/// </summary>
	public void initRebatePanel(){
		PersistentSingleton<RTTimeManager>.Instance.checkRealNetTime(false);
		initChargePanel();
		initConsumePanel();

		chargeBtnTapped();
	}
	public void initChargePanel(){
		chargeNum = PersistentSingleton<SDDataManager>.Instance.playerData.playerChargeNum;
		chargeNumText.text = string.Empty+chargeNum;
		// Each item gets its position in the array as its index and the same shared total, then
		// builds itself from those two values.
		for(int i=0;i<chargeItems.Length;i++){
			RTSingleCharge item = chargeItems[i];
			item.chargeIndex = i;
			item.currNum = chargeNum;
			item.initCharge();
		}
	}

	public void initConsumePanel(){
		consumeNum = PersistentSingleton<SDDataManager>.Instance.playerData.playerConsumeGemNum;
		consumeNumText.text = string.Empty+consumeNum;
		for(int i=0;i<consumeItems.Length;i++){
			RTSingleConsumeGem item = consumeItems[i];
			item.consumeIndex = i;
			item.currNum = consumeNum;
			item.initConsume();
		}


		// endDate starts as the current time so that if TryParseExact fails it is not left at the
		// default date.
		string endTime = PersistentSingleton<SDDataManager>.Instance.playerData.gemConsumEndTime;
		DateTime endDate = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime(); 
		// TryParseExact overwrites endDate with DateTime.MinValue on failure, so a bad or empty end
		// time gives a hugely negative span and the countdown stays at the expired text.
		DateTime.TryParseExact(endTime,"yyyyMMddHHmmss",CultureInfo.CurrentCulture,DateTimeStyles.None,out endDate);
		TimeSpan span = endDate.Subtract(PersistentSingleton<SDDataManager>.Instance.getMyCurrTime());
		// The localized expired text is set first; when remainT ends up positive, the next Update
		// replaces it with the running clock.
		cdTimeText.text = SDGameManager.T("活动已到期");
		// The cast drops fractional seconds, so a span under one second gives 0 and no countdown
		// starts.
		remainT = (int)span.TotalSeconds;
	}

	public void closeBtnTapped(){
		PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(transform);
		redDot.CheckRedDot();
	}


	void Update(){
		// Zero or negative means expired or never started; nothing is counted or redrawn.
		if(remainT <= 0) return;

		remainT -= Time.deltaTime;

		// The cast applies to remainT before dividing, so all three parts use integer math: 3725.4
		// becomes 3725, giving hour 1, min 2, sec 5 and the text 01:02:05.
		int hour = (int)remainT/3600;
		int min = (int)remainT%3600/60;
		int sec = (int)remainT%60;

		string time = (hour<10?"0":string.Empty)+hour+":"+(min<10?"0":string.Empty)+min+":"+(sec<10?"0":string.Empty)+sec;
		cdTimeText.text = time;

		// This is checked after the subtraction, so the frame that crosses zero replaces the clock
		// text at once and the reset happens only once, since the guard at the top then stops
		// further frames.
		if(remainT <= 0){
			cdTimeText.text = SDGameManager.T("活动已到期");
			PersistentSingleton<SDDataManager>.Instance.playerData.playerConsumeGemNum = 0;
			initConsumePanel();
		}
	}

}
