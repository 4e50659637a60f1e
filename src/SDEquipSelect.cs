using System.Collections.Generic;
using GameDataEditor;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The equipment picker the hero detail panel opens for one of its slots. The detail sets the
/// slot (_type, with isMasterHand for the two hands and isSecondStone for the two stones), the
/// hero and its career; InitEquipSelectPanel lists the unequipped pieces of that kind that suit
/// the career, best first. equipBtnTapped puts the chosen piece on the hero through the data
/// manager, which keeps every piece in the bag and counts a worn one as equipped, so a piece
/// already worn in the slot goes back among the unequipped ones; the swap is refused when the bag
/// could not take it back; unequipBtnTapped empties the slot. The detail panel that opened the
/// picker is then refreshed. The rows are copies of itemPrefab.
/// </summary>
public class SDEquipSelect : MonoBehaviour
{
	public SDConstants.EquipType _type;
	public int heroHashcode;
	public SDConstants.CareerType careerType;
	public bool isMasterHand;
	public bool isSecondStone;

	public SDHeroDetail heroDetail;
	public Transform itemPrefab;
	public Transform emptyHint;

	private List<EquipRow> rows = new List<EquipRow>();
	private List<GDEArmorData> armors = new List<GDEArmorData>();
	private List<GDEHandheldData> handhelds = new List<GDEHandheldData>();
	private List<GDEStoneData> stones = new List<GDEStoneData>();

	/// <summary>
	/// One listed piece.
	/// </summary>
	public class EquipRow : MonoBehaviour
	{
		public int itemId;
		public Image itemImg;
		public Image frameImg;
		public Text nameText;
		public Text levelText;
		public Text numText;
		public Text powerText;
	}

	public void InitEquipSelectPanel()
	{
		SDDataManager dataManager = PersistentSingleton<SDDataManager>.Instance;
		armors.Clear();
		handhelds.Clear();
		stones.Clear();
		int count = 0;
		if (_type == SDConstants.EquipType.Armor)
		{
			armors = dataManager.GetAllUnequipArmorsByCareerType(careerType, true);
			for (int i = 0; i < armors.Count; i++)
			{
				GDEArmorData data = armors[i];
				initRow(getRow(i), "armor", data.id, data.lv, data.num, dataManager.getArmorFightForce(data.id, data.upLv));
			}
			count = armors.Count;
		}
		else if (_type == SDConstants.EquipType.Handheld)
		{
			handhelds = dataManager.GetAllUnequipHandheldsByCareerType(careerType, true);
			for (int i = 0; i < handhelds.Count; i++)
			{
				GDEHandheldData data = handhelds[i];
				initRow(getRow(i), "handheld", data.id, data.lv, data.num, dataManager.getHandheldFightForce(data.id, data.upLv));
			}
			count = handhelds.Count;
		}
		else if (_type == SDConstants.EquipType.Stone)
		{
			stones = dataManager.GetAllUnequipStonesByCareerType(careerType, true);
			for (int i = 0; i < stones.Count; i++)
			{
				GDEStoneData data = stones[i];
				initRow(getRow(i), "stone", data.id, data.lv, data.num, dataManager.getStoneFightForce(data.id, data.upLv));
			}
			count = stones.Count;
		}

		for (int i = count; i < rows.Count; i++)
		{
			rows[i].gameObject.SetActive(false);
		}
		emptyHint.gameObject.SetActive(count == 0);
	}

	/// <summary>
	/// Equips the piece of the given row (0 is the first listed) in the slot the panel was opened
	/// for, closes the panel and refreshes the hero detail.
	/// </summary>
	public void equipBtnTapped(int index)
	{
		SDDataManager dataManager = PersistentSingleton<SDDataManager>.Instance;
		if (_type == SDConstants.EquipType.Armor)
		{
			if (index < 0 || index >= armors.Count)
			{
				return;
			}
			GDEArmorData data = armors[index];
			GDEEquipmentData equiped = dataManager.GetHeroEquipArmor(heroHashcode);
			if (equiped != null && equiped.equipId != 0 && dataManager.checkReplaceArmorUpToMaxNum(equiped.equipId, equiped.equipUpLv, data.id, data.upLv))
			{
				showBagFull();
				return;
			}
			dataManager.equipArmor(heroHashcode, data.id, data.lv, data.upLv, data.armorType, dataManager.getArmorFightForce(data.id, data.upLv));
		}
		else if (_type == SDConstants.EquipType.Handheld)
		{
			if (index < 0 || index >= handhelds.Count)
			{
				return;
			}
			GDEHandheldData data = handhelds[index];
			GDEEquipmentData equiped = isMasterHand ? dataManager.GetHeroEquipMasterHand(heroHashcode) : dataManager.GetHeroEquipSlaveHand(heroHashcode);
			if (equiped != null && equiped.equipId != 0 && dataManager.checkReplaceHandheldUpToMaxNum(equiped.equipId, equiped.equipUpLv, data.id, data.upLv))
			{
				showBagFull();
				return;
			}
			dataManager.equipHandheld(heroHashcode, data.id, data.lv, data.upLv, data.handheldType, dataManager.getHandheldFightForce(data.id, data.upLv), isMasterHand);
		}
		else if (_type == SDConstants.EquipType.Stone)
		{
			if (index < 0 || index >= stones.Count)
			{
				return;
			}
			GDEStoneData data = stones[index];
			GDEEquipmentData equiped = dataManager.GetHeroEquipStone(heroHashcode, isSecondStone);
			if (equiped != null && equiped.equipId != 0 && dataManager.checkReplaceStoneUpToMaxNum(equiped.equipId, equiped.equipUpLv, data.id, data.upLv))
			{
				showBagFull();
				return;
			}
			dataManager.equipStone(heroHashcode, data.id, data.lv, data.upLv, data.stoneType, dataManager.getStoneFightForce(data.id, data.upLv), isSecondStone);
		}

		PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(transform);
		refreshHeroDetail();
	}

	/// <summary>
	/// Takes off the piece worn in the slot the panel was opened for; it stays in the bag, now
	/// unequipped. Closes the panel and refreshes the hero detail.
	/// </summary>
	public void unequipBtnTapped()
	{
		SDDataManager dataManager = PersistentSingleton<SDDataManager>.Instance;
		if (_type == SDConstants.EquipType.Armor)
		{
			dataManager.removeEquipedArmor(heroHashcode);
		}
		else if (_type == SDConstants.EquipType.Handheld)
		{
			if (isMasterHand)
			{
				dataManager.removeEquipedMasterHand(heroHashcode);
			}
			else
			{
				dataManager.removeEquipedSlaveHand(heroHashcode);
			}
		}
		else if (_type == SDConstants.EquipType.Stone)
		{
			if (isSecondStone)
			{
				dataManager.removeEquipedStone2(heroHashcode);
			}
			else
			{
				dataManager.removeEquipedStone1(heroHashcode);
			}
		}

		PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(transform);
		refreshHeroDetail();
	}

	// As after the detail's auto equip: the detail is rebuilt, then the list that opened it.
	private void refreshHeroDetail()
	{
		if (!heroDetail)
		{
			return;
		}
		heroDetail.InitHeroDetailPanel(heroHashcode);
		if (PersistentSingleton<SDGameManager>.Instance.knightSelectType == SDConstants.KnightSelectType.Battle && heroDetail.heroSelect)
		{
			heroDetail.heroSelect.HeroPanelInit();
		}
		if (PersistentSingleton<SDGameManager>.Instance.knightSelectType == SDConstants.KnightSelectType.All && heroDetail.knightManagePanel)
		{
			heroDetail.knightManagePanel.knightsInit(false);
		}
	}

	private void showBagFull()
	{
		string message = SDGameManager.T("Inventory_Full_Buy");
		SLPopoutController.CreatePopoutMessage(message, 901, null);
	}

	// Name, sprite and rarity frame come from the item's table row, as in the bag.
	private void initRow(EquipRow row, string fileName, int id, int level, int num, int fightForce)
	{
		row.itemId = id;
		List<Dictionary<string, string>> list = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV(fileName);
		for (int i = 0; i < list.Count; i++)
		{
			Dictionary<string, string> dict = list[i];
			if (PersistentSingleton<SDDataManager>.Instance.getInteger(dict["id"]) == id)
			{
				row.itemImg.sprite = Resources.Load<Sprite>("Sprites/EquipImage/" + dict["image"]);
				row.nameText.text = PersistentSingleton<SDDataManager>.Instance.getEquipNameTranslation(dict["name"]);
				int rarity = PersistentSingleton<SDDataManager>.Instance.getInteger(dict["rarity"]);
				if (rarity >= 1 && rarity <= PersistentSingleton<SLEffectManager>.Instance.equipFrameSps.Length)
				{
					row.frameImg.sprite = PersistentSingleton<SLEffectManager>.Instance.equipFrameSps[rarity - 1];
				}
				break;
			}
		}
		row.levelText.text = "LV." + level;
		row.numText.text = "X" + num;
		row.powerText.text = string.Empty + fightForce;
	}

	private EquipRow getRow(int index)
	{
		while (rows.Count <= index)
		{
			itemPrefab.gameObject.SetActive(false);
			GameObject copy = Instantiate(itemPrefab.gameObject, itemPrefab.parent);
			rows.Add(copy.GetComponent<EquipRow>());
		}
		rows[index].gameObject.SetActive(true);
		return rows[index];
	}
}
