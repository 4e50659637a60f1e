/*
 * Builds and runs the detail panel for one owned hero, which is identified by its hashcode.
 * InitHeroDetailPanel loads the hero record and fills the hero component. It fills each equipment
 * slot component (armor, master hand, slave hand, one or two stones) from matching CSV rows. It
 * then sums all their stats into this object's inherited properties, scales four of them by
 * percentages from the data manager, and writes the totals to the UI texts. Button handlers open
 * the shared equipment selection panel, auto-equip empty slots, remove the hero from a team or
 * fire it, and then reinitialise whichever list panel matches the game manager's knightSelectType.
 * setHero sets canEquipTwoStones and the stone slot fields, so it must run before setStone and
 * InitHeroBasicProperties.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static SDConstants;
using UnityEngine.SceneManagement;

/// <summary>
/// The hero's combined stats (base plus equipment plus relic bonus) are stored in the fields
/// inherited from SDBasicProperty, such as HP, STR and MP; setStatus reads them from there.
/// </summary>
public class SDHeroDetail : SDBasicProperty
{
    /// <summary>
    /// Shows the hero's character model; InitHeroDetailPanel initialises it with the hashcode, the
    /// career value and the large model ratio.
    /// </summary>
    public CharacterModelController heroHeadImg;
    public Text heroCareerText;
    public Image heroCareerIconImg;
    public Text heroName;
    public Text heroLevel;
    public Image heroFrameImg;
    public Image heroStatusImg;

    public Text heroHp;
    public Text heroAtk;
    public Text heroMgDamage;
    public Text heroMp;
    public Text heroStatus;
    

    public Image armorImg;
    public Image masterHandImg;
    public Image slaveHandImg;
    public Image stone1Img;
    public Image stone2Img;
    public Transform stone2Button;

    /// <summary>
    /// Identity and state of the hero currently shown, all set by InitHeroDetailPanel; the other
    /// handlers act on heroHashcode, so they assume InitHeroDetailPanel has run first.
    /// </summary>
    public int heroId;
    public int heroHashcode;
    /// <summary>
    /// Team state codes as used by removeFromTeamBtnTapped and getStatustext: 0 idle, 1 battle
    /// team, 2 dispatch team, 3 mission team, 4 employee team.
    /// </summary>
    public int heroState;
    public SDConstants.CareerType careerType;

    /// <summary>
    /// Slot components that hold per-slot stats. The hero, armor and hand slots are found once in
    /// Awake; the stone slots are resolved in setHero because their count depends on the hero.
    /// </summary>
    public SDHero _hero;
    public SDArmor _armor;
    public SDMasterHand _masterHand;
    public SDSlaveHand _slaveHand;
    public SDStone _stone1;
    public SDStone _stone2;
    /// <summary>
    /// Copied from the hero's data row in setHero. It decides whether the second stone slot is
    /// shown, filled, counted in the totals and auto-equipped.
    /// </summary>
    public bool canEquipTwoStones = false;

    public SDHeroSelect heroSelect;
    public SDHeroesSelect heroesSelect;
    public RTDispatchPanel heroDispatch;
    public RTHirePanel heroHire;
    public RTKnightManagePanel knightManagePanel;

    /// <summary>
    /// One SDEquipSelect panel is shared by all five slot buttons; each show method reconfigures it
    /// before opening.
    /// </summary>
    public Transform equipSelectPanel; //装备选择页面

    public Sprite[] spSpecialSkillIcons;
    public Image specialSkillIcon;
    public Text specialSkillDes;

    public Text fightForce;
    public Text currentStatus;
    public Button removeFromTeamBtn;

    public Button fireFromTeamBtn;
    public Text removeFromTeamText;
    public SDSkillPanelController skillPanelController;

    /// <summary>
    /// Skill names for the skill panel, rebuilt from career and star count each time setHero runs.
    /// </summary>
    public List<string> skills;

    /// <summary>
    /// Placeholder sprite for an empty slot; the hand and stone methods load the same path as a
    /// literal string.
    /// </summary>
    const string addImagePath = "Sprites/add";

    public RTRedDotAutoEquip redDotController;
    public Transform starUpBtn;
    public RTStarUpPanel rTStarUpPanel;
    public RTKnightWakeNum knightWakeNum;

    public RTHireTenPanel hireTenPanel;


    /// <summary>
    /// GetComponentInChildren returns the first match on this object or its children, so each slot
    /// type is expected to appear once under the panel.
    /// </summary>
    void Awake()
    {
        _hero = GetComponentInChildren<SDHero>();
        _armor = GetComponentInChildren<SDArmor>();
        _masterHand = GetComponentInChildren<SDMasterHand>();
        _slaveHand = GetComponentInChildren<SDSlaveHand>();
    }

	void Start () {

	}

    /// <summary>
    /// Main entry point: shows the hero with this hashcode, fills every slot, totals the stats, and
    /// refreshes texts, skills, the red dot and the fire button.
    /// </summary>
    public void InitHeroDetailPanel(int hashcode)
    {
        int heroId = PersistentSingleton<SDDataManager>.Instance.getHeroIdByHashCode(hashcode);
        GameDataEditor.GDEHeroData heroData = PersistentSingleton<SDDataManager>.Instance.GetHeroOwnedByHashcode(hashcode);
        skills = new List<string>();
        this.heroId = heroId;
        heroHashcode = hashcode;

        // The same integer career value is cast to the animation type the model controller
        // expects.
        SDConstants.CharacterAnimType careerType = (SDConstants.CharacterAnimType) PersistentSingleton<SDDataManager>.Instance.getHeroCareerById(heroId);
        heroHeadImg.initCharacterModel(hashcode, careerType, SDConstants.KNIGHTS_BIG_MODLE_RATIO);
        // setHero must run before the stone calls and the check below, because it sets
        // canEquipTwoStones and assigns _stone1 and _stone2.
        setHero(heroHashcode);
        setArmor(heroHashcode);
        setMasterHand(heroHashcode);
        setSlaveHand(heroHashcode);
        setStone(heroHashcode, false);
        // The second stone button is hidden for heroes with one stone slot, and the second slot is
        // only loaded when it exists.
        if (canEquipTwoStones)
        {
            stone2Button.gameObject.SetActive(true);
            setStone(heroHashcode, true);
        }
        else
        {
            stone2Button.gameObject.SetActive(false);
        }

        // Runs after every slot is loaded, because it sums the stats those loads just wrote.
        InitHeroBasicProperties(heroData.wakeNum);

        // setStatus displays the totals computed in the previous step, so this order matters.
        setStatus();

        //show fight force
        Number fightForceNum = PersistentSingleton<SDDataManager>.Instance.getHeroWithEquipFightForce(hashcode);
        // String concatenation turns the Number into text through its ToString.
        fightForce.text = "" + fightForceNum;

        // heroLevel is optional; Unity's implicit bool is false when the reference is unassigned
        // or destroyed, so the panel works without a level label.
        if (heroLevel)
        {
            heroLevel.text = "Lv." + PersistentSingleton<SDDataManager>.Instance.getLevelByExp(new Number(heroData.n_exp));
        }


        // The state text and the remove button both follow the saved state;
        // setRemoveFromTeamBtnStatus also stores it in heroState for the remove handler.
        currentStatus.text = getStatustext(heroData.state);
        setRemoveFromTeamBtnStatus(heroData.state);

        // skills was filled by addSkillByCareerType during setHero, so this call sees the current
        // hero's list.
        skillPanelController.initSkillPanel(skills, this, heroId);

        // 红点添加
        redDotController.hashcode = hashcode;
        redDotController.CheckRedDot();

        refreshFireBtn();
    }
    /// <summary>
    /// The fire button is shown unless the hire-ten panel is open and active, in which case it is
    /// hidden.
    /// </summary>
    public void refreshFireBtn()
    {
        if (fireFromTeamBtn != null)
        {
            fireFromTeamBtn.gameObject.SetActive(true);
            if (hireTenPanel != null && hireTenPanel.gameObject.activeSelf)
            {
                fireFromTeamBtn.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Idle heroes (state 0) have no team to leave, so the remove button is hidden only for them.
    /// The state is stored for removeFromTeamBtnTapped.
    /// </summary>
    public void setRemoveFromTeamBtnStatus(int state)
    {
        removeFromTeamBtn.gameObject.SetActive(true);
        if (state == 0) { removeFromTeamBtn.gameObject.SetActive(false); };

        heroState = state;
    }

    /// <summary>
    /// Writes the inherited stat totals to the labels; the secondary stats are combined into one
    /// description string by the data manager.
    /// </summary>
    public void setStatus()
    {
        heroHp.text = "" + HP;
        heroAtk.text = "" + STR;
        heroMp.text = "" + MP;
        heroMgDamage.text = "" + MGDamage;
        heroName.text = "" + Name;

        heroStatus.text = "";
        heroStatus.text = PersistentSingleton<SDDataManager>.Instance.GetEquipDes(CRI, CRIDmg, DODGE, DmgReduction, DmgReflection, MGRate, HPRegenPerTurn);
    }

    /// <summary>
    /// Loads the hero's data row for its current star upgrade count. It sets the career label and
    /// icon, frame, wake count and status image, and fills the hero component with base stats plus
    /// potion bonuses. It then rebuilds skills and stores the career type.
    /// </summary>
    public void setHero(int heroHashcode)
    {
        GameDataEditor.GDEHeroData heroData = PersistentSingleton<SDDataManager>.Instance.GetHeroOwnedByHashcode(heroHashcode);
        int heroId = PersistentSingleton<SDDataManager>.Instance.getHeroIdByHashCode(heroHashcode);
        int careerType = PersistentSingleton<SDDataManager>.Instance.getHeroCareerById(heroId);
        SDDataManager.ROHeroData roHero = PersistentSingleton<SDDataManager>.Instance.GetHeroDataByID(heroId, heroData.starNumUpgradeTimes);
        heroCareerText.text = "" + PersistentSingleton<SDDataManager>.Instance.getCareerStr(careerType);
        // careerIconSps is indexed directly by the career value, so its order must match the
        // career numbering.
        heroCareerIconImg.sprite = PersistentSingleton<SLEffectManager>.Instance.careerIconSps[careerType];
		PersistentSingleton<SDDataManager> .Instance .addRareKnightTag(heroCareerIconImg,heroId,1f);

        canEquipTwoStones = roHero.canEquipTwoStones;
        if (canEquipTwoStones)
        {
            // GetComponentsInChildren returns stones in hierarchy order. The first becomes slot 1
            // and the second becomes slot 2.
            SDStone[] tempStones = GetComponentsInChildren<SDStone>();
            if (tempStones != null)
            {
                _stone1 = tempStones[0];
            }
            if (tempStones.Length != 1)
            {
                _stone2 = tempStones[1];
            }
        }
        else
        {
            // With one stone slot, only _stone1 is reassigned; _stone2 keeps any earlier value,
            // but InitHeroBasicProperties ignores it while canEquipTwoStones is false.
            _stone1 = GetComponentInChildren<SDStone>();
        }

		if (heroFrameImg) {
			// The frame is chosen by star count, offset by one: a 1-star hero uses index 0 and a
			// 5-star hero uses index 4.
			heroFrameImg.sprite = PersistentSingleton<SLEffectManager>.Instance .heroDetailFrameSps [ roHero.starNum-1];

		}
        if (knightWakeNum != null)
        {
            knightWakeNum.initWakeNum(heroData.wakeNum);
        }
        if (starUpBtn != null)
        {
            // The star-up button is hidden once the hero reaches 5 stars and shown below that.
            starUpBtn.gameObject.SetActive(roHero.starNum != 5);
        }

        // heroStatusSps is indexed by the team state code 0 to 4; removeFromTeamBtnTapped uses
        // index 0 for idle.
        heroStatusImg.sprite = PersistentSingleton<SLEffectManager>.Instance.heroStatusSps[heroData.state];

        int heroLevel = PersistentSingleton<SDDataManager>.Instance.getLevelByExp(new Number(heroData.n_exp));

        // HP, STR, magic damage and MP are the data row value plus the hero's stored potion bonus.
        // For example, row hp 100 with potion bonus 20 gives 120. The other stats come from the
        // row unchanged.
        _hero.initHeroData((SDConstants.CareerType)careerType, heroLevel, roHero.starNum, roHero.hp + new Number(heroData.n_hpPotionAdd), roHero.str + new Number(heroData.n_strPotionAdd), roHero.def, roHero.speed, roHero.cri, roHero.criDmg, roHero.dodge, roHero.dmgReduction, roHero.dmgReflection, roHero.goldRate, roHero.mgDamage + new Number(heroData.n_mgDamagePotionAdd), roHero.mgRate, roHero.mp + new Number(heroData.n_mpPotionAdd), roHero.hpRegenPerTurn, roHero.heroid, roHero.name, heroData.wakeNum);
        //add skill
        addSkillByCareerType(careerType, roHero.starNum);
        print("name is " + name);
        addSkillByCareerType(careerType, roHero.starNum);
        this.careerType = (SDConstants.CareerType) careerType;
    }
    /// <summary>
    /// Opens the star-up panel, initialises it, hides the red dot and preselects this hero for
    /// training, in that order.
    /// </summary>
    public void altarBtnTapped()
    {
        PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(rTStarUpPanel.transform);
        rTStarUpPanel.initStarUpPanel();
        redDotController.hideRedDot();
        rTStarUpPanel.chooseKnightToTrain(heroHashcode);
    }

    /// <summary>
    /// Fills the armor slot from the hero's equipped armor record. A null record or equipId 0 means
    /// the slot is empty: it gets the placeholder and empty data. Otherwise the "armor" table is
    /// scanned row by row for a matching id. If no row matches, the slot keeps its previous sprite
    /// and data.
    /// </summary>
    public void setArmor(int heroHashcode)
    {
        GameDataEditor.GDEEquipmentData equipeArmorData = PersistentSingleton<SDDataManager>.Instance.GetHeroEquipArmor(heroHashcode);
        if (equipeArmorData == null || equipeArmorData.equipId == 0)
        {
            armorImg.sprite = Resources.Load<Sprite>(addImagePath);
            _armor.initDataEmpty();
            return;
        }
        int armorId = equipeArmorData.equipId;
        List<Dictionary<string, string>> armorData = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("armor");
        for (int i = 0; i < armorData.Count; ++i)
        {
            Dictionary<string, string> item = armorData[i];
            // Ids are compared as text, so equipId 12 becomes "12" and only matches a cell that
            // reads exactly "12".
            if (item["id"] == "" + armorId)
            {
                armorImg.sprite = Resources.Load<Sprite>("Sprites/EquipImage/" + item["image"]);

                // The upgrade level comes from the equipped record, not the table. All other stats
                // come from the table row.
                int upLv = equipeArmorData.equipLv;
                Number hp = new Number(item["hp"]);
                Number str = new Number(item["str"]);
                // getInteger gives 0 for blank or non-numeric cells, so missing integer stats
                // count as zero.
                int def = this.getInteger(item["def"]);
                int speed = this.getInteger(item["speed"]);
                int cri = this.getInteger(item["cri"]);
                int criDmg = this.getInteger(item["criDamage"]);
                int dodge = this.getInteger(item["dodge"]);
                int dmgReduction = this.getInteger(item["dmgReduction"]);
                int dmgReflection = this.getInteger(item["dmgReflection"]);
                Number goldRate = new Number(item["goldRate"]);
                Number mgDmg = new Number(item["mgDamage"]);
                int mgRate = this.getInteger(item["mgRate"]);
                Number mp = new Number(item["mp"]);
                Number hpRegenPerTurn = new Number(item["hpRegenPerTurn"]);
                int id = this.getInteger(item["id"]);
                string name = PersistentSingleton<SDDataManager>.Instance.getEquipNameTranslation(item["name"]);
                _armor.initData(upLv, hp, str, def, speed, cri, criDmg, dodge, dmgReduction, dmgReflection, goldRate, mgDmg, mgRate, mp, hpRegenPerTurn, id, name, 0);
                // Stops at the first matching row, so any duplicate ids later in the table are
                // never used.
                break;
            }
        }

    }

    /// <summary>
    /// Same lookup as setArmor, but it reads the equipped master hand record and the "handheld"
    /// table, and fills masterHandImg and _masterHand.
    /// </summary>
    public void setMasterHand(int heroHashcode)
    {
        GameDataEditor.GDEEquipmentData equipeHandheldData = PersistentSingleton<SDDataManager>.Instance.GetHeroEquipMasterHand(heroHashcode);
        if (equipeHandheldData == null || equipeHandheldData.equipId == 0)
        {
            masterHandImg.sprite = Resources.Load<Sprite>("Sprites/add");
            _masterHand.initDataEmpty();
            return;
        }
        int handheldId = equipeHandheldData.equipId;
        List<Dictionary<string, string>> handheldData = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("handheld");
        for (int i = 0; i < handheldData.Count; ++i)
        {
            Dictionary<string, string> item = handheldData[i];
            if (item["id"] == "" + handheldId)
            {
                int upLv = equipeHandheldData.equipLv;
                Number hp = new Number(item["hp"]);
                Number str = new Number(item["str"]);
                int def = this.getInteger(item["def"]);
                int speed = this.getInteger(item["speed"]);
                int cri = this.getInteger(item["cri"]);
                int criDmg = this.getInteger(item["criDamage"]);
                int dodge = this.getInteger(item["dodge"]);
                int dmgReduction = this.getInteger(item["dmgReduction"]);
                int dmgReflection = this.getInteger(item["dmgReflection"]);
                Number goldRate = new Number(item["goldRate"]);
                Number mgDmg = new Number(item["mgDamage"]);
                int mgRate = this.getInteger(item["mgRate"]);
                Number mp = new Number(item["mp"]);
                Number hpRegenPerTurn = new Number(item["hpRegenPerTurn"]);
                string name = PersistentSingleton<SDDataManager>.Instance.getEquipNameTranslation(item["name"]);

                //set masterhand image
                masterHandImg.sprite = Resources.Load<Sprite>("Sprites/EquipImage/" + item["image"]);
                // handheldId is passed as the item id; it equals the matched row's id column.
                _masterHand.initData(upLv, hp, str, def, speed, cri, criDmg, dodge, dmgReduction, dmgReflection, goldRate, mgDmg, mgRate, mp, hpRegenPerTurn, handheldId, name, 0);
                break;
            }
        }
    }

    /// <summary>
    /// Same as setMasterHand, but for the slave hand record. It uses the same "handheld" table and
    /// fills slaveHandImg and _slaveHand.
    /// </summary>
    public void setSlaveHand(int heroHashcode)
    {
        GameDataEditor.GDEEquipmentData equipeHandheldData = PersistentSingleton<SDDataManager>.Instance.GetHeroEquipSlaveHand(heroHashcode);
        if (equipeHandheldData == null || equipeHandheldData.equipId == 0)
        {
            slaveHandImg.sprite = Resources.Load<Sprite>("Sprites/add");
            _slaveHand.initDataEmpty();
            return;
        }
        int handheldId = equipeHandheldData.equipId;
        List<Dictionary<string, string>> handheldData = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("handheld");
        for (int i = 0; i < handheldData.Count; ++i)
        {
            Dictionary<string, string> item = handheldData[i];
            if (item["id"] == "" + handheldId)
            {
                int upLv = equipeHandheldData.equipLv;
                Number hp = new Number(item["hp"]);
                Number str = new Number(item["str"]);
                int def = this.getInteger(item["def"]);
                int speed = this.getInteger(item["speed"]);
                int cri = this.getInteger(item["cri"]);
                int criDmg = this.getInteger(item["criDamage"]);
                int dodge = this.getInteger(item["dodge"]);
                int dmgReduction = this.getInteger(item["dmgReduction"]);
                int dmgReflection = this.getInteger(item["dmgReflection"]);
                Number goldRate = new Number(item["goldRate"]);
                Number mgDmg = new Number(item["mgDamage"]);
                int mgRate = this.getInteger(item["mgRate"]);
                Number mp = new Number(item["mp"]);
                Number hpRegenPerTurn = new Number(item["hpRegenPerTurn"]);
                string name = PersistentSingleton<SDDataManager>.Instance.getEquipNameTranslation(item["name"]);

                //set slavehand image
                slaveHandImg.sprite = Resources.Load<Sprite>("Sprites/EquipImage/" + item["image"]);
                _slaveHand.initData(upLv, hp, str, def, speed, cri, criDmg, dodge, dmgReduction, dmgReflection, goldRate, mgDmg, mgRate, mp, hpRegenPerTurn, handheldId, name, 0);
                break;
            }
        }
    }

    /// <summary>
    /// Fills stone slot 1 or 2, chosen by isSecondStone, from the "stone" table. The data manager
    /// is asked for that slot's record, and an empty record gives the placeholder for the matching
    /// slot only.
    /// </summary>
    public void setStone(int heroHashcode, bool isSecondStone)
    {
        GameDataEditor.GDEEquipmentData equipeStoneData = PersistentSingleton<SDDataManager>.Instance.GetHeroEquipStone(heroHashcode, isSecondStone);
        if (equipeStoneData == null || equipeStoneData.equipId == 0)
        {
            // _stone2 is only touched when isSecondStone is true. InitHeroDetailPanel asks for it
            // only when setHero found a second stone component.
            if (!isSecondStone)
            {
                stone1Img.sprite = Resources.Load<Sprite>("Sprites/add");
                _stone1.initDataEmpty();
            }
            else
            {
                stone2Img.sprite = Resources.Load<Sprite>("Sprites/add");
                _stone2.initDataEmpty();
            }

            return;
        }

        int StoneId = equipeStoneData.equipId;
        List<Dictionary<string, string>> stoneData = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("stone");
        for (int i = 0; i < stoneData.Count; ++i)
        {
            Dictionary<string, string> item = stoneData[i];
            if (item["id"] == "" + StoneId)
            {
                int upLv = equipeStoneData.equipLv;
                Number hp = new Number(item["hp"]);
                Number str = new Number(item["str"]);
                int def = this.getInteger(item["def"]);
                int speed = this.getInteger(item["speed"]);
                int cri = this.getInteger(item["cri"]);
                int criDmg = this.getInteger(item["criDamage"]);
                int dodge = this.getInteger(item["dodge"]);
                int dmgReduction = this.getInteger(item["dmgReduction"]);
                int dmgReflection = this.getInteger(item["dmgReflection"]);
                Number goldRate = new Number(item["goldRate"]);
                Number mgDmg = new Number(item["mgDamage"]);
                int mgRate = this.getInteger(item["mgRate"]);
                Number mp = new Number(item["mp"]);
                Number hpRegenPerTurn = new Number(item["hpRegenPerTurn"]);
                string name = PersistentSingleton<SDDataManager>.Instance.getEquipNameTranslation(item["name"]);

                // Besides initData, the level, HP, STR and MP are also written directly onto the
                // chosen stone component from the same row.
                if (isSecondStone)
                {
                    _stone2.LEVEL = equipeStoneData.equipLv;
                    _stone2.HP = new Number("" + item["hp"]);
                    _stone2.STR = new Number("" + item["str"]);
                    _stone2.MP = new Number("" + item["mp"]);

                    //set stone image
                    stone2Img.sprite = Resources.Load<Sprite>("Sprites/EquipImage/" + item["image"]);
                    _stone2.initData(upLv, hp, str, def, speed, cri, criDmg, dodge, dmgReduction, dmgReflection, goldRate, mgDmg, mgRate, mp, hpRegenPerTurn, StoneId, name, 0);
                }
                else
                {
                    _stone1.LEVEL = equipeStoneData.equipLv;
                    _stone1.HP = new Number("" + item["hp"]);
                    _stone1.STR = new Number("" + item["str"]);
                    _stone1.MP = new Number("" + item["mp"]);

                    //set stone image
                    stone1Img.sprite = Resources.Load<Sprite>("Sprites/EquipImage/" + item["image"]);
                    _stone1.initData(upLv, hp, str, def, speed, cri, criDmg, dodge, dmgReduction, dmgReflection, goldRate, mgDmg, mgRate, mp, hpRegenPerTurn, StoneId, name, 0);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Recomputes the totals from scratch. It copies the hero component's stats and adds each
    /// present slot's stats, including slots loaded as empty. It then applies the relic
    /// percentages. Each Unity null check skips a slot component that doesn't exist.
    /// </summary>
    public void InitHeroBasicProperties(int wakeNum)
    {
        if (_hero)
        {
            HP = _hero.HP;
            STR = _hero.STR;
            DEF = _hero.DEF;
            SPEED = _hero.SPEED;

            CRI = _hero.CRI;
            CRIDmg = _hero.CRIDmg;
            DODGE = _hero.DODGE;

            DmgReduction = _hero.DmgReduction;
            DmgReflection = _hero.DmgReflection;
            GoldRate = _hero.GoldRate;
            MGDamage = _hero.MGDamage;
            MGRate = _hero.MGRate;

            MP = _hero.MP;
            HPRegenPerTurn = _hero.HPRegenPerTurn;

            ID = _hero.ID;
            Name = _hero.Name;
        }

        if (_armor)
        {
            HP += _armor.HP;
            STR += _armor.STR;
            DEF += _armor.DEF;
            SPEED += _armor.SPEED;

            CRI += _armor.CRI;
            CRIDmg += _armor.CRIDmg;
            DODGE += _armor.DODGE;

            DmgReduction += _armor.DmgReduction;
            DmgReflection += _armor.DmgReflection;
            GoldRate += _armor.GoldRate;
            MGDamage += _armor.MGDamage;
            MGRate += _armor.MGRate;

            MP += _armor.MP;
            HPRegenPerTurn += _armor.HPRegenPerTurn;
        }

        if (_masterHand)
        {
            HP += _masterHand.HP;
            STR += _masterHand.STR;
            DEF += _masterHand.DEF;
            SPEED += _masterHand.SPEED;

            CRI += _masterHand.CRI;
            CRIDmg += _masterHand.CRIDmg;
            DODGE += _masterHand.DODGE;

            DmgReduction += _masterHand.DmgReduction;
            DmgReflection += _masterHand.DmgReflection;
            GoldRate += _masterHand.GoldRate;
            MGDamage += _masterHand.MGDamage;
            MGRate += _masterHand.MGRate;

            MP += _masterHand.MP;
            HPRegenPerTurn += _masterHand.HPRegenPerTurn;
        }

        if (_slaveHand)
        {
            HP += _slaveHand.HP;
            STR += _slaveHand.STR;
            DEF += _slaveHand.DEF;
            SPEED += _slaveHand.SPEED;

            CRI += _slaveHand.CRI;
            CRIDmg += _slaveHand.CRIDmg;
            DODGE += _slaveHand.DODGE;

            DmgReduction += _slaveHand.DmgReduction;
            DmgReflection += _slaveHand.DmgReflection;
            GoldRate += _slaveHand.GoldRate;
            MGDamage += _slaveHand.MGDamage;
            MGRate += _slaveHand.MGRate;

            MP += _slaveHand.MP;
            HPRegenPerTurn += _slaveHand.HPRegenPerTurn;
        }

        if (_stone1)
        {
            HP += _stone1.HP;
            STR += _stone1.STR;
            DEF += _stone1.DEF;
            SPEED += _stone1.SPEED;

            CRI += _stone1.CRI;
            CRIDmg += _stone1.CRIDmg;
            DODGE += _stone1.DODGE;

            DmgReduction += _stone1.DmgReduction;
            DmgReflection += _stone1.DmgReflection;
            GoldRate += _stone1.GoldRate;
            MGDamage += _stone1.MGDamage;
            MGRate += _stone1.MGRate;

            MP += _stone1.MP;
            HPRegenPerTurn += _stone1.HPRegenPerTurn;
        }

        // The second stone counts only for heroes with two stone slots, so a _stone2 left over
        // from an earlier hero is not added.
        if (canEquipTwoStones)
        {
            if (_stone2)
            {
                HP += _stone2.HP;
                STR += _stone2.STR;
                DEF += _stone2.DEF;
                SPEED += _stone2.SPEED;

                CRI += _stone2.CRI;
                CRIDmg += _stone2.CRIDmg;
                DODGE += _stone2.DODGE;

                DmgReduction += _stone2.DmgReduction;
                DmgReflection += _stone2.DmgReflection;
                GoldRate += _stone2.GoldRate;
                MGDamage += _stone2.MGDamage;
                MGRate += _stone2.MGRate;

                MP += _stone2.MP;
                HPRegenPerTurn += _stone2.HPRegenPerTurn;
            }
        }


        // The relic bonus runs after all sums, so the percentage also scales the equipment stats.
        addRelicEffect();


    }

    /// <summary>
    /// Scales HP, STR, MP and magic damage by their relic percentages from the data manager; the
    /// other stats are unchanged. For example, HP 1000 with hpPerc 15 becomes 1000 × 1.15 = 1150.
    /// Dividing by 100f keeps the fraction, where integer division would give 0.
    /// </summary>
    public void addRelicEffect()
    {
        int hpPerc = PersistentSingleton<SDDataManager>.Instance.getHpPerc();
        int strPerc = PersistentSingleton<SDDataManager>.Instance.getStrPerc();
        int mpPerc = PersistentSingleton<SDDataManager>.Instance.getMpPerc();
        int mgDmgPerc = PersistentSingleton<SDDataManager>.Instance.getMgDmgPerc();
        HP = HP * (1 + (hpPerc / 100f));
        STR = STR * (1 + (strPerc / 100f));
        MP = MP * (1 + (mpPerc / 100f)); ;
        MGDamage = MGDamage * (1 + (mgDmgPerc / 100f));
    }


    /// <summary>
    /// Fades this panel out and refreshes the list panel for the current select mode: the manage
    /// panel for All, the dispatch panel for Dispatch, and the hire-ten panel if it is active.
    /// </summary>
    public void closeBtnTapped()
    {
            PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(transform);
        if (PersistentSingleton<SDGameManager>.Instance.knightSelectType == SDConstants.KnightSelectType.All)
        {
            if (knightManagePanel)
            {
                knightManagePanel.knightsInit(false);
            }
        }
        if (PersistentSingleton<SDGameManager>.Instance.knightSelectType == SDConstants.KnightSelectType.Dispatch)
        {
            if (heroDispatch)
            {
                heroDispatch.initDispatchPanel();
            }
        }
        if (hireTenPanel != null && hireTenPanel.gameObject.activeSelf)
        {
            hireTenPanel.initKnights();
        }
    }

    /// <summary>
    /// Firing a hero whose component LEVEL is 4 or more first needs a confirmation popup. In both
    /// paths, if unequipping the hero's gear would reach the inventory limit, a second popup asks
    /// again. Confirming it routes through checkEquipsToAddBeforeFiredKnight; otherwise the hero is
    /// fired directly. Cancelling any popup leaves the hero in place.
    /// </summary>
    public void fireBtnTapped()
    {
        if (_hero.LEVEL >= 4)
        {
            string message = SDGameManager.T("FIRE_HIGH_RARITY_KNIGHT");
            SLPopoutController.CreatePopoutAlert("", message, 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimOrCancel, (controller, actionType) =>
            {
                if (actionType == SLPopoutController.PopoutWindowAlertActionType.OnConfirm)
                {
                    if (PersistentSingleton<SDDataManager>.Instance.checkFireHeroEquipsUnequipedUpToMaxNum(heroHashcode))
                    {
                        string fireKnight_EquipsFull = SDGameManager.T("Inventor_Full_Fire");
                        SLPopoutController.CreatePopoutAlert("", fireKnight_EquipsFull, 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimOrCancel, (popout, alertType) =>
                        {
                            if (alertType == SLPopoutController.PopoutWindowAlertActionType.OnConfirm)
                            {
                                checkEquipsToAddBeforeFiredKnight();
                            }
                        }, "con");
                    }
                    else
                    {
                        fireHero();
                    }
                }
            }, "con");
        }
        else
        {
            if (PersistentSingleton<SDDataManager>.Instance.checkFireHeroEquipsUnequipedUpToMaxNum(heroHashcode))
            {
                string fireKnight_EquipsFull = SDGameManager.T("Inventor_Full_Fire");
                SLPopoutController.CreatePopoutAlert("", fireKnight_EquipsFull, 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimOrCancel, (popout, alertType) =>
                {
                    if (alertType == SLPopoutController.PopoutWindowAlertActionType.OnConfirm)
                    {
                        checkEquipsToAddBeforeFiredKnight();
                    }
                }, "con");
            }
            else
            {
                fireHero();
            }
        }
    }

    //若有装备位不能装备，则发送到背包
    public void checkEquipsToAddBeforeFiredKnight()
    {
        GameDataEditor.GDEHeroData heroData = PersistentSingleton<SDDataManager>.Instance.GetHeroOwnedByHashcode(heroHashcode);
        int armorId = heroData.equipedArmor == null ? 0 : heroData.equipedArmor.equipId;
        int handheldMasterId = heroData.equipedMasterHand == null ? 0 : heroData.equipedMasterHand.equipId;
        int handheldSlaveId = heroData.equipedSlaveHand == null ? 0 : heroData.equipedSlaveHand.equipId;
        int stone1Id = heroData.equipedStone1 == null ? 0 : heroData.equipedStone1.equipId;
        int stone2Id = heroData.equipedStone2 == null ? 0 : heroData.equipedStone2.equipId;
        int armorLv = heroData.equipedArmor == null ? 0 : heroData.equipedArmor.equipUpLv;
        int handheldMasterLv = heroData.equipedMasterHand == null ? 0 : heroData.equipedMasterHand.equipUpLv;
        int handheldSlaveLv = heroData.equipedSlaveHand == null ? 0 : heroData.equipedSlaveHand.equipUpLv;
        int stone1Lv = heroData.equipedStone1 == null ? 0 : heroData.equipedStone1.equipUpLv;
        int stone2Lv = heroData.equipedStone2 == null ? 0 : heroData.equipedStone2.equipUpLv;

        // The ids and levels are captured above, before this call, so they don't depend on the
        // hero record once the hero has been fired.
        fireHero();
        PersistentSingleton<SDDataManager>.Instance.checkEquipsToDiscard(armorId, armorLv, handheldMasterId, handheldMasterLv, handheldSlaveId, handheldSlaveLv, stone1Id, stone1Lv, stone2Id, stone2Lv);
    }

    /// <summary>
    /// Fires the current hero, refreshes the list panels that may still show it for the current
    /// select mode, then closes this panel.
    /// </summary>
    public void fireHero()
    {
        PersistentSingleton<SDDataManager>.Instance.fireHeroOwned(heroHashcode);

        if (PersistentSingleton<SDGameManager>.Instance.knightSelectType == SDConstants.KnightSelectType.Battle || PersistentSingleton<SDGameManager>.Instance.knightSelectType == SDConstants.KnightSelectType.Train || PersistentSingleton<SDGameManager>.Instance.knightSelectType == SDConstants.KnightSelectType.TrainConsume || PersistentSingleton<SDGameManager>.Instance.knightSelectType == SDConstants.KnightSelectType.StarUp || PersistentSingleton<SDGameManager>.Instance.knightSelectType == SDConstants.KnightSelectType.Wake || PersistentSingleton<SDGameManager>.Instance.knightSelectType == SDConstants.KnightSelectType.UsePotion)
        {
            // In the listed multi-select modes except TrainConsume, the multi-hero list is rebuilt
            // if it is visible. In TrainConsume it is closed instead.
            if (PersistentSingleton<SDGameManager>.Instance.knightSelectType != SDConstants.KnightSelectType.TrainConsume && heroesSelect && heroesSelect.gameObject.activeSelf)
            {
                heroesSelect.heroesInit();
            }
            if (PersistentSingleton<SDGameManager>.Instance.knightSelectType == SDConstants.KnightSelectType.TrainConsume && heroesSelect && heroesSelect.gameObject.activeSelf)
            {
                heroesSelect.closeBtnTapped();
            }
            // In Battle mode the single-hero selection panel is rebuilt too, when visible.
            if (PersistentSingleton<SDGameManager>.Instance.knightSelectType == SDConstants.KnightSelectType.Battle && heroSelect && heroSelect.gameObject.activeSelf)
            {
                heroSelect.HeroPanelInit();
            }
        }
        if (PersistentSingleton<SDGameManager>.Instance.knightSelectType == SDConstants.KnightSelectType.Dispatch)
        {
            if (heroDispatch)
            {
                heroDispatch.initDispatchPanel();
            }
        }
        if (PersistentSingleton<SDGameManager>.Instance.knightSelectType == SDConstants.KnightSelectType.All)
        {
            if (knightManagePanel)
            {
                // This passes true, and closeBtnTapped below calls knightsInit again with false,
                // so in All mode the manage panel is initialised twice.
                knightManagePanel.knightsInit(true);
            }
        }
        closeBtnTapped();
    }

    /// <summary>
    /// Removes the hero from the team that matches heroState; state 0 or any other value changes no
    /// data. It then refreshes the battle or dispatch panel for the current mode. Finally it either
    /// closes this panel or keeps it open showing the hero as idle.
    /// </summary>
    public void removeFromTeamBtnTapped(bool ifCloseDetailPanel = true)
    {
        if (heroState == 1)
        {
            PersistentSingleton<SDDataManager>.Instance.removeHeroFromBattleTeam(heroHashcode);
        }
        else if (heroState == 2)
        {
            PersistentSingleton<SDDataManager>.Instance.removeHeroFromDispatchTeam(heroHashcode);
        }
        else if (heroState == 3)
        {
            PersistentSingleton<SDDataManager>.Instance.removeHeroFromMissionTeam(heroHashcode);
        }
        else if (heroState == 4)
        {
            PersistentSingleton<SDDataManager>.Instance.removeHeroFromEmployeeTeam(heroHashcode);
        }

        if (PersistentSingleton<SDGameManager>.Instance.knightSelectType == SDConstants.KnightSelectType.Battle)
        {
            if (heroSelect)
            {
                heroSelect.HeroPanelInit();
            }
        }
        if (PersistentSingleton<SDGameManager>.Instance.knightSelectType == SDConstants.KnightSelectType.Dispatch)
        {
            if (heroDispatch)
            {
                heroDispatch.initDispatchPanel();
            }
        }
        if (ifCloseDetailPanel)
        {
            closeBtnTapped();
        }
        else
        {
            // Keeping the panel open needs the button, status text and status image reset to idle
            // by hand, because InitHeroDetailPanel is not rerun here.
            setRemoveFromTeamBtnStatus(0);
            currentStatus.text = getStatustext(0);
            heroStatusImg.sprite = PersistentSingleton<SLEffectManager>.Instance.heroStatusSps[0];
        }
    }

    /// <summary>
    /// The five slot buttons each forward to the matching show method.
    /// </summary>
    public void armorBtnTapped()
    {
        showArmorDetailPanel();
    }

    public void masterHandBtnTapped()
    {
        showMasterHandheldDetailPanel();
    }

    public void slaveHandBtnTapped()
    {
        showSlaveHandheldDetailPanel();
    }

    public void stone1BtnTapped()
    {
        showStone1DetailPanel();
    }

    public void stone2BtnTapped()
    {
        showStone2DetailPanel();
    }


    /// <summary>
    /// Configures the shared selection panel for armor and opens it. The hero and career are set
    /// before InitEquipSelectPanel so it filters for this hero. isMasterHand and isSecondStone are
    /// not set here and keep their last values.
    /// </summary>
    public void showArmorDetailPanel()
    {
        PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(equipSelectPanel);
        SDEquipSelect curPanel = equipSelectPanel.GetComponent<SDEquipSelect>();
        curPanel._type = SDConstants.EquipType.Armor;
        curPanel.heroHashcode = heroHashcode;
        curPanel.careerType = careerType;
        curPanel.InitEquipSelectPanel();
    }
    public void showMasterHandheldDetailPanel()
    {
   
        PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(equipSelectPanel);
        SDEquipSelect curPanel = equipSelectPanel.GetComponent<SDEquipSelect>();
        // isMasterHand is set explicitly on both hand paths because the shared panel remembers it
        // from the previous use.
        curPanel._type = SDConstants.EquipType.Handheld;
        curPanel.isMasterHand = true;
        curPanel.heroHashcode = heroHashcode;
        curPanel.careerType = careerType;
        curPanel.InitEquipSelectPanel();
    }

    public void showSlaveHandheldDetailPanel()
    {
        PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(equipSelectPanel);
        SDEquipSelect curPanel = equipSelectPanel.GetComponent<SDEquipSelect>();
        curPanel._type = SDConstants.EquipType.Handheld;
        curPanel.isMasterHand = false;
        curPanel.heroHashcode = heroHashcode;
        curPanel.careerType = careerType;
        curPanel.InitEquipSelectPanel();
    }

    public void showStone1DetailPanel()
    {
        PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(equipSelectPanel);
        SDEquipSelect curPanel = equipSelectPanel.GetComponent<SDEquipSelect>();
        // isSecondStone is likewise set on both stone paths to select which stone slot the panel
        // equips into.
        curPanel._type = SDConstants.EquipType.Stone;
        curPanel.isSecondStone = false;
        curPanel.heroHashcode = heroHashcode;
        curPanel.careerType = careerType;
        curPanel.InitEquipSelectPanel();
    }

    public void showStone2DetailPanel()
    {
        PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(equipSelectPanel);
        SDEquipSelect curPanel = equipSelectPanel.GetComponent<SDEquipSelect>();
        curPanel._type = SDConstants.EquipType.Stone;
        curPanel.isSecondStone = true;
        curPanel.heroHashcode = heroHashcode;
        curPanel.careerType = careerType;
        curPanel.InitEquipSelectPanel();
    }



    /// <summary>
    /// Maps a team state code to display text. States 0 and 1 are translated through
    /// SDGameManager.T; states 2 to 4 use fixed literal strings. Any other value returns an empty
    /// string.
    /// </summary>
    public string getStatustext(int state)
    {
        string statusStr = "";
        if (state == 0)
        {
            statusStr = SDGameManager.T("Idle");
        }
        if (state == 1)
        {
            statusStr = SDGameManager.T("Selected");
        }
        if (state == 2)
        {
            statusStr = "派遣中";
        }
        if (state == 3)
        {
            statusStr = "任务中";
        }
        if (state == 4)
        {
            statusStr = "招募中";
        }

        return statusStr;
    }

    /// <summary>
    /// Parses a table cell as an int, with 0 for null, empty, non-numeric or out-of-range text. For
    /// example, "25" gives 25, "abc" gives 0, and "3000000000" gives 0 because it overflows int.
    /// TryParse also accepts leading and trailing spaces, so " 7" gives 7.
    /// </summary>
    public int getInteger(string s)
    {
        int num = 0;
        int temp = 0;
        if(s !=null && s!= string.Empty){
            if (int.TryParse(s, out temp))
            {
                num = int.Parse(s);
            }      
        }
        return num;
    }

    /// <summary>
    /// For each empty slot, takes the first item in the data manager's unequipped list for this
    /// career, computes its fight force and equips it. The hero record is read once at the start,
    /// so each slot check uses the state from before this method's own equips.
    /// </summary>
    public void autoEquipBtnTapped()
    {
        redDotController.hideRedDot();
        GameDataEditor.GDEHeroData heroData = PersistentSingleton<SDDataManager>.Instance.GetHeroOwnedByHashcode(heroHashcode);
        if (heroData.equipedArmor == null || heroData.equipedArmor.equipId == 0)
        {
            List<GameDataEditor.GDEArmorData> armors = PersistentSingleton<SDDataManager>.Instance.GetAllUnequipArmorsByCareerType(careerType, true);
            if (armors != null && armors.Count > 0)
            {
                GameDataEditor.GDEArmorData autoEquipArmorData = armors[0];
                var autoFightForce = PersistentSingleton<SDDataManager>.Instance.getArmorFightForce(autoEquipArmorData.id, autoEquipArmorData.upLv);
                PersistentSingleton<SDDataManager>.Instance.equipArmor(heroHashcode, autoEquipArmorData.id, autoEquipArmorData.lv, autoEquipArmorData.upLv, autoEquipArmorData.armorType, autoFightForce);
            }
        }
        if (heroData.equipedMasterHand == null || heroData.equipedMasterHand.equipId == 0)
        {
            List<GameDataEditor.GDEHandheldData> handhelds = PersistentSingleton<SDDataManager>.Instance.GetAllUnequipHandheldsByCareerType(careerType, true);
            if (handhelds != null && handhelds.Count > 0)
            {
                GameDataEditor.GDEHandheldData autoEquipHandheldData = handhelds[0];
                var autoFightForce = PersistentSingleton<SDDataManager>.Instance.getHandheldFightForce(autoEquipHandheldData.id,autoEquipHandheldData.upLv);
                // The final flag selects the slot: true equips into the master hand here, and
                // false equips into the slave hand below.
                PersistentSingleton<SDDataManager>.Instance.equipHandheld(heroHashcode, autoEquipHandheldData.id, autoEquipHandheldData.lv, autoEquipHandheldData.upLv, autoEquipHandheldData.handheldType, autoFightForce,true);
            }
        }
        if (heroData.equipedSlaveHand == null || heroData.equipedSlaveHand.equipId == 0)
        {
            List<GameDataEditor.GDEHandheldData> handhelds = PersistentSingleton<SDDataManager>.Instance.GetAllUnequipHandheldsByCareerType(careerType, true);
            if (handhelds != null && handhelds.Count > 0)
            {
                GameDataEditor.GDEHandheldData autoEquipHandheldData = handhelds[0];
                var autoFightForce = PersistentSingleton<SDDataManager>.Instance.getHandheldFightForce(autoEquipHandheldData.id, autoEquipHandheldData.upLv);
                PersistentSingleton<SDDataManager>.Instance.equipHandheld(heroHashcode, autoEquipHandheldData.id, autoEquipHandheldData.lv, autoEquipHandheldData.upLv, autoEquipHandheldData.handheldType, autoFightForce,false);
            }
        }
        if (heroData.equipedStone1 == null || heroData.equipedStone1.equipId == 0)
        {
            List<GameDataEditor.GDEStoneData> stones = PersistentSingleton<SDDataManager>.Instance.GetAllUnequipStonesByCareerType(careerType, true);
            if (stones != null && stones.Count > 0)
            {
                GameDataEditor.GDEStoneData autoEquipStoneData = stones[0];
                var autoFightForce = PersistentSingleton<SDDataManager>.Instance.getStoneFightForce(autoEquipStoneData.id, autoEquipStoneData.upLv);
                PersistentSingleton<SDDataManager>.Instance.equipStone(heroHashcode, autoEquipStoneData.id, autoEquipStoneData.lv, autoEquipStoneData.upLv, autoEquipStoneData.stoneType, autoFightForce,false);
            }
        }
        // The second stone is only auto-filled when the last setHero found that this hero has two
        // stone slots.
        if (canEquipTwoStones)
        {
            if (heroData.equipedStone2 == null || heroData.equipedStone2.equipId == 0)
            {
                List<GameDataEditor.GDEStoneData> stones = PersistentSingleton<SDDataManager>.Instance.GetAllUnequipStonesByCareerType(careerType, true);
                if (stones != null && stones.Count > 0)
                {
                    GameDataEditor.GDEStoneData autoEquipStoneData = stones[0];
                    var autoFightForce = PersistentSingleton<SDDataManager>.Instance.getStoneFightForce(autoEquipStoneData.id, autoEquipStoneData.upLv);
                    PersistentSingleton<SDDataManager>.Instance.equipStone(heroHashcode, autoEquipStoneData.id, autoEquipStoneData.lv, autoEquipStoneData.upLv, autoEquipStoneData.stoneType, autoFightForce,true);
                }
            }
        }

        // Reinitialising rereads all slots and totals, so the panel shows the new equipment and
        // stats. The battle selection or manage list is then refreshed for the current mode.
        InitHeroDetailPanel(heroHashcode);
        if (PersistentSingleton<SDGameManager>.Instance.knightSelectType == SDConstants.KnightSelectType.Battle && heroSelect)
        {
            heroSelect.HeroPanelInit();
        }
        if (PersistentSingleton<SDGameManager>.Instance.knightSelectType == SDConstants.KnightSelectType.All)
        {
            if (knightManagePanel)
            {
                knightManagePanel.knightsInit(false);
            }
        }
    }

    /// <summary>
    /// Rebuilds skills for a career: its first skill always, its second when level is at least
    /// SKILL2_UNLOCK_REQ_STARNUM, and its third when level is at least SKILL3_UNLOCK_REQ_STARNUM.
    /// The two thresholds are checked separately. For example, a Mage that meets only the first
    /// threshold gets Fireball and Storm. A career value not listed here leaves the list empty.
    /// </summary>
    public void addSkillByCareerType(int careerType, int level)
    {
        skills = new List<string>();

        if (careerType == (int)CareerType.Soldier)
        {
            skills.Add("Taunt");
            if (level >= SKILL2_UNLOCK_REQ_STARNUM)
            {
                skills.Add("Block");
            }
            if (level >= SKILL3_UNLOCK_REQ_STARNUM)
            {
                skills.Add("Slash");
            }
        }
        else if (careerType == (int)CareerType.Mage)
        {
           
            skills.Add("Fireball");
            if (level >= SKILL2_UNLOCK_REQ_STARNUM)
            {
                skills.Add("Storm");
            }
            if (level >= SKILL3_UNLOCK_REQ_STARNUM)
            {
                skills.Add("EnergyBlast");
            }
        }
        else if (careerType == (int)CareerType.Priest)
        {
            skills.Add("Heal");
            if (level >= SKILL2_UNLOCK_REQ_STARNUM)
            {
                skills.Add("Purify");
            }
            if (level >= SKILL3_UNLOCK_REQ_STARNUM)
            {
                skills.Add("GroupHeal");
            }
        }
        else if (careerType == (int)CareerType.Archer)
        {
            skills.Add("AOEArrow");
            if (level >= SKILL2_UNLOCK_REQ_STARNUM)
            {
                skills.Add("Shoot");
            }
            if (level >= SKILL3_UNLOCK_REQ_STARNUM)
            {
                skills.Add("FireArrow");
            }
        }
        else if (careerType == (int)CareerType.Paladin)
        {
            skills.Add("Bless");
            if (level >= SKILL2_UNLOCK_REQ_STARNUM)
            {
                skills.Add("Shield");
            }
            if (level >= SKILL3_UNLOCK_REQ_STARNUM)
            {
                skills.Add("Punish");
            }
        }
        else if (careerType == (int)CareerType.Thief)
        {
            skills.Add("Sneak");
            if (level >= SKILL2_UNLOCK_REQ_STARNUM)
            {
                skills.Add("Hide");
            }
            if (level >= SKILL3_UNLOCK_REQ_STARNUM)
            {
                skills.Add("Poison");
            }
        }
        else if (careerType == (int)CareerType.Tramp)
        {
            skills.Add("Drunk");
            if (level >= SKILL2_UNLOCK_REQ_STARNUM)
            {
                skills.Add("Duel");
            }
            if (level >= SKILL3_UNLOCK_REQ_STARNUM)
            {
                skills.Add("Bullshit");
            }
        }
        else if (careerType == (int)CareerType.Elf)
        {
            skills.Add("Protect");
            if (level >= SKILL2_UNLOCK_REQ_STARNUM)
            {
                skills.Add("Cure");
            }
            if (level >= SKILL3_UNLOCK_REQ_STARNUM)
            {
                skills.Add("Sleep");
            }
        }
        else if (careerType == (int)CareerType.Angel)
        {
            skills.Add("HeavenSword");
            if (level >= SKILL2_UNLOCK_REQ_STARNUM)
            {
                skills.Add("Immortality");
            }
            if (level >= SKILL3_UNLOCK_REQ_STARNUM)
            {
                skills.Add("Revive");
            }
        }
    }


}
