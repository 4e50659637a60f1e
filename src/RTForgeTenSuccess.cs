/*
 * Rolls ten random forge results in one category, shows them in the item slots and adds each one
 * to the player's stock through SDDataManager. It then offers a one-tap sale of the rarity-1
 * results. initForgeTenSuccessPanel picks the roll method from forgeType, adds 10 to the forge
 * counters and shows quickSellBtn. Each roll method builds a weighted pool from that category's
 * CSV rows at forgeLevel, draws ten times and adds the sell prices of rarity-1 draws into
 * allRarity1Price. quickSellRarity1Items must follow a roll in the same category, because it pays
 * out that stored total and rereads the slots to remove what it sells.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using GameDataEditor;
using DG.Tweening;
using UnityEngine.UI;

public class RTForgeTenSuccess : MonoBehaviour {

    /// <summary>
    /// Chooses which roll and sell methods run. A value that matches none of the four branches
    /// rolls nothing, but the sale button is still shown.
    /// </summary>
    public SDConstants.ForgeType forgeType;


    /// <summary>
    /// Only CSV rows whose level column equals this value can be drawn. It is also passed when
    /// handhelds, armor and stones are added to stock.
    /// </summary>
    public int forgeLevel;
    /// <summary>
    /// Needs at least ten entries. Every roll shows and fills slots 0 to 9 in order, and every
    /// quick sale reads them again.
    /// </summary>
    public SDSingleEquipItem[] items;

    public RTForgeSuccess forgeSuccess;

    /// <summary>
    /// Overwritten on each draw, so after a roll it holds the type of the tenth item.
    /// </summary>
    public int forgeItemType;

    public Transform quickSellBtn;
    public Text quickSellPrice;

    /// <summary>
    /// Sum of sellPrice over the rarity-1 draws of the latest roll. Each roll resets it to zero,
    /// and a quick sale pays it out in full.
    /// </summary>
    private Number allRarity1Price;

    void Start ()
    {

    }

    /// <summary>
    /// The counters get a flat 10 after the roll returns, one for each draw. Potions feed a
    /// different achievement key than the three equipment kinds.
    /// </summary>
    public void initForgeTenSuccessPanel()
    {
        if (forgeType == SDConstants.ForgeType.Handheld)
        {
            forgeTenHandheld();

            PersistentSingleton<SDDataManager>.Instance.addAchievementDataByType("forgeEquip", 10);
            PersistentSingleton<SDDataManager>.Instance.addTargetForgeNum("handheldAll", 10);
        }
        else if (forgeType == SDConstants.ForgeType.Armor)
        {
            forgeTenArmor();

            PersistentSingleton<SDDataManager>.Instance.addAchievementDataByType("forgeEquip", 10);
            PersistentSingleton<SDDataManager>.Instance.addTargetForgeNum("armorAll", 10);
        }
        else if (forgeType == SDConstants.ForgeType.Stone)
        {
            forgeTenStone();

            PersistentSingleton<SDDataManager>.Instance.addAchievementDataByType("forgeEquip", 10);
            PersistentSingleton<SDDataManager>.Instance.addTargetForgeNum("stoneAll", 10);
        }
        else if (forgeType == SDConstants.ForgeType.Potion)
        {
            forgeTenPotion();

            PersistentSingleton<SDDataManager>.Instance.addAchievementDataByType("forgePotion", 10);
            PersistentSingleton<SDDataManager>.Instance.addTargetForgeNum("potionAll", 10);
        }

        // Shown even when no draw was rarity 1; a sale then pays zero.
        quickSellBtn.gameObject.SetActive(true);
    }

    /// <summary>
    /// Rarity sets how many copies of a row go into the pool, which weights the draw. Rarity 1 gets
    /// 5 copies, rarity 2 or 3 gets 2, rarity 4 or 5 gets 1, and other values get none. With one
    /// row of each rarity the pool holds 11 entries, so a draw lands on rarity 1 with chance 5/11
    /// and on rarity 4 with chance 1/11.
    /// </summary>
    public void forgeTenHandheld()
    {
        List<Dictionary<string, string>> csvList = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("handheld");

        List<Dictionary<string, string>> filterList = new List<Dictionary<string, string>>();

        foreach (Dictionary<string, string> item in csvList)
        {
            int itemLevel = PersistentSingleton<SDDataManager>.Instance.getInteger(item["level"]);

            if (itemLevel == forgeLevel)
            {
                int itemRarity = PersistentSingleton<SDDataManager>.Instance.getInteger(item["rarity"]);

                if (itemRarity == 1)
                {
                    filterList.Add(item);
                    filterList.Add(item);
                    filterList.Add(item);
                    filterList.Add(item);
                    filterList.Add(item);
                }
                else if (itemRarity == 2)
                {
                    filterList.Add(item);
                    filterList.Add(item);
                }
                else if (itemRarity == 3)
                {
                    filterList.Add(item);
                    filterList.Add(item);
                }
                else if (itemRarity == 4)
                {
                    filterList.Add(item);
                }
                else if (itemRarity == 5)
                {
                    // Rarity-5 rows with id 9999 never enter the handheld pool.
                    if (PersistentSingleton<SDDataManager>.Instance.getInteger(item["id"]) != 9999)
                    {
                        filterList.Add(item);
                    }
                }
            }
        }

        allRarity1Price = Number.Zero;

        // Draws are made with replacement, so the same row can come up several times. The pool
        // must not be empty: Random.Range(0, 0) returns 0, and indexing an empty list throws.
        for (int i = 0; i < 10; i ++ )
        {
            items[i].gameObject.SetActive(true);
            // Integer Random.Range excludes its upper bound, so any pool index from 0 to Count - 1
            // can be drawn.
            int random = UnityEngine.Random.Range(0, filterList.Count);
            Dictionary<string, string> item = filterList[random];

            int itemId = PersistentSingleton<SDDataManager>.Instance.getInteger(item["id"]);

            forgeItemType = (int)PersistentSingleton<SDDataManager>.Instance.getHandheldTypeByString(item["type"]);

            // itemRarity and sellPrice are read from the slot after this call fills it, not from
            // the CSV row.
            items[i].InitHandheld(itemId, true);

            if (items[i].itemRarity == 1)
            {
                allRarity1Price += items[i].sellPrice;
            }

            // Each draw goes into stock at once, so duplicate draws are added separately.
            PersistentSingleton<SDDataManager>.Instance.addHandheld(itemId, forgeLevel, 0, forgeItemType, 1);


            // Only handheld draws update this counter, which is kept per type and level.
            PersistentSingleton<SDDataManager>.Instance.addTargetForgeWeaponNum((SDConstants.HandheldType)forgeItemType, forgeLevel, 1);
        }

        // Shows the total that quickSellRarity1Items will pay.
        quickSellPrice.text = "" + allRarity1Price;
    }

    /// <summary>
    /// Uses the same weighted pool and ten-draw loop as forgeTenHandheld, over the armor table.
    /// Here every rarity-5 row enters the pool.
    /// </summary>
    public void forgeTenArmor()
    {
        List<Dictionary<string, string>> csvList = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("armor");
        List<Dictionary<string, string>> filterList = new List<Dictionary<string, string>>();

        foreach (Dictionary<string, string> item in csvList)
        {
            int itemLevel = PersistentSingleton<SDDataManager>.Instance.getInteger(item["level"]);

            if (itemLevel == forgeLevel)
            {
                int itemRarity = PersistentSingleton<SDDataManager>.Instance.getInteger(item["rarity"]);

                if (itemRarity == 1)
                {
                    filterList.Add(item);
                    filterList.Add(item);
                    filterList.Add(item);
                    filterList.Add(item);
                    filterList.Add(item);
                }
                else if (itemRarity == 2)
                {
                    filterList.Add(item);
                    filterList.Add(item);
                }
                else if (itemRarity == 3)
                {
                    filterList.Add(item);
                    filterList.Add(item);
                }
                else if (itemRarity == 4)
                {
                    filterList.Add(item);
                }
                else if (itemRarity == 5)
                {
                    filterList.Add(item);
                }
            }
        }

        allRarity1Price = Number.Zero;

        for (int i = 0; i < 10; i++)
        {
            items[i].gameObject.SetActive(true);
            int random = UnityEngine.Random.Range(0, filterList.Count);
            Dictionary<string, string> item = filterList[random];


            int itemId = PersistentSingleton<SDDataManager>.Instance.getInteger(item["id"]);

            forgeItemType = (int)PersistentSingleton<SDDataManager>.Instance.getArmorTypeByString(item["type"]);

            items[i].InitArmor(itemId, true);

            if (items[i].itemRarity == 1)
            {
                allRarity1Price += items[i].sellPrice;
            }

            PersistentSingleton<SDDataManager>.Instance.addArmor(itemId, forgeLevel, 0, forgeItemType, 1);
        }

        quickSellPrice.text = "" + allRarity1Price;
    }

    /// <summary>
    /// Uses the same weighting as armor, over the stone table.
    /// </summary>
    public void forgeTenStone()
    {
        List<Dictionary<string, string>> csvList = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("stone");
        List<Dictionary<string, string>> filterList = new List<Dictionary<string, string>>();

        foreach (Dictionary<string, string> item in csvList)
        {
            int itemLevel = PersistentSingleton<SDDataManager>.Instance.getInteger(item["level"]);

            if (itemLevel == forgeLevel)
            {
                int itemRarity = PersistentSingleton<SDDataManager>.Instance.getInteger(item["rarity"]);

                if (itemRarity == 1)
                {
                    filterList.Add(item);
                    filterList.Add(item);
                    filterList.Add(item);
                    filterList.Add(item);
                    filterList.Add(item);
                }
                else if (itemRarity == 2)
                {
                    filterList.Add(item);
                    filterList.Add(item);
                }
                else if (itemRarity == 3)
                {
                    filterList.Add(item);
                    filterList.Add(item);
                }
                else if (itemRarity == 4)
                {
                    filterList.Add(item);
                }
                else if (itemRarity == 5)
                {
                    filterList.Add(item);
                }
            }
        }

        allRarity1Price = Number.Zero;

        for (int i = 0; i < 10; i++)
        {
            items[i].gameObject.SetActive(true);
            int random = UnityEngine.Random.Range(0, filterList.Count);
            Dictionary<string, string> item = filterList[random];

            int itemId = PersistentSingleton<SDDataManager>.Instance.getInteger(item["id"]);

            forgeItemType = (int)PersistentSingleton<SDDataManager>.Instance.getStoneTypeByString(item["type"]);

            items[i].InitStone(itemId, true);

            if (items[i].itemRarity == 1)
            {
                allRarity1Price += items[i].sellPrice;
            }

            PersistentSingleton<SDDataManager>.Instance.addStone(itemId, forgeLevel, 0, forgeItemType, 1);
        }

        quickSellPrice.text = "" + allRarity1Price;
    }

    /// <summary>
    /// Potions are not weighted by rarity. Each row at forgeLevel that showPermanetPotion accepts
    /// enters the pool once, so every qualifying row is equally likely.
    /// </summary>
    public void forgeTenPotion()
    {
        List<Dictionary<string, string>> csvList = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("potion");
        List<Dictionary<string, string>> filterList = new List<Dictionary<string, string>>();

        foreach (Dictionary<string, string> item in csvList)
        {
            int itemLevel = PersistentSingleton<SDDataManager>.Instance.getInteger(item["level"]);

            if (itemLevel == forgeLevel)
            {
                if (PersistentSingleton<SDDataManager>.Instance.showPermanetPotion(item["id"]))
                {
                    filterList.Add(item);
                }
            }
        }

        allRarity1Price = Number.Zero;

        for (int i = 0; i < 10; i++)
        {
            items[i].gameObject.SetActive(true);
            int random = UnityEngine.Random.Range(0, filterList.Count);
            Dictionary<string, string> item = filterList[random];

            int itemId = PersistentSingleton<SDDataManager>.Instance.getInteger(item["id"]);

            // Only a column value of exactly 1 counts as true; any other number gives false.
            bool canUseInGame = PersistentSingleton<SDDataManager>.Instance.getInteger(item["canUseInGame"]) == 1 ? true : false;

            items[i].InitPotion(itemId, true);

            if (items[i].itemRarity == 1)
            {
                allRarity1Price += items[i].sellPrice;
            }

            // Unlike the equipment kinds, potions are stocked by id and this flag, without
            // forgeLevel.
            PersistentSingleton<SDDataManager>.Instance.addPotion(itemId, canUseInGame, 1);
        }

        quickSellPrice.text = "" + allRarity1Price;
    }


    /// <summary>
    /// forgeType should still hold the value used for the roll, because the sale reads the slots
    /// and the total that roll left behind. The button is hidden afterwards so the same total
    /// cannot be paid twice through it.
    /// </summary>
    public void quickSellRarity1Items()
    {

        if (forgeType == SDConstants.ForgeType.Handheld)
        {
            quickSellRarity1Handheld();
        }
        else if (forgeType == SDConstants.ForgeType.Armor)
        {
            quickSellRarity1Armor();
        }
        else if (forgeType == SDConstants.ForgeType.Stone)
        {
            quickSellRarity1Stone();
        }
        else if (forgeType == SDConstants.ForgeType.Potion)
        {
            quickSellRarity1Potion();
        }

        quickSellBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each rarity-1 slot is hidden and one of its item is sold. The coins come from the stored
    /// total rather than a new sum over the slots, so both depend on the slots being unchanged
    /// since the roll. For example, three rarity-1 draws priced 20, 20 and 35 remove three items
    /// and pay 75.
    /// </summary>
    public void quickSellRarity1Handheld()
    {
        for (int i = 0; i < 10; i++)
        {
            if (items[i].itemRarity == 1)
            {
                items[i].gameObject.SetActive(false);
                PersistentSingleton<SDDataManager>.Instance.sellHandheld(items[i].itemId, 0, 1);
            }
        }


        PersistentSingleton<SDDataManager>.Instance.AddCoin(allRarity1Price);
        string message = SDGameManager.T("GetCoins") + " " + allRarity1Price;
        SLPopoutController.CreatePopoutMessage(message, 901);
    }

    public void quickSellRarity1Armor()
    {
        for (int i = 0; i < 10; i++)
        {
            if (items[i].itemRarity == 1)
            {
                items[i].gameObject.SetActive(false);
                PersistentSingleton<SDDataManager>.Instance.sellArmor(items[i].itemId, 0, 1);
            }
        }

        PersistentSingleton<SDDataManager>.Instance.AddCoin(allRarity1Price);
        string message = SDGameManager.T("GetCoins") + " " + allRarity1Price;
        SLPopoutController.CreatePopoutMessage(message, 901);
    }

    public void quickSellRarity1Stone()
    {
        for (int i = 0; i < 10; i++)
        {
            if (items[i].itemRarity == 1)
            {
                items[i].gameObject.SetActive(false);
                PersistentSingleton<SDDataManager>.Instance.sellStone(items[i].itemId, 0, 1);
            }
        }

        PersistentSingleton<SDDataManager>.Instance.AddCoin(allRarity1Price);
        string message = SDGameManager.T("GetCoins") + " " + allRarity1Price;
        SLPopoutController.CreatePopoutMessage(message, 901);
    }

    /// <summary>
    /// Rarity-1 potions go through consumePotion instead of a sell call; the payout is the same
    /// stored total.
    /// </summary>
    public void quickSellRarity1Potion()
    {
        for (int i = 0; i < 10; i++)
        {
            if (items[i].itemRarity == 1)
            {
                items[i].gameObject.SetActive(false);
                PersistentSingleton<SDDataManager>.Instance.consumePotion(items[i].itemId, 1);
            }
        }

        PersistentSingleton<SDDataManager>.Instance.AddCoin(allRarity1Price);
        string message = SDGameManager.T("GetCoins") + " " + allRarity1Price;
        SLPopoutController.CreatePopoutMessage(message, 901);
    }


     /// <summary>
     /// Fades the panel out through UIEffectManager instead of deactivating it directly.
     /// </summary>
     public void closeBtnTapped()
    {
        PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut( transform);
        
    }
    
}
