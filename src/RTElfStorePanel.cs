using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameDataEditor;

/// <summary>
/// The relic store of the rebirth screen, paid in elf stones: it shows the stones held and the
/// relics on offer, which are the first three relics not yet owned (getRelicsNotOwned). One row a
/// relic, copied from relicItemPrefab; when every relic is owned the list is empty.
/// </summary>
public class RTElfStorePanel : MonoBehaviour
{
	public Text elfStoneNumText;
	public Text relicItemPrefab;
	public Transform relicParent;

	private List<Text> relicItems = new List<Text>();

	public void initElfStorePanel()
	{
		elfStoneNumText.text = string.Empty + PersistentSingleton<SDDataManager>.Instance.getElfStoneNum();

		relicItemPrefab.gameObject.SetActive(false);
		List<GDERelicData> relics = PersistentSingleton<SDDataManager>.Instance.getRelicsNotOwned();
		// Rows are reused from one opening to the next; spare rows are hidden.
		while (relicItems.Count < relics.Count)
		{
			relicItems.Add(Instantiate(relicItemPrefab, relicParent));
		}
		for (int i = 0; i < relicItems.Count; i++)
		{
			bool show = i < relics.Count;
			relicItems[i].gameObject.SetActive(show);
			if (show)
			{
				relicItems[i].text = SDGameManager.T("RELIC_NAME_" + relics[i].id);
			}
		}
	}
}
