using System.Collections.Generic;
using GameDataEditor;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The battle-team picker (knight select type Battle). HeroPanelInit lists every owned knight with
/// its level, fight force and whether it is in the battle team, the team members first and then
/// by fight force, and shows how many of the unlocked seats are taken and the team's power. The
/// rows are copies of itemPrefab; a row's tap seats that knight, and the auto button fills the
/// seats with the strongest knights.
/// </summary>
public class SDHeroSelect : MonoBehaviour
{
	public Text teamNumText;
	public Text teamPowerText;
	public Transform itemPrefab;

	private List<HeroRow> rows = new List<HeroRow>();

	/// <summary>
	/// One listed knight.
	/// </summary>
	public class HeroRow : MonoBehaviour
	{
		public int heroHashcode;
		public Image careerImg;
		public Text nameText;
		public Text levelText;
		public Text powerText;
		public Text stateText;

		public void rowBtnTapped()
		{
			GetComponentInParent<SDHeroSelect>().joinTeam(heroHashcode);
		}
	}

	/// <summary>
	/// An idle knight takes the first free unlocked seat of the battle team.
	/// </summary>
	public void joinTeam(int hashcode)
	{
		SDDataManager dataManager = PersistentSingleton<SDDataManager>.Instance;
		if (dataManager.checkHeroInTeam(hashcode) || dataManager.GetHeroOwnedByHashcode(hashcode).state != 0)
		{
			return;
		}
		List<int> team = dataManager.GetHeroTeam();
		for (int seat = 0; seat < dataManager.getCurrKnightBattleNum(); seat++)
		{
			if (team[seat] == 0)
			{
				dataManager.SetHeroTeam(seat, hashcode);
				HeroPanelInit();
				return;
			}
		}
	}

	public void autoBtnTapped()
	{
		PersistentSingleton<SDDataManager>.Instance.autoChooseKnightToBattle();
		HeroPanelInit();
	}

	public void HeroPanelInit()
	{
		SDDataManager dataManager = PersistentSingleton<SDDataManager>.Instance;
		teamNumText.text = dataManager.GetHeroInBattleTeamNum() + "/" + dataManager.getCurrKnightBattleNum();
		teamPowerText.text = SDGameManager.T("CurrPowerText") + dataManager.GetHeroTeamFightForce();

		List<GDEHeroData> heroes = new List<GDEHeroData>(dataManager.GetHeroOwned());
		List<Number> powers = new List<Number>();
		List<bool> inTeam = new List<bool>();
		foreach (GDEHeroData hero in heroes)
		{
			powers.Add(dataManager.getFightForceByHashcode(hero.hashCode));
			inTeam.Add(dataManager.checkHeroInTeam(hero.hashCode));
		}

		// Team members come first, then the higher fight force; equal knights keep the owned order.
		List<int> order = new List<int>();
		for (int i = 0; i < heroes.Count; i++)
		{
			order.Add(i);
		}
		for (int i = 1; i < order.Count; i++)
		{
			int current = order[i];
			int j = i - 1;
			while (j >= 0 && comesBefore(current, order[j], powers, inTeam))
			{
				order[j + 1] = order[j];
				j--;
			}
			order[j + 1] = current;
		}

		for (int i = 0; i < order.Count; i++)
		{
			int index = order[i];
			GDEHeroData hero = heroes[index];
			HeroRow row = getRow(i);
			int career = dataManager.getHeroCareerById(hero.id);
			row.heroHashcode = hero.hashCode;
			row.careerImg.sprite = PersistentSingleton<SLEffectManager>.Instance.careerIconSps[career];
			dataManager.addRareKnightTag(row.careerImg, hero.id, 1f);
			row.nameText.text = SDGameManager.T(hero.name);
			row.levelText.text = SDGameManager.T("LV.") + dataManager.getLevelByExp(new Number(hero.n_exp));
			row.powerText.text = string.Empty + powers[index];
			row.stateText.text = getStateText(hero.state, inTeam[index]);
		}
		for (int i = order.Count; i < rows.Count; i++)
		{
			rows[i].gameObject.SetActive(false);
		}
	}

	private bool comesBefore(int a, int b, List<Number> powers, List<bool> inTeam)
	{
		if (inTeam[a] != inTeam[b])
		{
			return inTeam[a];
		}
		return powers[a] > powers[b];
	}

	// Same texts as the hero detail panel: 1 battle, 2 dispatch, 3 mission, 4 employ.
	private string getStateText(int state, bool isInTeam)
	{
		if (isInTeam)
		{
			return SDGameManager.T("Selected");
		}
		if (state == 2)
		{
			return "派遣中";
		}
		if (state == 3)
		{
			return "任务中";
		}
		if (state == 4)
		{
			return "招募中";
		}
		return SDGameManager.T("Idle");
	}

	private HeroRow getRow(int index)
	{
		while (rows.Count <= index)
		{
			itemPrefab.gameObject.SetActive(false);
			GameObject copy = Instantiate(itemPrefab.gameObject, itemPrefab.parent);
			rows.Add(copy.GetComponent<HeroRow>());
		}
		rows[index].gameObject.SetActive(true);
		return rows[index];
	}
}
