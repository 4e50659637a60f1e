/*
 * Shows one hireable hero's stats, skills and gold price, and hires that hero into the player's
 * roster. The caller sets currentSelectHeroId, currentSelectHeroLv and currentSelectHeroExp, then
 * calls initHeroInfoPanel. setHero builds the child SDHero from the hero table, prices it and
 * fills the skill list. The UI is then filled from that hero, and InitHeroBasicProperties copies
 * its stats into this panel's inherited stat fields. setStatus, the fight force and getRareKnigts
 * read those copied fields, and hireBtnTapped spends buyprice_gold and buyprice_gem, records the
 * hero as owned and refreshes the hire lists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GameDataEditor;

public class RTHeroInfo : SDBasicProperty
{
    public CharacterModelController heroHeadImage;
    public Text heroCareerText;
    public Image heroCareerIconImg;
    public Text heroName;
    public Text heroLevel;
    public Image frameImg;
    public Text heroHp;
    public Text heroAtk;
    public Text heroMgDamage;
    public Transform mgDamageTrans;
    public Text heroMp;
    public Text heroDes;
    public Button hireButton;
    public Text heroHireText;

    /// <summary>
    /// Experience of the hero on show. The displayed level, and the level used for the price and
    /// the fight force, come from it through getLevelByExp.
    /// </summary>
    public Number currentSelectHeroExp = Number.Zero;
    public int currentSelectHeroId;
    /// <summary>
    /// Used as a star or rarity number, not the experience level. It indexes rarityBigFrameSps at
    /// value minus 1, sets the star display, and a value of 3 or more counts as a rarity-3 hire. It
    /// must be at least 1 for the frame lookup.
    /// </summary>
    public int currentSelectHeroLv;
    public int currentSelectHeroHashCode;

    /// <summary>
    /// A new list is made on each initHeroInfoPanel before setHero appends to it, so a previous
    /// hero's skills do not carry over.
    /// </summary>
    public List<string> skills;
    public SDSkillPanelController skillPanelController;

    public RTHirePanel rtHirePanel;
    public Sprite[] spSpecialSkillIcons;
    public Image specialSkillIcon;
    public Text specialSkillDes;

    /// <summary>
    /// Found among this object's children in Awake, or again on init if still null. setHero writes
    /// the hero's data into it.
    /// </summary>
    public SDHero _hero;

    public Text fightForce;
    /// <summary>
    /// Set in initHeroInfoPanel and stored with the hero when hireBtnTapped records ownership.
    /// </summary>
    public Number fightForceVal = Number.Zero;

    public Text heroStatus;

    /// <summary>
    /// setHero computes it from the hero's stats, level and star number.
    /// </summary>
    public Number buyprice_gold = Number.Zero;
    /// <summary>
    /// Reset to 0 on each initHeroInfoPanel, so both the shown gem price and the gem change on
    /// hiring are zero.
    /// </summary>
    public int buyprice_gem;
    public Text goldText;
    public Text gemText;
    public SLPlayerInfoController playerInfoController;

    public RTKnightStar knightStars;

    /// <summary>
    /// Set to false at the start of every hire tap and to true only once a hire has gone through.
    /// </summary>
    public bool flag;

    void Awake()
    {
        _hero = this.GetComponentInChildren<SDHero>();
    }

    /// <summary>
    /// Order matters. skills must be reset before setHero appends to it, and setHero must run
    /// before the stat texts read _hero. InitHeroBasicProperties must run before setStatus and the
    /// fight force, which read the copied fields.
    /// </summary>
    public void initHeroInfoPanel()
    {
        if (_hero == null)
        {
            _hero = this.GetComponentInChildren<SDHero>();
        }

        skills = new List<string>();

        int heroId = currentSelectHeroId;

        int heroCareerType = PersistentSingleton<SDDataManager>.Instance.getHeroCareerById(heroId);

        setHero();

        // The career id is cast straight to the animation enum here and used as an index into
        // careerIconSps below, so both must line up with the career values.
        SDConstants.CharacterAnimType type =(SDConstants.CharacterAnimType) PersistentSingleton<SDDataManager>.Instance.getHeroCareerById(heroId);

        heroHeadImage.initCharacterModelById(heroId, type, 0.8f, true);

        heroHp.text = "" + _hero.HP;
        heroAtk.text = "" + _hero.STR;
        heroMp.text = "" + _hero.MP;

        Number mgDamage = _hero.MGDamage;

        if (mgDamage != Number.Zero)
        {
            mgDamageTrans.gameObject.SetActive(true);
            heroMgDamage.text = "" + mgDamage;
        }
        else
        {
            mgDamageTrans.gameObject.SetActive(true);
            heroMgDamage.text = "" + mgDamage;
        }

        heroName.text = "" + SDGameManager.T(_hero.Name);

        int lv = PersistentSingleton<SDDataManager>.Instance.getLevelByExp(currentSelectHeroExp);
        heroLevel.text = "LV." + lv;


        // A currentSelectHeroLv of 1 picks sprite 0, and 5 picks sprite 4.
        frameImg.sprite = PersistentSingleton<SLEffectManager>.Instance.rarityBigFrameSps[currentSelectHeroLv - 1];

        if (knightStars != null)
        {
            knightStars.initStarByStarNum(currentSelectHeroLv);
        }

        buyprice_gem = 0;

        goldText.text = buyprice_gold + "";
        gemText.text = buyprice_gem + "";

        heroCareerText.text = "" + PersistentSingleton<SDDataManager>.Instance.getCareerStr(heroCareerType);
        heroCareerIconImg.sprite = PersistentSingleton<SLEffectManager>.Instance.careerIconSps[heroCareerType];

        PersistentSingleton<SDDataManager>.Instance.addRareKnightTag(heroCareerIconImg, heroId, 1f);

        InitHeroBasicProperties();

        setStatus();

        // Uses the stats copied by InitHeroBasicProperties, not _hero directly, together with the
        // level derived from experience.
        fightForceVal = PersistentSingleton<SDDataManager>.Instance.getKnightPower(HP, STR,MGDamage,MP, PersistentSingleton<SDDataManager>.Instance.getLevelByExp(currentSelectHeroExp));

        fightForce.text = "" + fightForceVal;


        // Gets the list that setHero built for this hero's career and star number.
        skillPanelController.initSkillPanel(skills, _hero, heroId);
    }

    /// <summary>
    /// Prices by level band, then adds a flat star bonus. Up to level 5 the price is 20 per level.
    /// From 6 to 24 it is (hp + 1.5 mp + 2.5 atk + mgDamage) times rate, plus 50 per level, and
    /// from 25 up the per-level part is 100. Stars 2 to 5 add 10000, 40000, 100000 and 1000000;
    /// other star values add nothing. Example: level 10, hp 100, mp 20, atk 10, mgDamage 0, rate 2
    /// gives 155 × 2 + 500 = 810, and level 3 with 2 stars gives 60 + 10000 = 10060.
    /// </summary>
    public Number getBuyPriceGold(Number hp, Number mp, Number atk, Number mgDamage,int rate, int lv , int star)
    {
        Number ret = new Number("10");

        if (lv <= 5)
        {
            ret = new Number("" + lv * 20);
        }

        else if (lv >= 25)
        {
            ret = (hp + mp * 1.5f + atk * 2.5f + mgDamage) * rate + lv * 100;
        }
        else
        {
            ret = (hp + mp * 1.5f + atk * 2.5f + mgDamage) * rate + lv * 50;
        }

        if (star == 2)
        {
            ret += 10000;
        }
        else if (star == 3)
        {
            ret += 40000;
        }
        else if (star == 4)
        {
            ret += 100000;
        }
        else if (star == 5)
        {
            ret += 1000000;
        }

        return ret;
    }

    /// <summary>
    /// Copies the hero's stats onto this object's own inherited fields. When _hero is missing it
    /// does nothing, and the earlier values stay in place.
    /// </summary>
    public void InitHeroBasicProperties()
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
    }


    /// <summary>
    /// Loads table data for the hero id, derives the level from experience and pushes both into
    /// _hero, then prices the hero and adds its skills. The star number comes from the table, not
    /// from currentSelectHeroLv.
    /// </summary>
    public void setHero()
    {
        int heroId = currentSelectHeroId;

        Number heroExp = currentSelectHeroExp;

        int heroCareerType = PersistentSingleton<SDDataManager>.Instance.getHeroCareerById(heroId);

        SDDataManager.ROHeroData heroData = PersistentSingleton<SDDataManager>.Instance.GetHeroDataByID(heroId, 0);

        int lv = PersistentSingleton<SDDataManager>.Instance.getLevelByExp(heroExp);

        _hero.initHeroData((SDConstants.CareerType)heroCareerType,
                          	lv,
                            heroData.starNum,
                            heroData.hp,
                            heroData.str,
                            heroData.def,
                            heroData.speed,
                            heroData.cri,
                            heroData.criDmg,
                            heroData.dodge,
                            heroData.dmgReduction,
                            heroData.dmgReflection,
                            heroData.goldRate,
                            heroData.mgDamage,
                            heroData.mgRate,
                            heroData.mp,
                            heroData.hpRegenPerTurn,
                            heroData.heroid,
                            heroData.name,0);

        int level = PersistentSingleton<SDDataManager>.Instance.getLevelByExp(currentSelectHeroExp) ;

        int rarity = heroData.starNum;

        // rate is the hero's GoldRate converted to an int. The price uses the stats as they stand
        // before addRelicEffect is called below.
        buyprice_gold = getBuyPriceGold(_hero.HP, _hero.MP, _hero.STR, _hero.MGDamage, _hero.GoldRate.ConvertNumberToInt(_hero.GoldRate),level , rarity);

        _hero.addRelicEffect();

        // The table star number, not the level, decides which skills unlock.
        addSkillByCareerType(heroCareerType, heroData.starNum);
    }

    /// <summary>
    /// While tut_hire is 0 the cost check is skipped, and a successful hire sets it to 1, so the
    /// skip applies only once. A hire also needs checkIfCanHireKnight to pass. On failure, a lack
    /// of coins is reported before a lack of gems, and only the gem case opens the store.
    /// </summary>
    public void hireBtnTapped()
    {
        flag = false;

        if (PersistentSingleton<SDDataManager>.Instance.settingData.tut_hire == 0 ||  (PersistentSingleton<SDDataManager>.Instance.GetCoin() >= buyprice_gold && PersistentSingleton<SDDataManager>.Instance.GetGem() >= buyprice_gem))
        {
            if (PersistentSingleton<SDDataManager>.Instance.checkIfCanHireKnight())
            {
                // During that free first hire no coins are taken if the player cannot afford the
                // price; otherwise the full price is subtracted.
                if (PersistentSingleton<SDDataManager>.Instance.settingData.tut_hire == 0 &&
                    PersistentSingleton<SDDataManager>.Instance.GetCoin() < buyprice_gold)
                {
                    PersistentSingleton<SDDataManager>.Instance.AddCoin(Number.Zero);
                }
                else
                {
                    PersistentSingleton<SDDataManager>.Instance.SubCoin(buyprice_gold);
                }

                PersistentSingleton<SDDataManager>.Instance.ChangeGem(-buyprice_gem);

                // The key for the owned hero is built from the current time string followed by the
                // hero id, so hiring the same hero at different times gives different inputs.
                string uniqeHashcodeString = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime().ToString() + currentSelectHeroId.ToString();
                int uniqeHastCode =  PersistentSingleton<SDDataManager>.Instance.getKnightUniqHashcode(uniqeHashcodeString);
                // Marks the employer slot held in SDGameManager's currentEmployerIndex as hired.
                PersistentSingleton<SDDataManager>.Instance.setEmployerHired(PersistentSingleton<SDGameManager>.Instance.currentEmployerIndex);

                PersistentSingleton<SDDataManager>.Instance.setHeroOwned(currentSelectHeroId, currentSelectHeroLv, currentSelectHeroExp, uniqeHastCode,_hero.Name, fightForceVal, 0);

                // A hire from the half-hour list empties its slot too (looked up while this panel is still open).
                RTHireHalfHour hireHalfHour = GetComponentInParent<RTHireHalfHour>();
                if (hireHalfHour != null)
                {
                    hireHalfHour.updateEmployersState();
                }

                // Deactivates this panel before the hire list is refreshed and the message is
                // shown.
                closeBtnTapped();

                rtHirePanel.updateEmployersState();

                string message = SDGameManager.T("YouGot") + " " + SDGameManager.T(_hero.Name);

                SLPopoutController.CreatePopoutMessage(message, 901);

                flag = true;

                PersistentSingleton<SDDataManager>.Instance.addTargetHireNum();

                // Counts the hire under the group that getCareerHireType gives for the hero's
                // career.
                PersistentSingleton<SDDataManager>.Instance.addCareerHireNum(PersistentSingleton<SDDataManager>.Instance.getCareerHireType((SDConstants.CareerType) PersistentSingleton<SDDataManager>.Instance.getHeroCareerById(currentSelectHeroId)));

                if (currentSelectHeroLv >= 3)
                {
                    PersistentSingleton<SDDataManager>.Instance.addRarity3HireNum();
                }

                PersistentSingleton<SDDataManager>.Instance.addAchievementDataByType("ownKnight", 1);

                if (PersistentSingleton<SDDataManager>.Instance.settingData.tut_hire == 0)
                {
                    PersistentSingleton<SDDataManager>.Instance.settingData.tut_hire = 1;
                }
            }
            else
            {
                string message = SDGameManager.T("GuildFull");

                // The castle hint is added only while the maximum roster size is under 33.
                if(PersistentSingleton<SDDataManager>.Instance.getMaxKnightHireNum() < 33)
                    message += SDGameManager.T("UpgradeMainCastleHint");

                    SLPopoutController.CreatePopoutMessage(message, 901);
            }
        }
        else
        {
            string message = "";

            if (PersistentSingleton<SDDataManager>.Instance.GetCoin() < buyprice_gold)
            {
                message = SDGameManager.T("CoinsNotEnough");
            }
            else
            {
                message = SDGameManager.T("DiamondNotEnough");
                PersistentSingleton<SDGameManager>.Instance.goToStore(playerInfoController);
            }

            SLPopoutController.CreatePopoutMessage(message, 901);
        }
    }

    /// <summary>
    /// Grants the current hero without a price, a roster-size check or an employer update, but
    /// records the same hire counters as a paid hire. Fight force comes from the copied stat
    /// fields, so InitHeroBasicProperties should have run for this hero first.
    /// </summary>
    public void getRareKnigts()
    {
        string uniqeHashcodeString = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime().ToString() + currentSelectHeroId.ToString();
        int uniqeHastCode = PersistentSingleton<SDDataManager>.Instance.getKnightUniqHashcode(uniqeHashcodeString);

        Number fightForce = PersistentSingleton<SDDataManager>.Instance.getKnightPower(HP, STR, MGDamage,MP, PersistentSingleton<SDDataManager>.Instance.getLevelByExp(currentSelectHeroExp));

        PersistentSingleton<SDDataManager>.Instance.setHeroOwned(currentSelectHeroId, currentSelectHeroLv, currentSelectHeroExp, uniqeHastCode, _hero.Name, fightForce, 0);

        PersistentSingleton<SDDataManager>.Instance.addTargetHireNum();

        PersistentSingleton<SDDataManager>.Instance.addCareerHireNum(PersistentSingleton<SDDataManager>.Instance.getCareerHireType((SDConstants.CareerType)PersistentSingleton<SDDataManager>.Instance.getHeroCareerById(currentSelectHeroId)));

        if (currentSelectHeroLv >= 3)
        {
            PersistentSingleton<SDDataManager>.Instance.addRarity3HireNum();
        }

        PersistentSingleton<SDDataManager>.Instance.addAchievementDataByType("ownKnight", 1);
    }

    /// <summary>
    /// Lists the secondary stats from the copied fields.
    /// </summary>
    public void setStatus()
    {
        heroStatus.text = "";

        heroStatus.text = PersistentSingleton<SDDataManager>.Instance.GetEquipDes(CRI, CRIDmg, DODGE, DmgReduction, DmgReflection, MGRate, HPRegenPerTurn);
    }

    /// <summary>
    /// Only deactivates the panel, with no fade.
    /// </summary>
    public void closeBtnTapped()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each career gets a fixed first skill. It gets a second once level reaches
    /// SKILL2_UNLOCK_REQ_STARNUM and a third once level reaches SKILL3_UNLOCK_REQ_STARNUM; the two
    /// checks are independent. Careers not listed add nothing. Example: a Mage whose value meets
    /// only the second threshold gets Fireball and Storm.
    /// </summary>
    public void addSkillByCareerType(int careerType, int level)
    {
        if (careerType == (int)SDConstants.CareerType.Soldier)
        {
            skills.Add("Taunt");

            if (level >= SDConstants.SKILL2_UNLOCK_REQ_STARNUM)
            {
                skills.Add("Block");
            }

            if (level >= SDConstants.SKILL3_UNLOCK_REQ_STARNUM)
            {
                skills.Add("Slash");
            }
        }
        else if (careerType == (int)SDConstants.CareerType.Mage)
        {
            skills.Add("Fireball");

            if (level >= SDConstants.SKILL2_UNLOCK_REQ_STARNUM)
            {
                skills.Add("Storm");
            }

            if (level >= SDConstants.SKILL3_UNLOCK_REQ_STARNUM)
            {
                skills.Add("EnergyBlast");
            }
        }
        else if (careerType == (int)SDConstants.CareerType.Priest)
        {
            skills.Add("Heal");

            if (level >= SDConstants.SKILL2_UNLOCK_REQ_STARNUM)
            {
                skills.Add("Purify");
            }

            if (level >= SDConstants.SKILL3_UNLOCK_REQ_STARNUM)
            {
                skills.Add("GroupHeal");
            }
        }
        else if (careerType == (int)SDConstants.CareerType.Archer)
        {
            skills.Add("AOEArrow");

            if (level >= SDConstants.SKILL2_UNLOCK_REQ_STARNUM)
            {
                skills.Add("Shoot");
            }

            if (level >= SDConstants.SKILL3_UNLOCK_REQ_STARNUM)
            {
                skills.Add("FireArrow");
            }
        }
        else if (careerType == (int)SDConstants.CareerType.Paladin)
        {
            skills.Add("Bless");

            if (level >= SDConstants.SKILL2_UNLOCK_REQ_STARNUM)
            {
                skills.Add("Shield");
            }

            if (level >= SDConstants.SKILL3_UNLOCK_REQ_STARNUM)
            {
                skills.Add("Punish");
            }
        }
        else if (careerType == (int)SDConstants.CareerType.Thief)
        {
            skills.Add("Sneak");

            if (level >= SDConstants.SKILL2_UNLOCK_REQ_STARNUM)
            {
                skills.Add("Hide");
            }
            if (level >= SDConstants.SKILL3_UNLOCK_REQ_STARNUM)
            {
                skills.Add("Poison");
            }
        }
        else if (careerType == (int)SDConstants.CareerType.Tramp)
        {
            skills.Add("Drunk");

            if (level >= SDConstants.SKILL2_UNLOCK_REQ_STARNUM)
            {
                skills.Add("Duel");
            }
            if (level >= SDConstants.SKILL3_UNLOCK_REQ_STARNUM)
            {
                skills.Add("Bullshit");
            }
        }
        else if (careerType == (int)SDConstants.CareerType.Elf)
        {
            skills.Add("Protect");

            if (level >= SDConstants.SKILL2_UNLOCK_REQ_STARNUM)
            {
                skills.Add("Cure");
            }
            if (level >= SDConstants.SKILL3_UNLOCK_REQ_STARNUM)
            {
                skills.Add("Sleep");
            }
        }
        else if (careerType == (int)SDConstants.CareerType.Angel)
        {
            skills.Add("HeavenSword");

            if (level >= SDConstants.SKILL2_UNLOCK_REQ_STARNUM)
            {
                skills.Add("Immortality");
            }
            if (level >= SDConstants.SKILL3_UNLOCK_REQ_STARNUM)
            {
                skills.Add("Revive");
            }
        }
    }
}
