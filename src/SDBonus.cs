/*
 * Rolls one reward and shows it as three identical boxes on the bonus layer, then grants it when
 * the player or auto battle opens a box. InitAllBonus must run first each round. It calls
 * createRandomBonus, which picks a type with GetBonusType and resolves an id and level from the
 * item CSV tables. That roll may then be replaced by a daily-limited gem or speed reward, and the
 * result is copied into all three slots. A tap handler, guarded by isProcessing, starts one or all
 * opening coroutines; each one animates its box, sets the icon and grants the item through
 * showBonusN and addBonus, then asks the game manager to hide the layer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

using System;

public class SDBonus : MonoBehaviour {
    
    /// <summary>
    /// Seconds each box fade runs, and how long the opening coroutine waits before swapping in the
    /// opened sprite.
    /// </summary>
    private float OPEN_BONUS_TIME = 0.5f;

    /// <summary>
    /// Reward for the first box. createRandomBonus writes the same type, id, level and equipment
    /// type into all three slot groups, so every box holds the same reward. For Gold the id is the
    /// coin amount; for Gem it is the gem count.
    /// </summary>
    public SDConstants.BonusType bonus1Type;
    public int bonus1Id;
    public int bonus1Lv;
    public int bonus1EquipType;

    public SDConstants.BonusType bonus2Type;
    public int bonus2Id;
    public int bonus2Lv;
    public int bonus2EquipType;

    public SDConstants.BonusType bonus3Type;
    public int bonus3Id;
    public int bonus3Lv;
    public int bonus3EquipType;

    /// <summary>
    /// Box images: they get boxState[0] and full alpha on init, boxState[1] once opened, and are
    /// dimmed to 0.4 alpha when another box opens alone.
    /// </summary>
    public Image bonusImg1;
    public Image bonusImg2;
    public Image bonusImg3;

    /// <summary>
    /// Reward display roots, hidden on init and shown 0.2 s after their box switches to the opened
    /// sprite.
    /// </summary>
    public Transform bonus1Trans;
    public Transform bonus2Trans;
    public Transform bonus3Trans;

    /// <summary>
    /// Glow objects, hidden on init and switched on when their box opens.
    /// </summary>
    public Transform light1;
    public Transform light2;
    public Transform light3;
    

    /// <summary>
    /// Reward icon images whose sprite showBonusN loads from Resources according to the slot's
    /// type.
    /// </summary>
    public Image bonus1;
    public Image bonus2;
    public Image bonus3;

    /// <summary>
    /// Captions showing an amount, a level or nothing, depending on the slot's type.
    /// </summary>
    public Text bonusLvText1;
    public Text bonusLvText2;
    public Text bonusLvText3;

    public SDBattleManager battleManager;

    /// <summary>
    /// Set by the first tap handler that gets through and cleared only by InitAllBonus, so only one
    /// open request is accepted per round, including the auto-open.
    /// </summary>
    public bool isProcessing = false;
    /// <summary>
    /// Indexed with 0 on init and 1 after opening, so it needs at least two sprites.
    /// </summary>
    public Sprite[] boxState;

    /// <summary>
    /// Scratch level written as a side effect by getEquipGoodId, getPotionGoodId and the gem or
    /// speed override, then copied into the slots by createRandomBonus.
    /// </summary>
    private int bonusLv;
    /// <summary>
    /// Set by getImageName when it reads a potion row and read by addBonus; showBonusN calls
    /// getImageName before addBonus, which keeps the flag matched to the potion being granted.
    /// </summary>
    private bool canUseInGame;

    public SDGameUIController gameUIController;

    // Use this for initialization
    void Start () {
    
    }

    /// <summary>
    /// Resets the layer for a new round. The color step takes bonusImg1's color with alpha forced
    /// to 1 and applies it to all three boxes, undoing any fade from the last opening. With auto
    /// battle on, a random box opens after 3 seconds through the same tap guard.
    /// </summary>
    public void InitAllBonus() {
        createRandomBonus();

        bonus1Trans.gameObject.SetActive(false);
        bonus2Trans.gameObject.SetActive(false);
        bonus3Trans.gameObject.SetActive(false);

        light1.gameObject.SetActive(false);
        light2.gameObject.SetActive(false);
        light3.gameObject.SetActive(false);

        Color temColor = bonusImg1.color;
        temColor.a = 1;
        bonusImg1.color = temColor;
        bonusImg2.color = temColor;
        bonusImg3.color = temColor;

        bonusImg1.sprite = boxState[0];
        bonusImg2.sprite = boxState[0];
        bonusImg3.sprite = boxState[0];

        isProcessing = false;

        if(PersistentSingleton<SDDataManager>.Instance.settingData.isAutoBattle == true){
			Invoke("autoOpenARandomBonus", 3.0f);
		}
    }

    /// <summary>
    /// Rolls one reward and stores it in all three slots. After the base roll, a 40% check may
    /// replace it with one gem if fewer than 10 gems were given today. Only when that check fails
    /// does a separate 20% roll run, which may replace it with the speed reward once per day. So
    /// the speed path is reached on about 60% × 20% = 12% of calls.
    /// </summary>
    public void createRandomBonus () {
        SDConstants.BonusType type = GetBonusType();
        int goodId = 0;
        int equipType = 0;
        if(type == SDConstants.BonusType.Gold){
            // Coin amount scales with the square of the level: at currentLevel 10, 10 * 10 = 100
            // times a factor from 0.8 to 1.2, truncated to about 80 to 120 coins.
            goodId = (int)((PersistentSingleton<SDGameManager>.Instance.currentLevel * PersistentSingleton<SDGameManager>.Instance.currentLevel) * UnityEngine.Random.Range(0.8f, 1.2f));
        }else if(type == SDConstants.BonusType.Potion){
            goodId = getPotionGoodId();
        }else if(type == SDConstants.BonusType.Handheld){
            goodId = getEquipGoodId("handheld");
            equipType = getEquipType("handheld", goodId);
        }else if(type == SDConstants.BonusType.Armor){   
            goodId = getEquipGoodId("armor");
            equipType = getEquipType("armor", goodId);
        }else if(type == SDConstants.BonusType.Stone){
            goodId = getEquipGoodId("stone");
            equipType = getEquipType("stone", goodId);
        }
        // The int overload of Random.Range excludes the max, so this holds for 40 of the 100
        // values. An empty stored day is replaced by a placeholder so the comparison below always
        // sees a day stamp. When the stored day differs from today, the daily gem counter resets
        // before it is checked.
        if(UnityEngine.Random.Range(0,100) < 40){
            if(PersistentSingleton<SDDataManager>.Instance.settingData.lastGetGem10Time == string.Empty){
                PersistentSingleton<SDDataManager>.Instance.settingData.lastGetGem10Time = "19700101";
            }
            DateTime now = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime();
            if(now.ToString("yyyyMMdd") != PersistentSingleton<SDDataManager>.Instance.settingData.lastGetGem10Time){
                PersistentSingleton<SDDataManager>.Instance.settingData.getLevelGemNum = 0;
                PersistentSingleton<SDDataManager>.Instance.settingData.lastGetGem10Time = now.ToString("yyyyMMdd");
            }
            // addBonus increments getLevelGemNum when a gem is actually granted, so the limit
            // counts granted gems, not rolls.
            if(PersistentSingleton<SDDataManager>.Instance.settingData.getLevelGemNum < 10){
                type = SDConstants.BonusType.Gem;
                bonusLv = 1;
                goodId = 1;
            }
        }else if(UnityEngine.Random.Range(0,100) < 20){
            if(PersistentSingleton<SDDataManager>.Instance.settingData.lastBonusSpeed5Time == string.Empty){
                PersistentSingleton<SDDataManager>.Instance.settingData.lastBonusSpeed5Time = "19700101";
            }
            DateTime now = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime();
            // The speed reward is offered only while speed mode is off and only if it was not
            // offered today. The day is recorded here when the reward is rolled, not when the box
            // is opened.
            if(now.ToString("yyyyMMdd") != PersistentSingleton<SDDataManager>.Instance.settingData.lastBonusSpeed5Time && PersistentSingleton<SDGameManager>.Instance.isSpeed3ModeEnabled == false){
                PersistentSingleton<SDDataManager>.Instance.settingData.lastBonusSpeed5Time = now.ToString("yyyyMMdd");
                type = SDConstants.BonusType.SpeedX5;
                bonusLv = 1;
                goodId = 1;
            }
        }
        bonus1Type = type;
        bonus1Id = goodId;
        bonus1Lv = bonusLv;
        bonus1EquipType = equipType;
        
        bonus2Type = type;
        bonus2Id = goodId;
        bonus2Lv = bonusLv;
        bonus2EquipType = equipType;
        
        bonus3Type = type;
        bonus3Id = goodId;
        bonus3Lv = bonusLv;
        bonus3EquipType = equipType;
    }

    /// <summary>
    /// Picks a random equipment id from the named CSV table, matching a rarity and a level tier.
    /// Rarity is drawn by getRandomRarityByProb from five probabilities; the first set applies
    /// unless currentLevel falls strictly inside one of the ranges below, e.g. 150 uses the second
    /// set. Level tier is currentLevel / 20 clamped to 1..10: level 45 gives 2, 250 gives 10, 15
    /// gives 1. Rows with id "9999" are skipped, and the chosen row's level is written into
    /// bonusLv.
    /// </summary>
    public int getEquipGoodId(string fileName){
        int goodId = 0;
        List<Dictionary<string, string>> data = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV(fileName);
        List<Dictionary<string, string>> newData = new List<Dictionary<string, string>>();
        int curLevel = PersistentSingleton<SDGameManager>.Instance.currentLevel;
        int rarity = PersistentSingleton<SDDataManager>.Instance.getRandomRarityByProb(0.6f, 0.36f, 0.04f, 0f, 0f);
        if (curLevel > 101 && curLevel < 201) {
			rarity = PersistentSingleton<SDDataManager>.Instance.getRandomRarityByProb(0.21f, 0.4f, 0.36f, 0.03f, 0f);
		} else if (curLevel > 201 && curLevel < 301) {
			rarity = PersistentSingleton<SDDataManager>.Instance.getRandomRarityByProb(0.21f, 0.4f, 0.36f, 0.03f, 0f);
		} else if (curLevel > 301 && curLevel < 401) {
			rarity = PersistentSingleton<SDDataManager>.Instance.getRandomRarityByProb(0.0f, 0.21f, 0.4f, 0.36f, 0.03f);
		} else if (curLevel > 401 && curLevel < 501) {
			rarity = PersistentSingleton<SDDataManager>.Instance.getRandomRarityByProb(0.0f, 0.0f, 0.6f, 0.36f, 0.04f);
		}
        int level = curLevel / 20 > 10 ? 10 : curLevel / 20;
        if(level <= 0){
          level = 1;
        }
        for (int i = 0; i < data.Count; i++) {
			Dictionary<string, string> item = data[i];
            if(item["rarity"] == rarity.ToString() && item["level"] == level.ToString() && item["id"] != "9999") {
                newData.Add(item);
            }
        }

        // Random.Range with ints excludes the max, giving an index from 0 to newData.Count - 1.
        int index = UnityEngine.Random.Range(0, newData.Count);
        goodId = PersistentSingleton<SDDataManager>.Instance.getInteger(newData[index]["id"]);
        bonusLv = PersistentSingleton<SDDataManager>.Instance.getInteger(newData[index]["level"]);
        return goodId;
    }

    /// <summary>
    /// Finds the row whose id text equals id and maps its type column through the converter for
    /// that table. Only "armor", "handheld" and "stone" are mapped; any other name returns 0, as
    /// does an id with no matching row. The loop does not stop at a match, so a later row with the
    /// same id overwrites the result.
    /// </summary>
    public int getEquipType(string fileName, int id){
        int equipType = 0;
        List<Dictionary<string, string>> data = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV(fileName);
        for (int i = 0; i < data.Count; i++) {
			Dictionary<string, string> item = data[i];
            if(item["id"] == id.ToString()){
                if(fileName == "armor"){
                    equipType = (int)PersistentSingleton<SDDataManager>.Instance.getArmorTypeByString(item["type"]);
                }else if(fileName == "handheld"){
                    equipType = (int)PersistentSingleton<SDDataManager>.Instance.getHandheldTypeByString(item["type"]);
                }else if(fileName == "stone"){
                    equipType = (int)PersistentSingleton<SDDataManager>.Instance.getStoneTypeByString(item["type"]);
                }
            }
        }
        return equipType;
    }

    /// <summary>
    /// Works like getEquipGoodId, but for potions and with no rarity draw. Level tier is
    /// currentLevel / 20 clamped to 1..5, id "99999" is skipped and each row must pass
    /// showPermanetPotion. Sets bonusLv from the chosen row.
    /// </summary>
    public int getPotionGoodId(){
        int goodId = 0;
        List<Dictionary<string, string>> data = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("potion");
        List<Dictionary<string, string>> newData = new List<Dictionary<string, string>>();
        int curLevel = PersistentSingleton<SDGameManager>.Instance.currentLevel;
        int level = curLevel / 20 > 5 ? 5 : curLevel / 20;
        if(level <= 0){
          level = 1;
        }
        for (int i = 0; i < data.Count; i++) {
			Dictionary<string, string> item = data[i];
            
            if(item["level"] == level.ToString() && item["id"] != "99999" && PersistentSingleton<SDDataManager>.Instance.showPermanetPotion(item["id"])){
                newData.Add(item);
            }
        }

        int index = UnityEngine.Random.Range(0, newData.Count);
        goodId = PersistentSingleton<SDDataManager>.Instance.getInteger(newData[index]["id"]);
        bonusLv = PersistentSingleton<SDDataManager>.Instance.getInteger(newData[index]["level"]);
        return goodId;
    }

    /// <summary>
    /// Builds a 102-entry list (40 Gold, 16 Armor, 16 Handheld, 10 Stone, 20 Potion) and picks one
    /// entry uniformly. When a category's data manager check returns true, its entries become Gold,
    /// so with all four checks true the result is always Gold. With none true, Armor comes up 16
    /// times in 102.
    /// </summary>
    public SDConstants.BonusType GetBonusType () {
		SDConstants.BonusType type = SDConstants.BonusType.Gold;
		List<int> weightList = new List<int>(100);
		for (int i = 0; i < 40; i++) {
			weightList.Add((int)SDConstants.BonusType.Gold);
		}
        bool isNoArmorBox = PersistentSingleton<SDDataManager>.Instance.checkArmorUnequipedUpToMaxNum(false);
		for (int i = 0; i < 16; i++) {
            if(isNoArmorBox){
                weightList.Add((int)SDConstants.BonusType.Gold);
            }else{
			    weightList.Add((int)SDConstants.BonusType.Armor);
            }
		}
        bool isNoHandheldBox = PersistentSingleton<SDDataManager>.Instance.checkHandheldUnequipedUpToMaxNum(false);
		for (int i = 0; i < 16; i++) {
            if(isNoHandheldBox){
                weightList.Add((int)SDConstants.BonusType.Gold);
            }else{
			    weightList.Add((int)SDConstants.BonusType.Handheld);
            }
		}
        bool isNoStoneBox = PersistentSingleton<SDDataManager>.Instance.checkStoneUnequipedUpToMaxNum(false);
		for (int i = 0; i < 10; i++) {
            if(isNoStoneBox){
			    weightList.Add((int)SDConstants.BonusType.Gold);
            }else{
                weightList.Add((int)SDConstants.BonusType.Stone);
            }
		}
        bool isNoPotionBox = PersistentSingleton<SDDataManager>.Instance.checkPotionUpToMaxNum(false);
		for (int i = 0; i < 20; i++) {
            if(isNoPotionBox){
			    weightList.Add((int)SDConstants.BonusType.Gold);
            }else{
			    weightList.Add((int)SDConstants.BonusType.Potion);
            }
		}

		type = (SDConstants.BonusType)weightList[UnityEngine.Random.Range(0, weightList.Count)];
		return type;
	}

	/// <summary>
	/// Picks box 0, 1 or 2 with equal chance and routes it through the matching tap handler, so the
	/// isProcessing guard and the open-all setting still apply.
	/// </summary>
	public void autoOpenARandomBonus(){
		int index = UnityEngine.Random.Range(0, 3);
		if(index == 0){
			bonus1BtnTapped();
		}else if(index == 1){
			bonus2BtnTapped();
		}else if(index == 2){
			bonus3BtnTapped();
		}
	}

    /// <summary>
    /// Ignores repeat taps once a box has been accepted this round. When the game manager's
    /// openAllBonus flag is set, all three boxes open without dimming each other.
    /// </summary>
    public void bonus1BtnTapped () {
        if (isProcessing == true) {
            return;   
        }
        isProcessing = true;
        if (PersistentSingleton<SDGameManager>.Instance.openAllBonus) {
            openAllBonus();
        } else  {
            openBonus1();
        }
    }

    /// <summary>
    /// Same guard and branching as bonus1BtnTapped, opening box 2 when open-all is off.
    /// </summary>
    public void bonus2BtnTapped () {
        if (isProcessing == true) {
            return;   
        }
        isProcessing = true;
        if (PersistentSingleton<SDGameManager>.Instance.openAllBonus) {
            openAllBonus();
        } else {
            openBonus2();
        }
    }

    /// <summary>
    /// Same guard and branching as bonus1BtnTapped, opening box 3 when open-all is off.
    /// </summary>
    public void bonus3BtnTapped () {
        if (isProcessing == true) {
            return;   
        }
        isProcessing = true;
        if (PersistentSingleton<SDGameManager>.Instance.openAllBonus) {
            openAllBonus();
        } else {
            openBonus3 ();
        }
    }

    /// <summary>
    /// Starts all three coroutines at once. Each grants its own reward and calls closeBonusLayer,
    /// so the reward is granted three times and the close is requested three times, about 1.7 s
    /// after the start.
    /// </summary>
    public void openAllBonus () {
        openBonus1(false);
        openBonus2(false);
        openBonus3 (false);
    }

    public void openBonus1 (bool hideOtherBox = true) {
        StartCoroutine(IEOpenBonus1(hideOtherBox));
    }

    /// <summary>
    /// Dims the other two boxes to 0.4 alpha over OPEN_BONUS_TIME and waits that long. It then
    /// shows the opened sprite and light, grants and displays the reward, reveals it 0.2 s later
    /// and closes the layer after another second.
    /// </summary>
    public IEnumerator IEOpenBonus1(bool hideOtherBox) {
        if(hideOtherBox == true){
            bonusImg2.DOFade(0.4f, OPEN_BONUS_TIME);
            bonusImg3.DOFade(0.4f, OPEN_BONUS_TIME);
        }
        bonusImg1.DOFade(1f, OPEN_BONUS_TIME);
        yield return new WaitForSeconds(OPEN_BONUS_TIME);
        bonusImg1.sprite = boxState[1];
        light1.gameObject.SetActive(true);
        showBonus1();
        yield return new WaitForSeconds(0.2f);
        bonus1Trans.gameObject.SetActive(true);

        yield return new WaitForSeconds(1f);
        closeBonusLayer();
    }

    public void openBonus2 (bool hideOtherBox = true) {
        StartCoroutine(IEOpenBonus2(hideOtherBox));
    }
    /// <summary>
    /// Same waits as IEOpenBonus1. Here box 2 itself fades to alpha 0 while boxes 1 and 3 dim.
    /// </summary>
    public IEnumerator IEOpenBonus2(bool hideOtherBox) {
        if(hideOtherBox == true){
            bonusImg1.DOFade(0.4f, OPEN_BONUS_TIME);
            bonusImg3.DOFade(0.4f, OPEN_BONUS_TIME);
        }
        bonusImg2.DOFade(0, OPEN_BONUS_TIME);
        yield return new WaitForSeconds(OPEN_BONUS_TIME);
        bonusImg2.sprite = boxState[1];
        light2.gameObject.SetActive(true);
        showBonus2();
        yield return new WaitForSeconds(0.2f);
        bonus2Trans.gameObject.SetActive(true);

        yield return new WaitForSeconds(1f);
        closeBonusLayer();
    }

    public void openBonus3 (bool hideOtherBox = true) {
        StartCoroutine(IEOpenBonus3(hideOtherBox));
    }
    /// <summary>
    /// Same waits as IEOpenBonus1. Here box 3 itself fades to alpha 0 while boxes 1 and 2 dim.
    /// </summary>
    public IEnumerator IEOpenBonus3(bool hideOtherBox) {
        if(hideOtherBox == true){
            bonusImg2.DOFade(0.4f, OPEN_BONUS_TIME);
            bonusImg1.DOFade(0.4f, OPEN_BONUS_TIME);
        }
        bonusImg3.DOFade(0, OPEN_BONUS_TIME);
        yield return new WaitForSeconds(OPEN_BONUS_TIME);
        bonusImg3.sprite = boxState[1];
        light3.gameObject.SetActive(true);
        showBonus3();
        yield return new WaitForSeconds(0.2f);
        bonus3Trans.gameObject.SetActive(true);

        yield return new WaitForSeconds(1f);
        closeBonusLayer();
    }

    /// <summary>
    /// Hides the bonus layer through the game manager reached via battleManager.
    /// </summary>
    public void closeBonusLayer () {
        battleManager.gameManager.hideBonusLayer ();
    }

    /// <summary>
    /// Sets slot 1's icon and caption from its type, then grants the reward. For equipment and
    /// potions the image name comes from getImageName, which for potions also sets canUseInGame
    /// before addBonus reads it. Gold and Gem captions show the id as the amount, followed by a
    /// translated unit.
    /// </summary>
    public void showBonus1 () {
        if(bonus1Type == SDConstants.BonusType.Gold){
            bonus1.sprite = Resources.Load<Sprite>("Sprites/ShareImage/Gold");
            bonusLvText1.text = string.Empty + new Number(bonus1Id) + " " +  SDGameManager.T("Coins");
        }else if(bonus1Type == SDConstants.BonusType.Armor){
            bonus1.sprite = Resources.Load<Sprite>("Sprites/EquipImage/" + getImageName("armor", bonus1Id));
            bonusLvText1.text = SDGameManager.GetTranslation("Lv.") + bonus1Lv;
        }else if(bonus1Type == SDConstants.BonusType.Handheld){
            bonus1.sprite = Resources.Load<Sprite>("Sprites/EquipImage/" + getImageName("handheld", bonus1Id));
            bonusLvText1.text = SDGameManager.GetTranslation("Lv.") + bonus1Lv;
        }else if(bonus1Type == SDConstants.BonusType.Stone){
            bonus1.sprite = Resources.Load<Sprite>("Sprites/EquipImage/" + getImageName("stone", bonus1Id));   
            bonusLvText1.text = SDGameManager.GetTranslation("");
        }else if(bonus1Type == SDConstants.BonusType.Potion){
            bonus1.sprite = Resources.Load<Sprite>("Sprites/PotionImage/" + getImageName("potion", bonus1Id));  
            bonusLvText1.text = SDGameManager.GetTranslation("");
        }else if(bonus1Type == SDConstants.BonusType.Gem){
            bonus1.sprite = Resources.Load<Sprite>("Sprites/ShareImage/diamond"); 
            bonusLvText1.text = string.Empty + new Number(bonus1Id) + " " + SDGameManager.T("Diamonds"); ;
        }else if(bonus1Type == SDConstants.BonusType.SpeedX5){
            bonus1.sprite = Resources.Load<Sprite>("Sprites/ShareImage/sudduX3");
            bonusLvText1.text = string.Empty;
        }
        addBonus(bonus1Type, bonus1Id, bonus1Lv, bonus1EquipType);
    }
    /// <summary>
    /// Same as showBonus1, using slot 2's fields and images.
    /// </summary>
    public void showBonus2 () {
        if(bonus2Type == SDConstants.BonusType.Gold){
            bonus2.sprite = Resources.Load<Sprite>("Sprites/ShareImage/Gold");
            bonusLvText2.text = string.Empty + new Number(bonus2Id) + " " +  SDGameManager.T("Coins");
        }else if(bonus2Type == SDConstants.BonusType.Armor){
            bonus2.sprite = Resources.Load<Sprite>("Sprites/EquipImage/" + getImageName("armor", bonus2Id));
            bonusLvText2.text = SDGameManager.GetTranslation("Lv.") + bonus2Lv;
        }else if(bonus2Type == SDConstants.BonusType.Handheld){
            bonus2.sprite = Resources.Load<Sprite>("Sprites/EquipImage/" + getImageName("handheld", bonus2Id));
            bonusLvText2.text = SDGameManager.GetTranslation("Lv.") + bonus2Lv;
        }else if(bonus2Type == SDConstants.BonusType.Stone){
            bonus2.sprite = Resources.Load<Sprite>("Sprites/EquipImage/" + getImageName("stone", bonus2Id));   
            bonusLvText2.text = SDGameManager.GetTranslation("");
        }else if(bonus2Type == SDConstants.BonusType.Potion){
            bonus2.sprite = Resources.Load<Sprite>("Sprites/PotionImage/" + getImageName("potion", bonus2Id));  
            bonusLvText2.text = SDGameManager.GetTranslation("");
        }else if(bonus2Type == SDConstants.BonusType.Gem){
            bonus2.sprite = Resources.Load<Sprite>("Sprites/ShareImage/diamond"); 
            bonusLvText2.text = string.Empty + new Number(bonus2Id) + " " + SDGameManager.T("Diamonds"); ;
        }else if(bonus2Type == SDConstants.BonusType.SpeedX5){
            bonus2.sprite = Resources.Load<Sprite>("Sprites/ShareImage/sudduX3");
            bonusLvText2.text = string.Empty;
        }
        addBonus(bonus2Type, bonus2Id, bonus2Lv, bonus2EquipType);
    }

    /// <summary>
    /// Same as showBonus1, using slot 3's fields and images.
    /// </summary>
    public void showBonus3 () {        
        if(bonus3Type == SDConstants.BonusType.Gold){
            bonus3.sprite = Resources.Load<Sprite>("Sprites/ShareImage/Gold");
            bonusLvText3.text = string.Empty + new Number(bonus3Id) + " " +  SDGameManager.T("Coins");
        }else if(bonus3Type == SDConstants.BonusType.Armor){
            bonus3.sprite = Resources.Load<Sprite>("Sprites/EquipImage/" + getImageName("armor", bonus3Id));
            bonusLvText3.text = SDGameManager.GetTranslation("Lv.") + bonus3Lv;
        }else if(bonus3Type == SDConstants.BonusType.Handheld){
            bonus3.sprite = Resources.Load<Sprite>("Sprites/EquipImage/" + getImageName("handheld", bonus3Id));
            bonusLvText3.text = SDGameManager.GetTranslation("Lv.") + bonus3Lv;
        }else if(bonus3Type == SDConstants.BonusType.Stone){
            bonus3.sprite = Resources.Load<Sprite>("Sprites/EquipImage/" + getImageName("stone", bonus3Id));   
            bonusLvText3.text = SDGameManager.GetTranslation("");
        }else if(bonus3Type == SDConstants.BonusType.Potion){
            bonus3.sprite = Resources.Load<Sprite>("Sprites/PotionImage/" + getImageName("potion", bonus3Id));              
            bonusLvText3.text = SDGameManager.GetTranslation("");
        }else if(bonus3Type == SDConstants.BonusType.Gem){
            bonus3.sprite = Resources.Load<Sprite>("Sprites/ShareImage/diamond");
            bonusLvText3.text = string.Empty + new Number(bonus3Id) + " " + SDGameManager.T("Diamonds");;
        }else if(bonus3Type == SDConstants.BonusType.SpeedX5){
            bonus3.sprite = Resources.Load<Sprite>("Sprites/ShareImage/sudduX3");
            bonusLvText3.text = string.Empty;
        }
        addBonus(bonus3Type, bonus3Id, bonus3Lv, bonus3EquipType);
    }

    /// <summary>
    /// Applies one reward to saved data: coins from the id, or equipment with id, level, 0,
    /// equipment type and a count of 1. It can also add a potion with the canUseInGame flag or gems
    /// by id. A Gem grant also bumps the daily counter checked in createRandomBonus; the speed
    /// reward goes to the UI controller instead.
    /// </summary>
    public void addBonus(SDConstants.BonusType bonusType, int id, int lv, int type) {
        if(bonusType == SDConstants.BonusType.Gold){
            PersistentSingleton<SDDataManager>.Instance.AddCoin(new Number(string.Empty + id));            
        }else if(bonusType == SDConstants.BonusType.Armor){
            PersistentSingleton<SDDataManager>.Instance.addArmor(id, lv, 0, type, 1);
        }else if(bonusType == SDConstants.BonusType.Handheld){
            PersistentSingleton<SDDataManager>.Instance.addHandheld(id, lv, 0, type, 1);
        }else if(bonusType == SDConstants.BonusType.Stone){            
            PersistentSingleton<SDDataManager>.Instance.addStone(id, lv, 0, type, 1);
        }else if(bonusType == SDConstants.BonusType.Potion){            
            PersistentSingleton<SDDataManager>.Instance.addPotion(id, canUseInGame, 1);
        }else if(bonusType == SDConstants.BonusType.Gem){
            PersistentSingleton<SDDataManager>.Instance.ChangeGem(id);
            PersistentSingleton<SDDataManager>.Instance.settingData.getLevelGemNum++;
        }else if(bonusType == SDConstants.BonusType.SpeedX5){
            gameUIController.enableSpeed3ModeSuccess();
        }
    }

    /// <summary>
    /// Returns the image column of the first row whose id parses to id, or an empty string when
    /// none matches. Ids are compared as integers here, not as text as in getEquipType.
    /// </summary>
    public string getImageName(string fileName, int id){
        string imageName = string.Empty;
        List<Dictionary<string, string>> data = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV(fileName);
        for (int i = 0; i < data.Count; i++) {
			Dictionary<string, string> item = data[i];            
            if(PersistentSingleton<SDDataManager>.Instance.getInteger(item["id"]) == id){
                imageName = item["image"];
                if(fileName == "potion"){
                    canUseInGame = PersistentSingleton<SDDataManager>.Instance.getInteger(item["canUseInGame"]) == 1 ? true : false;
                }
                break;
            }
        }
        return imageName;
    }
}
