/*
 * Drives the home screen: Start resets game-manager state, refreshes every panel, badge and label
 * from the saved player data, and may show an interstitial ad, a daily reward or the sign-up
 * panel. Button handlers open feature panels with a fade-in and init them, and two features first
 * charge coins to unlock. Persistent singletons supply all player data and shared game state, and
 * this class writes back lock states, currencies and flags. Update counts down the video-ad
 * cooldown that checkWatchVideoBtn starts, shows the gift popup when giftFlag is set, and
 * refreshes lookups the class reads again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Globalization;

public class SDHomeScene : MonoBehaviour {

	/// <summary>
	/// Reward values that Update passes to popGiftWindow when giftFlag is set.
	/// </summary>
	private string rewardCoin  = string.Empty;
	private string rewardGem  = string.Empty;
	private string rewardContent  = string.Empty;
	public Transform levelSelectPanel;
	public Transform relicUpgradePanel;
	public Transform leaguePanel ;
	public Transform dispatchPanel;
	public Transform forgePanel;
	public Transform storePanel;
	public Transform fieldPanel;
	public Transform signUpPanel;
	public Transform dispatchLockImage;
	public Transform forgeLockImage;
	/// <summary>
	/// Red-dot badges checked together by refreshRedDots; index 11 also decides whether newbieBtn
	/// is shown, so the array needs at least twelve entries.
	/// </summary>
	public RTBasicRedDotController[] reddotsController;
	public Transform guideActiveSign;
	public UnityEngine.UI.Text lvProgressText;
	public UnityEngine.UI.Image lvForeImg;
	public Transform fireEffect;
	public UnityEngine.UI.Text mainCastleLvText; 
	public UnityEngine.UI.Text knightNumText; 
	public UnityEngine.UI.Text woodSpeed; 
	public UnityEngine.UI.Text stoneSpeed; 
	public UnityEngine.UI.Text copperSpeed; 
	public RTRebornInfo rebornInfo; 
	public Transform watchAdsBtn; 
	public UnityEngine.UI.Image watchAdsImage; 
	/// <summary>
	/// Video-ad button sprites: 0 and 2 mark the ready state and 1 and 3 the cooldown state, with 2
	/// and 3 used on the OBMELIO channel.
	/// </summary>
	public Sprite[] watchAdsSps; 
	public UnityEngine.UI.Text watchAdsCDTimeText; 
	public UnityEngine.UI.Button leagueBtn;
	/// <summary>
	/// Set to true to make the next Update show the gift popup; Update clears it first so the popup
	/// appears once.
	/// </summary>
	private bool giftFlag = false; 
	/// <summary>
	/// Seconds left on the video-ad cooldown; a negative value means no countdown is running and
	/// Update skips the timer.
	/// </summary>
	private float remainT = 0;
	public Transform VIP_FLAG;
	/// <summary>
	/// Caches the Game Center player ID after the first authenticated lookup in getUserUniqId.
	/// </summary>
	public string UserUniqId = string.Empty;
	public RTPurchasePanel inPurchaseStorePanelIOS;
	public RTPurchasePanel inPurchaseStorePanelGP;
	public RTPurchasePanel inPurchaseStorePanelOfficial;
	public RTPurchasePanel inPurchaseStorePanelAdsOnly;
	public RTSettingPanel settingPanelObmelio;
	public RTBasicRedDotController fieldRedDotController;
	public Transform fieldBtnLock;
	public RTAdsInit adsManger;
	public Transform signUpBtn;
	public Transform doubleCoinIOS;
	public Transform doubleCoinGP;
	public Transform doubleCoinOfficial;
	public Transform doubleCoinAdsOnly;
	public RTWakePanel wakePanel;
	public Transform newbieBtn;
	public UnityEngine.UI.Text kingdomNamePart1;
	public UnityEngine.UI.Text kingdomNamePart2;
	public Transform leftArrow;
	public Transform rightArrow;
	public UnityEngine.UI.ScrollRect homeSceneScrollRect;
	public Transform loadingPanel;


	/// <summary>
	/// Order matters: checkWatchVideoBtn sets remainT before the first Update, and observer
	/// registration makes later "KnightsNumberChanged" notifications call the method of that name.
	/// </summary>
	void Start () {
		PersistentSingleton<SDGameManager>.Instance.gameType = SDConstants.GameType.Normal;
		PersistentSingleton<SDGameManager>.Instance.isZYLogin = false;
		Debug.Log ("Homescene Current Language:" + I2.Loc.LocalizationManager.CurrentLanguage);
		// Restores normal time flow in case the previous scene left time paused or scaled.
		Time.timeScale = 1.0f;
		refreshKindomName();
		loginGameCenter();
		Debug.Log("YOUR ID:"+getUserUniqId());
		//destroy others touch 
		Input.multiTouchEnabled  = false;
		PersistentSingleton<SDGameManager>.Instance.isGaming = false;

		checkWatchVideoBtn();
		StartCoroutine(IEPlayMusic());
		refreshFieldBtnState();
		refreshJobsAndForgeState();
		checkGuideActiveSignState();
		refreshHomeInfo();
		rebornInfo.initRebornInfoPanel();
		NotificationCenter.DefaultCenter.AddObserver(this, "KnightsNumberChanged"); 
		giftFlag = false;
		checkUserSubscribeState();
		checkVersion();
		checkInteAds();
		refreshRedDots();
		checkLoginDays();
		refreshDoubleCoin();
		refreshStorePanel();
	}

	/// <summary>
	/// Blanks the second part for dimension 0; otherwise builds it from getKindomDimension plus the
	/// localized "Generation" word, so dimension 3 in English gives "3 " followed by that word.
	/// </summary>
	public void refreshKindomName(){
		if (kingdomNamePart1 != null) {
			kingdomNamePart1.text = PersistentSingleton<SDDataManager>.Instance.playerData.kingdomName;
			int dimension = PersistentSingleton<SDDataManager>.Instance.GetDimension();
			if (dimension == 0) {
				kingdomNamePart2.text = string.Empty;

			} else {
				kingdomNamePart2.text = getKindomDimension(dimension) + SDGameManager.T("Generation");

			}
		}

	}

	/// <summary>
	/// Hides the left arrow near the start of the scroll and the right arrow near its end; the 0.01
	/// and 0.99 margins keep float jitter at the edges from flickering them.
	/// </summary>
	public void refreshHintArrows(){
		float normalizedPos = homeSceneScrollRect.horizontalNormalizedPosition;
		leftArrow.gameObject.SetActive(normalizedPos > 0.01f);
		rightArrow.gameObject.SetActive(normalizedPos < 0.99f);
	}

	/// <summary>
	/// Publishes this scene's purchase and settings panels on the game manager so code outside this
	/// scene can reach them.
	/// </summary>
	public void refreshStorePanel(){
		PersistentSingleton<SDGameManager>.Instance.inPurchaseStorePanelIOS = inPurchaseStorePanelIOS;
		PersistentSingleton<SDGameManager>.Instance.inPurchaseStorePanelGP = inPurchaseStorePanelGP;
		PersistentSingleton<SDGameManager>.Instance.inPurchaseStorePanelOfficial = inPurchaseStorePanelOfficial;
		PersistentSingleton<SDGameManager>.Instance.inPurchaseStorePanelAdsOnly = inPurchaseStorePanelAdsOnly;
		PersistentSingleton<SDGameManager>.Instance.settingPanelObmelio = settingPanelObmelio;
	}

	/// <summary>
	/// ADSONLY shows only the ads-only panel; TAPTAP, OFFICIAL and OBMELIO show only the official
	/// one; other channels leave all four panels as they are.
	/// </summary>
	public void refreshDoubleCoin(){
		if (PersistentSingleton<SDGameManager>.Instance.channelType == SDConstants.ChannelType.ADSONLY) {
			doubleCoinIOS.gameObject.SetActive(false);
			doubleCoinGP.gameObject.SetActive(false);
			doubleCoinOfficial.gameObject.SetActive(false);
			doubleCoinAdsOnly.gameObject.SetActive(true);
			doubleCoinAdsOnly.GetComponent<RTDoubleCoinPanel>().initDoubleCoinPanel();
		}
		if(PersistentSingleton<SDGameManager>.Instance.channelType == SDConstants.ChannelType.TAPTAP
			  ||PersistentSingleton<SDGameManager>.Instance.channelType == SDConstants.ChannelType.OFFICIAL
			  ||PersistentSingleton<SDGameManager>.Instance.channelType == SDConstants.ChannelType.OBMELIO
		  ){
			doubleCoinIOS.gameObject.SetActive(false);
			doubleCoinGP.gameObject.SetActive(false);
			doubleCoinAdsOnly.gameObject.SetActive(false);
			doubleCoinOfficial.gameObject.SetActive(true);
			doubleCoinOfficial.GetComponent<RTDoubleCoinPanel>().initDoubleCoinPanel();
		}


	}

	/// <summary>
	/// Returns at once while tut_deco is 0, so interstitials start only after that tutorial step.
	/// </summary>
	public void checkInteAds(){
		 
		if(PersistentSingleton<SDDataManager>.Instance.settingData.tut_deco == 0){
			return ;
		}
		PersistentSingleton<SDDataManager>.Instance.changeAdsTicketsNum(0);
		// An ad is considered only when ads aren't skipped, fewer than 50 ad tickets are held and
		// the game manager allows interstitials.
		if(PersistentSingleton<SDDataManager>.Instance.settingData.SkipAllAds == 0&&PersistentSingleton<SDDataManager>.Instance.getAdsTicketsNum() < 50  && PersistentSingleton<SDGameManager>.Instance.isShowInteAds ){
			// The explanation popup comes first, once: the flag is set before the popup opens, so
			// it counts as shown even if dismissed. On OBMELIO the flag is still set but no popup
			// or ad follows this time. With DEBUG_HIDE_ADS on, or after the first time, the ad is
			// shown directly.
			if(!PersistentSingleton<SDGameManager>.Instance.DEBUG_HIDE_ADS &&(PersistentSingleton<SDDataManager>.Instance.settingData.FirstTimeShowAdsExplain == 0)){
				PersistentSingleton<SDDataManager>.Instance.settingData.FirstTimeShowAdsExplain = 1;
				if(PersistentSingleton<SDGameManager>.Instance.channelType != SDConstants.ChannelType.OBMELIO){
					SLPopoutController.CreateFirstAdsExplainPopoutAlert(
					string.Empty, SDGameManager.T("ADS_EXPLAIN"), 901, true,
					SLPopoutController.PopoutWindowAlertType.ConfrimMessage,
					(e,f)=>{
						if(f == SLPopoutController.PopoutWindowAlertActionType.OnConfirm){
                           // On confirm, the ad waits one second in IEShowInterAdsWithDelay before
                           // it is shown.
                           StartCoroutine(IEShowInterAdsWithDelay());
						}
					} 
					,"Windows/PopoutConfirmAdsExplain"
					);
				}


			}else{
				showInterstitialAds();
			}
		}

	}

	public IEnumerator IEShowInterAdsWithDelay(){
		yield return new WaitForSeconds(1f);
		showInterstitialAds();

	}

	/// <summary>
	/// OBMELIO never gets interstitials through this path.
	/// </summary>
	public void showInterstitialAds(){
		if(PersistentSingleton<SDGameManager>.Instance.channelType == SDConstants.ChannelType.OBMELIO){
			return ;
		}
		adsManger.ALI_ShowInsertAds();
	}

	/// <summary>
	/// Skipped until the tut_start_game step is done. A stored version equal to one specific old
	/// literal, or empty, is moved to the current version and has the first six seats unlocked, so
	/// seatUnlocked needs at least six entries.
	/// </summary>
	public void checkVersion(){
		if(PersistentSingleton<SDDataManager>.Instance.settingData.tut_start_game==0){
			return ;
		}
		string version = PersistentSingleton<SDDataManager>.Instance.settingData.PlayerVersion;
		Debug.Log("PlayerVersion:"+version);
		if(version == "20180912" || version == string.Empty){
			PersistentSingleton<SDDataManager>.Instance.settingData.PlayerVersion = PersistentSingleton<SDDataManager>.Instance.getCurrVersion();
			PersistentSingleton<SDDataManager>.Instance.settingData.seatUnlocked[0] = 1;
			PersistentSingleton<SDDataManager>.Instance.settingData.seatUnlocked[1] = 1;
			PersistentSingleton<SDDataManager>.Instance.settingData.seatUnlocked[2] = 1;
			PersistentSingleton<SDDataManager>.Instance.settingData.seatUnlocked[3] = 1;
			PersistentSingleton<SDDataManager>.Instance.settingData.seatUnlocked[4] = 1;
			PersistentSingleton<SDDataManager>.Instance.settingData.seatUnlocked[5] = 1;
		}

	}

	/// <summary>
	/// The field feature opens after level 20 is passed or once the player is in any dimension
	/// above 0; fieldBtnTappped reads this lock's visibility as the gate.
	/// </summary>
	public void refreshFieldBtnState(){
		int curr_level = PersistentSingleton<SDDataManager>.Instance.GetMaxPassLevel();
		int dimension = PersistentSingleton<SDDataManager>.Instance.GetDimension();
		if(dimension > 0 || curr_level >= 20){
			fieldBtnLock.gameObject.SetActive(false);
		}else{
			fieldBtnLock.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Does nothing until RTTimeManager.flag is set. A subscriber is rechecked through
	/// resumeSubscirbe at most every two days, and the check time is saved before the call.
	/// </summary>
	public void checkUserSubscribeState(){
		if(!PersistentSingleton<RTTimeManager>.Instance.flag){
 			return;
		} 
		int daysSinceLastSubstateCheck = PersistentSingleton<SDDataManager>.Instance.GetDaysSinceLastSubStateCheck();
		Debug.Log("Robin days since last check:"+daysSinceLastSubstateCheck);
		if(PersistentSingleton<SDDataManager>.Instance.GetSubscibeState() && daysSinceLastSubstateCheck >= 2){
			PersistentSingleton<SDDataManager>.Instance.SaveSubscribedCheckTime();
			PersistentSingleton<SDDataManager>.Instance.resumeSubscirbe();

		}
		refreshUserSubscribeState();
	}


	/// <summary>
	/// Subscribers get the VIP flag, speed-3 mode and a 2x gold rate. If the time flag isn't set
	/// yet, the method returns before changing anything. Non-subscribers are reset to 1x with
	/// speed-3 off.
	/// </summary>
	public void refreshUserSubscribeState(){
		if(PersistentSingleton<SDDataManager>.Instance.GetSubscibeState()){
			if(!PersistentSingleton<RTTimeManager>.Instance.flag){
				return ;
			}
			VIP_FLAG.gameObject.SetActive(true);
			PersistentSingleton<SDDataManager>.Instance.settingData.isSpeed3ModeEnabled = true;
			PersistentSingleton<SDGameManager>.Instance.goldRate = 2f;
			if(PersistentSingleton<SDDataManager>.Instance.GetDaysSinceLastDailyReward()){
				// Daily subscriber reward: 30 gems plus two random materials. Random.Range with
				// ints excludes its maximum, so the IDs are 10001 to 10020 and the amounts 20 to
				// 29. Both picks may be the same material.
				int gemNum = 30;
				int mat1 = UnityEngine.Random.Range(10001,10021);
				int mat1Num = UnityEngine.Random.Range(20,30);
				string mat1Name = PersistentSingleton<SDDataManager>.Instance.getMaterialNameById(mat1);

				int mat2 = UnityEngine.Random.Range(10001,10021);
				int mat2Num = UnityEngine.Random.Range(20,30);
				string mat2Name = PersistentSingleton<SDDataManager>.Instance.getMaterialNameById(mat2);
				PersistentSingleton<SDDataManager>.Instance.ChangeGem(gemNum);
				PersistentSingleton<SDDataManager>.Instance.addMaterial(mat1,mat1Num);
				PersistentSingleton<SDDataManager>.Instance.addMaterial(mat2,mat2Num);
				SLPopoutController.CreateDailySubRewardPopoutAlert(
				"material"+mat1,mat1Name,
				"material"+mat2,mat2Name,
				"X"+gemNum.ToString(),"X"+mat1Num,"X"+mat2Num, string.Empty,string.Empty,
				901, true,
				SLPopoutController.PopoutWindowAlertType.ConfrimOrCancel, 
				null 
				,"Windows/PopoutDailyReward");


			}

		}else{
			VIP_FLAG.gameObject.SetActive(false);
			PersistentSingleton<SDDataManager>.Instance.settingData.isSpeed3ModeEnabled = false;
			PersistentSingleton<SDGameManager>.Instance.goldRate = 1f;

		}


	}


	/// <summary>
	/// Empty while Game Center isn't authenticated; the first authenticated call caches the player
	/// ID and later calls return the cache.
	/// </summary>
	public string getUserUniqId(){
		if(!GameCenterManager.IsPlayerAuthenticated){
			return string.Empty;
		}
		if(UserUniqId == string.Empty){
			UserUniqId = GameCenterManager.Player.Id;
		}
		return UserUniqId;
	}

	public void popOutMsg(string msg){
		string popMsg = msg;
		SLPopoutController.CreatePopoutAlert(
	  		string.Empty,popMsg,
	 		901, true,
			SLPopoutController.PopoutWindowAlertType.ConfrimMessage, 
			null 
			,string.Empty);
	}

	public void loginGameCenter(){
 }

 	public void loginGp(){
	}
	private void HandleAction(bool success) {
		if (success) {
			Debug.Log("Robin Google Play Login Success.");
		}
	}

	public void registerUser(){
	}

	public void loginUser(){
	}


	public void checkGiftMsg(){
	}

	/// <summary>
	/// The parameters shadow the fields of the same names. Amounts are credited only on confirm;
	/// rewardGem must parse as an int or int.Parse throws, and rewardCoin goes through Number.
	/// </summary>
	public void popGiftWindow(string rewardCoin ,string rewardGem ,string rewardContent){
		string popMsg = SDGameManager.T("YouGetRewards")+"①"+rewardCoin+"②"+rewardGem;
		SLPopoutController.CreatePopoutAlert(
	  		rewardContent,popMsg,
			901,
	 		true,
			SLPopoutController.PopoutWindowAlertType.ConfrimMessage, 
			 (c, d) =>{
				if (d == SLPopoutController.PopoutWindowAlertActionType.OnConfirm) {
					PersistentSingleton<SDDataManager>.Instance.AddCoin(new Number(rewardCoin));
					PersistentSingleton<SDDataManager>.Instance.ChangeGem(int.Parse(rewardGem));
				}
			}
			,string.Empty);
	}

	void OnAuthFinished (ISN_Result res) {
		if(res.IsSucceeded) {
		    Debug.Log("" + GameCenterManager.Player.Id + " Game Center login success");
		} else {
		    Debug.Log("Game Center login failed");
		}
	}

	/// <summary>
	/// Starts locked with the cooldown sprite, then unlocks if at least two hours have passed since
	/// the stored time of the last watch.
	/// </summary>
	public void checkWatchVideoBtn(){
		watchAdsBtn.GetComponent<UnityEngine.UI.Button>().enabled = false;
		watchAdsImage.sprite = watchAdsSps[1];
		if(PersistentSingleton<SDGameManager>.Instance.channelType == SDConstants.ChannelType.OBMELIO){
			watchAdsImage.sprite = watchAdsSps[3];
		}

		string time = PersistentSingleton<SDDataManager>.Instance.settingData.watchVideoFor5Gem;
		// The stored time must match "yyyyMMddHHmmss" exactly, or ParseExact throws.
		DateTime Formatted = DateTime.ParseExact(time, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);

		DateTime nowTime = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime();
		TimeSpan diff = nowTime.Subtract(Formatted);
		 
		// Days >= 1 or Hours >= 2 is true once the elapsed time reaches two hours, because the
		// Hours component only covers the part under a day.
		if (diff.Days >= 1 || diff.Hours >= 2)
		{
			watchAdsBtn.GetComponent<UnityEngine.UI.Button>().enabled = true;
			watchAdsImage.sprite = watchAdsSps[0];
			if(PersistentSingleton<SDGameManager>.Instance.channelType == SDConstants.ChannelType.OBMELIO){
				watchAdsImage.sprite = watchAdsSps[2];
			}
			watchAdsCDTimeText.text = string.Empty;
			remainT = -1f;
		}else{
			// Seconds left in the 7200-second cooldown; 30 minutes elapsed gives 5400, which
			// Update then counts down.
			remainT = 7200-(float)(diff.TotalSeconds);
		}

	}


	public void enbaleLeagueBtn(){
		StartCoroutine(IEenbaleLeagueBtn());
	}

	/// <summary>
	/// Re-enables the league button half a second after LeagueBtnTapped disables it, so a quick
	/// second tap can't open the panel twice.
	/// </summary>
	public IEnumerator IEenbaleLeagueBtn(){
 		yield return new WaitForSeconds(0.5f);
		leagueBtn.enabled = true;
	}



	/// <summary>
	/// Refreshes every info label on the home screen in one pass.
	/// </summary>
	public void refreshHomeInfo(){
		refreshLevelProgressBar();
		refreshMainCastle();
		refreshKnightsNum();
		refreshMineSpeed();
		refreshJobsAndForgeState();

	}

	public void refreshMineSpeed(){
	}

	/// <summary>
	/// Fills the localized template with "owned/max", so 3 heroes against a limit of 10 gives
	/// "3/10".
	/// </summary>
	public void KnightsNumberChanged(){
		int num = PersistentSingleton<SDDataManager>.Instance.GetHeroOwned().Count;

		int maxHireNum = PersistentSingleton<SDDataManager>.Instance.getMaxKnightHireNum();
		string knightsNum = num + "/" + maxHireNum;
		knightNumText.text = string.Format(SDGameManager.T("A_HireKnights"),knightsNum); 
	}

	public void refreshKnightsNum(){
		KnightsNumberChanged();
	}


	public void refreshMainCastle(){
		int castle_lv = PersistentSingleton<SDDataManager>.Instance.getMainCastleLevel();
		mainCastleLvText.text = SDGameManager.T("Guild")+":"+SDGameManager.T("LV.")+castle_lv; 
	}

	public void refreshLevelProgressBar(){

		// curr_level is capped at the end of the current dimension; final_level is that end, but
		// never more than chapterMaxNum*100. With dimension 1, 150 levels passed and chapterMaxNum
		// at least 2: 150/200 shows 75% and a bar scale of 0.75.
		int curr_level = Mathf.Min(PersistentSingleton<SDDataManager>.Instance.GetMaxPassLevel(),PersistentSingleton<SDDataManager>.Instance.GetDimension()*100+100);
		int dimension = PersistentSingleton<SDDataManager>.Instance.GetDimension();
		 
		int final_level = (dimension+1) * 100 >= SDConstants.chapterMaxNum * 100 ? SDConstants.chapterMaxNum * 100:(dimension+1)*100;

		lvProgressText.text = SDGameManager.T("PROGRESS")+" "+ Mathf.RoundToInt((float)curr_level/(float)final_level *100f) +"%";
		float foreScale = (float)curr_level / (float)final_level;
		// Only the bar scale is clamped to 1; the percentage text uses the ratio as computed.
		foreScale = foreScale <= 1f ? foreScale : 1f;
		lvForeImg.transform.localScale = new Vector3(foreScale,1f,1f);

	}

	public void checkGuideActiveSignState(){
		if(PersistentSingleton<SDDataManager>.Instance.checkIfPlayerFinishGuideTarget()){
			guideActiveSign.gameObject.SetActive(false);
		}else{
			guideActiveSign.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// A lock state of 0 means locked and shows the lock image; any other value hides it.
	/// </summary>
	public void refreshJobsAndForgeState(){
		if(PersistentSingleton<SDDataManager>.Instance.settingData.JobsLockState == 0){
			dispatchLockImage.gameObject.SetActive(true);
		}else{
			dispatchLockImage.gameObject.SetActive(false);
		}
		if(PersistentSingleton<SDDataManager>.Instance.settingData.ForgeLockState == 0){
			forgeLockImage.gameObject.SetActive(true);
		}else{
			forgeLockImage.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Every controller checks its own state first, so index 11 reflects the current data when
	/// newbieBtn is decided.
	/// </summary>
	public void refreshRedDots(){
		for(int i=0;i< reddotsController.Length ;i++){
			reddotsController[i].CheckRedDot();
		}
 
		if(reddotsController[11].isShowRedDot && reddotsController[11].gameObject.activeSelf){
			newbieBtn.gameObject.SetActive(true);
		}else{
			newbieBtn.gameObject.SetActive(false);
		}
	}



	/// <summary>
	/// Switches to the home music after a 0.1 second delay instead of within Start itself.
	/// </summary>
	public IEnumerator IEPlayMusic(){
		yield return new WaitForSeconds(0.1f);
		PersistentSingleton<SDGameManager>.Instance.audioManager.ChangeMusicTo("musicHomeScene");
	}

	/// <summary>
	/// Compares yyyyMMdd date strings, so this runs once per calendar day. Each new day records the
	/// date, adds one "login" achievement point, and opens the sign-up panel if tut_deco is 1 and
	/// sign-up isn't done.
	/// </summary>
	public void checkLoginDays(){
		string oldLoginTime = PersistentSingleton<SDDataManager>.Instance.settingData.lastLoginTime;
		string currLoginTime = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime().ToString("yyyyMMdd");
		if(oldLoginTime != currLoginTime){
			PersistentSingleton<SDDataManager>.Instance.settingData.lastLoginTime = currLoginTime;
			PersistentSingleton<SDDataManager>.Instance.addAchievementDataByType("login",1);
			//take user to signup process directly
			if(PersistentSingleton<SDDataManager>.Instance.settingData.tut_deco == 1 && PersistentSingleton<SDDataManager>.Instance.settingData.SignUpDone == 0){
				signUpBtnTappped();
			}
		}
	}
	// tap TRIGER
	public void GameStartBtnTapped(){
		Umeng.Analytics.Event ("ClickEvent", "EvilTower"); 
		PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(levelSelectPanel);
		// The panel fades in, then it is initialised, its red dot checked and its scroll position
		// reset.
		levelSelectPanel.GetComponent<SDLevelSelect>().initLevelSelect();
		levelSelectPanel.GetComponent<SDLevelSelect>().reddotController.CheckRedDot();
		levelSelectPanel.GetComponent<SDLevelSelect>().resetScollViewPosition(0.1f);
	}

	public void RelicBtnTapped(){
		relicUpgradePanel.localScale = Vector3.one;
		PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(relicUpgradePanel);
		SDRelicUpgrade sr = relicUpgradePanel.GetComponent<SDRelicUpgrade>();
		sr.initRelicUpgradePanel();

	}

	public void LeagueBtnTapped(){
		Umeng.Analytics.Event ("ClickEvent", "League"); 
		// Stays disabled until IEenbaleLeagueBtn turns it back on.
		leagueBtn.enabled = false;
		leaguePanel.localScale = new Vector3(1,1,1);
		PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(leaguePanel);
		RTLeague RP = leaguePanel.GetComponent<RTLeague>();
		RP.closeBtn.gameObject.SetActive(false);
		RP.showCloseBtn();
		enbaleLeagueBtn();
		RP.showEmployers();
		RP.checkShowHint();
	}

	public void MineBtnTapped(){

	}

	public void storeBtnTappped(){
		Umeng.Analytics.Event ("ClickEvent", "Store"); 
		storePanel.localScale = Vector3.one;
		PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(storePanel);
		RTStorePanel RP = storePanel.GetComponent<RTStorePanel>();
		RP.initStorePanel();
	}

	public void fieldBtnTappped(){
		// Uses the lock image set by refreshFieldBtnState as the gate; the 20 in the message
		// matches that threshold.
		if(fieldBtnLock.gameObject.activeSelf){
			string popMsg = string.Format(SDGameManager.T("PassLevelMsg"),20);
			SLPopoutController.CreatePopoutMessage(popMsg, 901, null);
			return;
		}
		Umeng.Analytics.Event ("ClickEvent", "Field"); 
		fieldPanel.localScale = Vector3.one;
		PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(fieldPanel);
		RTFieldPanel RP = fieldPanel.GetComponent<RTFieldPanel>();
		RP.resetScollViewPosition();
		// Clears the field badge once the panel has been opened.
		fieldRedDotController.hideRedDot();
	}

	public void signUpBtnTappped(){
		Umeng.Analytics.Event ("ClickEvent", "SignUp"); 
		signUpPanel.localScale = Vector3.one;
		PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(signUpPanel);
		RTSignUpPanel RP = signUpPanel.GetComponent<RTSignUpPanel>();
		RP.initSignUpPanel();
	}


	/// <summary>
	/// A lock state of 0 shows a 500-coin unlock offer; otherwise the panel opens straight into the
	/// material-enough view.
	/// </summary>
	public void ForgeBtnTapped(){
		Umeng.Analytics.Event ("ClickEvent", "Forge"); 
		//Open the Forge panel
		if(PersistentSingleton<SDDataManager>.Instance.settingData.ForgeLockState == 0){
			//show lock info
			string popMsg = SDGameManager.T("FORGE_LOCK_HINT");
			SLPopoutController.CreateJobsUnlockPopoutAlert(
		  		"500",popMsg,
		 		901, true,
				SLPopoutController.PopoutWindowAlertType.ConfrimOrCancel, 
				(c, d) =>{
					if (d == SLPopoutController.PopoutWindowAlertActionType.OnConfirm) {
						// On confirm the coins are checked again, and only then is the lock state
						// set, 500 subtracted and the lock image refreshed. A second popup then
						// offers to open the forge in its handheld view.
						if(PersistentSingleton<SDDataManager>.Instance.GetCoin() >= new Number("500")){
							PersistentSingleton<SDDataManager>.Instance.settingData.ForgeLockState = 1;
							PersistentSingleton<SDDataManager>.Instance.SubCoin(new Number("500"));
							refreshJobsAndForgeState();
							string unlockPopMsg = SDGameManager.T("FORGE_UNLOCK_HINT");
							SLPopoutController.CreateForgeUnlockPopoutAlert(
						  		string.Empty,unlockPopMsg,
						 		901, true,
								SLPopoutController.PopoutWindowAlertType.ConfrimOrCancel, 
								(e, f) =>{
									if (f == SLPopoutController.PopoutWindowAlertActionType.OnConfirm) {


										//open it for user
										PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(forgePanel);
										RTForgePanel RP = forgePanel.GetComponent<RTForgePanel>();
										RP.initForgePanel();
										RP.forgeHandheldBtnTapped();


									}
								} 
								,"Windows/PopoutForgeUnlockConfirmCon");
						}else{
							string hintMsg = SDGameManager.T("CoinsNotEnough");
							// Not enough coins: nothing changes and the feature stays locked.
							SLPopoutController.CreatePopoutAlert(
					  		string.Empty,hintMsg,
					 		901, true,
							SLPopoutController.PopoutWindowAlertType.ConfrimMessage, 
							null 
							,string.Empty);
						}
					}
				} 
				,"Windows/PopoutJobsUnlockConfirmCon");
		}else{
			//open it for user
			forgePanel.localScale = Vector3.one;
			PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(forgePanel);
			RTForgePanel RP = forgePanel.GetComponent<RTForgePanel>();
			RP.initForgePanel();
			RP.forgeMaterialEnoughBtnTapped();

		}



	}
	/// <summary>
	/// Same unlock flow as the forge, at a cost of 200 coins, opening the jobs panel with its
	/// scroll position reset.
	/// </summary>
	public void dispatchBtnTapped(){
		Umeng.Analytics.Event ("ClickEvent", "Jobs"); 
		//Open the Dispatch panel

		if(PersistentSingleton<SDDataManager>.Instance.settingData.JobsLockState == 0){
			//show lock info
			string popMsg = SDGameManager.T("JOBS_LOCK_HINT");
			SLPopoutController.CreateJobsUnlockPopoutAlert(
		  		"200",popMsg,
		 		901, true,
				SLPopoutController.PopoutWindowAlertType.ConfrimOrCancel, 
				(c,d) =>{
					if (d == SLPopoutController.PopoutWindowAlertActionType.OnConfirm) {
						// The lock state changes only after the coins are checked, so a failed
						// check leaves the feature locked and the coins untouched.
						if(PersistentSingleton<SDDataManager>.Instance.GetCoin() >= new Number("200")){
							PersistentSingleton<SDDataManager>.Instance.settingData.JobsLockState = 1;
							PersistentSingleton<SDDataManager>.Instance.SubCoin(new Number("200"));
							refreshJobsAndForgeState();
							string unlockPopMsg = SDGameManager.T("JOBS_UNLOCK_HINT");
							SLPopoutController.CreateForgeUnlockPopoutAlert(
						  		string.Empty,unlockPopMsg,
						 		901, true,
								SLPopoutController.PopoutWindowAlertType.ConfrimOrCancel, 
								(e, f) =>{
									if (f == SLPopoutController.PopoutWindowAlertActionType.OnConfirm) {


										//open it for user
										PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(dispatchPanel);
										RTJobsPanel RP = dispatchPanel.GetComponent<RTJobsPanel>();
										RP.initJobsPanel();
										RP.resetScollViewPosition();

									}
								} 
								,"Windows/PopoutForgeUnlockConfirmCon");
						}else{
							string hintMsg = SDGameManager.T("CoinsNotEnough");
							SLPopoutController.CreatePopoutAlert(
					  		string.Empty,hintMsg,
					 		901, true,
							SLPopoutController.PopoutWindowAlertType.ConfrimMessage, 
							null 
							,string.Empty);
						}
					}
				} 
				,"Windows/PopoutJobsUnlockConfirmCon");
		}else{
			//open it for user
			PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(dispatchPanel);
			RTJobsPanel RP = dispatchPanel.GetComponent<RTJobsPanel>();
			RP.initJobsPanel();
			RP.resetScollViewPosition();
		}
	}

	/// <summary>
	/// Seconds since the last dispatch calculation, capped at the maximum offline bonus hours. With
	/// an 8-hour cap and 10 hours away it returns 28800. Only the upper bound is clamped, so a
	/// current time before the stored one gives a negative count.
	/// </summary>
	public int getOfflineSeconds(){
		int secondTotal = 0;
		string lastDispatchCalculateTime = PersistentSingleton<SDDataManager>.Instance.settingData.lastDispatchCalculateTime;

		// Convert.ToDateTime parses the stored string using the current culture.
		DateTime lastTime = Convert.ToDateTime(lastDispatchCalculateTime);  
		DateTime currentTime = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime();
		TimeSpan st = new TimeSpan(lastTime.Ticks);  
		TimeSpan et = new TimeSpan(currentTime.Ticks);
        TimeSpan ts = et.Subtract(st);
		int maxOfflineBonusHours = PersistentSingleton<SDDataManager>.Instance.getMaxOfflineBonusHours();
		if(ts.TotalSeconds > 3600*maxOfflineBonusHours){
			secondTotal = 3600*maxOfflineBonusHours;
		}else{
			secondTotal = (int)ts.TotalSeconds;
		}
		return secondTotal;
	} 

	/// <summary>
	/// Wipes all PlayerPrefs and the saved GDE data; the scene's loaded state isn't refreshed here.
	/// </summary>
	public void clearDataBtnTapped(){
		PlayerPrefs.DeleteAll();
		GameDataEditor.GDEDataManager.ClearSaved();
	}

	public void wakeBtnTapped(){
		PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(wakePanel.transform);
		wakePanel.initStarUpPanel();
	}

	public void FutureBtn1Tapped(){
		// The localization key is a fixed literal.
		string popMsg = SDGameManager.T("正在建设中，敬请期待");
		SLPopoutController.CreatePopoutMessage(popMsg, 901, null);
	}

	public void CityBtnTapped(){
		popWillOpenMsg();
	}

	public void NeightbourBtnTapped(){
		popWillOpenMsg();
	}

	/// <summary>
	/// Below 2000 passed levels, the message names 2000 as the requirement; from 2000 on it shows
	/// the will-open-soon message.
	/// </summary>
	public void popWillOpenMsg(){
		int curr_level = PersistentSingleton<SDDataManager>.Instance.GetMaxPassLevel();
		string popMsg = string.Format(SDGameManager.T("PassLevelMsg"),2000);
		if(curr_level >= 2000){
			popMsg = SDGameManager.T("MSG_WILL_OPEN_SOON"); 
		}
		SLPopoutController.CreatePopoutMessage(popMsg, 901, null);
	}

	// Update is called once per frame
	void Update () {
		// The gift popup is checked before the early return so it still appears while no cooldown
		// is running.
		if(giftFlag){
			giftFlag = false;
			popGiftWindow(rewardCoin ,rewardGem ,rewardContent);
		}
		if(remainT  < 0){
			return;
		}
		remainT -=Time.deltaTime;
		// Casting to int before dividing truncates the seconds: 3725.4 gives 1 h, (3725%3600)/60 =
		// 2 min and 3725%60 = 5 s, shown as "01:02:05".
		int hor = (int)remainT/(3600);
		int min = (int)remainT%3600 /60;
		int sec = (int)remainT%60;
		string t = (hor< 10 ? "0":string.Empty)+hor+":"+(min<10?"0":string.Empty)+min+":"+(sec<10?"0":string.Empty)+sec; 
		watchAdsCDTimeText.text = t;
		// When the countdown reaches zero the button returns to its ready sprite and the text
		// clears. A value below zero then stops the next Update early.
		if(remainT <= 0){
			watchAdsBtn.GetComponent<UnityEngine.UI.Button>().enabled = true;
			watchAdsImage.sprite = watchAdsSps[0];
			if(PersistentSingleton<SDGameManager>.Instance.channelType == SDConstants.ChannelType.OBMELIO){
				watchAdsImage.sprite = watchAdsSps[2];
			}
			watchAdsCDTimeText.text = string.Empty;
		}

	}


	/// <summary>
	/// English returns the number and a space. From 1000 up the digits are used as they are; below
	/// that the number is built from digit characters and place markers.
	/// </summary>
	public string getKindomDimension(int dimension){
		int num = dimension;
		string ret = string.Empty;
		if(I2.Loc.LocalizationManager.CurrentLanguage == "English"){
			return dimension+" ";
		}
		if(num >= 1000){
			ret = string.Empty+num;
		}else{
			if(num >= 100){
				ret = ret +getChar(num/100) +"百";
			}
			
			// gew holds the tens digit and bai the ones digit. For 105: "一百", then a tens digit of
			// 0 with a nonzero ones digit adds getChar(0), then getChar(5), giving "一百零五". For 23
			// it gives "二十三", and for 110 it gives "一百一十".
			if(num >= 10){
				int gew = (num %100)/10;
				int bai = num %10;
				if(gew == 0){
					if( bai != 0){
						ret = ret + getChar(gew);
					}
				}else{
					ret = ret + getChar(gew)+"十";
				}
				
				if(bai !=0){
					ret = ret + getChar(bai)+string.Empty;
				}
			}else{
				ret = ret + getChar(num);
			}
		}
		Debug.Log(num +":"+ret+"世");

		return ret;
	}

	/// <summary>
	/// Maps 0 to 9 to single numeral characters; any other value returns an empty string.
	/// </summary>
	public string getChar(int i){
		string ret = string.Empty;
		if(i == 0){
			ret = "零";
		}
		if(i == 1){
			ret = "一";
		}
		if(i == 2){
			ret = "二";
		}
		if(i == 3){
			ret = "三";
		}
		if(i == 4){
			ret = "四";
		}
		if(i == 5){
			ret = "五";
		}
		if(i == 6){
			ret = "六";
		}
		if(i == 7){
			ret = "七";
		}
		if(i == 8){
			ret = "八";
		}
		if(i == 9){
			ret = "九";
		}
		return ret;
	}

}
