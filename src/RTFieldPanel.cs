using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The field panel: a scroll list with the two challenge houses, the hut and the mountain, each
/// opening its RTHousePanel (the house tag selects that house's power requirement, daily entries
/// and battle type).
/// </summary>
public class RTFieldPanel : MonoBehaviour
{
	public ScrollRect scrollRect;

	public Transform hutPanel;

	public Transform mountainPanel;

	private void Start()
	{
	}

	public void resetScollViewPosition()
	{
		this.scrollRect.content.localPosition = Vector3.zero;
	}

	public void hutBtnTapped()
	{
		this.openHouse(this.hutPanel, "HUT");
	}

	public void mountainBtnTapped()
	{
		this.openHouse(this.mountainPanel, "MOUNTAIN");
	}

	public void closeBtnTapped()
	{
		PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(base.transform);
	}

	private void openHouse(Transform panel, string houseTag)
	{
		RTHousePanel house = panel.GetComponent<RTHousePanel>();
		house.HOUSETAG = houseTag;
		panel.localScale = Vector3.one;
		PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(panel);
		house.initHouse();
	}
}
