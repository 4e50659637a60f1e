using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The result of a forge: the picture, name, level, stats and description of one forged item,
/// read from its CSV row. RTForgePanel opens it after a single forge (with the repeat-forge button),
/// and a slot of RTForgeTenSuccess opens it for one of the ten results (singleEquipItem is then that
/// slot). Equipment below five stars can be upgraded once per tap (after an ad, with gems or with
/// gold): the item is swapped in the bag for a random item of the same table and level one rarity
/// higher.
/// </summary>
public class RTForgeSuccess : MonoBehaviour
{
	public int forgeLevel;

	public SDSingleEquipItem singleEquipItem;

	public Image itemImg;
	public Image frameImg;
	public Text itemName;
	public Text itemType;
	public Text levelText;
	public Text itemDes;
	public Transform statusPanel;
	public Text itemHp;
	public Text itemAtk;
	public Text itemMp;
	public Text itemMgDamage;
	public Text suitCareerText;

	public Transform repeatForgeBtn;

	/// <summary>
	/// The upgrade control; when it holds an RTCommonAdsBtn, its gold price follows the rarity.
	/// </summary>
	public Transform upgradeBtn;

	private SDConstants.ForgeType currType;
	private int currItemId;
	private int currRarity;
	private int currLevel;
	private SDConstants.ForgeType repeatForgeType;

	private void Start()
	{
	}

	/// <summary>
	/// forgeType is the SDConstants.ForgeType the repeat button forges again.
	/// </summary>
	public void showRepeatForgeBtn(bool isShow, int forgeType)
	{
		this.repeatForgeType = (SDConstants.ForgeType)forgeType;
		this.repeatForgeBtn.gameObject.SetActive(isShow);
	}

	public void initHandheldPanel(int id)
	{
		this.initEquipPanel(id, SDConstants.ForgeType.Handheld);
	}

	public void initArmorPanel(int id)
	{
		this.initEquipPanel(id, SDConstants.ForgeType.Armor);
	}

	public void initStonePanel(int id)
	{
		this.initEquipPanel(id, SDConstants.ForgeType.Stone);
	}

	public void initPotionPanel(int id)
	{
		this.setCurrentItem(id, SDConstants.ForgeType.Potion);
		this.statusPanel.gameObject.SetActive(false);
		this.suitCareerText.text = string.Empty;
		Dictionary<string, string> row = this.findRow("potion", id);
		if (row != null)
		{
			this.itemImg.sprite = Resources.Load<Sprite>("Sprites/PotionImage/" + row["image"]);
			this.itemName.text = SDGameManager.T("POTION_NAME_" + id);
			this.itemType.text = SDGameManager.T("Item");
			this.setRarityAndLevel(row);
			this.itemDes.text = PersistentSingleton<SDDataManager>.Instance.GetPotionDes(SDGameManager.T(row["des"]), row["special"], true);
		}
		this.refreshUpgradeBtn();
	}

	public void initMaterialPanel(int id)
	{
		this.setCurrentItem(id, SDConstants.ForgeType.Material);
		this.statusPanel.gameObject.SetActive(false);
		this.suitCareerText.text = string.Empty;
		Dictionary<string, string> row = this.findRow("material", id);
		if (row != null)
		{
			this.itemImg.sprite = Resources.Load<Sprite>("Sprites/Material_assets/material" + id);
			this.itemName.text = SDGameManager.T(row["name"]);
			this.itemType.text = SDGameManager.T("Material");
			this.setRarityAndLevel(row);
			this.itemDes.text = SDGameManager.T("MaterialDesText");
		}
		this.refreshUpgradeBtn();
	}

	/// <summary>
	/// Upgrades the equipment shown: one copy of it leaves the bag and a random row of the same
	/// table, same level and the next rarity (never the special handheld 9999) is added in its
	/// place. Does nothing for potions, materials, five-star items or when no such row exists. The
	/// slot of the ten-forge list that opened the panel shows the new item too.
	/// </summary>
	public void upgradeBtnTapped()
	{
		Dictionary<string, string> row = this.findUpgradeRow();
		if (row == null)
		{
			return;
		}
		int newId = PersistentSingleton<SDDataManager>.Instance.getInteger(row["id"]);
		int oldId = this.currItemId;
		if (this.currType == SDConstants.ForgeType.Handheld)
		{
			int handheldType = (int)PersistentSingleton<SDDataManager>.Instance.getHandheldTypeByString(row["type"]);
			PersistentSingleton<SDDataManager>.Instance.sellHandheld(oldId, 0, 1);
			PersistentSingleton<SDDataManager>.Instance.addHandheld(newId, this.currLevel, 0, handheldType, 1);
		}
		else if (this.currType == SDConstants.ForgeType.Armor)
		{
			int armorType = (int)PersistentSingleton<SDDataManager>.Instance.getArmorTypeByString(row["type"]);
			PersistentSingleton<SDDataManager>.Instance.sellArmor(oldId, 0, 1);
			PersistentSingleton<SDDataManager>.Instance.addArmor(newId, this.currLevel, 0, armorType, 1);
		}
		else if (this.currType == SDConstants.ForgeType.Stone)
		{
			int stoneType = (int)PersistentSingleton<SDDataManager>.Instance.getStoneTypeByString(row["type"]);
			PersistentSingleton<SDDataManager>.Instance.sellStone(oldId, 0, 1);
			PersistentSingleton<SDDataManager>.Instance.addStone(newId, this.currLevel, 0, stoneType, 1);
		}

		if (this.singleEquipItem != null && this.singleEquipItem.itemId == oldId && this.singleEquipItem.type == this.currType)
		{
			if (this.currType == SDConstants.ForgeType.Handheld)
			{
				this.singleEquipItem.InitHandheld(newId, true);
			}
			else if (this.currType == SDConstants.ForgeType.Armor)
			{
				this.singleEquipItem.InitArmor(newId, true);
			}
			else if (this.currType == SDConstants.ForgeType.Stone)
			{
				this.singleEquipItem.InitStone(newId, true);
			}
		}

		this.initEquipPanel(newId, this.currType);
		SLPopoutController.CreatePopoutMessage(SDGameManager.T("UpgradeSuccess"), 901, null);
	}

	/// <summary>
	/// Forges the same type again through the forge panel, which opens this panel with the new item.
	/// </summary>
	public void repeatForgeBtnTapped()
	{
		RTForgePanel forgePanel = Object.FindObjectOfType<RTForgePanel>();
		if (forgePanel == null)
		{
			return;
		}
		forgePanel.forgeType = this.repeatForgeType;
		forgePanel.forgeBtnTapped();
	}

	public void closeBtnTapped()
	{
		PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(base.transform);
	}

	private void initEquipPanel(int id, SDConstants.ForgeType type)
	{
		this.setCurrentItem(id, type);
		this.statusPanel.gameObject.SetActive(true);
		Dictionary<string, string> row = this.findRow(this.getTableName(type), id);
		if (row != null)
		{
			this.itemImg.sprite = Resources.Load<Sprite>("Sprites/EquipImage/" + row["image"]);
			this.itemName.text = PersistentSingleton<SDDataManager>.Instance.getEquipNameTranslation(row["name"]);
			this.setRarityAndLevel(row);
			this.itemHp.text = string.Empty + new Number(row["hp"]);
			this.itemAtk.text = string.Empty + new Number(row["str"]);
			this.itemMp.text = string.Empty + new Number(row["mp"]);
			this.itemMgDamage.text = string.Empty + new Number(row["mgDamage"]);
			this.setStatus(row);
			if (type == SDConstants.ForgeType.Handheld)
			{
				this.itemType.text = SDGameManager.T("Weapon");
				this.suitCareerText.text = PersistentSingleton<SDDataManager>.Instance.getHandheldSuitCareerText((int)PersistentSingleton<SDDataManager>.Instance.getHandheldTypeByString(row["type"]));
			}
			else if (type == SDConstants.ForgeType.Armor)
			{
				this.itemType.text = SDGameManager.T("Amor");
				this.suitCareerText.text = PersistentSingleton<SDDataManager>.Instance.getArmorSuitCareerText((int)PersistentSingleton<SDDataManager>.Instance.getArmorTypeByString(row["type"]));
			}
			else
			{
				this.itemType.text = SDGameManager.T("Ring");
				this.suitCareerText.text = PersistentSingleton<SDDataManager>.Instance.getStoneSuitCareerText((int)PersistentSingleton<SDDataManager>.Instance.getStoneTypeByString(row["type"]));
			}
		}
		this.refreshUpgradeBtn();
	}

	private void setCurrentItem(int id, SDConstants.ForgeType type)
	{
		this.currItemId = id;
		this.currType = type;
		this.currRarity = 0;
		this.currLevel = this.forgeLevel;
	}

	/// <summary>
	/// Rarity is 1-based in the tables; the level shown is the row's level.
	/// </summary>
	private void setRarityAndLevel(Dictionary<string, string> row)
	{
		this.currRarity = PersistentSingleton<SDDataManager>.Instance.getInteger(row["rarity"]);
		this.currLevel = PersistentSingleton<SDDataManager>.Instance.getInteger(row["level"]);
		Sprite[] frames = PersistentSingleton<SLEffectManager>.Instance.equipFrameSps;
		if (frames != null && this.currRarity >= 1 && this.currRarity <= frames.Length)
		{
			this.frameImg.sprite = frames[this.currRarity - 1];
		}
		this.levelText.text = SDGameManager.T("LV.") + this.currLevel;
	}

	/// <summary>
	/// Same description rule as the bag and store details: the secondary stats, else the generic
	/// equipment text.
	/// </summary>
	private void setStatus(Dictionary<string, string> row)
	{
		int cri = PersistentSingleton<SDDataManager>.Instance.getInteger(row["cri"]);
		int criDamage = PersistentSingleton<SDDataManager>.Instance.getInteger(row["criDamage"]);
		int dodge = PersistentSingleton<SDDataManager>.Instance.getInteger(row["dodge"]);
		int dmgReduction = PersistentSingleton<SDDataManager>.Instance.getInteger(row["dmgReduction"]);
		int dmgReflection = PersistentSingleton<SDDataManager>.Instance.getInteger(row["dmgReflection"]);
		int mgRate = PersistentSingleton<SDDataManager>.Instance.getInteger(row["mgRate"]);
		Number hpRegenPerTurn = new Number(row["hpRegenPerTurn"]);
		this.itemDes.text = PersistentSingleton<SDDataManager>.Instance.GetEquipDes(cri, criDamage, dodge, dmgReduction, dmgReflection, mgRate, hpRegenPerTurn);
		if (this.itemDes.text == string.Empty)
		{
			this.itemDes.text = SDGameManager.T("EquipDesText");
		}
	}

	private void refreshUpgradeBtn()
	{
		bool canUpgrade = this.findUpgradeRow() != null;
		this.upgradeBtn.gameObject.SetActive(canUpgrade);
		if (canUpgrade)
		{
			RTCommonAdsBtn adsBtn = this.upgradeBtn.GetComponent<RTCommonAdsBtn>();
			if (adsBtn != null)
			{
				adsBtn.refreshGoldUpgradePrice(this.currRarity);
			}
		}
	}

	/// <summary>
	/// A random row one rarity above the item shown, same table and level; null when the item is
	/// not equipment, is five-star, or the table has no such row.
	/// </summary>
	private Dictionary<string, string> findUpgradeRow()
	{
		if (this.currItemId == 0 || this.currRarity < 1 || this.currRarity >= 5)
		{
			return null;
		}
		if (this.currType != SDConstants.ForgeType.Handheld && this.currType != SDConstants.ForgeType.Armor && this.currType != SDConstants.ForgeType.Stone)
		{
			return null;
		}
		List<Dictionary<string, string>> rows = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV(this.getTableName(this.currType));
		List<Dictionary<string, string>> pool = new List<Dictionary<string, string>>();
		for (int i = 0; i < rows.Count; i++)
		{
			Dictionary<string, string> row = rows[i];
			if (row["id"] != "9999" && PersistentSingleton<SDDataManager>.Instance.getInteger(row["level"]) == this.currLevel && PersistentSingleton<SDDataManager>.Instance.getInteger(row["rarity"]) == this.currRarity + 1)
			{
				pool.Add(row);
			}
		}
		if (pool.Count == 0)
		{
			return null;
		}
		return pool[UnityEngine.Random.Range(0, pool.Count)];
	}

	private Dictionary<string, string> findRow(string fileName, int id)
	{
		List<Dictionary<string, string>> rows = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV(fileName);
		for (int i = 0; i < rows.Count; i++)
		{
			if (PersistentSingleton<SDDataManager>.Instance.getInteger(rows[i]["id"]) == id)
			{
				return rows[i];
			}
		}
		return null;
	}

	private string getTableName(SDConstants.ForgeType type)
	{
		if (type == SDConstants.ForgeType.Armor)
		{
			return "armor";
		}
		if (type == SDConstants.ForgeType.Stone)
		{
			return "stone";
		}
		return "handheld";
	}
}
