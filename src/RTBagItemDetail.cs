/*
 * Shows one bag item's details in a reusable panel and carries out selling, potion use,
 * rare-knight summoning and material resolving for it. A caller sets type and bagItem, then calls
 * initBagItemDetail, which resets shared widgets and hands off to a per-type init. That init looks
 * up the item's row by id in a CSV table, fills texts and images, and caches the unit sellPrice.
 * The button handlers then read that cached price, the parsed potion fields and bagItem, and
 * update player data through SDDataManager. Each handler also adjusts bagItem.itemNum and either
 * refreshes the sell labels or closes the panel, which rebuilds the bag panel. Potion use opens a
 * hero-selection panel, and useOnePotionBtnTapped takes a hero hashcode, previews the gain with
 * two scratch SDHero objects and applies it on confirm.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RTBagItemDetail : MonoBehaviour
{
    /// <summary>
    /// Chooses which init method initBagItemDetail runs and which SDDataManager sell or consume
    /// call the sell handlers make; Sword and Shield are handled like Handheld when selling.
    /// </summary>
    public SDConstants.BagItemsType type;
    /// <summary>
    /// The item being shown; itemId keys the CSV lookup, itemNum is the stack count the sell, use
    /// and summon handlers decrement, and itemUpLv is passed through to the sell calls.
    /// </summary>
    public RTSingleBagItem bagItem;
    public Text itemName;
    public Text itemType;
    public Image itemImg;
    public Text itemDes;
    public Text levelText;
    public Image frameImg;
    public Transform statusPanel;
    public Text itemHp;
    public Text itemAtk;
    public Text itemMp;
    public Text itemMgDamage;
    public Text sellOneText;
    public Text sellOneTitleText;
    public Transform sellOnePrice;
    public Text sellAllText;
    public Button sellAllBtn;
    public Button useBtn;
    /// <summary>
    /// Per-unit coin value cached by the last init method that found a matching row;
    /// sellOneBtnTapped and sellAllBtnTapped reuse it rather than recomputing it, and it keeps its
    /// previous value when no row matches.
    /// </summary>
    public Number sellPrice;
    public RTBagPanel bagPanel;
    /// <summary>
    /// Set only by initPotionDetail from the row's canUseInGame column, where 1 means true, and
    /// read by refreshhUseBtnState.
    /// </summary>
    private bool canUseInGame;

    /// <summary>
    /// Raw value of the potion row's special column, in the form name:value, which parseSpecialStr
    /// splits into potionFuncionName and param.
    /// </summary>
    public string specialStr;
    public string potionFuncionName;
    /// <summary>
    /// Potion amount after parseSpecialStr has scaled it by getMgDmgPerc; both the preview and the
    /// applied stat or exp gain use this same value.
    /// </summary>
    public int param;

    public Transform heroesSelectPanel;

    public Text suitCareerText;

    public Transform summonBtn;
    public Transform resolveBtn;

    public Transform rareHeroInfoPanel;

    public Transform getKnightAnim;

    public Text subText;

    /// <summary>
    /// Scratch heroes reused on every potion preview; originTrainHero holds the current stats and
    /// afterTrainHero the stats with the potion added, so their difference is the displayed gain.
    /// </summary>
    private SDHero originTrainHero;
    private SDHero afterTrainHero;

    private int[] awakeStoneNum;

    void Start()
    {
        // Awakening stones per copy when resolving materials 10025..10035, indexed by itemId -
        // 10025.
        awakeStoneNum = new int[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };
        // Created once here and reinitialised on each preview, so
        // getKnightDataAddNumByUsePowerUpStone depends on Start having run first.
        originTrainHero = new SDHero();
        afterTrainHero = new SDHero();
    }

    /// <summary>
    /// Entry point after type and bagItem are set. The panel is reused for every item, so widgets
    /// that only some types enable are switched back to their defaults before dispatching.
    /// </summary>
    public void initBagItemDetail()
    {
        // Hidden by default; the equipment inits turn it back on, while potions and materials
        // leave it hidden.
        statusPanel.gameObject.SetActive(false);
        suitCareerText.text = string.Empty;
        useBtn.gameObject.SetActive(false);
        // Restores the normal sell title that an earlier item with zero price may have changed to
        // NoSold.
        sellOneTitleText.text = SDGameManager.T("Sell1");
        sellOnePrice.gameObject.SetActive(true);

        // Both stay hidden unless initMaterialDetail finds a summonable or resolvable material id.
        summonBtn.gameObject.SetActive(false);
        resolveBtn.gameObject.SetActive(false);

        // A type outside these seven leaves only the reset state and still runs the subText check
        // below.
        if (type == SDConstants.BagItemsType.Armor)
        {
            initArmorDetail();
        }
        else if (type == SDConstants.BagItemsType.Handheld)
        {
            initHandheldDetail();
        }
        else if (type == SDConstants.BagItemsType.Sword)
        {
            initSwordDetail();
        }
        else if (type == SDConstants.BagItemsType.Shield)
        {
            initShieldDetail();
        }
        else if (type == SDConstants.BagItemsType.Stone)
        {
            initStoneDetail();
        }
        else if (type == SDConstants.BagItemsType.Prop)
        {
            initPotionDetail();
        }
        else if (type == SDConstants.BagItemsType.Material)
        {
            initMaterialDetail();
        }

        // subText is shown when any of the four stat bonus percentages is positive, which is also
        // the condition under which the stat texts show a scaled value followed by the base in
        // parentheses.
        if (PersistentSingleton<SDDataManager>.Instance.getHpPerc() > 0 || PersistentSingleton<SDDataManager>.Instance.getStrPerc() > 0 || PersistentSingleton<SDDataManager>.Instance.getMpPerc() > 0 || PersistentSingleton<SDDataManager>.Instance.getMgDmgPerc() > 0)
        {
            subText.gameObject.SetActive(true);
        }
        else
        {
            subText.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fades the panel out and rebuilds the bag panel so changed counts and removed stacks show in
    /// the list.
    /// </summary>
    public void closeBtnTapped()
    {
        PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(transform);
        bagPanel.initBagPanel();
    }

    /// <summary>
    /// Same as closeBtnTapped but deactivates at once, used by the actions that end with their own
    /// popup message.
    /// </summary>
    public void closeWithNoAnim()
    {
        gameObject.transform.gameObject.SetActive(false);
        bagPanel.initBagPanel();
    }

    /// <summary>
    /// Scans the armor table for the row whose id equals bagItem.itemId and stops at the first
    /// match; if none matches, the previous item's texts and sellPrice stay as they were.
    /// </summary>
    public void initArmorDetail()
    {
        statusPanel.gameObject.SetActive(true);

        var list = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("armor");
        for (int i = 0; i < list.Count; i++)
        {
            var dict = list[i];
            if (PersistentSingleton<SDDataManager>.Instance.getInteger(dict["id"]) == bagItem.itemId)
            {
                itemImg.sprite = Resources.Load<Sprite>(("Sprites/EquipImage/") + dict["image"]);
                itemName.text = PersistentSingleton<SDDataManager>.Instance.getEquipNameTranslation(dict["name"]);
                int rarity = PersistentSingleton<SDDataManager>.Instance.getInteger(dict["rarity"]);
                // rarity is used one-based, so rarity 1 picks the first frame sprite; the row's
                // rarity must be at least 1 and within equipFrameSps.
                frameImg.sprite = PersistentSingleton<SLEffectManager>.Instance.equipFrameSps[rarity - 1];
                levelText.text = "LV." + bagItem.itemLevel;
                // The unit price is the buy price divided by sellPriceRatio. If a non-zero buy
                // price divides down to zero or below, it is raised to 1, so only items with a
                // zero buy price become unsellable.
                Number numSellPrice = new Number(dict["buyPrice-gold"]);
                sellPrice = numSellPrice / (float) SDConstants.sellPriceRatio;
                if (numSellPrice != 0 && sellPrice <= 0) sellPrice = new Number(1);
                itemType.text = SDGameManager.T("Amor");
                // With a positive bonus, a base hp of 100 at 20 percent shows the scaled value,
                // about 120, followed by (100); a base of 0 gets no parenthesised part, and with
                // no bonus only the base is shown.
                if (PersistentSingleton<SDDataManager>.Instance.getHpPerc() > 0)
                {
                    itemHp.text = string.Empty +(new Number(dict["hp"])*(1f+PersistentSingleton<SDDataManager>.Instance.getHpPerc()/100f)) + ((new Number(dict["hp"]) > new Number(0)) ? "(" + new Number(dict["hp"]) + ")" : string.Empty);
                }
                else
                {
                    itemHp.text = string.Empty + new Number(dict["hp"]);
                }

                if (PersistentSingleton<SDDataManager>.Instance.getStrPerc() > 0)
                {
                    itemAtk.text = string.Empty + (new Number(dict["str"]) * (1f + PersistentSingleton<SDDataManager>.Instance.getStrPerc() / 100f)) + ((new Number(dict["str"]) > new Number(0)) ? ("(" + new Number(dict["str"]) + ")") : string.Empty);
                }
                else
                {
                    itemAtk.text = string.Empty + new Number(dict["str"]);
                }

                if (PersistentSingleton<SDDataManager>.Instance.getMpPerc() > 0)
                {
                    itemMp.text = string.Empty + (new Number(dict["mp"]) * (1f + PersistentSingleton<SDDataManager>.Instance.getMpPerc() / 100f)) + ((new Number(dict["mp"]) > new Number(0)) ? ("(" + new Number(dict["mp"]) + ")") : string.Empty);
                }
                else
                {
                    itemMp.text = string.Empty + new Number(dict["mp"]);
                }

                if (PersistentSingleton<SDDataManager>.Instance.getMgDmgPerc() > 0)
                {
                    itemMgDamage.text = string.Empty + (new Number(dict["mgDamage"]) * (1f + PersistentSingleton<SDDataManager>.Instance.getMgDmgPerc() / 100f)) + ((new Number(dict["mgDamage"]) > new Number(0)) ? ("(" + new Number(dict["mgDamage"]) + ")") : string.Empty);
                }
                else
                {
                    itemMgDamage.text = string.Empty + new Number(dict["mgDamage"]);
                }


                // setStatus overwrites itemDes with the secondary stats, so it runs after the main
                // fields and before the suit text.
                setStatus(dict);
                // The type column is turned into an armor type enum, cast to int, and used to get
                // the text naming which careers the piece suits.
                suitCareerText.text = PersistentSingleton<SDDataManager>.Instance.getArmorSuitCareerText((int)PersistentSingleton<SDDataManager>.Instance.getArmorTypeByString(dict["type"]));
                break;
            }
        }

        // Updates the sell-one and sell-all labels from the price just computed.
        refreshBtnStates();
    }

    /// <summary>
    /// Reads the handheld table like initSwordDetail and initShieldDetail, differing only in its
    /// type label, the zero-price handling below and the special case for id 9999.
    /// </summary>
    public void initHandheldDetail()
    {
        statusPanel.gameObject.SetActive(true);

        var list = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("handheld");
        for (int i = 0; i < list.Count; i++)
        {
            var dict = list[i];
            if (PersistentSingleton<SDDataManager>.Instance.getInteger(dict["id"]) == bagItem.itemId)
            {
                itemImg.sprite = Resources.Load<Sprite>(("Sprites/EquipImage/") + dict["image"]);
                itemName.text = PersistentSingleton<SDDataManager>.Instance.getEquipNameTranslation(dict["name"]);
                int rarity = PersistentSingleton<SDDataManager>.Instance.getInteger(dict["rarity"]);
                frameImg.sprite = PersistentSingleton<SLEffectManager>.Instance.equipFrameSps[rarity - 1];
                levelText.text = "LV." + bagItem.itemLevel;
                Number numSellPrice = new Number(dict["buyPrice-gold"]);
                sellPrice = numSellPrice/(float) SDConstants.sellPriceRatio;
                if (numSellPrice != 0 && sellPrice <= 0) sellPrice = new Number(1);
                itemType.text = SDGameManager.T("Weapon");
                if (PersistentSingleton<SDDataManager>.Instance.getHpPerc() > 0)
                {
                    itemHp.text = string.Empty +(new Number(dict["hp"])*(1f+PersistentSingleton<SDDataManager>.Instance.getHpPerc()/100f)) + ((new Number(dict["hp"]) > new Number(0)) ? ("(" + new Number(dict["hp"]) + ")") : string.Empty);
                }
                else
                {
                    itemHp.text = string.Empty + new Number(dict["hp"]);
                }
                if (PersistentSingleton<SDDataManager>.Instance.getStrPerc() > 0)
                {
                    itemAtk.text = string.Empty + (new Number(dict["str"]) * (1f + PersistentSingleton<SDDataManager>.Instance.getStrPerc() / 100f)) + ((new Number(dict["str"]) > new Number(0)) ? ("(" + new Number(dict["str"]) + ")") : string.Empty);
                }
                else
                {
                    itemAtk.text = string.Empty + new Number(dict["str"]);
                }

                if (PersistentSingleton<SDDataManager>.Instance.getMpPerc() > 0)
                {
                    itemMp.text = string.Empty + (new Number(dict["mp"]) * (1f + PersistentSingleton<SDDataManager>.Instance.getMpPerc() / 100f)) + ((new Number(dict["mp"]) > new Number(0)) ? ("(" + new Number(dict["mp"]) + ")") : string.Empty);
                }
                else
                {
                    itemMp.text = string.Empty + new Number(dict["mp"]);
                }

                if (PersistentSingleton<SDDataManager>.Instance.getMgDmgPerc() > 0)
                {
                    itemMgDamage.text = string.Empty + (new Number(dict["mgDamage"]) * (1f + PersistentSingleton<SDDataManager>.Instance.getMgDmgPerc() / 100f)) + ((new Number(dict["mgDamage"]) > new Number(0)) ? ("(" + new Number(dict["mgDamage"]) + ")") : string.Empty);
                }
                else
                {
                    itemMgDamage.text = string.Empty + new Number(dict["mgDamage"]);
                }
                setStatus(dict);
                suitCareerText.text = PersistentSingleton<SDDataManager>.Instance.getHandheldSuitCareerText((int)PersistentSingleton<SDDataManager>.Instance.getHandheldTypeByString(dict["type"]));
                break;
            }
        }

        refreshBtnStates();
        // A zero price marks an item that cannot be sold: the title switches to NoSold and both
        // price and sell-all widgets are hidden. This runs after refreshBtnStates because that
        // method may have just shown sell-all.
        if (sellPrice == 0)
        {
            useBtn.gameObject.SetActive(false);
            sellOneTitleText.text = SDGameManager.T("NoSold");
            sellOnePrice.gameObject.SetActive(false);
            sellAllBtn.gameObject.SetActive(false);
        }
        else
        {
            // The use button stays hidden for handheld items whether or not they can be sold.
            useBtn.gameObject.SetActive(false);
            sellOneTitleText.text = SDGameManager.T("Sell1");
            refreshBtnStates();
            sellOnePrice.gameObject.SetActive(true);
        }

        // Id 9999 drops the stat panel and suit text and replaces the description that setStatus
        // wrote with the SpecialItem text.
        if (bagItem.itemId == 9999)
        {
            statusPanel.gameObject.SetActive(false);
            suitCareerText.text = string.Empty;
            itemDes.text = SDGameManager.T("SpecialItem");
        }

    }

    /// <summary>
    /// Reads the same handheld table as initHandheldDetail and labels the item as a sword; the id
    /// lookup alone decides which row is shown.
    /// </summary>
    public void initSwordDetail()
    {
        statusPanel.gameObject.SetActive(true);

        var list = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("handheld");
        for (int i = 0; i < list.Count; i++)
        {
            var dict = list[i];
            if (PersistentSingleton<SDDataManager>.Instance.getInteger(dict["id"]) == bagItem.itemId)
            {
                itemImg.sprite = Resources.Load<Sprite>(("Sprites/EquipImage/") + dict["image"]);
                itemName.text = PersistentSingleton<SDDataManager>.Instance.getEquipNameTranslation(dict["name"]);
                int rarity = PersistentSingleton<SDDataManager>.Instance.getInteger(dict["rarity"]);
                frameImg.sprite = PersistentSingleton<SLEffectManager>.Instance.equipFrameSps[rarity - 1];
                levelText.text = "LV." + bagItem.itemLevel;
                Number numSellPrice = new Number(dict["buyPrice-gold"]);
                sellPrice = numSellPrice / (float) SDConstants.sellPriceRatio;
                if (numSellPrice != 0 && sellPrice <= 0) sellPrice = new Number(1);
                itemType.text = SDGameManager.T("Sword");
                if (PersistentSingleton<SDDataManager>.Instance.getHpPerc() > 0)
                {
                    itemHp.text = string.Empty +(new Number(dict["hp"])*(1f+PersistentSingleton<SDDataManager>.Instance.getHpPerc()/100f)) + ((new Number(dict["hp"]) > new Number(0)) ? ("(" + new Number(dict["hp"]) + ")") : string.Empty);
                }
                else
                {
                    itemHp.text = string.Empty + new Number(dict["hp"]);
                }

                if (PersistentSingleton<SDDataManager>.Instance.getStrPerc() > 0)
                {
                    itemAtk.text = string.Empty + (new Number(dict["str"]) * (1f + PersistentSingleton<SDDataManager>.Instance.getStrPerc() / 100f)) + ((new Number(dict["str"]) > new Number(0)) ? ("(" + new Number(dict["str"]) + ")") : string.Empty);
                }
                else
                {
                    itemAtk.text = string.Empty + new Number(dict["str"]);
                }

                if (PersistentSingleton<SDDataManager>.Instance.getMpPerc() > 0)
                {
                    itemMp.text = string.Empty + (new Number(dict["mp"]) * (1f + PersistentSingleton<SDDataManager>.Instance.getMpPerc() / 100f)) + ((new Number(dict["mp"]) > new Number(0)) ? ("(" + new Number(dict["mp"]) + ")") : string.Empty);
                }
                else
                {
                    itemMp.text = string.Empty + new Number(dict["mp"]);
                }

                if (PersistentSingleton<SDDataManager>.Instance.getMgDmgPerc() > 0)
                {
                    itemMgDamage.text = string.Empty + (new Number(dict["mgDamage"]) * (1f + PersistentSingleton<SDDataManager>.Instance.getMgDmgPerc() / 100f)) + ((new Number(dict["mgDamage"]) > new Number(0)) ? ("(" + new Number(dict["mgDamage"]) + ")") : string.Empty);
                }
                else
                {
                    itemMgDamage.text = string.Empty + new Number(dict["mgDamage"]);
                }
                setStatus(dict);
                suitCareerText.text = PersistentSingleton<SDDataManager>.Instance.getHandheldSuitCareerText((int)PersistentSingleton<SDDataManager>.Instance.getHandheldTypeByString(dict["type"]));
                break;
            }
        }

        refreshBtnStates();
        // Same zero-price handling as initHandheldDetail, but without the id 9999 case and leaving
        // the use button as initBagItemDetail set it.
        if (sellPrice == 0)
        {
            useBtn.gameObject.SetActive(false);
            sellOneTitleText.text = SDGameManager.T("NoSold");
            sellOnePrice.gameObject.SetActive(false);
            sellAllBtn.gameObject.SetActive(false);
        }
        else
        {
            sellOneTitleText.text = SDGameManager.T("Sell1");
            refreshBtnStates();
            sellOnePrice.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Reads the same handheld table and labels the item as a shield; from here on it follows
    /// initSwordDetail.
    /// </summary>
    public void initShieldDetail()
    {
        statusPanel.gameObject.SetActive(true);

        var list = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("handheld");
        for (int i = 0; i < list.Count; i++)
        {
            var dict = list[i];
            if (PersistentSingleton<SDDataManager>.Instance.getInteger(dict["id"]) == bagItem.itemId)
            {
                itemImg.sprite = Resources.Load<Sprite>(("Sprites/EquipImage/") + dict["image"]);
                itemName.text = PersistentSingleton<SDDataManager>.Instance.getEquipNameTranslation(dict["name"]);
                int rarity = PersistentSingleton<SDDataManager>.Instance.getInteger(dict["rarity"]);
                frameImg.sprite = PersistentSingleton<SLEffectManager>.Instance.equipFrameSps[rarity - 1];
                levelText.text = "LV." + bagItem.itemLevel;
                Number numSellPrice = new Number(dict["buyPrice-gold"]);
                sellPrice = numSellPrice/(float) SDConstants.sellPriceRatio;
                if (numSellPrice != 0 && sellPrice <= 0) sellPrice = new Number(1);
                itemType.text = SDGameManager.T("Shiled");
                if (PersistentSingleton<SDDataManager>.Instance.getHpPerc() > 0)
                {
                     itemHp.text = string.Empty +(new Number(dict["hp"])*(1f+PersistentSingleton<SDDataManager>.Instance.getHpPerc()/100f)) + ((new Number(dict["hp"]) > new Number(0)) ? ("(" + new Number(dict["hp"]) + ")") : string.Empty);
                }
                else
                {
                    itemHp.text = string.Empty + new Number(dict["hp"]);
                }
                if (PersistentSingleton<SDDataManager>.Instance.getStrPerc() > 0)
                {
                    itemAtk.text = string.Empty + (new Number(dict["str"]) * (1f + PersistentSingleton<SDDataManager>.Instance.getStrPerc() / 100f)) + ((new Number(dict["str"]) > new Number(0)) ? ("(" + new Number(dict["str"]) + ")") : string.Empty);
                }
                else
                {
                    itemAtk.text = string.Empty + new Number(dict["str"]);
                }

                if (PersistentSingleton<SDDataManager>.Instance.getMpPerc() > 0)
                {
                    itemMp.text = string.Empty + (new Number(dict["mp"]) * (1f + PersistentSingleton<SDDataManager>.Instance.getMpPerc() / 100f)) + ((new Number(dict["mp"]) > new Number(0)) ? ("(" + new Number(dict["mp"]) + ")") : string.Empty);
                }
                else
                {
                    itemMp.text = string.Empty + new Number(dict["mp"]);
                }

                if (PersistentSingleton<SDDataManager>.Instance.getMgDmgPerc() > 0)
                {
                    itemMgDamage.text = string.Empty + (new Number(dict["mgDamage"]) * (1f + PersistentSingleton<SDDataManager>.Instance.getMgDmgPerc() / 100f)) + ((new Number(dict["mgDamage"]) > new Number(0)) ? ("(" + new Number(dict["mgDamage"]) + ")") : string.Empty);
                }
                else
                {
                    itemMgDamage.text = string.Empty + new Number(dict["mgDamage"]);
                }
                setStatus(dict);
                suitCareerText.text = PersistentSingleton<SDDataManager>.Instance.getHandheldSuitCareerText((int)PersistentSingleton<SDDataManager>.Instance.getHandheldTypeByString(dict["type"]));
                break;
            }
        }
        refreshBtnStates();

        if (sellPrice == 0)
        {
            useBtn.gameObject.SetActive(false);
            sellOneTitleText.text = SDGameManager.T("NoSold");
            sellOnePrice.gameObject.SetActive(false);
            sellAllBtn.gameObject.SetActive(false);
        }
        else
        {
            sellOneTitleText.text = SDGameManager.T("Sell1");
            refreshBtnStates();
            sellOnePrice.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Reads the stone table and labels the item as a ring; its suit text comes from the stone
    /// type. There is no zero-price branch, so the sell title stays Sell1.
    /// </summary>
    public void initStoneDetail()
    {
        statusPanel.gameObject.SetActive(true);

        var list = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("stone");
        for (int i = 0; i < list.Count; i++)
        {
            var dict = list[i];
            if (PersistentSingleton<SDDataManager>.Instance.getInteger(dict["id"]) == bagItem.itemId)
            {
                itemImg.sprite = Resources.Load<Sprite>(("Sprites/EquipImage/") + dict["image"]);
                itemName.text = PersistentSingleton<SDDataManager>.Instance.getEquipNameTranslation(dict["name"]);
                int rarity = PersistentSingleton<SDDataManager>.Instance.getInteger(dict["rarity"]);
                frameImg.sprite = PersistentSingleton<SLEffectManager>.Instance.equipFrameSps[rarity - 1];
                levelText.text = "LV." + bagItem.itemLevel;
                Number numSellPrice = new Number(dict["buyPrice-gold"]);
                sellPrice = numSellPrice/(float) SDConstants.sellPriceRatio;
                if (numSellPrice != 0 && sellPrice <= 0) sellPrice = new Number(1);
                itemType.text = SDGameManager.T("Ring");
                if (PersistentSingleton<SDDataManager>.Instance.getHpPerc() > 0)
                {
                    itemHp.text = string.Empty +(new Number(dict["hp"])*(1f + PersistentSingleton<SDDataManager>.Instance.getHpPerc()/100f)) + ((new Number(dict["hp"]) > new Number(0)) ? ("(" + new Number(dict["hp"])+ ")") : string.Empty);
                }
                else
                {
                    itemHp.text = string.Empty + new Number(dict["hp"]);
                }

                if (PersistentSingleton<SDDataManager>.Instance.getStrPerc() > 0)
                {
                    itemAtk.text = string.Empty + (new Number(dict["str"]) * (1f + PersistentSingleton<SDDataManager>.Instance.getStrPerc() / 100f)) + ((new Number(dict["str"]) > new Number(0)) ? ("(" + new Number(dict["str"]) + ")") : string.Empty); ;
                }
                else
                {
                    itemAtk.text = string.Empty + new Number(dict["str"]);
                }

                if (PersistentSingleton<SDDataManager>.Instance.getMpPerc() > 0)
                {
                    itemMp.text = string.Empty + (new Number(dict["mp"]) * (1f + PersistentSingleton<SDDataManager>.Instance.getMpPerc() / 100f)) + ((new Number(dict["mp"]) > new Number(0)) ? ("(" + new Number(dict["mp"]) + ")") : string.Empty); ;
                }
                else
                {
                    itemMp.text = string.Empty + new Number(dict["mp"]);
                }

                if (PersistentSingleton<SDDataManager>.Instance.getMgDmgPerc() > 0)
                {
                    itemMgDamage.text = string.Empty + (new Number(dict["mgDamage"]) * (1f + PersistentSingleton<SDDataManager>.Instance.getMgDmgPerc() / 100f)) + ((new Number(dict["mgDamage"]) > new Number(0)) ? ("(" + new Number(dict["mgDamage"]) + ")") : string.Empty);
                }
                else
                {
                    itemMgDamage.text = string.Empty + new Number(dict["mgDamage"]);
                }
                setStatus(dict);
                suitCareerText.text = PersistentSingleton<SDDataManager>.Instance.getStoneSuitCareerText((int)PersistentSingleton<SDDataManager>.Instance.getStoneTypeByString(dict["type"]));
                break;
            }
        }

        refreshBtnStates();
    }

    /// <summary>
    /// Both branches write the unit price; the sell-all total and button appear only for stacks
    /// over one. For example, 3 items at 5 coins show 5 and 15.
    /// </summary>
    public void refreshBtnStates()
    {
        if (bagItem.itemNum > 1)
        {
            sellOneText.text = string.Empty + sellPrice;
            sellAllText.text = string.Empty + (sellPrice*bagItem.itemNum);
            sellAllBtn.gameObject.SetActive(true);
        }
        else
        {
            sellOneText.text = string.Empty + sellPrice;
            sellAllBtn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The material icon path is built from bagItem.itemId instead of a CSV image column. The
    /// description is decided by several checks in turn, and a later matching check overrides an
    /// earlier one.
    /// </summary>
    public void initMaterialDetail()
    {
        var list = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("material");
        for (int i = 0; i < list.Count; i++)
        {
            var dict = list[i];
            if (PersistentSingleton<SDDataManager>.Instance.getInteger(dict["id"]) == bagItem.itemId)
            {
                itemImg.sprite = Resources.Load<Sprite>(("Sprites/Material_assets/material") + bagItem.itemId);
                itemName.text = SDGameManager.T(dict["name"]);
                int rarity = PersistentSingleton<SDDataManager>.Instance.getInteger(dict["rarity"]);
                frameImg.sprite = PersistentSingleton<SLEffectManager>.Instance.equipFrameSps[rarity - 1];
                levelText.text = "LV." + bagItem.itemLevel;
                Number numSellPrice = new Number(dict["buyPrice-gold"]);
                sellPrice = numSellPrice/(float) SDConstants.sellPriceRatio;
                if (numSellPrice != 0 && sellPrice <= 0) sellPrice = new Number(1);
                itemType.text = SDGameManager.T("Material");
                itemDes.text = SDGameManager.T("MaterialDesText");
                // A badge gets a description filled in with its rarity number.
                if (dict["materialType"] == "badge")
                {
                    itemDes.text = string.Format(SDGameManager.T("MaterialBadgeDesText"), (object)rarity);
                }

                //5星骑士召唤材料与次数
                if (bagItem.itemId >= 10068 && bagItem.itemId <= 10072)
                {
                    itemDes.text = PersistentSingleton<SDDataManager>.Instance.getFiveRareKnightStoneDes(bagItem.itemId);
                }
                //5星满级骑士觉醒材料
                if (bagItem.itemId == 10073)
                {
                    itemDes.text = SDGameManager.T("五星满级骑士觉醒材料");
                }
                //满星骑士分解后获得觉醒石
                if (bagItem.itemId >= 10025 && bagItem.itemId <= 10035)
                {
                    // Indexes awakeStoneNum, so ids 10025..10035 map to 1..11 stones per copy.
                    itemDes.text = string.Format(SDGameManager.T("分解可获得{0}觉醒石"),
                        (object) awakeStoneNum[bagItem.itemId - 10025]);
                }
                break;
            }
        }

        refreshBtnStates();
        // Clears stale ownership flags first so the summon button below appears again for a knight
        // that is no longer owned.
        checkRareKnightOwnState();
        // Each stone id 10068 to 10072 pairs with its own flag, rareKnight1Owned to
        // rareKnight5Owned in order, and the summon button is shown only while that knight is not
        // marked owned.
        if (bagItem.itemId>=10068 && bagItem.itemId <= 10072)
        {
            if ((bagItem.itemId==10068 && !PersistentSingleton<SDDataManager>.Instance.playerData.rareKnight1Owned) || (bagItem.itemId == 10069 && !PersistentSingleton<SDDataManager>.Instance.playerData.rareKnight2Owned) || (bagItem.itemId == 10070 && !PersistentSingleton<SDDataManager>.Instance.playerData.rareKnight3Owned) || (bagItem.itemId == 10071 && !PersistentSingleton<SDDataManager>.Instance.playerData.rareKnight4Owned) || (bagItem.itemId==10072 && !PersistentSingleton<SDDataManager>.Instance.playerData.rareKnight5Owned))
            {
                summonBtn.gameObject.SetActive(true);
            }
        }

        // Only these ids have entries in awakeStoneNum, so the resolve button, whose handler
        // indexes that array, is offered only for them.
        if (bagItem.itemId>=10025 && bagItem.itemId <= 10035)
        {
            resolveBtn.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Flags can only be cleared here, never set: each rareKnightNOwned flag is reset to false when
    /// checkHeroOwned reports that the matching hero, 10000001 to 10000005, is not owned.
    /// </summary>
    public void checkRareKnightOwnState()
    {
        if (PersistentSingleton<SDDataManager>.Instance.playerData.rareKnight1Owned && !PersistentSingleton<SDDataManager>.Instance.checkHeroOwned(10000001))
        {
            PersistentSingleton<SDDataManager>.Instance.playerData.rareKnight1Owned = false;
        }
        if (PersistentSingleton<SDDataManager>.Instance.playerData.rareKnight2Owned && !PersistentSingleton<SDDataManager>.Instance.checkHeroOwned(10000002))
        {
            PersistentSingleton<SDDataManager>.Instance.playerData.rareKnight2Owned = false;
        }
        if (PersistentSingleton<SDDataManager>.Instance.playerData.rareKnight3Owned && !PersistentSingleton<SDDataManager>.Instance.checkHeroOwned(10000003))
        {
            PersistentSingleton<SDDataManager>.Instance.playerData.rareKnight3Owned = false;
        }
        if (PersistentSingleton<SDDataManager>.Instance.playerData.rareKnight4Owned && !PersistentSingleton<SDDataManager>.Instance.checkHeroOwned(10000004))
        {
            PersistentSingleton<SDDataManager>.Instance.playerData.rareKnight4Owned = false;
        }
        if (PersistentSingleton<SDDataManager>.Instance.playerData.rareKnight5Owned && !PersistentSingleton<SDDataManager>.Instance.checkHeroOwned(10000005))
        {
            PersistentSingleton<SDDataManager>.Instance.playerData.rareKnight5Owned = false;
        }
    }

    /// <summary>
    /// Reads the potion table; the name is a translation key built from the id, and the special
    /// column is parsed before GetPotionDes so the parsed values are current.
    /// </summary>
    public void initPotionDetail()
    {
        var list = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("potion");
        for (int i = 0; i < list.Count; i++)
        {
            var dict = list[i];
            if (PersistentSingleton<SDDataManager>.Instance.getInteger(dict["id"]) == bagItem.itemId)
            {
                itemImg.sprite = Resources.Load<Sprite>(("Sprites/PotionImage/") + dict["image"]);
                itemName.text = SDGameManager.T("POTION_NAME_" + dict["id"]);
                int rarity = PersistentSingleton<SDDataManager>.Instance.getInteger(dict["rarity"]);
                frameImg.sprite = PersistentSingleton<SLEffectManager>.Instance.equipFrameSps[rarity - 1];
                specialStr = dict["special"];
                parseSpecialStr();
                // Unlike the other inits, the level prefix is passed through translation.
                levelText.text = SDGameManager.T("LV.") + bagItem.itemLevel;
                Number numSellPrice = new Number(dict["buyPrice-gold"]);
                sellPrice = numSellPrice/(float) SDConstants.sellPriceRatio;
                if (numSellPrice != 0 && sellPrice <= 0) sellPrice = new Number(1);
                itemType.text = SDGameManager.T("Item");
                itemDes.text = PersistentSingleton<SDDataManager>.Instance.GetPotionDes(SDGameManager.T(dict["des"]), specialStr, true);
                canUseInGame = PersistentSingleton<SDDataManager>.Instance.getInteger(dict["canUseInGame"]) == 1 ? true : false;
                break;
            }
        }

        // For unsellable potions the use button stays hidden. For sellable ones
        // refreshhUseBtnState decides, after refreshBtnStates has set the sell labels.
        if (sellPrice == 0)
        {
            useBtn.gameObject.SetActive(false);
            sellOneTitleText.text = SDGameManager.T("NoSold");
            sellOnePrice.gameObject.SetActive(false);
            sellAllBtn.gameObject.SetActive(false);
        }
        else
        {
            sellOneTitleText.text = SDGameManager.T("Sell1");
            refreshBtnStates();
            sellOnePrice.gameObject.SetActive(true);
            refreshhUseBtnState();
        }
    }

    /// <summary>
    /// Shows the use button only when canUseInGame is false and hides it when it is true.
    /// </summary>
    public void refreshhUseBtnState()
    {
        if (canUseInGame)
        {
            useBtn.gameObject.SetActive(false);
        }
        else
        {
            useBtn.gameObject.SetActive(true);
        }
    }

    public void useBtnTapped()
    {
        showHeroesSelectPanel();
    }

    /// <summary>
    /// Scale is reset to one before the fade-in. The knight-selection flags and UsePotion mode are
    /// set on SDGameManager before heroesInit builds the list, and the scroll position is then
    /// reset.
    /// </summary>
    public void showHeroesSelectPanel()
    {
        heroesSelectPanel.localScale = Vector3.one;
        PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(heroesSelectPanel);

        PersistentSingleton<SDGameManager>.Instance.isSelectKnight = true;
        PersistentSingleton<SDGameManager>.Instance.knightSelectType = SDConstants.KnightSelectType.UsePotion;
        SDHeroesSelect select = heroesSelectPanel.GetComponent<SDHeroesSelect>();
        select.heroesInit();
        select.resetScollViewPosition();
    }

    /// <summary>
    /// The preview gain is computed before the confirm popup and wrapped in a colour tag inside the
    /// UsePotionHint text. Nothing changes until the player confirms.
    /// </summary>
    public void useOnePotionBtnTapped(int heroHashcode, string knightName)
    {
        Number addNum = getKnightDataAddNumByUsePowerUpStone(heroHashcode);
        
        string specialText = "<color=#ffdf2c>"+addNum+"</color>";
        string tipText = string.Format(SDGameManager.T("UsePotionHint"), itemName.text, knightName, specialText);
        SLPopoutController.CreatePopoutAlert(string.Empty, tipText, 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimOrCancel, ((SLPopoutController c, SLPopoutController.PopoutWindowAlertActionType actionType) =>
        {
            if (actionType == SLPopoutController.PopoutWindowAlertActionType.OnConfirm)
            {
                // On confirm the local count and stored count both drop by one. The panel is
                // closed when the stack is used up, and the stat or exp gain is applied afterwards
                // using the potion fields still held by this object.
                bagItem.itemNum -= 1;
                PersistentSingleton<SDDataManager>.Instance.consumePotion(bagItem.itemId, 1);
                if (bagItem.itemNum <= 0)
                {
                    closeBtnTapped();
                }
                else
                {
                    refreshBtnStates();
                }
                //使用药剂提升英雄属性
                usePotionToStrenthenHero(heroHashcode);
                string alertMessage = SDGameManager.T("UseSuccess");
                SLPopoutController.CreatePopoutMessage(alertMessage, SDConstants.CommonAlertType.ErrorAlert, null);
            }
        }), "con");  
    }

    /// <summary>
    /// Rebuilds the hero twice from the same base data plus earlier potion additions and relic
    /// effects, once as is and once with param added to the chosen stat. It returns the difference,
    /// so the preview includes relic scaling rather than the raw param.
    /// </summary>
    public Number getKnightDataAddNumByUsePowerUpStone(int heroHashcode)
    {
        var knight1 = PersistentSingleton<SDDataManager>.Instance.GetHeroOwnedByHashcode(heroHashcode);        //编辑器中的骑士数据
        int id = PersistentSingleton<SDDataManager>.Instance.getHeroIdByHashCode(heroHashcode);
        int career = PersistentSingleton<SDDataManager>.Instance.getHeroCareerById(id);
        // Stats come from the hero's data at its star upgrade count, with the potion bonuses
        // stored on the owned hero added on top.
        var knightData = PersistentSingleton<SDDataManager>.Instance.GetHeroDataByID(id, knight1.starNumUpgradeTimes); //.ROHeroData骑士数据

        Number hp = knightData.hp + new Number(knight1.n_hpPotionAdd);
        Number str = knightData.str + new Number(knight1.n_strPotionAdd);
        Number mgDamage = knightData.mgDamage + new Number(knight1.n_mgDamagePotionAdd);
        Number mp = knightData.mp + new Number(knight1.n_mpPotionAdd);

        // Level is derived from stored exp, so the scratch heroes match the hero's current level.
        int level = PersistentSingleton<SDDataManager>.Instance.getLevelByExp(new Number(knight1.n_exp));
        originTrainHero.initHeroData((SDConstants.CareerType)career, level, knightData.starNum, hp, str, 0, 0, 0, 0, 0, 0, 0, Number.Zero, mgDamage, 0, mp, Number.Zero, id, string.Empty, knight1.wakeNum);
        originTrainHero.addRelicEffect();

        if (potionFuncionName == "addHPPermanent")
        {
            afterTrainHero.initHeroData((SDConstants.CareerType)career, level, knightData.starNum, hp + param, str, 0, 0, 0, 0, 0, 0, 0, Number.Zero, mgDamage, 0, mp, Number.Zero, id, string.Empty, knight1.wakeNum);
            afterTrainHero.addRelicEffect();
            return afterTrainHero.HP - originTrainHero.HP;
        }
        else if (potionFuncionName == "addSTRPermanent")
        {
            afterTrainHero.initHeroData((SDConstants.CareerType)career, level, knightData.starNum, hp, str + param, 0, 0, 0, 0, 0, 0, 0, Number.Zero, mgDamage, 0, mp, Number.Zero, id, string.Empty, knight1.wakeNum);
            afterTrainHero.addRelicEffect();
            return afterTrainHero.STR - originTrainHero.STR;
        }
        else if (potionFuncionName == "addDEFPermanent")
        {
            // The defence slot is 0 for the original hero and param for the trained one, so the
            // difference is what param alone gives after relic effects.
            afterTrainHero.initHeroData((SDConstants.CareerType)career, level, knightData.starNum, hp, str, param, 0, 0, 0, 0, 0, 0, Number.Zero, mgDamage, 0, mp, Number.Zero, id, string.Empty, knight1.wakeNum);
            afterTrainHero.addRelicEffect();
            return new Number(afterTrainHero.DEF - originTrainHero.DEF);
        }
        else if (potionFuncionName == "addMPPermanent")
        {
            afterTrainHero.initHeroData((SDConstants.CareerType)career, level, knightData.starNum, hp, str, 0, 0, 0, 0, 0, 0, 0, Number.Zero, mgDamage, 0, mp + param, Number.Zero, id, string.Empty, knight1.wakeNum);
            afterTrainHero.addRelicEffect();
            return afterTrainHero.MP - originTrainHero.MP;
        }
        else if (potionFuncionName == "addMgDamagePermanent")
        {
            afterTrainHero.initHeroData((SDConstants.CareerType)career, level, knightData.starNum, hp, str, 0, 0, 0, 0, 0, 0, 0, Number.Zero, mgDamage + param, 0, mp, Number.Zero, id, string.Empty, knight1.wakeNum);
            afterTrainHero.addRelicEffect();
            return afterTrainHero.MGDamage - originTrainHero.MGDamage;
        }
        else if (potionFuncionName == "addExp")
        {
            return new Number(string.Empty + param);
        }
        // Any other function name previews a fixed 100.
        return new Number(100);
    }

    /// <summary>
    /// Applies param to the stat named by potionFuncionName through SDDataManager; an unrecognised
    /// name changes nothing.
    /// </summary>
    public void usePotionToStrenthenHero(int heroHashcode)
    {
        if (potionFuncionName == "addHPPermanent")
        {
            PersistentSingleton<SDDataManager>.Instance.addHeroPermanentHp(heroHashcode, new Number(string.Empty + param));
        }
        else if (potionFuncionName == "addSTRPermanent")
        {
            PersistentSingleton<SDDataManager>.Instance.addHeroPermanentStr(heroHashcode, new Number(string.Empty + param));
        }
        else if (potionFuncionName == "addDEFPermanent")
        {
            PersistentSingleton<SDDataManager>.Instance.addHeroPermanentDef(heroHashcode, new Number(string.Empty + param));
        }
        else if (potionFuncionName == "addMPPermanent")
        {
            PersistentSingleton<SDDataManager>.Instance.addHeroPermanentMp(heroHashcode, new Number(string.Empty + param));
        }
        else if (potionFuncionName == "addMgDamagePermanent")
        {
            PersistentSingleton<SDDataManager>.Instance.addHeroPermanentMgDamage(heroHashcode, new Number(string.Empty + param));
        }
        else if (potionFuncionName == "addExp")
        {
            PersistentSingleton<SDDataManager>.Instance.addKnightExp(heroHashcode, new Number(string.Empty + param));
        }
    }

    /// <summary>
    /// Returns early for unsellable items or an empty stack. Otherwise it removes one unit from
    /// bagItem and from stored data, then closes the panel or refreshes the labels, and only after
    /// that adds sellPrice coins and shows the message.
    /// </summary>
    public void sellOneBtnTapped()
    {
        if (sellPrice == 0 || bagItem.itemNum <= 0)
        {
            return;
        }
        bagItem.itemNum -= 1;
        if (type == SDConstants.BagItemsType.Armor)
        {
            // Equipment sales pass itemUpLv so the data manager can identify the exact stack;
            // potions and materials are consumed by id alone.
            PersistentSingleton<SDDataManager>.Instance.sellArmor(bagItem.itemId, bagItem.itemUpLv, 1);
        }
        else if (type == SDConstants.BagItemsType.Handheld)
        {
            PersistentSingleton<SDDataManager>.Instance.sellHandheld(bagItem.itemId, bagItem.itemUpLv, 1);
        }
        else if (type == SDConstants.BagItemsType.Sword)
        {
            PersistentSingleton<SDDataManager>.Instance.sellHandheld(bagItem.itemId, bagItem.itemUpLv, 1);
        }
        else if (type == SDConstants.BagItemsType.Shield)
        {
            PersistentSingleton<SDDataManager>.Instance.sellHandheld(bagItem.itemId, bagItem.itemUpLv, 1);
        }
        else if (type == SDConstants.BagItemsType.Stone)
        {
            PersistentSingleton<SDDataManager>.Instance.sellStone(bagItem.itemId, bagItem.itemUpLv, 1);
        }
        else if (type == SDConstants.BagItemsType.Prop)
        {
            PersistentSingleton<SDDataManager>.Instance.consumePotion(bagItem.itemId, 1);
        }
        else if (type == SDConstants.BagItemsType.Material)
        {
            PersistentSingleton<SDDataManager>.Instance.consumeMaterial(bagItem.itemId, 1);
        }
        if (bagItem.itemNum <= 0)
        {
            closeBtnTapped();
        }
        else
        {
            refreshBtnStates();
        }
        PersistentSingleton<SDDataManager>.Instance.AddCoin(sellPrice);
        string text = SDGameManager.T("GetCoins") + " " + sellPrice;
        SLPopoutController.CreatePopoutMessage(text, SDConstants.CommonAlertType.ErrorAlert, null);
    }

    /// <summary>
    /// Sells the whole stack at the cached unit price, for example 4 items at 5 coins give 20
    /// coins, and then closes with the fade-out animation.
    /// </summary>
    public void sellAllBtnTapped()
    {
        if (type == SDConstants.BagItemsType.Armor)
        {
            PersistentSingleton<SDDataManager>.Instance.sellArmor(bagItem.itemId, bagItem.itemUpLv, bagItem.itemNum);
        }
        else if (type == SDConstants.BagItemsType.Handheld)
        {
            PersistentSingleton<SDDataManager>.Instance.sellHandheld(bagItem.itemId, bagItem.itemUpLv, bagItem.itemNum);
        }
        else if (type == SDConstants.BagItemsType.Sword)
        {
            PersistentSingleton<SDDataManager>.Instance.sellHandheld(bagItem.itemId, bagItem.itemUpLv, bagItem.itemNum);
        }
        else if (type == SDConstants.BagItemsType.Shield)
        {
            PersistentSingleton<SDDataManager>.Instance.sellHandheld(bagItem.itemId, bagItem.itemUpLv, bagItem.itemNum);
        }
        else if (type == SDConstants.BagItemsType.Stone)
        {
            PersistentSingleton<SDDataManager>.Instance.sellStone(bagItem.itemId, bagItem.itemUpLv, bagItem.itemNum);
        }
        else if (type == SDConstants.BagItemsType.Prop)
        {
            PersistentSingleton<SDDataManager>.Instance.consumePotion(bagItem.itemId, bagItem.itemNum);
        }
        else if (type == SDConstants.BagItemsType.Material)
        {
            PersistentSingleton<SDDataManager>.Instance.consumeMaterial(bagItem.itemId, bagItem.itemNum);
        }
        // The total uses bagItem.itemNum as it was before the sale, since this method does not
        // change it.
        PersistentSingleton<SDDataManager>.Instance.AddCoin(sellPrice*bagItem.itemNum);
        string text = SDGameManager.T("GetCoins") + sellPrice*bagItem.itemNum;
        SLPopoutController.CreatePopoutMessage(text, SDConstants.CommonAlertType.ErrorAlert, null);
        closeBtnTapped();
    }

    /// <summary>
    /// Recomputes the price from the table's buy price instead of using the cached sellPrice, and
    /// closes without animation.
    /// </summary>
    public void quickSellAllBtnTapped()
    {
        Number buyPrice = Number.Zero;
        if (type == SDConstants.BagItemsType.Armor)
        {
            PersistentSingleton<SDDataManager>.Instance.sellArmor(bagItem.itemId, bagItem.itemUpLv, bagItem.itemNum);
            buyPrice = PersistentSingleton<SDDataManager>.Instance.getItemBuyPrice("armor", bagItem.itemId);
        }
        else if (type == SDConstants.BagItemsType.Handheld)
        {
            PersistentSingleton<SDDataManager>.Instance.sellHandheld(bagItem.itemId, bagItem.itemUpLv, bagItem.itemNum);
            buyPrice = PersistentSingleton<SDDataManager>.Instance.getItemBuyPrice("handheld", bagItem.itemId);
        }
        else if (type == SDConstants.BagItemsType.Sword)
        {
            PersistentSingleton<SDDataManager>.Instance.sellHandheld(bagItem.itemId, bagItem.itemUpLv, bagItem.itemNum);
            buyPrice = PersistentSingleton<SDDataManager>.Instance.getItemBuyPrice("handheld", bagItem.itemId);
        }
        else if (type == SDConstants.BagItemsType.Shield)
        {
            PersistentSingleton<SDDataManager>.Instance.sellHandheld(bagItem.itemId, bagItem.itemUpLv, bagItem.itemNum);
            buyPrice = PersistentSingleton<SDDataManager>.Instance.getItemBuyPrice("handheld", bagItem.itemId);
        }
        else if (type == SDConstants.BagItemsType.Stone)
        {
            PersistentSingleton<SDDataManager>.Instance.sellStone(bagItem.itemId, bagItem.itemUpLv, bagItem.itemNum);
            buyPrice = PersistentSingleton<SDDataManager>.Instance.getItemBuyPrice("stone", bagItem.itemId);
        }
        else if (type == SDConstants.BagItemsType.Prop)
        {
            PersistentSingleton<SDDataManager>.Instance.consumePotion(bagItem.itemId, bagItem.itemNum);
            buyPrice = PersistentSingleton<SDDataManager>.Instance.getItemBuyPrice("potion", bagItem.itemId);
        }
        else if (type == SDConstants.BagItemsType.Material)
        {
            PersistentSingleton<SDDataManager>.Instance.consumeMaterial(bagItem.itemId, bagItem.itemNum);
            buyPrice = PersistentSingleton<SDDataManager>.Instance.getItemBuyPrice("material", bagItem.itemId);
        }
        // The unit price here is buyPrice divided by sellPriceRatio, without the raise to 1 that
        // the init methods apply. For example, with a ratio of 4, a buy price of 40 and 3 items,
        // the player gets 30 coins.
        Number getSellPrice = (buyPrice/(float) SDConstants.sellPriceRatio)*bagItem.itemNum;
        PersistentSingleton<SDDataManager>.Instance.AddCoin(getSellPrice);
        string text = SDGameManager.T("GetCoins") + " " + getSellPrice;
        SLPopoutController.CreatePopoutMessage(text, SDConstants.CommonAlertType.ErrorAlert, null);
        closeWithNoAnim();
    }

    /// <summary>
    /// The special string has the form "name:value". A string without a colon throws on parts[1].
    /// </summary>
    public void parseSpecialStr()
    {
        // The potion amount is scaled by the same percentage getMgDmgPerc returns.
        int mgDmgPerc = PersistentSingleton<SDDataManager>.Instance.getMgDmgPerc();
        
        string[] parts;
        parts = specialStr.Split(':');
        potionFuncionName = parts[0];
        param = PersistentSingleton<SDDataManager>.Instance.getInteger(parts[1]);

        // For example, a special string of addHPPermanent:50 with a percentage of 10 gives
        // RoundToInt(50 * 1.1) = 55.
        param = Mathf.RoundToInt(param*(1f+mgDmgPerc/100f));     //药剂增益
    }

    /// <summary>
    /// Every listed column must be in the row, because the Dictionary indexer throws
    /// KeyNotFoundException for a missing key. Values are converted with getInteger, and
    /// hpRegenPerTurn is converted with Number.
    /// </summary>
    public void setStatus(Dictionary<string,string> s)
    {
        int cri = PersistentSingleton<SDDataManager>.Instance.getInteger((s["cri"]).ToString());
        int criDamage = PersistentSingleton<SDDataManager>.Instance.getInteger((s["criDamage"]).ToString());
        int dodge = PersistentSingleton<SDDataManager>.Instance.getInteger((s["dodge"]).ToString());
        int dmgReduction = PersistentSingleton<SDDataManager>.Instance.getInteger((s["dmgReduction"]).ToString());
        int dmgReflection = PersistentSingleton<SDDataManager>.Instance.getInteger((s["dmgReflection"]).ToString());
        int goldRate = PersistentSingleton<SDDataManager>.Instance.getInteger((s["goldRate"]).ToString());
        int mgRate = PersistentSingleton<SDDataManager>.Instance.getInteger((s["mgRate"]).ToString());
        Number hpRegenPerTurn = new Number((s["hpRegenPerTurn"]).ToString());
        itemDes.text = PersistentSingleton<SDDataManager>.Instance.GetEquipDes(cri, criDamage, dodge, dmgReduction, dmgReflection, mgRate, hpRegenPerTurn);
        // When GetEquipDes yields an empty string, the generic EquipDesText description is used
        // instead.
        if (itemDes.text == string.Empty)
        {
            itemDes.text = SDGameManager.T("EquipDesText");
        }
    }

    /// <summary>
    /// A summon needs at least 50 stones. Each stone id 10068 to 10072 maps in order to hero id
    /// 10000001 to 10000005. The button is hidden after a summon, and the panel stays open even if
    /// the count reaches zero.
    /// </summary>
    public void summonBtnTapped()
    {
        if (bagItem.itemNum >= 50)
        {
            PersistentSingleton<SDDataManager>.Instance.consumeMaterial(bagItem.itemId, 50);
            // The open panel's count and sell labels follow, so a sale afterwards sells only what
            // is left.
            bagItem.itemNum -= 50;
            refreshBtnStates();
            int rareKnightId = 0;
            if (bagItem.itemId == 10068)
            {
                rareKnightId = 10000001;
            }
            else if (bagItem.itemId == 10069)
            {
                rareKnightId = 10000002;
            }
            else if (bagItem.itemId == 10070)
            {
                rareKnightId = 10000003;
            }
            else if (bagItem.itemId == 10071)
            {
                rareKnightId = 10000004;
            }
            else if (bagItem.itemId == 10072)
            {
                rareKnightId = 10000005;
            }
            getRareKnigts(rareKnightId);
            summonBtn.gameObject.SetActive(false);
        }
        else
        {
            // With fewer than 50 stones nothing is consumed and only the NeedSummonStoneNum
            // message is shown.
            string str = SDGameManager.T("NeedSummonStoneNum");
            SLPopoutController.CreatePopoutMessage(str, SDConstants.CommonAlertType.ErrorAlert, null);
        }
    }

    /// <summary>
    /// Resolves the whole stack into material 10073. For example, 4 copies of id 10027 read
    /// awakeStoneNum[2], which is 3, and give 12. The index is only valid for ids 10025 to 10035,
    /// the only ids for which the resolve button is shown.
    /// </summary>
    public void resolveBtnTapped()
    {
        int getAwakeStone = awakeStoneNum[bagItem.itemId - 10025]*bagItem.itemNum;
        PersistentSingleton<SDDataManager>.Instance.consumeMaterial(bagItem.itemId, bagItem.itemNum);
        PersistentSingleton<SDDataManager>.Instance.addMaterial(10073, getAwakeStone);
        string str = PersistentSingleton<SDDataManager>.Instance.getMaterialNameById(10073) +"+" + getAwakeStone;
        SLPopoutController.CreatePopoutMessage(str, SDConstants.CommonAlertType.ErrorAlert, null);
        closeWithNoAnim();
    }

    /// <summary>
    /// Runs the reveal sequence as a coroutine on this component, so Unity stops it if this
    /// GameObject is deactivated before it finishes.
    /// </summary>
    public void getRareKnigts(int rareKnightId)
    {
        StartCoroutine(IEGet5StarKnight(rareKnightId));
    }

    /// <summary>
    /// Fades in the summon animation and waits 1.5 seconds, then opens the hero info panel for the
    /// new knight at level 1 with 1 exp and calls getRareKnigts on it. After one more second the
    /// animation is hidden.
    /// </summary>
    public IEnumerator IEGet5StarKnight(int rareKnightId)
    {
        getKnightAnim.localScale = Vector3.one;
        PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(getKnightAnim);
        yield return new WaitForSeconds(1.5f);
        PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(rareHeroInfoPanel);
        RTHeroInfo info = rareHeroInfoPanel.GetComponent<RTHeroInfo>();
        info.currentSelectHeroId = rareKnightId;
        info.currentSelectHeroExp = new Number(1);
        info.currentSelectHeroLv = 1;
        info.initHeroInfoPanel();
        info.getRareKnigts();
        yield return new WaitForSeconds(1);
        PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(getKnightAnim);
    }
}
