/*
 * Drives one cumulative-recharge reward row. initCharge reads the tier at chargeIndex from fixed
 * tables, fills the texts, and enables the claim button only when currNum has reached the
 * requirement and settingData.chargeGotState for that tier is still 0. getRewardBtnTapped checks
 * inventory space and room to hire a knight for the tier's extra items, then grants coins, potions
 * and the tier's suits, star-up stones or knight. It then marks the tier as 1, saves it and calls
 * initCharge again so the button turns off. Knight rewards run as a coroutine using the parent
 * RTRebatePanel's animation and hero-info panel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using UnityEngine.Purchasing;

public class RTSingleCharge : MonoBehaviour {

	/*RTSingleCharge 代表一个充值项，数据从 RTRebatePanel传递过来。
	除了数值和按钮外，需要提示玩家领到了什么奖励和获取该奖励成功与否*/

	public int chargeIndex;
	/// <summary>
	/// Progress value compared against reqNum; it and chargeIndex must be set before initCharge
	/// runs.
	/// </summary>
	public int currNum;
	public int reqNum;
	/// <summary>
	/// Coins granted, already multiplied by 10000 from the table entry.
	/// </summary>
	public int rewardCoinNum;
	public int rewardPotionNum;
	public int rewardPotionID;
	public Text titleText;
	public Text rewardText;
	public Text getText;
	public Button rewardBtn;
	public Image   btnImg;
	public Sprite[] btnBgSps;

	public bool isRewardCanGet = false;

	/// <summary>
	/// Found lazily by getKnight through GetComponentInParent; the knight coroutine reads its
	/// animation transform and hero-info panel.
	/// </summary>
	protected RTRebatePanel signUpPanel;



	public void initCharge () {
		// The parallel tables are all indexed by chargeIndex, so it must be 0 to 9, and each table
		// keeps the same tier order as the extra grants in getRewardBtnTapped.
		int[ ] req = new int[] {6,28,50,100,300,500,1000,2000,3000,5000 };
		int[ ] rewardCoin = new int []{1,5,10,20,30,100,200,300,300,300};
		int[ ] potionID = new int[]{10090,10090,10090,10092,10092,10092,10092,10092,10092,10092};
		int[ ] potionNum = new int[]{3	,15,30,3,10,15,30,50,50,50};

		string  [] rewardContent = new string[]{"金币1万，经验糖果3个",
			"金币5万，经验糖果15个，3级五星装备随机一套",
			"金币10万，经验糖果30个，随机3星骑士一个",
			"金币20万，经验波板糖3个，5级无敌药 10个",
			"金币30万，经验波板糖10个，5级五星装备随机两套",
			"金币100万，经验波板糖15个，随机4星骑士一个",
			"金币200万，经验波板糖30个，3级升星石50个，7级五星装备随机一套",
			"金币300万，经验波板糖50个，3级升星石100个，9级五星装备随机一套",
			"金币300万，经验波板糖50个，4级升星石100个，5星骑士随机一个",
			"金币300万，经验波板糖50个，4级升星石200个，10级五星装备随机一套"
		};

		reqNum = req[chargeIndex];
		titleText.text =string.Format(SDGameManager.T("累计充值{0}元"),reqNum);
		// Example: chargeIndex 3 gives reqNum 100, rewardCoinNum 20 * 10000 = 200000, and 3 of
		// potion 10092.
		rewardCoinNum = rewardCoin[chargeIndex] *10000;
		rewardPotionID = potionID[chargeIndex];
		rewardPotionNum = potionNum[chargeIndex];
		rewardText.text = rewardContent[chargeIndex];
		getText.text = SDGameManager.T("GotRewards");

		// State 0 means unclaimed. The button is enabled and shows sprite 0 only when progress has
		// reached reqNum and the tier is unclaimed, so btnBgSps needs at least two entries.
		if (currNum >= reqNum && SDDataManager.Instance.settingData.chargeGotState[chargeIndex] == 0) {
			isRewardCanGet = true;
			rewardBtn.enabled = true;
			btnImg.sprite = btnBgSps  [0];
		} else {
			isRewardCanGet = false;
			rewardBtn.enabled = false;
			btnImg.sprite = btnBgSps  [1];
		}
		// A claimed tier (state 1) keeps the disabled look and swaps the label for the claimed
		// text.
		if (SDDataManager.Instance.settingData.chargeGotState[chargeIndex] == 1) {
			getText.text =  SDGameManager.T("已领取");
		}
	}

	/// <summary>
	/// Returns false when any of the handheld, armor or stone unequipped-count checks reports its
	/// limit for num, since a suit adds one piece of each kind.
	/// </summary>
	public bool canGetSuitReward (int num) {
		if (SDDataManager.Instance.checkHandheldUnequipedUpToMaxNum   (num)||SDDataManager.Instance.checkArmorUnequipedUpToMaxNum (num)||  SDDataManager.Instance.checkStoneUnequipedUpToMaxNum(num)) {
			return false;
		} else {
			return true;
		}
	}

	/// <summary>
	/// Every capacity check runs before anything is granted, so a full inventory returns with only
	/// a popup and no change of state.
	/// </summary>
	public void getRewardBtnTapped () {

		// Tiers 1, 6, 7 and 9 grant one suit each and tier 4 grants two, matching the num passed
		// to canGetSuitReward.
		if ((chargeIndex ==1 || chargeIndex ==6 ||chargeIndex ==7 ||chargeIndex ==9)&&canGetSuitReward(1) == false) {
			string str = SDGameManager.T("Inventory_Full_Buy");
			SLPopoutController.CreatePopoutMessage (str, 901, null);
			return;
			
		} else if (chargeIndex ==4 && canGetSuitReward(2) == false) {
			string str = SDGameManager.T("Inventory_Full_Buy");
			SLPopoutController.CreatePopoutMessage (str, 901, null);
			return;
		

		}if (SDDataManager.Instance.checkPotionUpToMaxNum (false) || (chargeIndex == 3 && SDDataManager.Instance.checkPotionUpToMaxNum (2))) {
			string str = SDGameManager.T("Inventory_Full_Buy");
			SLPopoutController.CreatePopoutMessage (str, 901, null);
			return;
		} 


		else if (chargeIndex ==2 || chargeIndex ==5 ||chargeIndex ==8) {
			//如果用户的工会满了
			if (SDDataManager.Instance.checkIfCanHireKnight () == false) {
				string str = SDGameManager.T("GuildFull");
				SLPopoutController.CreatePopoutMessage (str, 901, null);
				return;
			}
		} 
		//所有奖品都有三国币和经验糖果
		getCoin (new Number(rewardCoinNum));
		getPotion (rewardPotionID,false,rewardPotionNum);
		// The extra grants follow the order of rewardContent; suit levels, knight star counts and
		// stone amounts are set here, not in the tables.
		if (chargeIndex == 0) {
			//only coin and potion	
		} else if (chargeIndex == 1) {
			getSuit (3);
		} else if (chargeIndex == 2) {
			// getKnight starts a coroutine, so the knight arrives after the animation delays,
			// while the tier below is marked claimed at once.
			getKnight (3);
		} else if (chargeIndex == 3) {
			// Potion 10069 is granted with canUseInGame true, unlike the base potion.
			getPotion (10069,true,10);
		} else if (chargeIndex == 4) {
			getSuit (5);
			getSuit (5);
		} else if (chargeIndex == 5) {
			getKnight (4);
		} else if (chargeIndex == 6) {
			getStarUpStone (3, 50);
			getSuit (7);
		} else if (chargeIndex == 7) {
			getStarUpStone (3, 100);
			getSuit (9);
		} else if (chargeIndex == 8) {
			getStarUpStone (4, 100);
			getKnight (5);
		} else if (chargeIndex == 9) {
			getStarUpStone (4, 200);
			getSuit (10);
		}
		//reset state;
		SDDataManager.Instance.settingData.chargeGotState [chargeIndex] = 1;
		SDDataManager.Instance.settingData.Set_chargeGotState ();
		initCharge ();
	}
	/// <summary>
	/// Star-up stone ids are 10020 plus level, so level 3 gives material 10023 and level 4 gives
	/// 10024.
	/// </summary>
	public void getStarUpStone (int level,int num)
	{
		SDDataManager.Instance.addMaterial (10020+level, num);
		string tempS1 =SDDataManager.Instance.getMaterialNameById(10020+level)+"+"+num;
		SLPopoutController.CreatePopoutMessage(tempS1,901,null);
	}

	public void getCoin (Number num ) {
		string str = SDGameManager.T ("YouGetRewards") + "<color=#FFFFFF>①</color>" + num;
		SLPopoutController.CreatePopoutMessage (str, 901, null);
		SDDataManager.Instance.AddCoin (num);
	}
	public void getPotion (int id,bool canUseInGame,int num)
	{
		string tempS =SDDataManager.Instance.getPotionNameById(id)+"+"+num;
		SLPopoutController.CreatePopoutMessage(tempS,901,null);
		SDDataManager.Instance.addPotion(id,canUseInGame,num);}

	/// <summary>
	/// Draws one random id from each equipment file at the given level, adds each piece with the
	/// type looked up for it, then shows one popup per piece.
	/// </summary>
	public void getSuit(int level)
	{
		int handheldGoodId = getEquipGoodId ("handheld",level);
		int armorGoodId = getEquipGoodId ("armor",level);
		int stoneGoodId = getEquipGoodId ("stone",level);


		SDDataManager.Instance.addHandheld(handheldGoodId,level,0,getEquipType("handheld",handheldGoodId),1);
		SDDataManager.Instance.addArmor (armorGoodId,level,0,getEquipType ("armor", armorGoodId),1);
		SDDataManager.Instance.addStone (stoneGoodId,level,0,getEquipType ("stone", stoneGoodId),1);
	
		string handheldMsg =SDGameManager.T("YouGetRewards")+" "+getEquipNameById("handheld",handheldGoodId);
		SLPopoutController.CreatePopoutMessage (handheldMsg, 901, null);
		string armorMsg = SDGameManager.T("YouGetRewards")+" "+getEquipNameById("armor",armorGoodId);
		SLPopoutController.CreatePopoutMessage (armorMsg, 901, null);
		string stoneMsg = SDGameManager.T("YouGetRewards")+" "+getEquipNameById("stone",stoneGoodId);
		SLPopoutController.CreatePopoutMessage (stoneMsg, 901, null);

	}
	public void getElfStone (int num)
	{
		string tempS =string.Format(SDGameManager.T("获得{0}次元灵石"),num);
		SLPopoutController.CreatePopoutMessage(tempS,901,null);
		SDDataManager.Instance.addElfStoneNum (new Number(num));
	}

	/// <summary>
	/// Re-reads the named CSV on each call and keeps rows whose rarity equals one drawn rarity,
	/// whose level equals level and whose id is not 9999, then picks one uniformly. At least one
	/// row must match, as the index is drawn from 0 to tempList.Count - 1.
	/// </summary>
	public int getEquipGoodId (String fileName, int level)
	{
		int id = 0;
		List<Dictionary<string,string>> list = 	SDDataManager.Instance.ReadFromCSV (fileName);

		List<Dictionary<string,string>> tempList = new List<Dictionary<string, string>> ();
		int tempRarity =SDDataManager.Instance.getRandomRarityByProb (0, 0, 0, 0, 1);

		for (int i = 0; i < list.Count; i++) {
			Dictionary<string,string> dict = list [i];
			if (dict ["rarity"] == tempRarity.ToString() && dict ["level"] == level.ToString() && dict ["id"] != "9999") {
				tempList.Add (dict);
			} 
		}

		int index = UnityEngine.Random.Range (0, tempList.Count);

		// The id string goes through getInteger, so a non-numeric id becomes 0.
		id = getInteger (tempList [index] ["id"]);

		return id;
	}

	/// <summary>
	/// Scans without breaking, so the last row with the id decides; returns 0 if no row matches or
	/// fileName is not one of the three equipment files.
	/// </summary>
	public int getEquipType (String fileName, int id)
	{
		int equipType = 0;
		List<Dictionary<string,string>> list = SDDataManager.Instance.ReadFromCSV (fileName);
		for (int i = 0; i < list.Count; i++) {
			Dictionary<string,string> dict = list [i];

			if (dict ["id"] == id.ToString()) {
				if (fileName == "armor") {
					equipType = (int)SDDataManager.Instance.getArmorTypeByString(dict["type"]);
				} else if (fileName == "handheld") {
					equipType = (int)SDDataManager.Instance.getHandheldTypeByString(dict["type"]);
				} else if (fileName == "stone") {
				 
					equipType = (int)SDDataManager.Instance.getStoneTypeByString(dict["type"]);
				}
			}
		}
		return equipType;
	}

	/// <summary>
	/// Returns the translated name of the first matching row, or an empty string when none matches.
	/// </summary>
	public string getEquipNameById (string filename, int itemId)
	{
		string name = string.Empty;
		List<Dictionary<string, string>> dictList = SDDataManager.Instance.ReadFromCSV (filename);
		for (int pos = 0; pos < dictList.Count; pos++) {    
			Dictionary<string, string> dict = dictList [pos];
			if (dict ["id"] == itemId.ToString()) {
				name = SDDataManager.Instance.getEquipNameTranslation (dict ["name"]); 
				break;
			}
		}
		return name;
	}
	/// <summary>
	/// Returns 0 for null, empty, non-numeric or out-of-range strings, because TryParse must
	/// succeed before int.Parse runs.
	/// </summary>
	public int getInteger (string s)
	{
		//check if string could be convert into integer
		int number = 0;
		int intTest;
		if (s != null && s != string.Empty && Int32.TryParse (s, out intTest)) {
			number = int.Parse (s);
		}
		return number;
	}
	/// <summary>
	/// Needs an RTRebatePanel on this object or a parent, since the coroutine reads its fields from
	/// its first line.
	/// </summary>
	public void getKnight (int starNum)
	{
		if (signUpPanel == null) {
			signUpPanel = GetComponentInParent<RTRebatePanel>();
		}
		StartCoroutine(IEGetStarKnight(starNum));
	}

	/// <summary>
	/// Plays the get-knight animation and sound for 1.1 seconds, fades it out, waits 0.3 seconds,
	/// then shows the hero panel. getRandomRareKnight runs before initHeroInfoPanel and
	/// getRareKnigts so they see the new id, exp and level.
	/// </summary>
	public IEnumerator IEGetStarKnight (int starNum)
	{
		signUpPanel.getKnightAnim.localScale = Vector3.one;
		PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(signUpPanel.getKnightAnim);
		SDGameManager.Instance.audioManager.PlayButtonSound(7);
		yield return new WaitForSeconds(1.1f);
		PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut (signUpPanel.getKnightAnim);

		yield return new WaitForSeconds(0.3f);

		PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(signUpPanel.rareHeroInfoPanel);
		getRandomRareKnight(starNum);


		var info =signUpPanel.rareHeroInfoPanel.GetComponent<RTHeroInfo>();
		info.initHeroInfoPanel();
		info.getRareKnigts();
	}

	public  void getRandomRareKnight (int rarity)
	{
		// The career is drawn from the unlocked careers, or from 0 to 8 when the debug unlock flag
		// is set.
		List<int> list = SDDataManager.Instance.getUnlockedCareers ();
		if (SDGameManager.Instance.DEBUG_UNLOCK_ALL_CAREER) {
			list = new List<int> ();
			for (int i = 0; i < 9; i++) {
				list.Add (i);
			}
		}

		int size = list.Count;
		int career = list [UnityEngine.Random.Range (0, size)];
		List<Dictionary<string, string>> knightList = SDDataManager.Instance.ReadFromCSV ("knight" + career);
		int lv = rarity;

		// Each star band spans 20000 ids: career 2 with rarity 3 gives 200000 + Range(40000,
		// 60000), an id from 240000 to 259999, since the upper bound is exclusive.
		int currGetKnightId = career * 100000 + UnityEngine.Random.Range (20000 * (lv - 1), 20000 * lv);
		Number currGetKnightExp = getRandomExpByLevel (lv);

		var info  = signUpPanel.rareHeroInfoPanel.GetComponent<RTHeroInfo>();
		info.currentSelectHeroId = currGetKnightId;
		info.currentSelectHeroExp =currGetKnightExp ;
		info.currentSelectHeroLv =lv;
		info.initHeroInfoPanel();
	}

	/// <summary>
	/// Levels 1 to 5 map to exp bands [0,100), [100,325), [325,675), [675,1750) and [1750,2475).
	/// The 10000 cap in Mathf.Min never lowers these bounds, and any other level yields 0. Example:
	/// lv 4 gives 675 to 1749.
	/// </summary>
	public Number getRandomExpByLevel (int lv)
	{
		Number number =  Number.Zero;
		SDDataManager sdDataManager = SDDataManager.Instance;
		int ranNum = 0;
		int castleLv = sdDataManager.getMainCastleLevel ();
		int maxExpWithLimit = 10000;

		if (lv == 1) {
			ranNum = UnityEngine.Random.Range (0, Mathf.Min (100, maxExpWithLimit));
		} else if (lv == 2) {
			ranNum = UnityEngine.Random.Range (100, Mathf.Min (325, maxExpWithLimit));

		} else if (lv == 3) {
			ranNum = UnityEngine.Random.Range (325, Mathf.Min (675, maxExpWithLimit));

		} else if (lv == 4) {
			ranNum = UnityEngine.Random.Range (675, Mathf.Min (1750, maxExpWithLimit));

		} else if (lv == 5) {
			ranNum = UnityEngine.Random.Range (1750, Mathf.Min (2475, maxExpWithLimit));

		} 
		//fill in rand info 
		number = new Number( ""+ranNum);

		return number;
	}
}
