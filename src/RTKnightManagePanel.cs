using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameDataEditor;

/// <summary>
/// The owned-knights panel: one card a knight, strongest first, with the roster count against
/// the guild's hire limit. Tapping a card opens that knight's details (knight select type All, so
/// closing the details refreshes this list).
/// </summary>
public class RTKnightManagePanel : MonoBehaviour
{
	public ScrollRect scrollRect;
	public Transform itemPrefab;
	public Text knightNumText;
	public Transform heroDetailPanel;

	private List<GameObject> items = new List<GameObject>();

	/// <summary>
	/// Rebuilds the list from the roster. resetScrollPosition brings the list back to the top, used
	/// when the roster itself changed.
	/// </summary>
	public void knightsInit(bool resetScrollPosition)
	{
		List<GDEHeroData> heroes = PersistentSingleton<SDDataManager>.Instance.GetHeroOwnedByFightForce();
		SDHeroCardItem.initCards(items, itemPrefab, scrollRect.content, heroes);

		knightNumText.text = heroes.Count + "/" + PersistentSingleton<SDDataManager>.Instance.getMaxKnightHireNum();

		if (resetScrollPosition)
		{
			scrollRect.content.localPosition = Vector3.zero;
		}
	}

	public void showHeroDetail(int heroHashcode)
	{
		PersistentSingleton<SDGameManager>.Instance.knightSelectType = SDConstants.KnightSelectType.All;
		heroDetailPanel.localScale = Vector3.one;
		PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(heroDetailPanel);
		heroDetailPanel.GetComponent<SDHeroDetail>().InitHeroDetailPanel(heroHashcode);
	}
}
