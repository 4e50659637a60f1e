/*
 * Fills a fixed page of bag slots from the inventory lists held by SDDataManager, then sets the
 * lock state of each row of four slots. ItemsInit picks one show method from the page's type. Each
 * show method walks slot indexes from zero, copies level, upgrade level and count into the slot
 * before its Init call, and clears leftover slots with InitEmpty. The equipment, potion and
 * material pages end with showUnlockItem, which only touches the row groups, so the slots are
 * filled first. showDropMaterials and showDropProps fill the same slots from SDGameManager's drop
 * results instead of the stored inventory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameDataEditor;
using UnityEngine;
using UnityEngine.UI;

public class RTPageController : MonoBehaviour
{
	public SDConstants.BagItemsType type;

	/// <summary>
	/// Slots in page order; the show methods index it up to bagMaxNumPerPage or materialTypeNum, so
	/// it must hold at least that many entries.
	/// </summary>
	public RTSingleBagItem[] items;

	public RTBagItemDetail itemDetailPanel;

	public RTPotionDetail potionDetail;

	public int singleEquipHeight = 180;

	public ScrollRect scrollRect;

	private void Start()
	{
	}

	/// <summary>
	/// A type with no branch here leaves the slots as they are.
	/// </summary>
	public void ItemsInit()
	{
		if (this.type == SDConstants.BagItemsType.Armor)
		{
			this.showArmorsUnequiped();
		}
		else if (this.type == SDConstants.BagItemsType.Handheld)
		{
			this.showHandheldsUnequiped();
		}
		else if (this.type == SDConstants.BagItemsType.Sword)
		{
			this.showSwordsUnequiped();
		}
		else if (this.type == SDConstants.BagItemsType.Shield)
		{
			this.showShieldsUnequiped();
		}
		else if (this.type == SDConstants.BagItemsType.Stone)
		{
			this.showStonesUnequiped();
		}
		else if (this.type == SDConstants.BagItemsType.Prop)
		{
			this.showProps();
		}
		else if (this.type == SDConstants.BagItemsType.Material)
		{
			this.showMaterials();
		}
	}

	/// <summary>
	/// Only every fourth slot is handled, through its parent RTSingleBagGroup, so lock state is set
	/// per row of four. The group whose first slot index equals num gets showUnlockItems(num).
	/// Groups starting at num + 4 or later hide both unlock items and background, and the rest only
	/// hide unlock items. With num 8, the groups at 0 and 4 hide unlock items, the group at 8 shows
	/// them, and groups from 12 onward also hide their background.
	/// </summary>
	public void showUnlockItem(int num, SDConstants.UnlockItemType type = SDConstants.UnlockItemType.Handheld)
	{
		int pageLimit = SDConstants.bagMaxNumPerPage;
		// Materials keep bagMaxNumPerPage as the limit, which the loop index never exceeds, so the
		// last check below only acts on the other types, past equipNumPerPage.
		if (type != SDConstants.UnlockItemType.Material)
		{
			pageLimit = SDConstants.equipNumPerPage;
		}
		for (int i = 0; i < SDConstants.bagMaxNumPerPage; i++)
		{
			if (i % 4 == 0)
			{
				RTSingleBagGroup bagGroup = this.items[i].transform.GetComponentInParent<RTSingleBagGroup>();
				if (bagGroup != null)
				{
					bagGroup.type = type;
					if (i >= num && i < num + 1)
					{
						bagGroup.showUnlockItems(num);
					}
					else if (i >= num + 4)
					{
						bagGroup.hideUnlockItems();
						bagGroup.hideBgImage();
					}
					else
					{
						bagGroup.hideUnlockItems();
					}
					if (i > pageLimit)
					{
						bagGroup.hideUnlockItems();
						bagGroup.hideBgImage();
					}
				}
			}
		}
	}

	/// <summary>
	/// Armors beyond the first bagMaxNumPerPage entries of the returned list are not shown.
	/// </summary>
	public void showArmorsUnequiped()
	{
		List<GDEArmorData> allUnequipArmors = PersistentSingleton<SDDataManager>.Instance.GetAllUnequipArmors(true);
		for (int i = 0; i < SDConstants.bagMaxNumPerPage; i++)
		{
			int num = i;
			// A drop display may have hidden slots, so each one is reactivated before it is
			// filled.
			this.items[i].gameObject.SetActive(true);
			if (num < allUnequipArmors.Count)
			{
				this.items[i].itemLevel = allUnequipArmors[num].lv;
				this.items[i].itemUpLv = allUnequipArmors[num].upLv;
				this.items[i].itemNum = allUnequipArmors[num].num;
				this.items[i].InitArmor(allUnequipArmors[num].id);
			}
			else
			{
				this.items[i].InitEmpty();
			}
		}
		int armorUnlockedNum = PersistentSingleton<SDDataManager>.Instance.getArmorUnlockedNum();
		this.showUnlockItem(armorUnlockedNum, SDConstants.UnlockItemType.Armor);
	}

	public void showHandheldsUnequiped()
	{
		List<GDEHandheldData> allUnequipHandheld = PersistentSingleton<SDDataManager>.Instance.GetAllUnequipHandheld(true);
		for (int i = 0; i < SDConstants.bagMaxNumPerPage; i++)
		{
			int num = i;
			this.items[i].gameObject.SetActive(true);
			if (num < allUnequipHandheld.Count)
			{
				this.items[i].itemLevel = allUnequipHandheld[num].lv;
				this.items[i].itemUpLv = allUnequipHandheld[num].upLv;
				this.items[i].itemNum = allUnequipHandheld[num].num;
				this.items[i].InitHandheld(allUnequipHandheld[num].id);
			}
			else
			{
				this.items[i].InitEmpty();
			}
		}
		int handheldUnlockedNum = PersistentSingleton<SDDataManager>.Instance.getHandheldUnlockedNum();
		this.showUnlockItem(handheldUnlockedNum, SDConstants.UnlockItemType.Handheld);
	}

	public void showSwordsUnequiped()
	{
	}

	public void showShieldsUnequiped()
	{
	}

	public void showStonesUnequiped()
	{
		List<GDEStoneData> allUnequipStones = PersistentSingleton<SDDataManager>.Instance.GetAllUnequipStones(true);
		for (int i = 0; i < SDConstants.bagMaxNumPerPage; i++)
		{
			int num = i;
			this.items[i].gameObject.SetActive(true);
			if (num < allUnequipStones.Count)
			{
				this.items[i].itemLevel = allUnequipStones[num].lv;
				this.items[i].itemUpLv = allUnequipStones[num].upLv;
				this.items[i].itemNum = allUnequipStones[num].num;
				this.items[i].InitStone(allUnequipStones[num].id);
			}
			else
			{
				this.items[i].InitEmpty();
			}
		}
		int stoneUnlockedNum = PersistentSingleton<SDDataManager>.Instance.getStoneUnlockedNum();
		this.showUnlockItem(stoneUnlockedNum, SDConstants.UnlockItemType.Stone);
	}

	public void showMaterials()
	{
		List<GDERTMaterialData> materials = PersistentSingleton<SDDataManager>.Instance.getMaterials();
		// Only the first materialTypeNum slots are touched; later slots keep whatever they showed
		// before.
		for (int i = 0; i < SDConstants.materialTypeNum; i++)
		{
			int num = i;
			this.items[i].gameObject.SetActive(true);
			if (num < materials.Count)
			{
				this.items[i].itemLevel = 1;
				this.items[i].itemUpLv = 0;
				this.items[i].itemNum = materials[num].num;
				this.items[i].InitMaterial(materials[num].id);
			}
			else
			{
				this.items[i].InitEmpty();
			}
		}
		// 999 is passed as num, so every row whose start index is below 999 only hides its unlock
		// items.
		this.showUnlockItem(999, SDConstants.UnlockItemType.Material);
	}

	/// <summary>
	/// Shows one slot for each material type whose count in SDGameManager.dropMaterials is above
	/// zero, with id i + 10001 for slot i (slot 0 gives 10001), and hides the other slots. Returns
	/// true when at least one material dropped; otherwise the parent object is hidden too.
	/// </summary>
	public bool showDropMaterials()
	{
		bool result = false;
		for (int i = 0; i < SDConstants.materialTypeNum; i++)
		{
			int num = i;
			this.items[i].gameObject.SetActive(true);
			if (num < SDConstants.materialTypeNum)
			{
				int dropNum = PersistentSingleton<SDGameManager>.Instance.dropMaterials[i];
				if (dropNum > 0)
				{
					result = true;
					this.items[i].InitDropMaterial(i + 10001, dropNum);
				}
				else
				{
					this.items[i].gameObject.SetActive(false);
				}
			}
			else
			{
				this.items[i].gameObject.SetActive(false);
			}
		}
		if (!result)
		{
			this.transform.parent.gameObject.SetActive(false);
		}
		return result;
	}

	public void showDropProps()
	{
		int currentLevel = PersistentSingleton<SDGameManager>.Instance.currentLevel;
		// One potion for each full ten levels after the first: level 10 gives 0, level 11 gives 1,
		// level 25 gives 2. These potions fill the last potionNum slots of the page.
		int potionNum = (currentLevel - 1) / 10;
		for (int i = SDConstants.bagMaxNumPerPage - potionNum; i < SDConstants.bagMaxNumPerPage; i++)
		{
			this.items[i].gameObject.SetActive(true);
			int mountainDropItemId = this.getMountainDropItemId();
			// Each drop goes into the inventory here, while it is being displayed, so calling this
			// twice grants the potions twice.
			PersistentSingleton<SDDataManager>.Instance.addPotion(mountainDropItemId, false, 1);
			this.items[i].itemNum = 1;
			this.items[i].InitProps(mountainDropItemId);
		}
	}

	/// <summary>
	/// Weighted draw over ids 10078 to 10089. Each id is added to the pool as many times as its
	/// weight, so the pool holds 36 entries. An id with weight 5 comes up with chance 5/36, and an
	/// id with weight 1 with chance 1/36.
	/// </summary>
	public int getMountainDropItemId()
	{
		int itemId = 0;
		List<int> candidateIds = new List<int>();
		List<int> weights = new List<int>
		{
			5,
			3,
			1,
			5,
			3,
			1,
			5,
			3,
			1,
			5,
			3,
			1
		};
		for (int i = 0; i < 12; i++)
		{
			for (int j = 0; j < weights[i]; j++)
			{
				candidateIds.Add(10078 + i);
			}
		}
		itemId = candidateIds[UnityEngine.Random.Range(0, candidateIds.Count)];
		return itemId;
	}

	public void showProps()
	{
		List<GDEPotionData> list;
		// During a run only potions usable in the game are listed; otherwise every stored potion
		// is listed.
		if (PersistentSingleton<SDGameManager>.Instance.isGaming)
		{
			list = PersistentSingleton<SDDataManager>.Instance.getPotionsCanUseInGame();
		}
		else
		{
			list = PersistentSingleton<SDDataManager>.Instance.getPotions();
		}
		for (int i = 0; i < SDConstants.bagMaxNumPerPage; i++)
		{
			int num = i;
			this.items[i].gameObject.SetActive(true);
			if (num < list.Count)
			{
				this.items[i].itemLevel = 1;
				this.items[i].itemUpLv = 0;
				this.items[i].itemNum = list[num].num;
				this.items[i].InitProps(list[num].id);
			}
			else
			{
				this.items[i].InitEmpty();
			}
		}
		int potionUnlockedNum = PersistentSingleton<SDDataManager>.Instance.getPotionUnlockedNum();
		this.showUnlockItem(potionUnlockedNum, SDConstants.UnlockItemType.Potion);
	}
}
