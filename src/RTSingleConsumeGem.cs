/*
 * Drives one cumulative diamond-spend reward row the same way as the recharge row. initConsume
 * reads the tier at consumeIndex from fixed tables, fills the texts, and enables the button only
 * when currNum has reached reqNum and consumeGotState for the tier is 0. getRewardBtnTapped first
 * requires RTTimeManager's flag, then checks potion space. It grants coins, potions and elf
 * stones, plus star-up stones on tiers 6 to 9, records the tier as claimed, saves it and refreshes
 * the row. The suit, knight and equipment helpers follow the recharge row's versions.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class RTSingleConsumeGem : MonoBehaviour {

	/*RTSingleConsumeGem 代表一个消费项，数据从 RTRebatePanel传递过来。
	除了数值和按钮外，需要提示玩家领到了什么奖励和获取该奖励成功与否*/

	public int consumeIndex;
	/// <summary>
	/// Spend progress compared against reqNum; it and consumeIndex must be set before initConsume
	/// runs.
	/// </summary>
	public int currNum;
	public int reqNum;
	public int rewardCoinNum;
	public int rewardPotionNum;
	public int rewardPotionID;
	/// <summary>
	/// Elf stones granted on claim, taken straight from the table without scaling.
	/// </summary>
	public int rewardElfStoneNum;
	public Text titleText;
	public Text rewardText;
	public Text getText;
	public Button rewardBtn;
	public Image   btnImg;
	public Sprite[] btnBgSps;
	public bool isRewardCanGet = false;

	/// <summary>
	/// Found lazily by getKnight through GetComponentInParent for the knight coroutine.
	/// </summary>
	protected RTRebatePanel signUpPanel;

	public void initConsume () {
		// The parallel tables are indexed by consumeIndex, so it must be 0 to 9 and all of them
		// keep the same tier order.
		int[ ] req = new int[] {100,500,1000,3000,5000,10000,20000,30000,40000,50000 };

		int[ ] rewardCoin = new int []{1,5,10,20,30,100,200,300,300,300};
		int[ ] elfStoneNum = new int []{50,300,1000,2000,5000,10000,20000,20000,30000,30000};
		int[ ] potionID = new int[]{10090,10090,10090,10092,10092,10092,10092,10092,10092,10092};
		int[ ] potionNum = new int[]{3,15,30,3,10,15,30,50,50,50};

		string  [] rewardContent = new string[]{"金币1万，经验糖果3个，次元灵石50",
			"金币5万，经验糖果15个，次元灵石300",
			"金币10万，经验糖果30个，次元灵石1000",
			"金币20万，经验波板糖3个，次元灵石2000",
			"金币30万，经验波板糖10个，次元灵石5000",
			"金币100万，经验波板糖15个，次元灵石10000",
			"金币200万，经验波板糖30个，次元灵石20000，3级升星石50个",
			"金币300万，经验波板糖50个，次元灵石20000，3级升星石100个",
			"金币300万，经验波板糖50个，次元灵石30000，4级升星石100个",
			"金币300万，经验波板糖50个，次元灵石30000，4级升星石200个"
		};
		reqNum = req [consumeIndex];
		titleText.text = string.Format(SDGameManager.T("累计消费{0}钻石"),reqNum);
		// Example: consumeIndex 6 gives reqNum 20000, rewardCoinNum 200 * 10000 = 2000000, 20000
		// elf stones and 30 of potion 10092.
		rewardCoinNum = rewardCoin [consumeIndex]*10000;
		rewardPotionID = potionID [consumeIndex];
		rewardPotionNum = potionNum [consumeIndex];
		rewardElfStoneNum = elfStoneNum [consumeIndex];
		rewardText.text = rewardContent [consumeIndex];
		getText.text = SDGameManager.T("GotRewards");

		// State 0 means unclaimed. The button is enabled, with sprite 0, only when spend has
		// reached reqNum and the tier is unclaimed; otherwise it is disabled with sprite 1.
		if (currNum >= reqNum && SDDataManager.Instance.settingData.consumeGotState[consumeIndex] == 0) {
			isRewardCanGet = true;
			rewardBtn.enabled = true;
			btnImg.sprite = btnBgSps  [0];
		} else {
			isRewardCanGet = false;
			rewardBtn.enabled = false;
			btnImg.sprite = btnBgSps  [1];
		}
		// A claimed tier keeps the disabled look and swaps the label for the claimed text.
		if (SDDataManager.Instance.settingData.consumeGotState[consumeIndex] == 1) {
			getText.text =  SDGameManager.T("已领取");
		}
	}

	/// <summary>
	/// Returns false when any of the three unequipped-count checks reports its limit for num.
	/// </summary>
	public bool canGetSuitReward (int num) {
		if (SDDataManager.Instance.checkHandheldUnequipedUpToMaxNum   (num)||SDDataManager.Instance.checkArmorUnequipedUpToMaxNum (num)||  SDDataManager.Instance.checkStoneUnequipedUpToMaxNum(num)) {
			return false;
		} else {
			return true;
		}
	}



	/// <summary>
	/// Only potion space is checked here, because this path grants no suits or knights; every check
	/// returns before any grant.
	/// </summary>
	public void getRewardBtnTapped () {
		//if result is valid
		if (PersistentSingleton<RTTimeManager>.Instance.flag == false) {
			PersistentSingleton<RTTimeManager>.Instance.popMsg ();
			return;
		}

		//如果用户物品栏满
		if (SDDataManager.Instance.checkPotionUpToMaxNum (false)) {
			string str = SDGameManager.T("Inventory_Full_Buy");
			SLPopoutController.CreatePopoutMessage (str, 901, null);
			return;
		} 


		//所有奖品都有三国币和经验糖果
		getCoin (new Number(rewardCoinNum));
		getPotion (rewardPotionID, false, rewardPotionNum);
		getElfStone (rewardElfStoneNum);
		// Tiers 6 to 9 also add star-up stones: level 3 goes to material 10023, level 4 to 10024.
		if (consumeIndex == 6) {
			getStarUpStone (3, 50);
		} else if (consumeIndex == 7) {
			getStarUpStone (3, 100);
		} else if (consumeIndex == 8) {
			getStarUpStone (4, 100);
		} else if (consumeIndex == 9) {
			getStarUpStone (4, 200);
		} 

		//reset state;
		SDDataManager.Instance.settingData.consumeGotState [consumeIndex] = 1;
		SDDataManager.Instance.settingData.Set_consumeGotState ();
		initConsume ();
	}

	public void getStarUpStone (int level,int num){
		SDDataManager.Instance.addMaterial (10020+level, num);
		string tempS1 =SDDataManager.Instance.getMaterialNameById(10020+level)+"+"+num;
		SLPopoutController.CreatePopoutMessage(tempS1,901,null);
	}

	public void getCoin (Number num ) {
		string str = SDGameManager.T("YouGetRewards")+"<color=#FFFFFF>①</color>" + num;
		SLPopoutController.CreatePopoutMessage (str, 901, null);
		SDDataManager.Instance.AddCoin (num);
	}
	public void getPotion (int id,bool canUseInGame,int num){
		string tempS =SDDataManager.Instance.getPotionNameById(id)+"+"+num;
		SLPopoutController.CreatePopoutMessage(tempS,901,null);
		SDDataManager.Instance.addPotion(id,canUseInGame,num);
	}

	/// <summary>
	/// Adds one random piece per equipment file at the given level, without any popup.
	/// </summary>
	public void getSuit (int level)
	{
		int handheldGoodId = getEquipGoodId("handheld",level);
		int armorGoodId = getEquipGoodId("armor",level);
		int stoneGoodId = getEquipGoodId("stone",level);
		SDDataManager.Instance.addHandheld(handheldGoodId,level,0,getEquipType("handheld",handheldGoodId),1);
		SDDataManager.Instance.addArmor (armorGoodId,level,0,getEquipType ("armor", armorGoodId),1);
		SDDataManager.Instance.addStone (stoneGoodId,level,0,getEquipType ("stone", stoneGoodId),1);
	}
	public void getElfStone (int num)
	{
		string tempS =string.Format(SDGameManager.T("获得{0}次元灵石"),num);
		SLPopoutController.CreatePopoutMessage(tempS,901,null);
		SDDataManager.Instance.addElfStoneNum(new Number(num));
	}


	/// <summary>
	/// Keeps rows matching one drawn rarity, the given level and an id other than 9999, then picks
	/// one uniformly; at least one row must match.
	/// </summary>
	public int getEquipGoodId (String fileName, int level)
	{
		int id = 0;
		List<Dictionary<string,string>> list = SDDataManager.Instance.ReadFromCSV (fileName);      

		List<Dictionary<string,string>> tempList = new List<Dictionary<string, string>> ();
		int tempRarity = SDDataManager.Instance.getRandomRarityByProb (0, 0, 0, 0, 1);

		for (int i = 0; i < list.Count; i++) {
			Dictionary<string,string> dict = list [i];
			if (dict ["rarity"] == tempRarity.ToString() && dict ["level"] == level.ToString() && dict ["id"] != "9999") {
				tempList.Add (dict);
			} 
		}

		int index = UnityEngine.Random.Range (0, tempList.Count);

		id = getInteger (tempList[index]["id"]);

		return id;
	}

	/// <summary>
	/// The last row with the id decides the type; returns 0 when none matches or fileName is not
	/// one of the three files.
	/// </summary>
	public int getEquipType(String fileName, int id)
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
	/// Returns 0 unless the string parses as an int.
	/// </summary>
	public int getInteger (string s) {
		//check if string could be convert into integer
		int number = 0;
		int intTest;
		if (s != null && s != string.Empty && Int32.TryParse(s, out intTest)) {
			number = int.Parse (s);
		}
		return number;
	}
	/// <summary>
	/// Needs an RTRebatePanel on this object or a parent, since the coroutine reads its fields.
	/// </summary>
	public void getKnight (int starNum)
	{
		if (signUpPanel == null) {
			signUpPanel = GetComponentInParent<RTRebatePanel>();
		}
		StartCoroutine(IEGetStarKnight(starNum));
	}

	/// <summary>
	/// Animation for 1.1 seconds, fade-out, 0.3 seconds wait, then the hero panel is filled by
	/// getRandomRareKnight before it is initialised again.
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
		int seed = SDDataManager.Instance.getInteger (SDDataManager.Instance.getMyCurrTime ().ToString ("MMddHHmmss"));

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
		List<int> oneStarList = new List<int> ();
		int lv = rarity;
		// Example: career 0 with rarity 5 gives Range(80000, 100000), an id from 80000 to 99999.
		int currGetKnightId = career * 100000 + UnityEngine.Random.Range (20000 * (lv - 1), 20000 * lv);
		Number currGetKnightExp = getRandomExpByLevel (lv);

		var info  = signUpPanel.rareHeroInfoPanel.GetComponent<RTHeroInfo>();
		info.currentSelectHeroId = currGetKnightId;
		info.currentSelectHeroExp =currGetKnightExp ;
		info.currentSelectHeroLv =lv;
		info.initHeroInfoPanel();
	}

	/// <summary>
	/// Same bands as the recharge row: lv 2 gives 100 to 324, and a level outside 1 to 5 gives 0.
	/// </summary>
	public Number getRandomExpByLevel (int lv)
	{
		Number number =  Number.Zero;
		SDDataManager sdDataManager = SDDataManager.Instance;
		int ranNum = 0;
		int castleLv = sdDataManager.getMainCastleLevel ();
		int maxExpWithLimit = 10000;

		if (lv == 1) {
			ranNum = UnityEngine.Random.Range (0, Mathf.Min(100,maxExpWithLimit));
		} else if (lv == 2) {
			ranNum = UnityEngine.Random.Range (100, Mathf.Min(325,maxExpWithLimit));

		} else if (lv == 3) {
			ranNum = UnityEngine.Random.Range (325, Mathf.Min(675,maxExpWithLimit));

		} else if (lv == 4) {
			ranNum = UnityEngine.Random.Range (675, Mathf.Min(1750,maxExpWithLimit));

		} else if (lv == 5) {
			ranNum = UnityEngine.Random.Range (1750, Mathf.Min(2475,maxExpWithLimit));

		} 
		//fill in rand info 
		number = new Number(""+ranNum);
		return number;
	}
}
