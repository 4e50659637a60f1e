using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One bag slot: shows the picture, rarity frame, level and count of one stack (an unequipped
/// armor, handheld or stone, a potion or a material) from the row of its CSV table. The page sets
/// itemLevel, itemUpLv and itemNum before calling an Init method; InitEmpty clears the slot, and an
/// itemId of 0 marks it empty. A tap opens the bag item detail for this stack, or, during a battle,
/// the potion detail of the potion list.
/// </summary>
public class RTSingleBagItem : MonoBehaviour
{
	public int itemId;
	public int itemLevel;
	public int itemUpLv;
	public int itemNum;

	public Image itemImg;
	public Image frameImg;
	public Text levelText;
	public Text numText;

	private SDConstants.BagItemsType itemType;

	private void Start()
	{
	}

	public void InitArmor(int id)
	{
		this.initEquip(id, "armor", SDConstants.BagItemsType.Armor);
	}

	public void InitHandheld(int id)
	{
		this.initEquip(id, "handheld", SDConstants.BagItemsType.Handheld);
	}

	public void InitStone(int id)
	{
		this.initEquip(id, "stone", SDConstants.BagItemsType.Stone);
	}

	/// <summary>
	/// Material pictures are named by id, as in the bag detail; the level shown is the table's.
	/// </summary>
	public void InitMaterial(int id)
	{
		this.itemId = id;
		this.itemType = SDConstants.BagItemsType.Material;
		Dictionary<string, string> row = this.findRow("material", id);
		if (row != null)
		{
			this.itemImg.sprite = Resources.Load<Sprite>("Sprites/Material_assets/material" + id);
			this.setFrame(row["rarity"]);
			this.levelText.text = SDGameManager.T("LV.") + row["level"];
		}
		this.refreshNumText();
	}

	public void InitProps(int id)
	{
		this.itemId = id;
		this.itemType = SDConstants.BagItemsType.Prop;
		Dictionary<string, string> row = this.findRow("potion", id);
		if (row != null)
		{
			this.itemImg.sprite = Resources.Load<Sprite>("Sprites/PotionImage/" + row["image"]);
			this.setFrame(row["rarity"]);
			this.levelText.text = SDGameManager.T("LV.") + row["level"];
		}
		this.refreshNumText();
	}

	public void InitEmpty()
	{
		this.itemId = 0;
		this.itemLevel = 0;
		this.itemUpLv = 0;
		this.itemNum = 0;
		this.itemImg.sprite = Resources.Load<Sprite>("Sprites/empty");
		this.frameImg.sprite = Resources.Load<Sprite>("Sprites/empty");
		this.levelText.text = string.Empty;
		this.numText.text = string.Empty;
	}

	/// <summary>
	/// A material dropped in the last battle, num being the amount dropped.
	/// </summary>
	public void InitDropMaterial(int id, int num)
	{
		this.itemLevel = 1;
		this.itemUpLv = 0;
		this.itemNum = num;
		this.InitMaterial(id);
	}

	/// <summary>
	/// Empty slots do nothing. In a battle only potions react, by filling the potion detail of the
	/// page; outside a battle every stack opens the bag detail, which sells or uses this stack.
	/// </summary>
	public void BtnTapped()
	{
		if (this.itemId == 0)
		{
			return;
		}
		RTPageController pageController = base.GetComponentInParent<RTPageController>();
		if (pageController == null)
		{
			return;
		}
		if (PersistentSingleton<SDGameManager>.Instance.isGaming)
		{
			if (this.itemType == SDConstants.BagItemsType.Prop && pageController.potionDetail != null)
			{
				pageController.potionDetail.currPotion = this;
				pageController.potionDetail.initPotionDetail();
			}
			return;
		}
		RTBagItemDetail itemDetail = pageController.itemDetailPanel;
		if (itemDetail == null)
		{
			return;
		}
		itemDetail.type = this.itemType;
		itemDetail.bagItem = this;
		itemDetail.transform.localScale = Vector3.one;
		PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(itemDetail.transform);
		itemDetail.initBagItemDetail();
	}

	private void initEquip(int id, string fileName, SDConstants.BagItemsType type)
	{
		this.itemId = id;
		this.itemType = type;
		Dictionary<string, string> row = this.findRow(fileName, id);
		if (row != null)
		{
			this.itemImg.sprite = Resources.Load<Sprite>("Sprites/EquipImage/" + row["image"]);
			this.setFrame(row["rarity"]);
		}
		this.levelText.text = SDGameManager.T("LV.") + this.itemLevel;
		this.refreshNumText();
	}

	private Dictionary<string, string> findRow(string fileName, int id)
	{
		List<Dictionary<string, string>> list = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV(fileName);
		for (int i = 0; i < list.Count; i++)
		{
			if (PersistentSingleton<SDDataManager>.Instance.getInteger(list[i]["id"]) == id)
			{
				return list[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Rarity is 1-based in the tables; a rarity outside the frame sprites leaves the frame empty.
	/// </summary>
	private void setFrame(string rarityStr)
	{
		int rarity = PersistentSingleton<SDDataManager>.Instance.getInteger(rarityStr);
		Sprite[] frames = PersistentSingleton<SLEffectManager>.Instance.equipFrameSps;
		if (frames != null && rarity >= 1 && rarity <= frames.Length)
		{
			this.frameImg.sprite = frames[rarity - 1];
		}
		else
		{
			this.frameImg.sprite = Resources.Load<Sprite>("Sprites/empty");
		}
	}

	/// <summary>
	/// A single item shows no count.
	/// </summary>
	private void refreshNumText()
	{
		this.numText.text = this.itemNum > 1 ? ("X" + this.itemNum) : string.Empty;
	}
}
