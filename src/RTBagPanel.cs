using UnityEngine;

/// <summary>
/// The bag: one page of slots listing the player's items of one type (armor, handheld, stone,
/// potion or material), chosen by the type tabs. initBagPanel rebuilds the page from the save data,
/// so the item detail and the slot unlock rows call it after selling, using or unlocking.
/// </summary>
public class RTBagPanel : MonoBehaviour
{
	public SDConstants.BagItemsType bagType = SDConstants.BagItemsType.Armor;

	public RTPageController pageController;

	private void Start()
	{
	}

	public void initBagPanel()
	{
		this.pageController.type = this.bagType;
		this.pageController.ItemsInit();
	}

	/// <summary>
	/// Tab handler; type is a SDConstants.BagItemsType value.
	/// </summary>
	public void bagTypeBtnTapped(int type)
	{
		this.bagType = (SDConstants.BagItemsType)type;
		this.initBagPanel();
		this.resetScollViewPosition();
	}

	public void resetScollViewPosition()
	{
		this.pageController.scrollRect.content.localPosition = Vector3.zero;
	}

	public void closeBtnTapped()
	{
		PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(base.transform);
	}
}
