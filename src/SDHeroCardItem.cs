using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameDataEditor;

/// <summary>
/// A card showing one owned knight: model, star frame, career icon, level, name and status. It is
/// the card of a hero page (SDPageController, e.g. the ten-pull result) and the row of the knight
/// lists: tapped inside the knight picker it picks its knight, inside the knights panel it opens
/// the knight's details.
/// </summary>
public class SDHeroCardItem : MonoBehaviour
{
	public Transform heroModel;
	public Image frameImg;
	public Image careerImg;
	public Image statusImg;
	public Text levelText;
	public Text nameText;

	public int itemId;
	public int itemHashcode;

	/// <summary>
	/// Rebuilds a knight list (the knights panel, the knight picker): the old cards go, and a copy of
	/// the hidden template under content shows each hero, in order.
	/// </summary>
	public static void initCards(List<GameObject> items, Transform itemPrefab, Transform content, List<GDEHeroData> heroes)
	{
		foreach (GameObject item in items)
		{
			Destroy(item);
		}
		items.Clear();
		itemPrefab.gameObject.SetActive(false);
		for (int i = 0; i < heroes.Count; i++)
		{
			GameObject itemObj = Instantiate(itemPrefab.gameObject, content);
			itemObj.SetActive(true);
			itemObj.transform.localScale = Vector3.one;
			itemObj.GetComponent<SDHeroCardItem>().InitBattleHero(heroes[i]);
			items.Add(itemObj);
		}
	}

	/// <summary>
	/// A null hero (no longer owned, e.g. fired from its details) leaves the card empty with
	/// hashcode 0.
	/// </summary>
	public void InitBattleHero(GDEHeroData hero)
	{
		CharacterModelController model = heroModel.GetComponent<CharacterModelController>();
		if (hero == null)
		{
			itemId = 0;
			itemHashcode = 0;
			model.setEmptyCharacterModel();
			frameImg.sprite = PersistentSingleton<SLEffectManager>.Instance.rarityFrameSps[0];
			careerImg.sprite = Resources.Load<Sprite>("Sprites/empty");
			statusImg.gameObject.SetActive(false);
			levelText.text = string.Empty;
			nameText.text = string.Empty;
			return;
		}

		itemId = hero.id;
		itemHashcode = hero.hashCode;
		int career = PersistentSingleton<SDDataManager>.Instance.getHeroCareerById(hero.id);
		model.initCharacterModel(hero.hashCode, (SDConstants.CharacterAnimType)career, SDConstants.KNIGHTS_MODLE_RATIO);
		// The star is the base star plus the star-ups; frame 0 is one star.
		frameImg.sprite = PersistentSingleton<SLEffectManager>.Instance.rarityFrameSps[hero.lv + hero.starNumUpgradeTimes - 1];
		careerImg.sprite = PersistentSingleton<SLEffectManager>.Instance.careerIconSps[career];
		PersistentSingleton<SDDataManager>.Instance.addRareKnightTag(careerImg, hero.id, 0.64f);
		statusImg.gameObject.SetActive(true);
		statusImg.sprite = PersistentSingleton<SLEffectManager>.Instance.heroStatusSps[hero.state];
		levelText.text = SDGameManager.T("LV.") + PersistentSingleton<SDDataManager>.Instance.getLevelByExp(new Number(hero.n_exp));
		nameText.text = SDGameManager.T(hero.name);
	}

	public void itemBtnTapped()
	{
		if (itemHashcode == 0)
		{
			return;
		}
		SDHeroesSelect heroesSelect = GetComponentInParent<SDHeroesSelect>();
		if (heroesSelect != null)
		{
			heroesSelect.chooseKnight(itemHashcode);
			return;
		}
		RTKnightManagePanel knightManagePanel = GetComponentInParent<RTKnightManagePanel>();
		if (knightManagePanel != null)
		{
			knightManagePanel.showHeroDetail(itemHashcode);
		}
	}
}
