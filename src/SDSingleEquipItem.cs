/*
 * A Unity UI component for one item slot, used both in a forge-results list and in a store. An
 * Init method fills the slot from a CSV table row: it sets the item type, icon, name, level, frame
 * and prices, and the buy button's state from isSold. The tap handlers read that state. BtnTapped
 * opens the forge detail panel, StoreItemDetailBtnTapped opens the store detail panel, and
 * buyBtnTapped charges the player and grants the item through SDDataManager. Run an Init method
 * before any tap, because every handler branches on type and reads itemId and the prices.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SDSingleEquipItem : MonoBehaviour
{
	/// <summary>
	/// Passed to setGoodSold on purchase, so the store can show this slot as sold the next time
	/// updateGoods rebuilds it.
	/// </summary>
	public int itemIndex;
	public Image itemImg;
	public Text levelText;
	public Text itemName;
	public Text buyPriceText;
	public Button buyButton;

	public Image frameImg;

	/// <summary>
	/// Set by each Init method and used by every tap handler to pick its branch. Until an Init
	/// runs, it keeps whatever value the inspector gave it.
	/// </summary>
	public SDConstants.ForgeType type;
	/// <summary>
	/// 装备id
	/// </summary>
	public int itemId;
	public int itemHashcode;
	public int itemRarity;
	public int itemLevel;
	public int itemType;

	/// <summary>
	/// sellPrice is the table's gold price divided by SDConstants.sellPriceRatio, raised to at
	/// least 1. buyPrice is the coin (or elf stone) cost checked in buyBtnTapped.
	/// </summary>
	public Number sellPrice;
	public Number buyPrice;
	/// <summary>
	/// The gem cost used by the equipment purchase branch. It is derived from buyPrice for
	/// equipment and potions, and read from its own column for materials.
	/// </summary>
	public int buyGemPrice;

    /// <summary>
    /// Loaded from the table's canUseInGame column, where 1 means true. It is handed to addPotion
    /// when a potion is bought.
    /// </summary>
    public bool canUseInGame = false;

	/// <summary>
	/// 是否已购买
	/// </summary>
	public bool isSold = false;

	/// <summary>
	/// These panel references are filled lazily from the parent hierarchy the first time a handler
	/// needs them, so the slot works without wiring in the inspector.
	/// </summary>
	public RTForgeTenSuccess forgeTenSuccess;
	public RTForgeMaterial forgeMaterial;
	public RTStorePanel storePanel;
	public SLPlayerInfoController playerInfoController;

	void Start ()
    {
	}


    /// <summary>
    /// Opens the forge success panel for this item. It first copies the parent's forge level into
    /// the panel and hides the repeat-forge button, then has the panel build its view for the
    /// item's type.
    /// </summary>
    public void BtnTapped()
    {
        if (forgeTenSuccess == null)
        {
            forgeTenSuccess = GetComponentInParent<RTForgeTenSuccess>();
        }

        // The scale is reset to one before the fade-in, so the panel is visible even if it was
        // hidden by shrinking it to zero.
        forgeTenSuccess.forgeSuccess.transform.localScale = Vector3.one;
        forgeTenSuccess.forgeSuccess.forgeLevel = forgeTenSuccess.forgeLevel;
        PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(forgeTenSuccess.forgeSuccess.transform);
        forgeTenSuccess.forgeSuccess.showRepeatForgeBtn(false, 0);
        // Equipment and potion branches hand this slot to the panel before init, so the panel can
        // refer back to it. The material branch passes only the id. Types with no branch show the
        // panel without filling it.
        if (type == SDConstants.ForgeType.Handheld)
        {
            // 手持
            forgeTenSuccess.forgeSuccess.singleEquipItem = this;
            forgeTenSuccess.forgeSuccess.initHandheldPanel(itemId);
        }
        else if (type == SDConstants.ForgeType.Armor)
        {
            // 护具
            forgeTenSuccess.forgeSuccess.singleEquipItem = this;
            forgeTenSuccess.forgeSuccess.initArmorPanel(itemId);
        }
        else if (type == SDConstants.ForgeType.Stone)
        {
            // 宝石
            forgeTenSuccess.forgeSuccess.singleEquipItem = this;
            forgeTenSuccess.forgeSuccess.initStonePanel(itemId);
        }
        else if (type == SDConstants.ForgeType.Potion)
        {
            // 药水
            forgeTenSuccess.forgeSuccess.singleEquipItem = this;
            forgeTenSuccess.forgeSuccess.initPotionPanel(itemId);
        }
        else if (type == SDConstants.ForgeType.Material)
        {
            // 升级材料
            forgeTenSuccess.forgeSuccess.initMaterialPanel(itemId);
        }

    }

	/// <summary>
	/// Opens the store's detail popup for this slot. Gem and wake stone goods have no detail view,
	/// so the handler returns before touching storePanel.
	/// </summary>
	public void StoreItemDetailBtnTapped()
	{
		if (type == SDConstants.ForgeType.Gem) {
			return;
		}
		if(type == SDConstants.ForgeType.WakeStone)
		{
			return;
		}
		if (storePanel == null) {
			storePanel = GetComponentInParent<RTStorePanel> ();
		}

		storePanel.storeItemDetail.transform.localScale = Vector3.one;
		PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn (storePanel.storeItemDetail.transform);
		// Assigned before initStoreItemDetail so that the detail panel reads this slot's fields
		// when it builds itself.
		storePanel.storeItemDetail.equipItem = this;
		storePanel.storeItemDetail.initStoreItemDetail ();
	}

    /// <summary>
    /// Charges and grants the item according to type. Potions, materials and gems are paid with
    /// coins, wake stones with elf stones, and equipment with gems. Each successful branch marks
    /// the good sold, shows a success popout, refreshes the store goods and increments the target
    /// buy count. A shortfall shows a message instead, and no currency is spent.
    /// </summary>
    public void buyBtnTapped()
    {
        if (type == SDConstants.ForgeType.Potion)
        {
            // Potions are checked against the coin balance first and against bag capacity second.
            // A full bag therefore refuses the purchase without taking coins.
            if (PersistentSingleton<SDDataManager>.Instance.GetCoin() >= buyPrice)
            {
                if (checkBagUpToMaxNum())
                {
                    string popoutContent = SDGameManager.T("Inventory_Full_Buy");
                    SLPopoutController.CreatePopoutMessage(popoutContent, 901);
                }
                else
                {
                    PersistentSingleton<SDDataManager>.Instance.SubCoin(buyPrice);
                    // The good is marked sold before updateGoods runs, so the refreshed list shows
                    // this slot as sold.
                    PersistentSingleton<SDDataManager>.Instance.setGoodSold(itemIndex);
                    PersistentSingleton<SDDataManager>.Instance.addPotion(itemId, this.canUseInGame);
                    string popoutContent = SDGameManager.T("PurchaseSuccess");
                    SLPopoutController.CreatePopoutMessage(popoutContent, 901);
                    if (storePanel == null)
                    {
                        storePanel = GetComponentInParent<RTStorePanel>();
                    }
                    storePanel.updateGoods();
                    PersistentSingleton<SDDataManager>.Instance.addTargetBuyNum();
                }
            }
            else
            {
                string popoutContent = SDGameManager.T("CoinsNotEnough");
                SLPopoutController.CreatePopoutMessage(popoutContent, 901);
            }

        }
        else if (type == SDConstants.ForgeType.Material)
        {
            // Materials skip the bag-capacity check; checkBagUpToMaxNum returns false for them
            // anyway. The coin price here is ten times the table price (see InitMaterial).
            if (PersistentSingleton<SDDataManager>.Instance.GetCoin() >= buyPrice)
            {

                PersistentSingleton<SDDataManager>.Instance.SubCoin(buyPrice);
                PersistentSingleton<SDDataManager>.Instance.setGoodSold(itemIndex);
                // Grants ten units, which matches the tenfold price set in InitMaterial.
                PersistentSingleton<SDDataManager>.Instance.addMaterial(itemId, 10);
                string popoutContent = SDGameManager.T("PurchaseSuccess");
                SLPopoutController.CreatePopoutMessage(popoutContent, 901);
                if (storePanel == null)
                {
                    storePanel = GetComponentInParent<RTStorePanel>();
                }
                storePanel.updateGoods();
                PersistentSingleton<SDDataManager>.Instance.addTargetBuyNum();
            }
            else
            {
                string popoutContent = SDGameManager.T("CoinsNotEnough");
                SLPopoutController.CreatePopoutMessage(popoutContent, 901);
            }
        }
		else if(type == SDConstants.ForgeType.Gem)
		{
			// A gem good costs the fixed 200000 coins set in InitGem and adds 5 gems.
			if (PersistentSingleton<SDDataManager>.Instance.GetCoin() >= buyPrice)
			{

				PersistentSingleton<SDDataManager>.Instance.SubCoin(buyPrice);
				PersistentSingleton<SDDataManager>.Instance.setGoodSold(itemIndex);
				PersistentSingleton<SDDataManager>.Instance.ChangeGem(5);
				string popoutContent = SDGameManager.T("PurchaseSuccess");
				SLPopoutController.CreatePopoutMessage(popoutContent, 901);
				if (storePanel == null)
				{
					storePanel = GetComponentInParent<RTStorePanel>();
				}
				storePanel.updateGoods();
				PersistentSingleton<SDDataManager>.Instance.addTargetBuyNum();
			}
			else
			{
                string popoutContent = SDGameManager.T("CoinsNotEnough");
                SLPopoutController.CreatePopoutMessage(popoutContent, 901);
			}
		}
		else if(type == SDConstants.ForgeType.WakeStone)
		{
			// Wake stones are paid with the elf stone balance, compared against buyPrice (200000,
			// from InitWakeStone). The purchase grants five units of a fixed material id, not
			// itemId.
			if (PersistentSingleton<SDDataManager>.Instance.getElfStoneNum() >= buyPrice)
			{

				PersistentSingleton<SDDataManager>.Instance.subElfStoneNum(buyPrice);
				PersistentSingleton<SDDataManager>.Instance.setGoodSold(itemIndex);
				PersistentSingleton<SDDataManager>.Instance.addMaterial(10073, 5);
				string popoutContent = SDGameManager.T("PurchaseSuccess");
				SLPopoutController.CreatePopoutMessage(popoutContent, 901);
				if (storePanel == null)
				{
					storePanel = GetComponentInParent<RTStorePanel>();
				}
				storePanel.updateGoods();
				PersistentSingleton<SDDataManager>.Instance.addTargetBuyNum();
			}
			else
			{
				string popoutContent = SDGameManager.T("ElfStoneNotEnough");
				SLPopoutController.CreatePopoutMessage(popoutContent, 901);
			}
		}
        else if (PersistentSingleton<SDDataManager>.Instance.GetGem() >= buyGemPrice)
        {
            // Any type not matched above lands in this branch, which is paid with gems. The bag is
            // checked after the gem balance, so an unaffordable item reports missing diamonds even
            // when the bag is full.
            if (checkBagUpToMaxNum())
            {
                string popoutContent = SDGameManager.T("Inventory_Full_Buy");
                SLPopoutController.CreatePopoutMessage(popoutContent, 901);
            }
            else
            {
                // The gem amount is passed as a negative delta to ChangeGem. Items are added with
                // the level and subtype read by the Init method, and with 0 as the third argument.
                PersistentSingleton<SDDataManager>.Instance.ChangeGem(-buyGemPrice);
                PersistentSingleton<SDDataManager>.Instance.setGoodSold(itemIndex);
                if (type == SDConstants.ForgeType.Handheld)
                {
                    PersistentSingleton<SDDataManager>.Instance.addHandheld(itemId, itemLevel, 0, itemType);
                }
                else if (type == SDConstants.ForgeType.Armor)
                {
                    PersistentSingleton<SDDataManager>.Instance.addArmor(itemId, itemLevel, 0, itemType);
                }
                else if (type == SDConstants.ForgeType.Stone)
                {
                    PersistentSingleton<SDDataManager>.Instance.addStone(itemId, itemLevel, 0, itemType);
                }
                string popoutContent = SDGameManager.T("PurchaseSuccess");
                SLPopoutController.CreatePopoutMessage(popoutContent, 901);

                if (storePanel == null)
                {
                    storePanel = GetComponentInParent<RTStorePanel>();
                }
                storePanel.updateGoods();
                PersistentSingleton<SDDataManager>.Instance.addTargetBuyNum();

            }

        }
        else
        {
            string popoutContent = SDGameManager.T("DiamondNotEnough");
            // On a gem shortfall, the store is opened through the game manager before the popout
            // is created.
            PersistentSingleton<SDGameManager>.Instance.goToStore(playerInfoController);
            SLPopoutController.CreatePopoutMessage(popoutContent, 901);
        }
    }

    /// <summary>
    /// Reports whether the bag for this item's type is at its limit. isTen is passed through to
    /// SDDataManager's check. Materials and any type not listed return false, so callers never
    /// block on them.
    /// </summary>
    public bool checkBagUpToMaxNum(bool isTen = false)
    {
        bool result = false;
        if (type == SDConstants.ForgeType.Handheld)
        {
            result = PersistentSingleton<SDDataManager>.Instance.checkHandheldUnequipedUpToMaxNum(isTen);
        }
        else if (type == SDConstants.ForgeType.Armor)
        {
            result = PersistentSingleton<SDDataManager>.Instance.checkArmorUnequipedUpToMaxNum(isTen);
        }
        else if (type == SDConstants.ForgeType.Stone)
        {
            result = PersistentSingleton<SDDataManager>.Instance.checkStoneUnequipedUpToMaxNum(isTen);
        }
        else if (type == SDConstants.ForgeType.Potion)
        {
            result = PersistentSingleton<SDDataManager>.Instance.checkPotionUpToMaxNum(isTen);
        }
        else if (type == SDConstants.ForgeType.Material)
        {
            result = false;
        }
        return result;
    }

	#region 旧版初始化方法
	/// <summary>
	/// Scans the armor table for the row whose id column equals id as a string, and stops at the
	/// first match. If no row matches, only type changes and every other field keeps its old value.
	/// </summary>
	public void InitArmor(int id, bool isForgeItem = false)
	{
		type = SDConstants.ForgeType.Armor;
		List<Dictionary<string, string>> dataList = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("armor");
		for (int i = 0; i < dataList.Count; i++)
		{
			Dictionary<string, string> it = dataList[i];
			if (it["id"] == id.ToString())
			{
				itemId = id;
				// The table's type string is converted to the armor-type enum and stored as an int
				// for addArmor.
				itemType = (int)PersistentSingleton<SDDataManager>.Instance.getArmorTypeByString(it["type"]);
				itemImg.sprite = Resources.Load<Sprite>("Sprites/EquipImage/" + it["image"]);
				if (itemName)
				{
					itemName.text = PersistentSingleton<SDDataManager>.Instance.getEquipNameTranslation(it["name"]);
				}
				itemLevel = PersistentSingleton<SDDataManager>.Instance.getInteger(it["level"]);
				levelText.text = SDGameManager.T("LV.") + itemLevel;
				itemRarity = PersistentSingleton<SDDataManager>.Instance.getInteger(it["rarity"]);
				if (isForgeItem)
				{
					// For forge items, rarity picks the frame: rarity 1 uses equipFrameSps[0]. The
					// rarity must therefore be at least 1 and no larger than the array's length.
					// Store items use a fixed background instead.
					frameImg.sprite = PersistentSingleton<SLEffectManager>.Instance.equipFrameSps[itemRarity - 1];
				}
				else
				{
					frameImg.sprite = PersistentSingleton<SLEffectManager>.Instance.storeItemBgSps[0];
				}
				buyPrice = new Number(it["buyPrice-gold"]);
				// The gem price is the gold price divided by 10000, with a floor of 1. For
				// example, 30000 gold gives 3 gems, and any gold price whose quotient converts to
				// zero or less still costs 1 gem.
				buyGemPrice = buyPrice.ConvertNumberToInt(buyPrice / 10000F) <= 0 ? 1 : buyPrice.ConvertNumberToInt(buyPrice / 10000F);
				if (buyPriceText != null)
				{
					if (isSold)
					{
						// Disabling the Button component stops clicks from reaching buyBtnTapped
						// for a sold good.
						this.buyButton.enabled = false;
						buyPriceText.text = SDGameManager.T("Sold");
					}
					else
					{
						// Equipment shows its gem price, which matches the gem payment taken in
						// buyBtnTapped.
						buyPriceText.text = string.Empty + buyGemPrice;
						this.buyButton.enabled = true;
					}
				}
				// The sell price is clamped so that it never drops below 1, even for very cheap
				// items.
				sellPrice = new Number(it["buyPrice-gold"]) / SDConstants.sellPriceRatio;
				if (sellPrice < new Number(1))
				{
					sellPrice = new Number(1);
				}
				break;
			}
		}

	}

	/// <summary>
	/// Same lookup and pricing as InitArmor, applied to the handheld table. Here the level is read
	/// before the image is loaded.
	/// </summary>
	public void InitHandheld(int id, bool isForgeItem = false)
	{
		type = SDConstants.ForgeType.Handheld;
		List<Dictionary<string, string>> dataList = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("handheld");
		for (int i = 0; i < dataList.Count; i++)
		{
			Dictionary<string, string> it = dataList[i];
			if (it["id"] == id.ToString())
			{
				itemId = id;
				itemType = (int)PersistentSingleton<SDDataManager>.Instance.getHandheldTypeByString(it["type"]);
				itemLevel = PersistentSingleton<SDDataManager>.Instance.getInteger(it["level"]);
				itemImg.sprite = Resources.Load<Sprite>("Sprites/EquipImage/" + it["image"]);
				if (itemName)
				{
					itemName.text = PersistentSingleton<SDDataManager>.Instance.getEquipNameTranslation(it["name"]);
				}
				levelText.text = SDGameManager.T("LV.") + itemLevel;
				itemRarity = PersistentSingleton<SDDataManager>.Instance.getInteger(it["rarity"]);
				if (isForgeItem)
				{
					frameImg.sprite = PersistentSingleton<SLEffectManager>.Instance.equipFrameSps[itemRarity - 1];
				}
				else
				{
					frameImg.sprite = PersistentSingleton<SLEffectManager>.Instance.storeItemBgSps[0];
				}
				buyPrice = new Number(it["buyPrice-gold"]);
				buyGemPrice = buyPrice.ConvertNumberToInt(buyPrice / 10000F) <= 0 ? 1 : buyPrice.ConvertNumberToInt(buyPrice / 10000F);
				if (buyPriceText != null)
				{
					if (isSold)
					{
						this.buyButton.enabled = false;
						buyPriceText.text = SDGameManager.T("Sold");
					}
					else
					{
						buyPriceText.text = string.Empty + buyGemPrice;
						this.buyButton.enabled = true;
					}
				}

				sellPrice = new Number(it["buyPrice-gold"]) / SDConstants.sellPriceRatio;
				if (sellPrice < new Number(1))
				{
					sellPrice = new Number(1);
				}
				break;
			}
		}

	}

	/// <summary>
	/// Same lookup and pricing as InitArmor, applied to the stone table, with the stone-type enum
	/// stored in itemType.
	/// </summary>
	public void InitStone(int id, bool isForgeItem = false)
	{
		type = SDConstants.ForgeType.Stone;
		List<Dictionary<string, string>> dataList = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("stone");
		for (int i = 0; i < dataList.Count; i++)
		{
			Dictionary<string, string> it = dataList[i];
			if (it["id"] == id.ToString())
			{
				itemId = id;
				itemType = (int)PersistentSingleton<SDDataManager>.Instance.getStoneTypeByString(it["type"]);
				itemLevel = PersistentSingleton<SDDataManager>.Instance.getInteger(it["level"]);
				itemImg.sprite = Resources.Load<Sprite>("Sprites/EquipImage/" + it["image"]);
				if (itemName)
				{
					itemName.text = PersistentSingleton<SDDataManager>.Instance.getEquipNameTranslation(it["name"]);
				}
				levelText.text = SDGameManager.T("LV.") + itemLevel;
				itemRarity = PersistentSingleton<SDDataManager>.Instance.getInteger(it["rarity"]);
				if (isForgeItem)
				{
					frameImg.sprite = PersistentSingleton<SLEffectManager>.Instance.equipFrameSps[itemRarity - 1];
				}
				else
				{
					frameImg.sprite = PersistentSingleton<SLEffectManager>.Instance.storeItemBgSps[0];
				}
				buyPrice = new Number(it["buyPrice-gold"]);
				buyGemPrice = buyPrice.ConvertNumberToInt(buyPrice / 10000F) <= 0 ? 1 : buyPrice.ConvertNumberToInt(buyPrice / 10000F);
				if (buyPriceText != null)
				{
					if (isSold)
					{
						this.buyButton.enabled = false;
						buyPriceText.text = SDGameManager.T("Sold");
					}
					else
					{
						buyPriceText.text =  string.Empty + buyGemPrice;
						this.buyButton.enabled = true;
					}
				}

				sellPrice = new Number(it["buyPrice-gold"]) / SDConstants.sellPriceRatio;
				if (sellPrice < new Number(1))
				{
					sellPrice = new Number(1);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Fills the slot from the potion table. The name comes from a translation key built from the
	/// id, and the store background uses index 1. itemType is left unchanged.
	/// </summary>
	public void InitPotion(int id, bool isForgeItem = false)
	{
		type = SDConstants.ForgeType.Potion;
		List<Dictionary<string, string>> dataList = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("potion");
		for (int i = 0; i < dataList.Count; i++)
		{
			Dictionary<string, string> it = dataList[i];
			if (it["id"] == id.ToString())
			{
				itemId = id;

				itemLevel = PersistentSingleton<SDDataManager>.Instance.getInteger(it["level"]);
				itemImg.sprite = Resources.Load<Sprite>("Sprites/PotionImage/" + it["image"]);
				if (itemName)
				{
					itemName.text = SDGameManager.T("POTION_NAME_" + id);
				}
				levelText.text = SDGameManager.T("LV.") + itemLevel;
				itemRarity = PersistentSingleton<SDDataManager>.Instance.getInteger(it["rarity"]);
				if (isForgeItem)
				{
					frameImg.sprite = PersistentSingleton<SLEffectManager>.Instance.equipFrameSps[itemRarity - 1];
				}
				else
				{
					frameImg.sprite = PersistentSingleton<SLEffectManager>.Instance.storeItemBgSps[1];
				}
				buyPrice = new Number(it["buyPrice-gold"]);
				buyGemPrice = buyPrice.ConvertNumberToInt(buyPrice / 10000F) <= 0 ? 1 : buyPrice.ConvertNumberToInt(buyPrice / 10000F);
				if (buyPriceText != null)
				{
					if (isSold)
					{
						this.buyButton.enabled = false;
						buyPriceText.text = SDGameManager.T("Sold");
					}
					else
					{
						// Unlike equipment, potions show the coin price, because buyBtnTapped
						// charges coins for them.
						buyPriceText.text = string.Empty +  buyPrice;
						this.buyButton.enabled = true;
					}
				}

				sellPrice = new Number(it["buyPrice-gold"]) / SDConstants.sellPriceRatio;
				if (sellPrice < new Number(1))
				{
					sellPrice = new Number(1);
				}
                // Only the value 1 counts as usable in game; any other number is false.
                this.canUseInGame = (PersistentSingleton<SDDataManager>.Instance.getInteger(it["canUseInGame"]) == 1) ? true : false;
                break;
			}
		}
	}

	/// <summary>
	/// Fills the slot from the material table. The icon path is built from the id, and the name is
	/// a translation key taken from the table.
	/// </summary>
	public void InitMaterial(int id, bool isForgeItem = false)
	{
		type = SDConstants.ForgeType.Material;
		List<Dictionary<string, string>> dataList = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("material");
		for (int i = 0; i < dataList.Count; i++)
		{
			Dictionary<string, string> it = dataList[i];
			if (it["id"] == id.ToString())
			{
				itemId = id;

				itemLevel = PersistentSingleton<SDDataManager>.Instance.getInteger(it["level"]);
				itemImg.sprite = Resources.Load<Sprite>("Sprites/Material_assets/material" + id);
				if (itemName)
				{
					itemName.text = SDGameManager.T(it["name"]);
				}
				levelText.text = SDGameManager.T("LV.") + itemLevel;
				itemRarity = PersistentSingleton<SDDataManager>.Instance.getInteger(it["rarity"]);
				if (isForgeItem)
				{
					frameImg.sprite = PersistentSingleton<SLEffectManager>.Instance.equipFrameSps[itemRarity - 1];
				}
				else
				{
					frameImg.sprite = PersistentSingleton<SLEffectManager>.Instance.storeItemBgSps[1];
				}
				// The displayed and charged coin price is ten times the table price, because a
				// purchase grants ten units. For example, a table price of 50 shows and costs 500
				// coins.
				buyPrice = new Number(it["buyPrice-gold"]) * 10;
				// Materials take their gem price straight from the diamond column instead of
				// deriving it from gold.
				buyGemPrice = PersistentSingleton<SDDataManager>.Instance.getInteger(it["buyPrice-diamond"]);
				if (buyPriceText != null)
				{
					if (isSold)
					{
						this.buyButton.enabled = false;
						buyPriceText.text = SDGameManager.T("Sold");
					}
					else
					{
						buyPriceText.text = string.Empty +  buyPrice;
						this.buyButton.enabled = true;
					}
				}

				sellPrice = new Number(it["buyPrice-gold"])  / SDConstants.sellPriceRatio;
				if (sellPrice < new Number(1))
				{
					sellPrice = new Number(1);
				}
                this.canUseInGame = (PersistentSingleton<SDDataManager>.Instance.getInteger(it["canUseInGame"]) == 1) ? true : false;
                break;
            }
		}
	}

	/// <summary>
	/// Sets up a fixed-price gem good without reading any table. The id is not used, and
	/// buyPriceText and buyButton must both be assigned, because this method does not null-check
	/// them.
	/// </summary>
	public void InitGem(int id)
	{
		type = SDConstants.ForgeType.Gem;
		// This value is the coin cost checked in the Gem branch of buyBtnTapped.
		buyPrice = new Number("200000");
		if (isSold)
		{
			this.buyButton.enabled = false;
			buyPriceText.text = SDGameManager.T("Sold");
		}
		else
		{
			buyPriceText.text = string.Empty +  buyPrice;
			this.buyButton.enabled = true;
		}
	}

	/// <summary>
	/// Sets up a fixed-price wake stone good in the same way as InitGem. The id is not used.
	/// </summary>
	public void InitWakeStone(int id)
	{
		type = SDConstants.ForgeType.WakeStone;
		// In buyBtnTapped, this price is compared with the elf stone balance, not with coins.
		buyPrice = new Number("200000");
		if (isSold)
		{
			this.buyButton.enabled = false;
			buyPriceText.text = SDGameManager.T("Sold");
		}
		else
		{
			buyPriceText.text = string.Empty + buyPrice;
			this.buyButton.enabled = true;
		}
	}

	#endregion
}
