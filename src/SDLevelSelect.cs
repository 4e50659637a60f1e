using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tower's level list: one RTSingleLevelItem per ten floors, the highest range first, up to the
/// floor cap of the current dimension ((dimension + 1) * 100, at most chapterMaxNum * 100, as the
/// home progress bar counts). A range can be started when its first floor is at most one past the
/// highest floor passed (SDDataManager.GetMaxPassLevel), so floor 1 is always open.
/// </summary>
public class SDLevelSelect : MonoBehaviour
{
	public RTBasicRedDotController reddotController;

	public ScrollRect scrollRect;

	/// <summary>
	/// Template of one level entry (an RTSingleLevelItem); the entries are copies under the scroll
	/// content.
	/// </summary>
	public Transform levelItemPrefab;

	private List<RTSingleLevelItem> levelItems = new List<RTSingleLevelItem>();

	private void Start()
	{
	}

	/// <summary>
	/// With dimension 0 the list holds ten entries, 91-100F down to 1-10F, so the tenth entry is the
	/// first range.
	/// </summary>
	public void initLevelSelect()
	{
		int dimension = PersistentSingleton<SDDataManager>.Instance.GetDimension();
		int maxLevel = Mathf.Min((dimension + 1) * 100, SDConstants.chapterMaxNum * 100);
		int itemNum = maxLevel / 10;
		int maxPassLevel = PersistentSingleton<SDDataManager>.Instance.GetMaxPassLevel();
		this.levelItemPrefab.gameObject.SetActive(false);
		for (int i = 0; i < itemNum; i++)
		{
			if (i >= this.levelItems.Count)
			{
				GameObject copy = Instantiate(this.levelItemPrefab.gameObject, this.scrollRect.content);
				this.levelItems.Add(copy.GetComponent<RTSingleLevelItem>());
			}
			RTSingleLevelItem levelItem = this.levelItems[i];
			levelItem.gameObject.SetActive(true);
			levelItem.startLv = maxLevel - 10 * (i + 1) + 1;
			levelItem.isLevelLocked = levelItem.startLv > maxPassLevel + 1;
			levelItem.initSingleLevelItem();
		}
		for (int i = itemNum; i < this.levelItems.Count; i++)
		{
			this.levelItems[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// pos is the vertical normalized position: 0 is the bottom, where the lowest floors are.
	/// </summary>
	public void resetScollViewPosition(float pos)
	{
		this.scrollRect.verticalNormalizedPosition = pos;
	}

	public void closeBtnTapped()
	{
		PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(base.transform);
	}
}
