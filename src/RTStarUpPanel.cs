/*
 * Runs the star-up screen for one knight. The player picks a hero through the hero select panel,
 * and chooseKnightToTrain loads two stat snapshots: its current star tier and the tier one step
 * up. It then shows the stat comparison, the next tier's skills and the badge cost.
 * startTrainBtnTapped spends the badges, raises the hero's star upgrade count, shows a
 * before/after popup from the snapshots, and then reloads the panel. traiKnightHashcode 0 means no
 * knight is chosen, and itemLevel holds the chosen hero's current star number.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class RTStarUpPanel : MonoBehaviour {
    
	public int traiKnightHashcode;
	public Transform emptyKnightPanel;
	public Transform trainKnightPanel;
	public CharacterModelController itemImg;
	public Image frameImg;
	public Image careerImg;
	public Text levelText;
	public Text nameText;
	public Text hintText;
	public int itemLevel;
	public Image blockImg;
	/// <summary>
	/// Stats at the current star tier and at the next one. Both are filled by readHeroData and
	/// compared in setupPropChange and startTrain.
	/// </summary>
	SDHero originTrainHero;
	SDHero afterTrainHero;
	/// <summary>
	/// originPower is captured when the origin snapshot is read, and afterTrainPower after the
	/// upgrade is applied.
	/// </summary>
	Number originPower = Number.Zero;
	Number afterTrainPower = Number.Zero;
	public Transform fire1;
	public Transform fire2;

	public Transform heroesSelectPanel;
	public Transform knightStarUpPanel;
	public SDSkillPanelController skillPanelController;
   public  List<string> skills;
	const string emptyImagePath = "Sprites/empty";

	public Text newSkill2;
	public Text newSkill3;

	public Text hp1;
	public Text hp2;
	public Text mp1;
	public Text mp2;
	public Text atk1;
	public Text atk2;
	public Text mgDmg1;
	public Text mgDmg2;

	public int badgeId;
	public Image badgeImg;
	public Text badgeName;
	public int badgeReqNum;
	public Text badgeReqNumText;
	public int badgeOwnNum;
	public Text badgeOwnNumText;
    public RTKnightWakeNum knightWakeNum;
    public RTKnightManagePanel knightManagePanel;

	/// <summary>
	/// Both snapshot objects are created here, so readHeroData can fill them without a null check.
	/// </summary>
	void Awake(){
		originTrainHero = new SDHero ();
		afterTrainHero = new SDHero ();

	}

	/// <summary>
	/// Returns the panel to its unselected state. Clearing the hashcode makes startTrainBtnTapped
	/// ask for a knight.
	/// </summary>
	public void initStarUpPanel(){
		blockImg.gameObject.SetActive (false);
		traiKnightHashcode = 0;
		trainKnightPanel.gameObject.SetActive (false);
		emptyKnightPanel.gameObject.SetActive (true);
		knightStarUpPanel.gameObject.SetActive (false);
		hintText.gameObject.SetActive (true);
		fire1.gameObject.SetActive (true);
		fire2.gameObject.SetActive (true);
	}

	/// <summary>
	/// The badge id is a fixed base plus the current star number. The required count is 20, or 80
	/// at star 2, 150 at star 3 and 300 at star 4. For example, star 3 needs 150 of badge base+3.
	/// If no material row matches, the badge image and texts are left unchanged and badgeOwnNum
	/// keeps its previous value.
	/// </summary>
	public void setupBadgeByCurrStarNum(int starNum){
		badgeId =  10020 + starNum;

		badgeReqNum = 20;
		if (starNum == 2) {
			badgeReqNum = 80;
		}
		if (starNum == 3) {
			badgeReqNum = 150;
		}
		if (starNum == 4) {
			badgeReqNum = 300;
		}
		List<Dictionary<string,string>> data = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("material");
		for (int i = 0; i < data.Count; i++) {
			Dictionary<string,string> tempDic = data [i];
			if (PersistentSingleton<SDDataManager>.Instance.getInteger (tempDic ["id"]) == badgeId) {
				badgeImg.sprite = Resources.Load<Sprite> ("Sprites/Material_assets/material" + badgeId);
				badgeOwnNum = PersistentSingleton<SDDataManager>.Instance.getMaterialNum (badgeId);
				badgeReqNumText.text =  "X"+badgeReqNum;
				// The owned count is shown green only when the required count is above zero,
				// through the int overload of getTextColor.
				badgeOwnNumText.text =  String.Format(SDGameManager.T("MaterialNumOwned"), getTextColor(badgeReqNum, badgeOwnNum));
				badgeName.text = SDGameManager.T(tempDic["name"]);
				break;
			}
		}

	}

	/// <summary>
	/// Left texts show the current tier and right texts the next tier, so both snapshots must be
	/// read first.
	/// </summary>
	public void setupPropChange(){
		hp1.text = string.Empty + originTrainHero.HP;
		hp2.text = string.Empty + afterTrainHero.HP;
		mp1.text =  string.Empty + originTrainHero.MP;
		mp2.text =  string.Empty + afterTrainHero.MP;
		atk1.text =  string.Empty + originTrainHero.STR;
		atk2.text =  string.Empty + afterTrainHero.STR;
		mgDmg1.text =  string.Empty + originTrainHero.MGDamage;
		mgDmg2.text =  string.Empty + afterTrainHero.MGDamage;
	}

	/// <summary>
	/// Both snapshots are read before anything that displays them. At star 5 or above, only the
	/// hint is shown and no badge, skill or stat setup runs.
	/// </summary>
	public void chooseKnightToTrain(int heroHashcode){
		skills = new List<string>();
		trainKnightPanel.gameObject.SetActive (true);
		emptyKnightPanel.gameObject.SetActive (false);
		GameDataEditor.GDEHeroData ownedHero = PersistentSingleton<SDDataManager>.Instance.GetHeroOwnedByHashcode (heroHashcode);
		int heroId = PersistentSingleton<SDDataManager>.Instance.getHeroIdByHashCode (heroHashcode);

		SDDataManager.ROHeroData heroData = PersistentSingleton<SDDataManager>.Instance.GetHeroDataByID (heroId,ownedHero.starNumUpgradeTimes);

		// The default call fills originTrainHero and originPower, and the false call fills
		// afterTrainHero from the next upgrade step.
		readHeroData (heroHashcode);
		readHeroData (heroHashcode,false);

		traiKnightHashcode = ownedHero.hashCode;
		itemLevel = heroData.starNum;
		SDConstants.CharacterAnimType careerType = (SDConstants.CharacterAnimType)PersistentSingleton<SDDataManager>.Instance.getHeroCareerById(ownedHero.id);
		itemImg.initCharacterModel (heroHashcode, careerType, SDConstants.KNIGHTS_BIG_MODLE_RATIO);
		levelText.gameObject.SetActive (true);
		frameImg.sprite = PersistentSingleton<SLEffectManager>.Instance.rarityBigFrameSps[heroData.starNum-1];
		careerImg.sprite = PersistentSingleton<SLEffectManager>.Instance.careerIconSps[(int)careerType];
        if (knightWakeNum != null) {
            knightWakeNum.initWakeNum(ownedHero.wakeNum);
        }
        PersistentSingleton<SDDataManager>.Instance.addRareKnightTag(careerImg, ownedHero.id,1f);
		// Shows current level over the maximum level for this star number, with the maximum
		// wrapped in a color tag.
		levelText.text = SDGameManager.T("LV.") + PersistentSingleton<SDDataManager>.Instance.getLevelByExp(new Number(ownedHero.n_exp))+"/<color=#DC9B3FFF>"+PersistentSingleton<SDDataManager>.Instance.getMaxLvByRarity(itemLevel)+"</color>";
		if (nameText) {
			nameText.text = SDGameManager.T(heroData.name);
		}

		if (heroData.starNum>=5) {
			knightStarUpPanel.gameObject.SetActive (false);
			hintText.gameObject.SetActive (true);
		} else {
			// Skills are listed for the next star. For example, a star 1 hero gets level 2, which
			// gives the first two skills of its career. This replaces the skills list before
			// initSkillPanel uses it.
			addSkillByCareerType (PersistentSingleton<SDDataManager>.Instance.getHeroCareerById (heroId), heroData.starNum + 1);
			knightStarUpPanel.gameObject.SetActive (true);
			skillPanelController.initSkillPanel (skills, afterTrainHero, heroId);

			// Only one of the two new-skill labels is shown, for star 1 or star 2. Star 3 and 4
			// show neither.
			if (heroData.starNum == 1) {
				newSkill2.gameObject.SetActive (true);
				newSkill3.gameObject.SetActive (false);
			} else if (heroData.starNum == 2) {
				newSkill2.gameObject.SetActive (false);
				newSkill3.gameObject.SetActive (true);
			} else {
				newSkill2.gameObject.SetActive (false);
				newSkill3.gameObject.SetActive (false);
			}
			hintText.gameObject.SetActive (false);
			setupBadgeByCurrStarNum (heroData.starNum);

			setupPropChange ();
		}
	}

	/// <summary>
	/// Each stat is the base value for the star tier plus the hero's stored potion bonus for that
	/// stat. The level comes from exp in both cases, so only the tier data differs between the two
	/// snapshots.
	/// </summary>
	public void readHeroData(int heroHashcode,bool isOrigin=true){
		GameDataEditor.GDEHeroData tempHero = PersistentSingleton<SDDataManager>.Instance.GetHeroOwnedByHashcode (heroHashcode);
		int heroId = PersistentSingleton<SDDataManager>.Instance.getHeroIdByHashCode (heroHashcode);
		int heroCareer = PersistentSingleton<SDDataManager>.Instance.getHeroCareerById (heroId);
		SDDataManager.ROHeroData heroData = PersistentSingleton<SDDataManager>.Instance.GetHeroDataByID (heroId,tempHero.starNumUpgradeTimes);
		if (!isOrigin) {
			// One extra upgrade step gives the data of the next star tier.
			heroData = PersistentSingleton<SDDataManager>.Instance.GetHeroDataByID (heroId,tempHero.starNumUpgradeTimes+1);
		}

		Number hp = heroData.hp + new Number(tempHero.n_hpPotionAdd);
		Number str = heroData.str + new Number(tempHero.n_strPotionAdd);
		Number mgDamage = heroData.mgDamage + new Number(tempHero.n_mgDamagePotionAdd);
		Number mp = heroData.mp + new Number(tempHero.n_mpPotionAdd);

		int heroLevel = PersistentSingleton<SDDataManager>.Instance.getLevelByExp (new Number (tempHero.n_exp));
        

        if (isOrigin) {
			originTrainHero.initHeroData ((SDConstants.CareerType)heroCareer, heroLevel, heroData.starNum, hp, str, 0, 0, 0, 0, 0, 0, 0,
			                              Number.Zero, mgDamage, 0, mp, Number.Zero, heroId, string.Empty, tempHero.wakeNum);
			originTrainHero.addRelicEffect ();
			originPower = PersistentSingleton<SDDataManager>.Instance.getFightForceByHashcode (heroHashcode);
		} else {
			afterTrainHero.initHeroData ((SDConstants.CareerType)heroCareer, heroLevel, heroData.starNum, hp, str, 0, 0, 0, 0, 0, 0, 0,
			                             Number.Zero, mgDamage, 0, mp, Number.Zero, heroId, string.Empty, tempHero.wakeNum);
			afterTrainHero.addRelicEffect ();
		}
        
    }

	/// <summary>
	/// True when the level derived from exp reaches the maximum for the current itemLevel, so a
	/// hero must be chosen first for itemLevel to be meaningful.
	/// </summary>
	public bool checkIfKnightUpToMaxLv(Number exp,int lv){
		if (PersistentSingleton<SDDataManager>.Instance.getLevelByExp (exp) >= PersistentSingleton<SDDataManager>.Instance.getMaxLvByRarity (itemLevel)) {
			return true;
		} 
		return false;
	}
    
	/// <summary>
	/// Clears the panel, puts the selector in star-up mode and opens it. The choice made there is
	/// expected to reach chooseKnightToTrain.
	/// </summary>
	public void chooseKnightToTrainBtnTapped(){
		initStarUpPanel ();
		PersistentSingleton<SDGameManager>.Instance.isSelectKnight = true;
		PersistentSingleton<SDGameManager>.Instance.knightSelectType = SDConstants.KnightSelectType.StarUp;
		heroesSelectPanel.localScale = Vector3.one;
		PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn (heroesSelectPanel);

		SDHeroesSelect heroesPanel = heroesSelectPanel.GetComponent<SDHeroesSelect> ();
		heroesPanel.resetScollViewPosition ();
		heroesPanel.heroesInit ();
	}

	/// <summary>
	/// Sets the selector back to showing all knights and refreshes the manage panel's list only if
	/// that panel is active.
	/// </summary>
	public void closeBtnTapped(){
		emptyKnightPanel.gameObject.SetActive (false);
		fire1.gameObject.SetActive (false);
		fire2.gameObject.SetActive (false);
		PersistentSingleton<SDGameManager>.Instance.isSelectKnight = true;
		PersistentSingleton<SDGameManager>.Instance.knightSelectType = SDConstants.KnightSelectType.All;
		PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut (transform);
        if (knightManagePanel.gameObject.activeSelf) {
            knightManagePanel.knightsInit(true);
        }
	}

	public void startTrainBtnTapped(){
		if (traiKnightHashcode != 0) {
            // Star 5 is the cap, matching the check in chooseKnightToTrain.
            if (itemLevel >= 5) {
                string hintTwo = SDGameManager.T("MAXLevel");
                SLPopoutController.CreatePopoutMessage(hintTwo, 901, null);
                return;
            }
			// Badges are consumed before the upgrade count is raised, so fight force read
			// afterwards reflects the new tier.
			if (badgeReqNum <= badgeOwnNum) {
				PersistentSingleton<SDDataManager>.Instance.consumeMaterial (badgeId, badgeReqNum);
				GameDataEditor.GDEHeroData tarinHero = PersistentSingleton<SDDataManager>.Instance.GetHeroOwnedByHashcode (traiKnightHashcode);
                // Reports the star level reached before this upgrade: current star plus previous
                // upgrades.
                Umeng.Analytics.Event("StarUp", string.Empty+(itemLevel+tarinHero.starNumUpgradeTimes));
				tarinHero.starNumUpgradeTimes ++;
				afterTrainPower =  PersistentSingleton<SDDataManager>.Instance.getFightForceByHashcode (traiKnightHashcode);
				// startTrain must run before chooseKnightToTrain, because that call re-reads the
				// origin snapshot at the new tier, and the popup would then show the new values as
				// the old ones.
				startTrain ();
				chooseKnightToTrain (traiKnightHashcode);
			} else {

				string hintTwo = SDGameManager.T("ResourcesNotEnough");
				SLPopoutController.CreatePopoutMessage(hintTwo, 901, null);
			}
		} else {
			string hint = SDGameManager.T("SelectTrainKnight");
			SLPopoutController.CreatePopoutMessage(hint, 901, null);
		}
	}

	/// <summary>
	/// Builds two columns in the order HP, MP, STR, magic damage, power. The left column has the
	/// old values; the right column has the new values, colored where they rose. Power always gets
	/// the color because its increase flag is fixed at 1.
	/// </summary>
	public void startTrain(){
		
		blockImg.gameObject.SetActive (true);
		Number hpAdd = afterTrainHero.HP - originTrainHero.HP;
		Number strAdd = afterTrainHero.STR - originTrainHero.STR;
		Number mpAdd = afterTrainHero.MP - originTrainHero.MP;
		Number mgAdd = afterTrainHero.MGDamage - originTrainHero.MGDamage;
		string valueLeft = originTrainHero.HP+"\n"+originTrainHero.MP+"\n"+originTrainHero.STR+"\n"+originTrainHero.MGDamage+"\n"+originPower;
		string valueRight = getTextColor(hpAdd,afterTrainHero.HP)+"\n"+ getTextColor(mpAdd,afterTrainHero.MP)+"\n"+
			getTextColor(strAdd,afterTrainHero.STR)+"\n"+getTextColor(mgAdd,afterTrainHero.MGDamage)+"\n"+
			getTextColor(new Number("1"),afterTrainPower);

		SLPopoutController.CreateTrainLvUpPopoutAlert ("", valueLeft, valueRight, 901,true ,
			SLPopoutController.PopoutWindowAlertType.ConfrimMessage, null, "Windows/PopoutTrainConfirmCon");

		blockImg.gameObject.SetActive (false);

	}

	/// <summary>
	/// Wraps num in a green color tag when addNum is positive. A zero or negative addNum leaves it
	/// plain.
	/// </summary>
	public string getTextColor(Number addNum, Number num){


		string colorText = string.Empty;
		if (addNum > 0) {
			colorText = "<color=#68C26CFF>"+ num +"</color>";
		} else {
			colorText = string.Empty+ num;
		}
		return colorText;
	}

	/// <summary>
	/// Same rule for ints, with the value converted to Number for display.
	/// </summary>
	public string getTextColor(int addNum, int num){


		string colorText = string.Empty;
		if (addNum > 0) {
			colorText = "<color=#68C26CFF>"+ new Number(num) +"</color>";
		} else {
			colorText = string.Empty+ new Number(num);
		}
		return colorText;
	}

	public void createBadgeMaterialDropHint(){
		createMaterialDropHint (badgeId);
	}

	/// <summary>
	/// Looks up the material's minLV in the material CSV. If the id is absent, the hint is
	/// formatted with 0.
	/// </summary>
	public void createMaterialDropHint(int id){
		string str = SDGameManager.T("");
		int minLV = 0;
		List<Dictionary<string,string>> data=PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("material");
		for (int i = 0; i < data.Count; i++) {
			Dictionary<string,string> tempDic = data [i];
			if (PersistentSingleton<SDDataManager>.Instance.getInteger (tempDic ["id"]) == id) {
				minLV = PersistentSingleton<SDDataManager>.Instance.getInteger (tempDic ["minLV"]);
				break;
			}
		}

		str = string.Format(SDGameManager.T("BADGE_DROP_HINT"),minLV);
		SLPopoutController.CreatePopoutMessage(str, 901, null);
	}

	/// <summary>
	/// Replaces skills with the first skill of the career, adding the second at level 2 or more and
	/// the third at level 3 or more. A career not listed here leaves the list empty.
	/// </summary>
	public void addSkillByCareerType(int careerType,int level){
		
		skills = new List<string> ();

		SDConstants.CareerType career = (SDConstants.CareerType)careerType;
		if (career == SDConstants.CareerType.Soldier) {
			skills.Add ("Taunt");
			if (level >= 2) {
				skills.Add ("Block");
			}
			if (level >= 3) {
				skills.Add ("Slash");
			}
		} else if (career == SDConstants.CareerType.Mage) {
			skills.Add ("Fireball");
			if (level >= 2) {
				skills.Add ("Storm");
			}
			if (level >= 3) {
				skills.Add ("EnergyBlast");
			}

		} else if (career == SDConstants.CareerType.Priest) {
			skills.Add ("Heal");
			if (level >= 2) {
				skills.Add ("Purify");
			}
			if (level >= 3) {
				skills.Add ("GroupHeal");
			}
		} else if (career == SDConstants.CareerType.Archer) {
			skills.Add ("AOEArrow");
			if (level >= 2) {
				skills.Add ("Shoot");
			}
			if (level >= 3) {
				skills.Add ("FireArrow");
			}
		} else if (career == SDConstants.CareerType.Paladin) {
			skills.Add ("Bless");
			if (level >= 2) {
				skills.Add ("Shield");
			}
			if (level >= 3) {
				skills.Add ("Punish");
			}
		} else if (career == SDConstants.CareerType.Thief) {
			skills.Add ("Sneak");
			if (level >= 2) {
				skills.Add ("Hide");
			}
			if (level >= 3) {
				skills.Add ("Poison");
			}
		} else if (career == SDConstants.CareerType.Tramp) {
			skills.Add ("Drunk");
			if (level >= 2) {
				skills.Add ("Duel");
			}
			if (level >= 3) {
				skills.Add ("Bullshit");
			}
		} else if (career == SDConstants.CareerType.Elf) {
			skills.Add ("Protect");
			if (level >= 2) {
				skills.Add ("Cure");
			}
			if (level >= 3) {
				skills.Add ("Sleep");
			}
		} else if (career == SDConstants.CareerType.Angel) {
			skills.Add ("HeavenSword");
			if (level >= 2) {
				skills.Add ("Immortality");
			}
			if (level >= 3) {
				skills.Add ("Revive");
			}
		}

	}
}
