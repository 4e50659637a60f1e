/*
 * Manages a subscriber-only weekly reward panel. The panel hides for non-subscribers. For
 * subscribers it shows either a claim button or the date of the next reward. Claiming saves the
 * reward time, plays a short animation and then fills the rare hero panel with a random knight
 * from an unlocked career. The knight has a 20% chance of level 5 and is otherwise level 4, with
 * experience drawn from that level's range.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using FenvoVan;
using com.velsalia;
using System.Collections.Generic;
using System;
using System.Globalization;

public class RTRewardWeekly : MonoBehaviour {
	public Sprite[] bgSps;
	public Image bgImg;
	public Button GetRewardBtn;
	public Text nextRewardTime;
	public Transform rareHeroInfoPanel;
	public Transform getKnightAnim;
	public Transform rewardBtn;

	void Start () {
	}





	public void initWeeklyReward(){
		if(PersistentSingleton<SDDataManager>.Instance.GetSubscibeState())
		{
			gameObject.SetActive(true);
			// The test is strictly greater than 7, so a gap of exactly 7 days still shows the
			// waiting state.
			if(PersistentSingleton<SDDataManager>.Instance.GetDaysSinceLastWeeklyReward() > 7)
			{
			bgImg.sprite = bgSps[0];
			GetRewardBtn.enabled = true;
			nextRewardTime.text = string.Empty;
			rewardBtn.gameObject.SetActive(true);
			}else
			{
			bgImg.sprite = bgSps[1];
			GetRewardBtn.enabled = false;
			nextRewardTime.text = SDGameManager.T("VIP_NEXT_REWARD_TIME") +getNextRewardTime();
			rewardBtn.gameObject.SetActive(false);
			}
		}else{
			gameObject.SetActive(false);
		}

		
	}


	public string getNextRewardTime(){
		string lastRewardTime = PersistentSingleton<SDDataManager>.Instance.settingData.lastSubscribedWeeklyRewardTime;
		DateTime date = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime(); 
		// An empty stored time keeps the current time, so the shown date is one week from today;
		// otherwise the stored day is parsed and seven days are added.
		if(lastRewardTime.Length > 0){
			DateTime.TryParseExact(lastRewardTime,"yyyyMMdd",CultureInfo.CurrentCulture,DateTimeStyles.None,out date);
		}

		DateTime newDate = date.AddDays(7);
		string str = newDate.ToString("yyyy-MM-dd"); 
		return str;
	}




	public void getRewardBtnTapped(){
		// If the time manager's flag is not set, only its message is shown and nothing is claimed.
		if(!PersistentSingleton<RTTimeManager>.Instance.flag){
			PersistentSingleton<RTTimeManager>.Instance.popMsg();
			return;
		}

		getKnight();
	}

	public void getKnight(){
		if(PersistentSingleton<SDDataManager>.Instance.checkIfCanHireKnight()){
			// The time is saved before the panel is redrawn, so initWeeklyReward switches straight
			// to the waiting state while the coroutine runs.
			PersistentSingleton<SDDataManager>.Instance.SaveSubscribedWeeklyRewardTime();
			StartCoroutine(IEGet5StarKnight());
			initWeeklyReward();
		}else{
			string msg = SDGameManager.T("GuildFull");
			SLPopoutController.CreatePopoutMessage(msg, 901, null);
		}
	}


	public IEnumerator IEGet5StarKnight(){
		// The claim animation is shown for 1.1 seconds and given 0.3 seconds to fade before the
		// hero panel opens.
		getKnightAnim.localScale = Vector3.one;
		PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(getKnightAnim);
        PersistentSingleton<SDGameManager>.Instance.audioManager.PlayButtonSound(7);
		yield return new WaitForSeconds(1.1f);
		PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(getKnightAnim);
		yield return new WaitForSeconds(0.3f);

		PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(rareHeroInfoPanel);
		getRandomRareKnight();
		RTHeroInfo info = rareHeroInfoPanel.GetComponent<RTHeroInfo>();
		info.initHeroInfoPanel();
		info.getRareKnigts();
	}


	public void getRandomRareKnight(){
		int seed = PersistentSingleton<SDDataManager>.Instance.getInteger(PersistentSingleton<SDDataManager>.Instance.getMyCurrTime().ToString("MMddHHmmss"));
		var unlockedCareerList =  PersistentSingleton<SDDataManager>.Instance.getUnlockedCareers();
		
		if(PersistentSingleton<SDGameManager>.Instance.DEBUG_UNLOCK_ALL_CAREER)
		{
			unlockedCareerList = new List<int>();
			// The debug flag replaces the list with careers 0 to 8.
			for(int i = 0;i < 9;i++)
			{
				unlockedCareerList.Add(i);
			}
		}
		var count = unlockedCareerList.Count;
		var careerId = unlockedCareerList[UnityEngine.Random.Range(0,count)]; 
		List<Dictionary<string,string>> unlockedKnightData = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("knight"+careerId);
		
		int maxUnlockLv = 4;
		if(UnityEngine.Random.Range(0,100) < 20)
		{
			maxUnlockLv = 5;
		}
		// Random.Range with ints excludes its upper bound: career 3 at level 4 yields 300000 +
		// [60000, 80000), so the ids run from 360000 to 379999, and level 5 uses [80000, 100000).
		int knightId = careerId * 100000 + UnityEngine.Random.Range(20000*(maxUnlockLv - 1),20000*maxUnlockLv);
		Number exp = getRandomExpByLevel(maxUnlockLv);
		RTHeroInfo info = rareHeroInfoPanel.GetComponent<RTHeroInfo>();
		info.currentSelectHeroId = knightId;
        info.currentSelectHeroExp = exp;
        info.currentSelectHeroLv = maxUnlockLv;
		info.initHeroInfoPanel();
	}

	/// <summary>
	/// Only levels 4 and 5 reach this from getRandomRareKnight: level 4 draws 676 to 3049 and level
	/// 5 draws 3051 to 5949; a level outside 1 to 5 returns zero.
	/// </summary>
	public Number getRandomExpByLevel(int maxUnlockLv){
		Number randomExp = Number.Zero;
		if(maxUnlockLv == 1){                               
			randomExp = new Number(""+UnityEngine.Random.Range(0,100));
		}else if(maxUnlockLv == 2){
			randomExp = new Number(""+UnityEngine.Random.Range(71,325));
		}else if(maxUnlockLv == 3){
			randomExp = new Number(""+UnityEngine.Random.Range(596,675));
		}else if(maxUnlockLv == 4){
			randomExp = new Number(""+UnityEngine.Random.Range(676,3050));
		}else if(maxUnlockLv == 5){
			randomExp = new Number(""+UnityEngine.Random.Range(3051,5950));
		}

		return randomExp;
	}
}
