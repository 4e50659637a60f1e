using System.Collections.Generic;
using GameDataEditor;
using UnityEngine;

/// <summary>
/// The training slots of RTTrainPanel: the owned knights fed to the knight being trained. It keeps
/// their hashcodes in knightHashcodeArr, one RTSingleTrainItem slot each (copies of itemPrefab,
/// maxTrainNum of them), totals the experience they give by RTSingleTrainItem.getTrainExp, tells
/// whether any of them sits in the battle team, and removes them from the save once the training
/// is paid. heroesSelectPanel is the knight picker the train panel opens.
/// </summary>
public class RTTrainPageController : MonoBehaviour
{
	public Transform heroesSelectPanel;
	public RTTrainPanel trainPanel;
	public Transform itemPrefab;
	public int maxTrainNum = 3;
	public List<int> knightHashcodeArr = new List<int>();

	private List<RTSingleTrainItem> items = new List<RTSingleTrainItem>();

	//清空所有训练位置
	public void ItemsInit()
	{
		knightHashcodeArr.Clear();
		refreshItems();
	}

	/// <summary>
	/// An empty slot's add button: opens the knight picker to choose a knight to feed.
	/// </summary>
	public void addBtnTapped()
	{
		PersistentSingleton<SDGameManager>.Instance.isSelectKnight = true;
		PersistentSingleton<SDGameManager>.Instance.knightSelectType = SDConstants.KnightSelectType.TrainConsume;
		heroesSelectPanel.localScale = Vector3.one;
		PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(heroesSelectPanel);
		SDHeroesSelect heroSelect = heroesSelectPanel.GetComponent<SDHeroesSelect>();
		heroSelect.resetScollViewPosition();
		heroSelect.heroesInit();
	}

	public void addTrainKnight(int hashcode)
	{
		// A knight takes one slot only, a full page takes no more, the knight being trained cannot
		// feed itself, and only an owned knight can be fed.
		if (hashcode == 0 || knightHashcodeArr.Contains(hashcode) || knightHashcodeArr.Count >= maxTrainNum)
		{
			return;
		}
		if (trainPanel != null && hashcode == trainPanel.traiKnightHashcode)
		{
			return;
		}
		if (PersistentSingleton<SDDataManager>.Instance.GetHeroOwnedByHashcode(hashcode) == null)
		{
			return;
		}
		knightHashcodeArr.Add(hashcode);
		refreshItems();
	}

	public void removeTrainKnight(int hashcode)
	{
		knightHashcodeArr.Remove(hashcode);
		refreshItems();
		// The price is kept by the train panel, so it is worked out again for the fewer knights.
		if (trainPanel != null)
		{
			trainPanel.refreshTrainNumAndExp();
		}
	}

	public int getAllTraiNum()
	{
		return knightHashcodeArr.Count;
	}

	/// <summary>
	/// The sum of what every fed knight gives, each by its own exp, level and star number against
	/// the trained knight's level (the argument) and star number.
	/// </summary>
	public Number getAllTraiExp(int level)
	{
		Number allExp = Number.Zero;
		ensureItems();
		int trainKnightStarNum = trainPanel != null ? trainPanel.trainKnightStarNum : 0;
		for (int i = 0; i < knightHashcodeArr.Count && i < items.Count; i++)
		{
			GDEHeroData heroData = PersistentSingleton<SDDataManager>.Instance.GetHeroOwnedByHashcode(knightHashcodeArr[i]);
			if (heroData == null)
			{
				continue;
			}
			SDDataManager.ROHeroData heroRO = PersistentSingleton<SDDataManager>.Instance.GetHeroDataByID(heroData.id, heroData.starNumUpgradeTimes);
			Number exp = new Number(heroData.n_exp);
			int heroLevel = PersistentSingleton<SDDataManager>.Instance.getLevelByExp(exp);
			allExp += items[i].getTrainExp(heroLevel, exp, heroRO.starNum, level, trainKnightStarNum);
		}
		return allExp;
	}

	//检测被消耗的骑士里有没有出战中的
	public bool checkConsumedKnightsInBattle()
	{
		foreach (int hashcode in knightHashcodeArr)
		{
			if (PersistentSingleton<SDDataManager>.Instance.checkHeroInTeam(hashcode))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Dismisses every fed knight through the data manager, which also takes it out of its team;
	/// its gear goes back to the bag as when a knight is fired. The slots are emptied afterwards.
	/// </summary>
	public void consumeAllKnights()
	{
		List<int> consumed = new List<int>(knightHashcodeArr);
		foreach (int hashcode in consumed)
		{
			PersistentSingleton<SDDataManager>.Instance.fireHeroOwned(hashcode);
		}
		knightHashcodeArr.Clear();
		refreshItems();
		if (trainPanel != null)
		{
			trainPanel.refreshTrainNumAndExp();
		}
	}

	private void refreshItems()
	{
		ensureItems();
		for (int i = 0; i < items.Count; i++)
		{
			if (i < knightHashcodeArr.Count)
			{
				items[i].InitKnight(knightHashcodeArr[i]);
			}
			else
			{
				items[i].initEmpty();
			}
		}
	}

	// The slots are copies of the template made on first use, under the template's parent, so
	// each one finds this page with GetComponentInParent.
	private void ensureItems()
	{
		if (items.Count >= maxTrainNum || itemPrefab == null)
		{
			return;
		}
		itemPrefab.gameObject.SetActive(false);
		while (items.Count < maxTrainNum)
		{
			GameObject copy = Instantiate(itemPrefab.gameObject, itemPrefab.parent);
			copy.SetActive(true);
			RTSingleTrainItem item = copy.GetComponent<RTSingleTrainItem>();
			item.trainPanel = trainPanel;
			items.Add(item);
		}
	}
}
