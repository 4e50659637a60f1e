/*
 * Opens the potion list on the shared page controller and closes it with a fade that also unpauses
 * the game.
 */
using UnityEngine;
using UnityEngine.UI;

public class RTPotionPanel : MonoBehaviour
{
	public RTPotionDetail potionDetail;

	public RTPageController pageController;

	public ScrollRect scrollRect;

	public Text potionEmptyHintText;

	private void Start()
	{
	}

	public void initPotionPanel()
	{
		this.pageController.type = SDConstants.BagItemsType.Prop;
		this.pageController.ItemsInit();
		this.potionDetail.initEmptyPotionPanel();
		// Slots are filled from index 0, so an itemId of 0 in the first slot is treated as an
		// empty potion list.
		if (this.pageController.items[0].itemId == 0)
		{
			this.potionEmptyHintText.text = SDGameManager.T("NO_POTION_USE");
		}
		else
		{
			this.potionEmptyHintText.text = string.Empty;
		}
		this.resetScollViewPosition();
	}

	public void resetScollViewPosition()
	{
		this.scrollRect.content.localPosition = Vector3.zero;
	}

	public void closeBtnTapped()
	{
		PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(base.transform);
		PersistentSingleton<SDGameManager>.Instance.isGamePaused = false;
	}
}
