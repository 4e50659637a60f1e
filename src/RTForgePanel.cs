using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The forge the home screen opens. It forges at the current forge level (from the forge exp, see
/// SDDataManager.getForgeLevel) one item of the selected type (armor, handheld, stone or potion),
/// or ten at once, paying the materials of the forgeMaterial row for that level and type ("id:count"
/// entries, ten times as many for a ten-forge). A single forge rolls its item here and shows it in
/// RTForgeSuccess; a ten-forge hands the rolls to RTForgeTenSuccess. Each forged item adds
/// forgeExpPerItem forge exp and counts for the forge achievements and targets.
/// </summary>
public class RTForgePanel : MonoBehaviour
{
	public SDConstants.ForgeType forgeType = SDConstants.ForgeType.Handheld;

	public int forgeLevel = 1;

	public int forgeExpPerItem = 10;

	public Text forgeLevelText;
	public Text forgeExpText;
	public Image forgeExpForeImg;
	public Text forgeTypeText;

	/// <summary>
	/// Template of one material row (an RTForgeMaterial); the rows are copies under materialContent.
	/// </summary>
	public Transform materialItemPrefab;
	public Transform materialContent;

	public RTForgeSuccess forgeSuccess;
	public RTForgeTenSuccess forgeTenSuccess;

	private List<RTForgeMaterial> materialItems = new List<RTForgeMaterial>();

	private void Start()
	{
	}

	public void initForgePanel()
	{
		this.refreshForgeLevel();
		this.refreshMaterials();
	}

	public void forgeArmorBtnTapped()
	{
		this.selectForgeType(SDConstants.ForgeType.Armor);
	}

	public void forgeHandheldBtnTapped()
	{
		this.selectForgeType(SDConstants.ForgeType.Handheld);
	}

	public void forgeStoneBtnTapped()
	{
		this.selectForgeType(SDConstants.ForgeType.Stone);
	}

	public void forgePotionBtnTapped()
	{
		this.selectForgeType(SDConstants.ForgeType.Potion);
	}

	/// <summary>
	/// Opens the first type, tried in the order armor, handheld, stone, potion as the forge red dot
	/// does, whose materials the player holds; with none affordable the current type stays.
	/// </summary>
	public void forgeMaterialEnoughBtnTapped()
	{
		this.forgeLevel = PersistentSingleton<SDDataManager>.Instance.getForgeLevel();
		for (int i = 0; i < 4; i++)
		{
			if (this.checkMaterialsEnough((SDConstants.ForgeType)i, 1))
			{
				this.selectForgeType((SDConstants.ForgeType)i);
				return;
			}
		}
		this.selectForgeType(this.forgeType);
	}

	/// <summary>
	/// Forges one item: needs one free bag slot of the type and the materials; the item is rolled
	/// before anything is paid, so a level without rows costs nothing.
	/// </summary>
	public void forgeBtnTapped()
	{
		this.forgeLevel = PersistentSingleton<SDDataManager>.Instance.getForgeLevel();
		if (this.checkBagUpToMaxNum(false))
		{
			SLPopoutController.CreatePopoutMessage(SDGameManager.T("Inventory_Full_Buy"), 901, null);
			return;
		}
		if (!this.checkMaterialsEnough(this.forgeType, 1))
		{
			SLPopoutController.CreatePopoutMessage(SDGameManager.T("ResourcesNotEnough"), 901, null);
			return;
		}
		Dictionary<string, string> row = this.rollForgeItem();
		if (row == null)
		{
			return;
		}
		this.consumeMaterials(this.forgeType, 1);
		int itemId = PersistentSingleton<SDDataManager>.Instance.getInteger(row["id"]);
		this.addForgedItem(row, itemId);
		PersistentSingleton<SDDataManager>.Instance.addForgeExp(this.forgeExpPerItem);

		this.forgeSuccess.transform.localScale = Vector3.one;
		this.forgeSuccess.forgeLevel = this.forgeLevel;
		// No slot of the ten-forge list stands behind a single forge.
		this.forgeSuccess.singleEquipItem = null;
		PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(this.forgeSuccess.transform);
		this.forgeSuccess.showRepeatForgeBtn(true, (int)this.forgeType);
		if (this.forgeType == SDConstants.ForgeType.Handheld)
		{
			this.forgeSuccess.initHandheldPanel(itemId);
		}
		else if (this.forgeType == SDConstants.ForgeType.Armor)
		{
			this.forgeSuccess.initArmorPanel(itemId);
		}
		else if (this.forgeType == SDConstants.ForgeType.Stone)
		{
			this.forgeSuccess.initStonePanel(itemId);
		}
		else if (this.forgeType == SDConstants.ForgeType.Potion)
		{
			this.forgeSuccess.initPotionPanel(itemId);
		}
		this.initForgePanel();
	}

	/// <summary>
	/// Forges ten items: needs ten free bag slots and ten times the materials. RTForgeTenSuccess
	/// rolls, stores and counts the ten items itself; the exp is added here.
	/// </summary>
	public void forgeTenBtnTapped()
	{
		this.forgeLevel = PersistentSingleton<SDDataManager>.Instance.getForgeLevel();
		if (this.checkBagUpToMaxNum(true))
		{
			SLPopoutController.CreatePopoutMessage(SDGameManager.T("Inventory_Full_Buy"), 901, null);
			return;
		}
		if (!this.checkMaterialsEnough(this.forgeType, 10))
		{
			SLPopoutController.CreatePopoutMessage(SDGameManager.T("ResourcesNotEnough"), 901, null);
			return;
		}
		this.consumeMaterials(this.forgeType, 10);
		this.forgeTenSuccess.forgeType = this.forgeType;
		this.forgeTenSuccess.forgeLevel = this.forgeLevel;
		this.forgeTenSuccess.transform.localScale = Vector3.one;
		PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(this.forgeTenSuccess.transform);
		this.forgeTenSuccess.initForgeTenSuccessPanel();
		PersistentSingleton<SDDataManager>.Instance.addForgeExp(this.forgeExpPerItem * 10);
		this.initForgePanel();
	}

	public void closeBtnTapped()
	{
		PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(base.transform);
	}

	private void selectForgeType(SDConstants.ForgeType type)
	{
		this.forgeType = type;
		this.initForgePanel();
	}

	/// <summary>
	/// Level, and the exp within the level against the exp the level needs; past the last table
	/// row the level is the maximum and the bar is full.
	/// </summary>
	private void refreshForgeLevel()
	{
		this.forgeLevel = PersistentSingleton<SDDataManager>.Instance.getForgeLevel();
		this.forgeLevelText.text = SDGameManager.T("LV.") + this.forgeLevel;
		int currExp = PersistentSingleton<SDDataManager>.Instance.getCurrentForgeLvExp();
		int nextExp = PersistentSingleton<SDDataManager>.Instance.getNextForgeLvExp();
		float scale = 1f;
		if (nextExp > 0)
		{
			this.forgeExpText.text = currExp + "/" + nextExp;
			scale = Mathf.Clamp01((float)currExp / (float)nextExp);
		}
		else
		{
			this.forgeExpText.text = SDGameManager.T("MAX");
		}
		this.forgeExpForeImg.transform.localScale = new Vector3(scale, 1f, 1f);
	}

	private void refreshMaterials()
	{
		this.forgeTypeText.text = this.getForgeTypeName(this.forgeType);
		List<int[]> materials = this.getForgeMaterials(this.forgeType);
		this.materialItemPrefab.gameObject.SetActive(false);
		for (int i = 0; i < materials.Count; i++)
		{
			if (i >= this.materialItems.Count)
			{
				GameObject copy = Instantiate(this.materialItemPrefab.gameObject, this.materialContent);
				this.materialItems.Add(copy.GetComponent<RTForgeMaterial>());
			}
			this.materialItems[i].gameObject.SetActive(true);
			this.materialItems[i].initForgeMaterial(materials[i][0], materials[i][1]);
		}
		for (int i = materials.Count; i < this.materialItems.Count; i++)
		{
			this.materialItems[i].gameObject.SetActive(false);
		}
	}

	private string getForgeTypeName(SDConstants.ForgeType type)
	{
		if (type == SDConstants.ForgeType.Armor)
		{
			return SDGameManager.T("Amor");
		}
		if (type == SDConstants.ForgeType.Handheld)
		{
			return SDGameManager.T("Weapon");
		}
		if (type == SDConstants.ForgeType.Stone)
		{
			return SDGameManager.T("Ring");
		}
		return SDGameManager.T("Item");
	}

	/// <summary>
	/// The {id, count} pairs of the forgeMaterial row matching forgeLevel and the type; the type
	/// column holds the ForgeType value (0 armor .. 3 potion). No row gives no materials.
	/// </summary>
	private List<int[]> getForgeMaterials(SDConstants.ForgeType type)
	{
		List<int[]> result = new List<int[]>();
		List<Dictionary<string, string>> rows = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("forgeMaterial");
		for (int i = 0; i < rows.Count; i++)
		{
			Dictionary<string, string> row = rows[i];
			if (PersistentSingleton<SDDataManager>.Instance.getInteger(row["level"]) == this.forgeLevel && PersistentSingleton<SDDataManager>.Instance.getInteger(row["type"]) == (int)type)
			{
				string[] entries = row["materials"].Split('|');
				for (int j = 0; j < entries.Length; j++)
				{
					string[] pair = entries[j].Split(':');
					if (pair.Length == 2)
					{
						result.Add(new int[] { PersistentSingleton<SDDataManager>.Instance.getInteger(pair[0]), PersistentSingleton<SDDataManager>.Instance.getInteger(pair[1]) });
					}
				}
				break;
			}
		}
		return result;
	}

	private bool checkMaterialsEnough(SDConstants.ForgeType type, int times)
	{
		List<int[]> materials = this.getForgeMaterials(type);
		for (int i = 0; i < materials.Count; i++)
		{
			if (PersistentSingleton<SDDataManager>.Instance.getMaterialNum(materials[i][0]) < materials[i][1] * times)
			{
				return false;
			}
		}
		return true;
	}

	private void consumeMaterials(SDConstants.ForgeType type, int times)
	{
		List<int[]> materials = this.getForgeMaterials(type);
		for (int i = 0; i < materials.Count; i++)
		{
			PersistentSingleton<SDDataManager>.Instance.consumeMaterial(materials[i][0], materials[i][1] * times);
		}
	}

	private bool checkBagUpToMaxNum(bool isTen)
	{
		if (this.forgeType == SDConstants.ForgeType.Armor)
		{
			return PersistentSingleton<SDDataManager>.Instance.checkArmorUnequipedUpToMaxNum(isTen);
		}
		if (this.forgeType == SDConstants.ForgeType.Handheld)
		{
			return PersistentSingleton<SDDataManager>.Instance.checkHandheldUnequipedUpToMaxNum(isTen);
		}
		if (this.forgeType == SDConstants.ForgeType.Stone)
		{
			return PersistentSingleton<SDDataManager>.Instance.checkStoneUnequipedUpToMaxNum(isTen);
		}
		return PersistentSingleton<SDDataManager>.Instance.checkPotionUpToMaxNum(isTen);
	}

	/// <summary>
	/// Equipment: the rarity is drawn with the forge odds, then one row of that rarity at the forge
	/// level is picked (the special handheld 9999 never). Potions: one row at the forge level among
	/// those showPermanetPotion lets through, all equally likely, as in the ten-forge.
	/// </summary>
	private Dictionary<string, string> rollForgeItem()
	{
		List<Dictionary<string, string>> rows = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV(this.getTableName(this.forgeType));
		List<Dictionary<string, string>> pool = new List<Dictionary<string, string>>();
		if (this.forgeType == SDConstants.ForgeType.Potion)
		{
			for (int i = 0; i < rows.Count; i++)
			{
				if (PersistentSingleton<SDDataManager>.Instance.getInteger(rows[i]["level"]) == this.forgeLevel && PersistentSingleton<SDDataManager>.Instance.showPermanetPotion(rows[i]["id"]))
				{
					pool.Add(rows[i]);
				}
			}
		}
		else
		{
			int rarity = PersistentSingleton<SDDataManager>.Instance.getForgeEquipRarityByProb();
			for (int i = 0; i < rows.Count; i++)
			{
				Dictionary<string, string> row = rows[i];
				if (PersistentSingleton<SDDataManager>.Instance.getInteger(row["level"]) == this.forgeLevel && PersistentSingleton<SDDataManager>.Instance.getInteger(row["rarity"]) == rarity && row["id"] != "9999")
				{
					pool.Add(row);
				}
			}
		}
		if (pool.Count == 0)
		{
			return null;
		}
		return pool[UnityEngine.Random.Range(0, pool.Count)];
	}

	private string getTableName(SDConstants.ForgeType type)
	{
		if (type == SDConstants.ForgeType.Armor)
		{
			return "armor";
		}
		if (type == SDConstants.ForgeType.Handheld)
		{
			return "handheld";
		}
		if (type == SDConstants.ForgeType.Stone)
		{
			return "stone";
		}
		return "potion";
	}

	/// <summary>
	/// Stores the item at the forge level and counts it as RTForgeTenSuccess counts its ten:
	/// "forgeEquip" or "forgePotion", the per-type forge target and, for handhelds, the weapon target.
	/// </summary>
	private void addForgedItem(Dictionary<string, string> row, int itemId)
	{
		if (this.forgeType == SDConstants.ForgeType.Handheld)
		{
			int handheldType = (int)PersistentSingleton<SDDataManager>.Instance.getHandheldTypeByString(row["type"]);
			PersistentSingleton<SDDataManager>.Instance.addHandheld(itemId, this.forgeLevel, 0, handheldType, 1);
			PersistentSingleton<SDDataManager>.Instance.addTargetForgeWeaponNum((SDConstants.HandheldType)handheldType, this.forgeLevel, 1);
			PersistentSingleton<SDDataManager>.Instance.addAchievementDataByType("forgeEquip", 1);
			PersistentSingleton<SDDataManager>.Instance.addTargetForgeNum("handheldAll", 1);
		}
		else if (this.forgeType == SDConstants.ForgeType.Armor)
		{
			int armorType = (int)PersistentSingleton<SDDataManager>.Instance.getArmorTypeByString(row["type"]);
			PersistentSingleton<SDDataManager>.Instance.addArmor(itemId, this.forgeLevel, 0, armorType, 1);
			PersistentSingleton<SDDataManager>.Instance.addAchievementDataByType("forgeEquip", 1);
			PersistentSingleton<SDDataManager>.Instance.addTargetForgeNum("armorAll", 1);
		}
		else if (this.forgeType == SDConstants.ForgeType.Stone)
		{
			int stoneType = (int)PersistentSingleton<SDDataManager>.Instance.getStoneTypeByString(row["type"]);
			PersistentSingleton<SDDataManager>.Instance.addStone(itemId, this.forgeLevel, 0, stoneType, 1);
			PersistentSingleton<SDDataManager>.Instance.addAchievementDataByType("forgeEquip", 1);
			PersistentSingleton<SDDataManager>.Instance.addTargetForgeNum("stoneAll", 1);
		}
		else if (this.forgeType == SDConstants.ForgeType.Potion)
		{
			bool canUseInGame = PersistentSingleton<SDDataManager>.Instance.getInteger(row["canUseInGame"]) == 1;
			PersistentSingleton<SDDataManager>.Instance.addPotion(itemId, canUseInGame, 1);
			PersistentSingleton<SDDataManager>.Instance.addAchievementDataByType("forgePotion", 1);
			PersistentSingleton<SDDataManager>.Instance.addTargetForgeNum("potionAll", 1);
		}
	}
}
