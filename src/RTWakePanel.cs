/*
 * Drives the awakening (wake) panel for one owned hero, picked by hashcode. chooseKnightToTrain
 * fills the panel and builds two SDHero snapshots through readHeroData, one at the current wake
 * count and one at the next. It also prices the awakening with setupBadgeByCurrWakeNum and fills
 * the stat comparison with setupPropChange. startTrainBtnTapped checks both costs, spends them and
 * raises wakeNum. IEStartTrain then plays the animation and shows the before/after popup, and the
 * panel is rebuilt for the following awakening. traiKnightHashcode is 0 while no hero is chosen,
 * and the click handlers rely on that.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using GameDataEditor;
using DG.Tweening;
using utils_lib;
using SUPERCHALLENGE;

public class RTWakePanel : MonoBehaviour
{ 
    /// <summary>
    /// Hashcode of the chosen hero; 0 means none is chosen, which initStarUpPanel sets and
    /// startTrainBtnTapped checks.
    /// </summary>
    public int traiKnightHashcode;
    public Transform emptyKnightPanel;
    public Transform trainKnightPanel;
    public CharacterModelController itemImg;
    public Image frameImg;
    public Image careerImg;
    public Text levelText;
    public Text nameText;
    public Text hintText;
    /// <summary>
    /// Star count of the chosen hero, set in chooseKnightToTrain and used as the rarity for the
    /// level cap in the level text and in checkIfKnightUpToMaxLv.
    /// </summary>
    public int itemLevel;
    public Image blockImg;

    /// <summary>
    /// Snapshots filled by readHeroData: the first at the hero's current wakeNum, the second at
    /// wakeNum + 1; IEStartTrain diffs them for the result popup.
    /// </summary>
    private SDHero originTrainHero;
    private SDHero afterTrainHero;
    private Number originPower = Number.Zero;
    private Number afterTrainPower = Number.Zero;
    public Transform fire1;
    public Transform fire2;
    public Transform heroesSelectPanel;
    public Transform knightStarUpPanel;

    private const string emptyImagePath = "Sprites/empty";

    /// <summary>
    /// Creates both snapshots, which readHeroData fills in place, so Start must have run before
    /// chooseKnightToTrain is called.
    /// </summary>
    void Start()
    {
        originTrainHero = new SDHero();
        afterTrainHero = new SDHero();
    }

    //初始化空，或者为没有选中的状态
    public void initStarUpPanel()
    {
        // Returns the panel to the "nothing chosen" state; clearing traiKnightHashcode makes
        // startTrainBtnTapped show the "SelectTrainKnight" message until a hero is chosen.
        blockImg.gameObject.SetActive(false);
        traiKnightHashcode = 0;
        trainKnightPanel.gameObject.SetActive(false);
        emptyKnightPanel.gameObject.SetActive(true);
        knightStarUpPanel.gameObject.SetActive(false);
        hintText.gameObject.SetActive(true);
        fire1.gameObject.SetActive(true);
        fire2.gameObject.SetActive(true);
    }

    /// <summary>
    /// Costs grow with the current wake count: the badge needs 101*(wakeNum+1)+99, so wakeNum 0
    /// gives 200 and 2 gives 402. The elf stone cost is 1950+50*(wakeNum+1)², so 0 gives 2000 and 2
    /// gives 2400.
    /// </summary>
    public void setupBadgeByCurrWakeNum(int wakeNum)
    {
        badgeId = 10073;
        badgeReqNum = 101 * (wakeNum + 1) + 99;

        List<Dictionary<string, string>> alldata = SDDataManager.Instance.ReadFromCSV("material");
        // Linear scan of the material table for badgeId; if no row matches, the image, owned count
        // and name are left as they were, while the requirement is still set.
        for (int i = 0; i < alldata.Count; i++)
        {
            Dictionary<string, string> aData = alldata[i];
            if (SDDataManager.Instance.getInteger(aData["id"]) == badgeId) {
                badgeImg.sprite = Resources.Load<Sprite>("Sprites/Material_assets/material" + badgeId);
                badgeOwnNum = SDDataManager.Instance.getMaterialNum(badgeId);
                badgeReqNumText.text = "X" + badgeReqNum;
                // getTextColor colours the owned count green whenever its first argument, here the
                // required amount, is above zero.
                badgeOwnNumText.text = string.Format(SDGameManager.T("MaterialNumOwned"), getTextColor(badgeReqNum, badgeOwnNum));

                badgeName.text = SDGameManager.T(aData["name"]);
                break;
            }
        }

        badgeReqNum2 = new Number(1950 + 50 * (wakeNum + 1) * (wakeNum + 1));
        badgeReqNum2Text.text = "X" + badgeReqNum2;
        // Owned counts are cached in fields here and compared against the requirements in
        // startTrainBtnTapped, so they are only as fresh as the last call of this method.
        badgeOwnNum2 = SDDataManager.Instance.getElfStoneNum();
        badgeOwnNum2Text.text = string.Format(SDGameManager.T("MaterialNumOwned"), getTextColor(badgeReqNum2, badgeOwnNum2));
    }
   
    /// <summary>
    /// Needs readHeroData to have run for both snapshots first; the right-hand column shows the
    /// stats and wake count one awakening ahead.
    /// </summary>
    public void setupPropChange(int wakeNum)
    {
        hp1.text = string.Empty + originTrainHero.HP;
        hp2.text = string.Empty + afterTrainHero.HP;
        mp1.text = string.Empty + originTrainHero.MP;
        mp2.text = string.Empty + afterTrainHero.MP;
        atk1.text = string.Empty + originTrainHero.STR;
        atk2.text = string.Empty + afterTrainHero.STR;
        mgDmg1.text = string.Empty + originTrainHero.MGDamage;
        mgDmg2.text = string.Empty + afterTrainHero.MGDamage;
        wakeNum1.text = string.Empty + wakeNum;
        wakeNum2.text = string.Empty + (wakeNum + 1);
    }
    public Text hp1;
    public Text hp2;
    public Text mp1;
    public Text mp2;
    public Text atk1;
    public Text atk2;
    public Text mgDmg1;
    public Text mgDmg2;
    public Text wakeNum1;
    public Text wakeNum2;

    public int badgeId;
    public Image badgeImg;
    public Text badgeName;
    public int badgeReqNum;
    public Text badgeReqNumText;
    public int badgeOwnNum;
    public Text badgeOwnNumText;

    public Number badgeReqNum2;
    public Text badgeReqNum2Text;
    public Number badgeOwnNum2;
    public Text badgeOwnNum2Text;

    public Transform awakeAnim;

    /// <summary>
    /// Fills the panel for the given hero. The origin snapshot must be read before the after
    /// snapshot, because only the origin read records originPower.
    /// </summary>
    public void chooseKnightToTrain(int heroHashcode)
    {
        trainKnightPanel.gameObject.SetActive(true);
        emptyKnightPanel.gameObject.SetActive(false);
        GDEHeroData hero = SDDataManager.Instance.GetHeroOwnedByHashcode(heroHashcode);
        int heroId = SDDataManager.Instance.getHeroIdByHashCode(heroHashcode);
        SDDataManager.ROHeroData heroData = SDDataManager.Instance.GetHeroDataByID(heroId, hero.starNumUpgradeTimes);
        
        readHeroData(heroHashcode, true);
        readHeroData(heroHashcode, false);
      

        traiKnightHashcode = hero.hashCode;
        itemLevel = heroData.starNum;
        SDConstants.CharacterAnimType type = (SDConstants.CharacterAnimType)SDDataManager.Instance.getHeroCareerById(hero.id);
        itemImg.initCharacterModel(heroHashcode, type, SDConstants.KNIGHTS_BIG_MODLE_RATIO);
        levelText.gameObject.SetActive(true);
        // The index is starNum - 1, so starNum must be at least 1 and within the frame sprite
        // array.
        frameImg.sprite = SLEffectManager.Instance.rarityBigFrameSps[heroData.starNum - 1];
        careerImg.sprite = SLEffectManager.Instance.careerIconSps[(int)type];
        SDDataManager.Instance.addRareKnightTag(careerImg, hero.id, 1);
        levelText.text = SDGameManager.T("LV.") + SDDataManager.Instance.getLevelByExp(new Number(hero.n_exp)) + "/<color=#DC9B3FFF>" + SDDataManager.Instance.getMaxLvByRarity(itemLevel) + "</color>";
        if (nameText)
        {
            nameText.text = SDGameManager.T(heroData.name);
        }

        // Awakening is offered only for heroes with at least five stars and level 60 or more;
        // otherwise the hint stays visible, and startTrainBtnTapped returns early on that hint.
        // For example, a five-star hero at level 59 still gets the hint.
        if (heroData.starNum < 5 || SDDataManager.Instance.getLevelByExp(new Number(hero.n_exp)) < 60)
        {
            knightStarUpPanel.gameObject.SetActive(false);
            hintText.gameObject.SetActive(true);
        }
        else
        {
            knightStarUpPanel.gameObject.SetActive(true);
            hintText.gameObject.SetActive(false);
            setupBadgeByCurrWakeNum(hero.wakeNum);
            setupPropChange(hero.wakeNum);
        }
    }


    //读取hero的属性
    public void readHeroData(int heroHashcode,bool isOrigin = true)
    {
        GDEHeroData hero = SDDataManager.Instance.GetHeroOwnedByHashcode(heroHashcode);
        int heroId = SDDataManager.Instance.getHeroIdByHashCode(heroHashcode);
        int career = SDDataManager.Instance.getHeroCareerById(heroId);
        SDDataManager.ROHeroData heroData = SDDataManager.Instance.GetHeroDataByID(heroId, hero.starNumUpgradeTimes);
        if (!isOrigin) {
            heroData = SDDataManager.Instance.GetHeroDataByID(heroId, hero.starNumUpgradeTimes);
        }

        Number HP = heroData.hp + new Number(hero.n_hpPotionAdd);
        Number STR = heroData.str + new Number(hero.n_strPotionAdd);
        Number MGDamage = heroData.mgDamage + new Number(hero.n_mgDamagePotionAdd);
        Number MP = heroData.mp + new Number(hero.n_mpPotionAdd);
        int lev = SDDataManager.Instance.getLevelByExp(new Number(hero.n_exp));

        if (isOrigin)
        {
            originTrainHero.initHeroData((SDConstants.CareerType)career, lev, heroData.starNum, HP, STR, 0, 0, 0, 0, 0,
                0, 0, Number.Zero, MGDamage, 0, MP, Number.Zero, heroId, string.Empty, hero.wakeNum);

            // The relic effect is applied after initHeroData, so it works on the freshly set base
            // stats.
            originTrainHero.addRelicEffect();
            originPower = SDDataManager.Instance.getFightForceByHashcode(heroHashcode);
        }
        else
        {
            afterTrainHero.initHeroData((SDConstants.CareerType)career, lev, heroData.starNum, HP, STR, 0, 0, 0, 0, 0,
                0, 0, Number.Zero, MGDamage, 0, MP, Number.Zero, heroId, string.Empty, hero.wakeNum + 1);

            afterTrainHero.addRelicEffect();
        }
    }

    //检查骑士的等级是不是已经到最大等级
    public bool checkIfKnightUpToMaxLv(Number exp, int lv)
    {
        if (SDDataManager.Instance.getLevelByExp(exp) >= SDDataManager.Instance.getMaxLvByRarity(itemLevel))
        {
            return true;
        }
        return false;
    }

    public void chooseKnightToTrainBtnTapped()
    {
        // Clears the current choice and marks the global selection as a Wake selection before
        // opening the hero list, so the list knows which panel it is choosing for.
        initStarUpPanel();
        SDGameManager.Instance.isSelectKnight = true;
        SDGameManager.Instance.knightSelectType = SDConstants.KnightSelectType.Wake;
        // The scale is reset to one before fading in, since the panel may have been left scaled
        // down when it was last hidden.
        heroesSelectPanel.localScale = Vector3.one;
        UIEffectManager.Instance.showAnimFadeIn(heroesSelectPanel);
        SDHeroesSelect heroSelect = heroesSelectPanel.GetComponent<SDHeroesSelect>();
        heroSelect.resetScollViewPosition();
        heroSelect.heroesInit();
    }

    public void closeBtnTapped()
    {
        emptyKnightPanel.gameObject.SetActive(false);
        fire1.gameObject.SetActive(false);
        fire2.gameObject.SetActive(false);
        // Clears the global selection flag set by chooseKnightToTrainBtnTapped before the panel
        // fades out.
        SDGameManager.Instance.isSelectKnight = false;
        UIEffectManager.Instance.hideAnimFadeOut(transform);
    }

    public void startTrainBtnTapped()
    {
        // Three cases: no hero chosen gives the "SelectTrainKnight" message; a hero still showing
        // the hint does nothing; otherwise both costs are checked against the cached owned counts.
        if (traiKnightHashcode != 0)
        {
            if (hintText.gameObject.activeSelf)
            {
                return;
            }
            
            if (badgeReqNum <= badgeOwnNum && badgeReqNum2 <= badgeOwnNum2)
            {
                SDDataManager.Instance.consumeMaterial(badgeId, badgeReqNum);

                SDDataManager.Instance.subElfStoneNum(badgeReqNum2);
                GDEHeroData hero = SDDataManager.Instance.GetHeroOwnedByHashcode(traiKnightHashcode);
                // wakeNum is raised before the fight force is read, so afterTrainPower reflects
                // the new awakening.
                hero.wakeNum++;
                afterTrainPower = SDDataManager.Instance.getFightForceByHashcode(traiKnightHashcode);
                // The coroutine reads originTrainHero and afterTrainHero before its first wait,
                // so the next line's rebuild for the next awakening leaves its popup alone.
                startTrain();
                // Rebuilding the panel with the raised wakeNum recomputes both costs and snapshots
                // for the next awakening.
                chooseKnightToTrain(traiKnightHashcode);
            }
            else
            {
                string message = SDGameManager.T("ResourcesNotEnough");
                SLPopoutController.CreatePopoutMessage(message, SDConstants.PopoutWindowActionType.TRAIN_KNIGHT, null);
            }
        }
        else
        {
            string message = SDGameManager.T("SelectTrainKnight");
            SLPopoutController.CreatePopoutMessage(message, SDConstants.PopoutWindowActionType.TRAIN_KNIGHT, null);
        }
    }

    public void wakeInfoBtnTapped()
    {
        string text = SDGameManager.T("满级五星骑士能通过觉醒加强自己的能力，每次可以加强骑士的生命、法力等属性。觉醒需要觉醒石和次元灵石，觉醒没有次数限制。\n\n觉醒石获取方式：商店中使用次元灵石兑换、击败魔塔中的BOSS、道具库分解高星级勋章");
        SLPopoutController.CreateForgeUnlockPopoutAlert(string.Empty, text, SDConstants.PopoutWindowActionType.WAKE_KNIGHT_INFO, true,
            SLPopoutController.PopoutWindowAlertType.ConfrimOrCancel, null, "Windows/PopoutForgeUnlockConfirmCon");
    }

    public void startTrain()
    {
        StartCoroutine(IEStartTrain());
    }

    /// <summary>
    /// Stat gains are after minus origin. The popup shows the old values in one column and the new
    /// ones in another, and a gain above zero turns the value green. Power is passed a gain of 1,
    /// so it is always green.
    /// </summary>
    public IEnumerator IEStartTrain()
    {
        Number hpAdd = afterTrainHero.HP - originTrainHero.HP;
        Number strAdd = afterTrainHero.STR - originTrainHero.STR;
        Number mpAdd = afterTrainHero.MP - originTrainHero.MP;
        Number mgDamageAdd = afterTrainHero.MGDamage - originTrainHero.MGDamage;

        string originNum = originTrainHero.HP + "\n" + originTrainHero.MP + "\n" + originTrainHero.STR + "\n" +
            originTrainHero.MGDamage + "\n" + originPower;
      
        string message = getTextColor(hpAdd, afterTrainHero.HP) +"\n" +
            getTextColor(mpAdd, afterTrainHero.MP) + "\n" +
            getTextColor(strAdd, afterTrainHero.STR) + "\n" +
            getTextColor(mgDamageAdd, afterTrainHero.MGDamage) + "\n" +
            getTextColor(new Number("1"), afterTrainPower);

        // The animation is faded in for 1.5 seconds, then faded out over a 0.3 second wait before
        // the result popup is created.
        awakeAnim.localScale = Vector3.one;
        UIEffectManager.Instance.showAnimFadeIn(awakeAnim);
        yield return new WaitForSeconds(1.5f);
        UIEffectManager.Instance.hideAnimFadeOut(awakeAnim);
        yield return new WaitForSeconds(0.3f);
        // The block image is turned on and off in the same frame, around the popup's creation.
        blockImg.gameObject.SetActive(true);

        SLPopoutController.CreateTrainLvUpPopoutAlert(string.Empty, originNum, message, SDConstants.PopoutWindowActionType.TRAIN_KNIGHT, true,
            SLPopoutController.PopoutWindowAlertType.ConfrimMessage, null, "Windows/PopoutTrainConfirmCon");

        blockImg.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns num as text, wrapped in a green rich-text colour tag when addNum is above zero; zero
    /// or negative gives plain text.
    /// </summary>
    public string getTextColor(Number addNum, Number num)
    {
        string prefix = string.Empty;
        if (addNum > 0)
        {
            prefix = "<color=#68C26CFF>" + num + "</color>";
        }
        else
        {
            prefix = string.Empty + num;
        }

        return prefix;
    }

    /// <summary>
    /// Same as the Number overload for int values, with num shown through Number's string form.
    /// </summary>
    public string getTextColor(int addNum, int num)
    {
        string prefix = string.Empty;
        if (addNum > 0)
        {
            prefix = "<color=#68C26CFF>" + new Number(num) + "</color>";
        }
        else
        {
            prefix = string.Empty + new Number(num);
        }

        return prefix;
    }

    public void createBadgeMaterialDropHint() {
        createMaterialDropHint(badgeId);
    }

    /// <summary>
    /// Looks up the material's minimum level in the material table and shows it in the drop hint;
    /// if no row has this id, minLv stays 0.
    /// </summary>
    public void createMaterialDropHint(int id)
    {
        string message = SDGameManager.T(string.Empty);

        int minLv = 0;
        List<Dictionary<string, string>> alldata = SDDataManager.Instance.ReadFromCSV("material");
        for (int i = 0; i < alldata.Count; i++)
        {
            Dictionary<string, string> aData = alldata[i];
            if (SDDataManager.Instance.getInteger(aData["id"]) == id)
            {
                minLv = SDDataManager.Instance.getInteger(aData["minLV"]);
                break;
            }
        }

        string minLvStr = string.Format(SDGameManager.T("BADGE_DROP_HINT"), minLv);

       
       
        SLPopoutController.CreatePopoutMessage(minLvStr, SDConstants.PopoutWindowActionType.TRAIN_KNIGHT, null);
    }
}
