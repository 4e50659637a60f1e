using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameDataEditor;

/// <summary>
/// The knight picker the panels share. It lists the owned knights that fit the mode in
/// SDGameManager.knightSelectType, strongest first, one card a knight, and hands the tapped knight
/// to the panel that opened it: the knight to train or to feed (Train, TrainConsume), to star up
/// (StarUp), to wake (Wake), to give a potion (UsePotion), or, opened from a hire panel, the idle
/// knight for employee slot index. The opening panel is the picker's parent in the scene, else the
/// active panel of that type.
/// </summary>
public class SDHeroesSelect : MonoBehaviour
{
	public ScrollRect scrollRect;
	public Transform itemPrefab;
	public Text emptyText;

	public int index;

	private List<GameObject> items = new List<GameObject>();

	public void heroesInit()
	{
		List<GDEHeroData> heroes = getHeroesToSelect();
		SDHeroCardItem.initCards(items, itemPrefab, scrollRect.content, heroes);
		emptyText.gameObject.SetActive(heroes.Count == 0);
	}

	public void resetScollViewPosition()
	{
		scrollRect.content.localPosition = Vector3.zero;
	}

	public void closeBtnTapped()
	{
		PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(transform);
	}

	/// <summary>
	/// A card tap: the knight goes to the panel that opened the picker, and the picker closes.
	/// </summary>
	public void chooseKnight(int heroHashcode)
	{
		SDConstants.KnightSelectType type = getSelectType();
		if (type == SDConstants.KnightSelectType.Recruit)
		{
			GDEEmployeeTeamData employeeTeam = PersistentSingleton<SDDataManager>.Instance.getEmployeeTeam();
			int lastHashcode = getEmployeeHashcode(employeeTeam, index);
			// The knight that held the slot goes back to idle.
			if (lastHashcode != 0)
			{
				PersistentSingleton<SDDataManager>.Instance.removeHeroFromEmployeeTeam(lastHashcode);
			}
			PersistentSingleton<SDDataManager>.Instance.addToEmployeeTeam(index, heroHashcode);
		}
		else if (type == SDConstants.KnightSelectType.Train)
		{
			findPanel<RTTrainPanel>().chooseKnightToTrain(heroHashcode);
		}
		else if (type == SDConstants.KnightSelectType.TrainConsume)
		{
			findPanel<RTTrainPanel>().addKnightToTrain(heroHashcode);
		}
		else if (type == SDConstants.KnightSelectType.StarUp)
		{
			findPanel<RTStarUpPanel>().chooseKnightToTrain(heroHashcode);
		}
		else if (type == SDConstants.KnightSelectType.Wake)
		{
			findPanel<RTWakePanel>().chooseKnightToTrain(heroHashcode);
		}
		else if (type == SDConstants.KnightSelectType.UsePotion)
		{
			GDEHeroData hero = PersistentSingleton<SDDataManager>.Instance.GetHeroOwnedByHashcode(heroHashcode);
			findPanel<RTBagItemDetail>().useOnePotionBtnTapped(heroHashcode, SDGameManager.T(hero.name));
		}
		closeBtnTapped();
	}

	/// <summary>
	/// The hire panels open the picker without setting a select type, so a picker inside one picks
	/// for the employee team.
	/// </summary>
	SDConstants.KnightSelectType getSelectType()
	{
		if (GetComponentInParent<RTHirePanel>() != null || GetComponentInParent<RTHireHalfHour>() != null)
		{
			return SDConstants.KnightSelectType.Recruit;
		}
		return PersistentSingleton<SDGameManager>.Instance.knightSelectType;
	}

	List<GDEHeroData> getHeroesToSelect()
	{
		SDConstants.KnightSelectType type = getSelectType();
		List<GDEHeroData> heroes = PersistentSingleton<SDDataManager>.Instance.GetHeroOwnedByFightForce();
		List<GDEHeroData> list = new List<GDEHeroData>();

		RTTrainPanel trainPanel = null;
		if (type == SDConstants.KnightSelectType.TrainConsume)
		{
			trainPanel = findPanel<RTTrainPanel>();
		}

		foreach (GDEHeroData hero in heroes)
		{
			if (type == SDConstants.KnightSelectType.Recruit)
			{
				// Only idle knights can be sent to the tavern.
				if (hero.state != (int)SDConstants.HeroState.Idle)
				{
					continue;
				}
			}
			else if (type == SDConstants.KnightSelectType.TrainConsume)
			{
				// The knight being trained and the knights already fed are not offered again.
				if (trainPanel != null && (hero.hashCode == trainPanel.traiKnightHashcode || trainPanel.pageController.knightHashcodeArr.Contains(hero.hashCode)))
				{
					continue;
				}
			}
			list.Add(hero);
		}
		return list;
	}

	int getEmployeeHashcode(GDEEmployeeTeamData employeeTeam, int employeeIndex)
	{
		if (employeeIndex == 0)
		{
			return employeeTeam.employee1Hashcode;
		}
		else if (employeeIndex == 1)
		{
			return employeeTeam.employee2Hashcode;
		}
		else if (employeeIndex == 2)
		{
			return employeeTeam.employee3Hashcode;
		}
		return 0;
	}

	T findPanel<T>() where T : Component
	{
		T panel = GetComponentInParent<T>();
		if (panel == null)
		{
			panel = FindObjectOfType<T>();
		}
		return panel;
	}
}
