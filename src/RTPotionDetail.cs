/*
 * Shows the detail of the potion selected in the bag and turns a use tap into battle parameters.
 * initPotionDetail looks up currPotion's row in the potion CSV to fill name, image, rarity frame,
 * level, description and count, and keeps the row's special and target strings. useBtnTapped
 * consumes one potion, hands the target and the parsed special string to SDBattleManager, and
 * closes the potion panel. cancelUseBtnTapped puts the potion back and returns the current unit to
 * its default skill.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RTPotionDetail : MonoBehaviour
{
	public RTSingleBagItem currPotion;

	public Text itemName;

	public Text itemNum;

	public Image itemImg;

	public Text levelText;

	public Image frameImg;

	public Text itemDes;

	/// <summary>
	/// Effect string copied from the CSV by initPotionDetail and parsed by parseSpecialStr.
	/// </summary>
	public string specialStr;

	public string target;

	public SDBattleManager battleManager;

	public RTPotionPanel potionPanel;

	public Transform useBtn;

	public Transform cancelBtn;

	private void Start()
	{
	}

	/// <summary>
	/// With currPotion cleared, useBtnTapped does nothing until a potion is selected again.
	/// </summary>
	public void initEmptyPotionPanel()
	{
		this.itemImg.sprite = Resources.Load<Sprite>("Sprites/empty");
		this.frameImg.sprite = Resources.Load<Sprite>("Sprites/empty");
		this.levelText.text = string.Empty;
		this.itemName.text = string.Empty;
		this.itemNum.text = string.Empty;
		this.itemDes.text = string.Empty;
		this.currPotion = null;
		this.useBtn.gameObject.SetActive(false);
	}

	/// <summary>
	/// currPotion must be set. The table is scanned up to the first row whose id matches; with no
	/// match the panel keeps its earlier content and the use button stays as it was.
	/// </summary>
	public void initPotionDetail()
	{
		List<Dictionary<string, string>> potionTable = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("potion");
		for (int i = 0; i < potionTable.Count; i++)
		{
			Dictionary<string, string> row = potionTable[i];
			if (PersistentSingleton<SDDataManager>.Instance.getInteger(row["id"]) == this.currPotion.itemId)
			{
				this.itemImg.sprite = Resources.Load<Sprite>("Sprites/PotionImage/" + row["image"]);
				this.itemName.text = SDGameManager.T("POTION_NAME_" + this.currPotion.itemId);
				int rarity = PersistentSingleton<SDDataManager>.Instance.getInteger(row["rarity"]);
				// Rarity counts from one here: rarity 1 picks the first frame sprite.
				this.frameImg.sprite = PersistentSingleton<SLEffectManager>.Instance.equipFrameSps[rarity - 1];
				this.levelText.text = SDGameManager.T("LV.") + row["level"];
				this.specialStr = row["special"];
				this.target = row["target"];
				this.itemDes.text = "DES:XXXXX";
				if (this.currPotion.itemLevel > 1)
				{
					Text text = this.itemName;
					text.text = text.text + SDGameManager.T("LV.") + this.currPotion.itemLevel;
				}
				string des = SDGameManager.T(row["des"]);
				this.itemDes.text = PersistentSingleton<SDDataManager>.Instance.GetPotionDes(des, this.specialStr, false);
				this.itemNum.text = "X" + this.currPotion.itemNum;
				this.useBtn.gameObject.SetActive(true);
				break;
			}
		}
	}

	public void useBtnTapped()
	{
		if (this.currPotion != null)
		{
			// The potion is consumed at tap time, before a target is chosen; cancelUseBtnTapped is
			// what returns it.
			PersistentSingleton<SDDataManager>.Instance.consumePotion(this.currPotion.itemId, 1);
			this.battleManager.potionTarget = this.target;
			if (this.currPotion.itemId == 10040 || this.currPotion.itemId == 10041 || this.currPotion.itemId == 10042)
			{
				this.battleManager.showPotionTarget(true);
			}
			else
			{
				this.battleManager.showPotionTarget(false);
			}
			PersistentSingleton<SDGameManager>.Instance.isUsingPotion = true;
			this.parseSpecialStr();
			PersistentSingleton<SDDataManager>.Instance.addAchievementDataByType("usePotion", 1);
			this.potionPanel.closeBtnTapped();
			this.cancelBtn.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Needs currPotion still set from the use tap.
	/// </summary>
	public void cancelUseBtnTapped()
	{
		PersistentSingleton<SDDataManager>.Instance.addPotion(this.currPotion.itemId, true, 1);
		this.cancelBtn.gameObject.SetActive(false);
		PersistentSingleton<SDGameManager>.Instance.isUsingPotion = false;
		this.battleManager.currentActionUnit._apController.refreshSKillsState();
		this.battleManager.currentActionUnit._apController._defalutSkill.BtnTapped();
	}

	/// <summary>
	/// Accepts name:v, name:v1,v2, or two name:value pairs joined by |; any other number of parts
	/// changes nothing. Scaled values are multiplied by 1 + mgDmgPerc / 100, so an mgDmgPerc of 20
	/// gives ×1.2.
	/// </summary>
	public void parseSpecialStr()
	{
		int mgDmgPerc = PersistentSingleton<SDDataManager>.Instance.getMgDmgPerc();
		string[] parts = this.specialStr.Split(new char[]
		{
			'|'
		});
		if (parts.Length == 1)
		{
			string[] nameAndValues = parts[0].Split(new char[]
			{
				':'
			});
			this.battleManager.potionFuncionName = nameAndValues[0];
			string[] values = nameAndValues[1].Split(new char[]
			{
				','
			});
			if (values.Length == 1)
			{
				this.battleManager.param1 = new Number(values[0]);
				if (nameAndValues[0] != "addHPPercentage")
				{
					this.battleManager.param1 *= 1f + (float)mgDmgPerc / 100f;
				}
			}
			else
			{
				// With two values, param1 is scaled unless it equals 9999 or the effect is addDef
				// or blind; param2 is never scaled.
				this.battleManager.param1 = new Number(values[0]);
				if (this.battleManager.param1 != new Number("9999") && nameAndValues[0] != "addDef" && nameAndValues[0] != "blind")
				{
					this.battleManager.param1 *= 1f + (float)mgDmgPerc / 100f;
				}
				this.battleManager.param2 = new Number(values[1]);
			}
		}
		else if (parts.Length == 2)
		{
			string[] firstPart = parts[0].Split(new char[]
			{
				':'
			});
			// With two parts, addHP is renamed addHpAndMp and both values are scaled, and the
			// second part's name is ignored. addHP:100|x:50 at 20% gives param1 120 and param2 60.
			if (firstPart[0] == "addHP")
			{
				this.battleManager.potionFuncionName = "addHpAndMp";
			}
			else
			{
				this.battleManager.potionFuncionName = firstPart[0];
			}
			this.battleManager.param1 = new Number(firstPart[1]);
			this.battleManager.param1 *= 1f + (float)mgDmgPerc / 100f;
			string[] secondPart = parts[1].Split(new char[]
			{
				':'
			});
			this.battleManager.param2 = new Number(secondPart[1]);
			this.battleManager.param2 *= 1f + (float)mgDmgPerc / 100f;
		}
	}
}
