using System.Collections.Generic;
using GameDataEditor;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The dispatch panel (knight select type Dispatch): the three mines, wood, stone and copper, each
/// with its level, its stock, its output speed and the three knights of its team (the data
/// manager's woodTeam, stoneTeam and copperTeam). initDispatchPanel shows them again after a
/// knight was dispatched, recalled or fired. The mine rows are copies of itemPrefab.
/// </summary>
public class RTDispatchPanel : MonoBehaviour
{
	public Transform itemPrefab;

	private List<MineRow> rows = new List<MineRow>();

	/// <summary>
	/// One mine with its three knight seats.
	/// </summary>
	public class MineRow : MonoBehaviour
	{
		public SDConstants.MineType mineType;
		public Text nameText;
		public Text levelText;
		public Text numText;
		public Text speedText;
		public Text knight1Text;
		public Text knight2Text;
		public Text knight3Text;
	}

	public void initDispatchPanel()
	{
		SDDataManager dataManager = PersistentSingleton<SDDataManager>.Instance;

		MineRow wood = getRow(0);
		initMine(wood, SDConstants.MineType.WoodMine, dataManager.getWoodMineLv(), dataManager.getWoodNum(), dataManager.getWoodMineSpeed());
		initKnights(wood, dataManager.woodTeam.knight1Hashcode, dataManager.woodTeam.knight2Hashcode, dataManager.woodTeam.knight3Hashcode);

		MineRow stone = getRow(1);
		initMine(stone, SDConstants.MineType.StoneMine, dataManager.getStoneMineLv(), dataManager.getStoneNum(), dataManager.getStoneMineSpeed());
		initKnights(stone, dataManager.stoneTeam.knight1Hashcode, dataManager.stoneTeam.knight2Hashcode, dataManager.stoneTeam.knight3Hashcode);

		MineRow copper = getRow(2);
		initMine(copper, SDConstants.MineType.CopperMine, dataManager.getCopperMineLv(), dataManager.getCopperNum(), dataManager.getCopperMineSpeed());
		initKnights(copper, dataManager.copperTeam.knight1Hashcode, dataManager.copperTeam.knight2Hashcode, dataManager.copperTeam.knight3Hashcode);
	}

	// The speed is 0 while the mine is locked by the pass level or not built.
	private void initMine(MineRow row, SDConstants.MineType mineType, int level, int num, int speed)
	{
		row.mineType = mineType;
		row.nameText.text = SDGameManager.T(mineType.ToString());
		row.levelText.text = SDGameManager.T("LV.") + level;
		row.numText.text = string.Empty + num;
		row.speedText.text = "+" + speed;
	}

	private void initKnights(MineRow row, int hashcode1, int hashcode2, int hashcode3)
	{
		row.knight1Text.text = getKnightText(hashcode1);
		row.knight2Text.text = getKnightText(hashcode2);
		row.knight3Text.text = getKnightText(hashcode3);
	}

	// 0 is an empty seat; a seat whose knight is no longer owned shows empty too.
	private string getKnightText(int hashcode)
	{
		if (hashcode == 0)
		{
			return string.Empty;
		}
		GDEHeroData heroData = PersistentSingleton<SDDataManager>.Instance.GetHeroOwnedByHashcode(hashcode);
		if (heroData == null)
		{
			return string.Empty;
		}
		int level = PersistentSingleton<SDDataManager>.Instance.getLevelByExp(new Number(heroData.n_exp));
		return SDGameManager.T(heroData.name) + " " + SDGameManager.T("LV.") + level;
	}

	private MineRow getRow(int index)
	{
		while (rows.Count <= index)
		{
			itemPrefab.gameObject.SetActive(false);
			GameObject copy = Instantiate(itemPrefab.gameObject, itemPrefab.parent);
			copy.SetActive(true);
			rows.Add(copy.GetComponent<MineRow>());
		}
		return rows[index];
	}
}
